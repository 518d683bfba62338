using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlayTests
{
	readonly ITestOutputHelper o;
	public PlayTests(ITestOutputHelper o) { this.o = o; }
	static object F(object x, string n) { return x.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(x); }

	[Fact]
	public void Probe()
	{
		using (var g = new GameDriver())
		{
			Assert.True(g.GuestToLobby());
			foreach (var l in System.IO.File.ReadAllLines("/tmp/play/cmds.txt")) {
				if (l.StartsWith("probe ")) {
					int n = int.Parse(l.Substring(6));
					for (int i = 0; i < n; i++) {
						Engine.Step();
						var gm = WSGameManager.Instance;
						if (gm != null && i % 30 == 0) o.WriteLine(i + " " + F(gm, "mGamePlayState") + " bp=" + gm.BossPoint + " rp=" + gm.RankPoint + " creaters=" + (WSMonsterManager.Instance == null ? -1 : WSMonsterManager.Instance.mMonsterCreaters.Count));
					}
				} else o.WriteLine(g.Run(l));
			}
		}
	}
}
