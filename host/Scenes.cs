using UnityEngine;

/// <summary>
/// Unity's part of the scenes: each builder makes the scene's root objects as placeholders carrying the scene's own
/// behaviours, the way the scene files would place them. Tests use the same registration.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene(0, delegate { Root().AddComponent<PrologueScene>(); });
		Engine.RegisterScene(1, delegate { Root().AddComponent<MainMenuScene>(); });
		Engine.RegisterScene(2, delegate
		{
			GameObject cam = Engine.CreatePlaceholder("Camera");
			cam.transform.localPosition = new Vector3(0f, 0f, -10f);
			cam.AddComponent<Camera>().orthographicSize = Screen.height / 2;
			GameObject root = Root();
			root.AddComponent<WSEventTimer>();
			root.AddComponent<WSGameManager>();
			root.AddComponent<GameScene>();
			Engine.CreatePlaceholder("PlayerInput").AddComponent<WSPlayerInput>();
		});
	}

	static GameObject Root() { return Engine.CreatePlaceholder("1_MainObject"); }
}
