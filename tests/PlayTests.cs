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

	void Steer(GameDriver g, bool log)
	{
		var gm = WSGameManager.Instance;
		if (gm == null || gm.mPlayerBehaviour == null) return;
		Vector3 w = gm.mPlayerBehaviour.transform.localPosition;
		Transform best = null;
		foreach (Transform t in gm.mMobRoot) if (t.gameObject.activeSelf && t.localPosition.x > w.x && (best == null || t.localPosition.x < best.localPosition.x)) best = t;
		if (log) o.WriteLine("witch " + w + " target " + (best == null ? "-" : best.name + best.localPosition) + " input " + WSPlayerInput.Instance.transform.localPosition);
		if (best != null) g.Run("drag 0 " + (int)(best.localPosition.y - w.y));
	}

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
						if (i % 10 == 0) Steer(g, i % 300 == 0);
						var gm = WSGameManager.Instance;
						if (gm != null && i % 150 == 0) o.WriteLine(i + " " + F(gm, "mGamePlayState") + " bp=" + gm.BossPoint + " rp=" + gm.RankPoint + " creaters=" + (WSMonsterManager.Instance == null ? -1 : WSMonsterManager.Instance.mMonsterCreaters.Count));
					}
				} else o.WriteLine(g.Run(l));
			}
		}
	}
}
