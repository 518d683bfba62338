using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class OwnTypesTests
{
	readonly ITestOutputHelper o;
	public OwnTypesTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Scratch()
	{
		using (GameDriver g = new GameDriver())
		{
			Assert.True(g.GuestToLobby());
			UserData.Instance.OnStartPlayGame(1, 1);
			Application.LoadLevel(2);
			bool ok = g.Until(() => PoolManager.Instance != null, 600);
			o.WriteLine("pool " + ok + " gm " + (WSGameManager.Instance != null));
			g.Run("frames 200");
			o.WriteLine(g.Run("tree"));
		}
	}
}
