using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class WitchPetTests
{
	readonly ITestOutputHelper o;
	public WitchPetTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Explore()
	{
		using (var g = new GameDriver(setUp: s => { s.StartItems = new Dictionary<int, int> { { 501, 2 }, { 402, 2 } }; }))
		{
			Assert.True(g.GuestToLobby());
			foreach (string c in System.IO.File.ReadAllLines("/tmp/wpcmds.txt"))
			{
				o.WriteLine("> " + c);
				try { o.WriteLine(g.Run(c)); } catch (Exception e) { o.WriteLine("EXC " + e); }
			}
		}
	}
}
