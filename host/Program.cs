using System;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, starts the game-server stand-in on loopback (unless WS_HOSTMAP points the game
/// elsewhere), loads scene 0 and reads typed commands, one a line.
/// </summary>
public static class Program
{
	public static GameServer StartServer()
	{
		GameServer server = new GameServer();
		// WS_START_ITEMS "itemID:count,...": items a new user of the server stand-in starts with.
		foreach (string kv in (Environment.GetEnvironmentVariable("WS_START_ITEMS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			server.StartItems[int.Parse(kv.Split(':')[0])] = int.Parse(kv.Split(':')[1]);
		server.Start();
		string at = "127.0.0.1:" + server.Port;
		Engine.HostMap = "api.game.example=" + at + ";assets.game.example=" + at;
		Console.Error.WriteLine("Server stand-in at " + at + "; another host joins it with WS_HOSTMAP=\"" + Engine.HostMap + "\"");
		return server;
	}

	public static int Main()
	{
		Scenes.Register();
		GameServer server = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WS_HOSTMAP")) ? StartServer() : null;
		Application.LoadLevel(0);
		Engine.Step();
		string line;
		StringBuilder output = new StringBuilder();
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			bool go = Shell.Execute(line, output);
			Console.Write(output.ToString());
			output.Clear();
			if (!go) break;
		}
		if (server != null) server.Stop();
		return 0;
	}
}
