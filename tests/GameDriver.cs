using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Starts the game the way the host does (same scene registration, server stand-in on loopback, scene 0) on a clean
/// engine, and drives it with the host's typed commands.
/// </summary>
public sealed class GameDriver : IDisposable
{
	public const string TitlePath = "1_MainObject/mLogoTitlePrefab(Clone)";
	public const string LobbyPath = "1_MainObject/ETCObject/dlg_MainMenu(Clone)";
	public readonly GameServer Server;

	public GameDriver(string fbUser = "", string fbFriends = "", string device = "device-1", Action<GameServer> setUp = null)
	{
		Server = new GameServer();
		if (setUp != null) setUp(Server);
		Server.Start();
		Relogin(fbUser, fbFriends, device);
	}

	/// <summary>A fresh start of the game (another player when the device and identity differ) on the same server.</summary>
	public void Relogin(string fbUser, string fbFriends, string device)
	{
		Engine.Reset();
		typeof(UserData).GetField("s_inst", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		FB.Logout();
		FB.User = fbUser;
		FB.Friends = fbFriends;
		Engine.DeviceId = device;
		Engine.Language = SystemLanguage.English;
		Engine.HostMap = "api.game.example=127.0.0.1:" + Server.Port + ";assets.game.example=127.0.0.1:" + Server.Port;
		Scenes.Register();
		Application.LoadLevel(0);
		Engine.Step();
	}

	public string Run(string command)
	{
		StringBuilder output = new StringBuilder();
		Shell.Execute(command, output);
		return output.ToString();
	}

	/// <summary>What the game and the stand-ins (the Android side among them) print while the action runs.</summary>
	public static string Logged(Action action)
	{
		System.IO.TextWriter console = Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	public GameObject Find(string path) { return Engine.FindPath(path); }

	public string Text(string path) { return Find(path).GetComponent<UILabel>().text; }

	/// <summary>Runs frames until the condition holds (false if it never does within max frames).</summary>
	public bool Until(Func<bool> condition, int max = 3000)
	{
		for (int i = 0; i < max; i++)
		{
			if (condition()) return true;
			Engine.Step();
		}
		return condition();
	}

	public bool ToLoginButtons()
	{
		return Until(() => Find(TitlePath + "/mLoginGuest") != null && Find(TitlePath + "/mLoginGuest").activeSelf);
	}

	public bool InLobby()
	{
		return Application.loadedLevel == 1 && Find(LobbyPath) != null && Idle();
	}

	/// <summary>No wait indicator shows (no request is pending that the screen waits for).</summary>
	public bool Idle()
	{
		GameObject wait = Find("1_MainObject/dlg_Wait");
		return wait == null || !wait.activeSelf;
	}

	public bool GuestToLobby() { return ToLobby("OnLoginGuest"); }

	public bool FacebookToLobby() { return ToLobby("OnLoginFacebook"); }

	bool ToLobby(string loginButton)
	{
		if (!ToLoginButtons()) return false;
		Run("tap " + TitlePath + " " + loginButton);
		return Until(InLobby);
	}

	public void Dispose()
	{
		Server.Stop();
		Engine.Reset();
	}
}
