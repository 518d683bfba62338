/*
 * Checks the rules the game's own helper types keep, driving them through GameDriver frames at the
 * 30 frames a second that the tests' time notes imply, so each frame count is a timing check.
 * ToGame is the shared starting point, also used by the network tests: it logs in as a guest,
 * picks stage 1, starts it, and returns once the pool manager exists. The tests cover the lobby's
 * character selector, the sound settings and logout, timed fades and tweens, the shared result
 * dialog, pooling with a monster shooter, the input-driven state machine, and glued transforms
 * with an effect bullet.
 */
using UnityEngine;
using Xunit;

/// <summary>Rules of the project's own types (Dialog, sound, pools, tweens, shooter, trigger) that the lobby, the dialogs and the play rest on.</summary>
public class OwnTypesTests
{
	const string Lobby = GameDriver.LobbyPath, Popup = "1_MainObject/dlg_Popup(Clone)";

	/// <summary>Lobby, stage 1 on the map, start: the game scene with its pools.</summary>
	internal static void ToGame(GameDriver g)
	{
		Assert.True(g.GuestToLobby());
		string stages = "1_MainObject/ETCObject/dlg_SelectStage(Clone)";
		g.Run("tap " + Lobby + " OnGameStart");
		g.Run("tap " + stages + "/mGrid/WSStageContent01 OnItemSelected");
		g.Run("tap " + stages + " OnStartGame");
		// Waiting for PoolManager.Instance ensures the game scene has loaded before callers spawn
		// from pools.
		Assert.True(g.Until(() => PoolManager.Instance != null));
	}

	static bool ShowsUpgrade(GameDriver g)
	{
		// The upgrade and unlock panels must be in opposite states, and the result reports which
		// of the two shows.
		Assert.NotEqual(g.Find(Lobby + "/mGoUpgrade").activeSelf, g.Find(Lobby + "/mGoUnlock").activeSelf);
		return g.Find(Lobby + "/mGoUpgrade").activeSelf;
	}

	[Fact]
	public void LobbySelectorReportsToTheMainMenuAlsoWhenKeptThroughTheUpgradeDialog()
	{
		using (GameDriver g = new GameDriver())
		{
			Assert.True(g.GuestToLobby());
			string selector = "1_MainObject/ETCObject/dlg_SelectCharacter(Clone)";
			Assert.True(ShowsUpgrade(g));				// the first witch is owned
			g.Run("tap " + selector + " OnClickSubIcon1");
			Assert.False(ShowsUpgrade(g));				// the second is not
			GameObject kept = g.Find(selector);
			g.Run("tap " + Lobby + " OnUpgradeCharacter");
			g.Run("tap 1_MainObject/ETCObject/dlg_Character_Upgrade(Clone) OnExitDlg");
			// Closing the upgrade dialog keeps the same selector object and its second-witch
			// selection, and the selector still reports to the lobby afterwards.
			Assert.Same(kept, g.Find(selector));
			Assert.False(ShowsUpgrade(g));
			g.Run("tap " + selector + " OnClickSubIcon1");
			Assert.True(ShowsUpgrade(g));
		}
	}

	[Fact]
	public void SettingsMuteMusicAndEffectsAndLogoutAsksFirst()
	{
		using (GameDriver g = new GameDriver("fb7|Ann|ann@example.com"))
		{
			Assert.True(g.FacebookToLobby());
			AudioSource[] sources = WSSoundManager.Instance.GetComponents<AudioSource>();	// music, effects
			string settings = "1_MainObject/dlg_Game_Setting(Clone)";
			g.Run("tap " + Lobby + " OnGameSetting");
			g.Run("tap " + settings + " BTN_BGM");
			// Muting the music leaves its source playing, only silenced.
			Assert.True(sources[0].isPlaying && sources[0].mute);
			g.Run("tap " + settings + " BTN_BGM");
			Assert.True(sources[0].isPlaying && !sources[0].mute);
			g.Run("tap " + settings + " BTN_FX");
			WSSoundManager.Instance.PlayClip("Sound/effect/UI_SND_BUTTEN_COMBINATION", false);
			// With effects muted, PlayClip starts nothing on the effects source.
			Assert.False(sources[1].isPlaying);
			g.Run("tap " + settings + " BTN_FX");
			WSSoundManager.Instance.PlayClip("Sound/effect/UI_SND_BUTTEN_COMBINATION", false);
			Assert.True(sources[1].isPlaying && !sources[1].mute);

			g.Run("tap " + settings + " BTN_Logout");
			Assert.Equal("Log out?", g.Text(Popup + "/txt_Content"));
			g.Run("tap " + Popup + " BTN_Cancle");
			Assert.Null(g.Find(Popup));
			Assert.False(Engine.QuitRequested);
			g.Run("tap " + settings + " BTN_Logout");
			g.Run("tap " + Popup + " BTN_Confirm");
			// Confirming asks the application to quit and ends the Facebook login.
			Assert.True(Engine.QuitRequested);
			Assert.False(FB.IsLoggedIn);
		}
	}

	[Fact]
	public void FadesTitlesTimerAndMusicStopEndOnTimeAndTheWaitIndicatorIsOne()
	{
		using (GameDriver g = new GameDriver())
		{
			Assert.True(g.GuestToLobby());
			int faded = 0, titled = 0, timed = 0;
			string title = "1_MainObject/dlg_BonusTitle(Clone)";
			Dialog.dlg_FadeOut(t => faded++, 0.5f);
			Dialog.dlg_BonusTitle(t => titled++);
			GameObject boss = new GameObject("boss");
			WSTweenInstantTimer timer = WSTweenInstantTimer.Begin(boss, 1f);
			timer.finishProc = FinishProc.DestroyComponent;
			timer.onFinished = t => timed++;
			AudioSource music = WSSoundManager.Instance.GetComponents<AudioSource>()[0];
			Assert.True(music.isPlaying);
			WSSoundManager.Instance.StopBGM(1f);

			// The 0.5 s fade has not ended after 12 frames but has after 18, and its callback
			// fires exactly once.
			g.Run("frames 12");		// 0.4 s
			Assert.Equal(0, faded);
			g.Run("frames 6");		// 0.6 s
			Assert.Equal(1, faded);
			// Partway through the 1 s StopBGM, the music still plays at a reduced volume.
			Assert.True(music.isPlaying && music.volume < 1f);
			g.Run("frames 15");		// 1.1 s
			Assert.Equal(1, timed);
			// FinishProc.DestroyComponent removes the timer component once its onFinished has run.
			Assert.Empty(boss.GetComponents<WSTweenInstantTimer>());
			Assert.False(music.isPlaying);
			Assert.Equal(0, titled);
			// The bonus title is still shown at 1.1 s and is gone by 2.1 s, calling its callback
			// once.
			Assert.NotNull(g.Find(title));
			g.Run("frames 30");		// 2.1 s
			Assert.Equal(1, titled);
			Assert.Null(g.Find(title));

			Dialog.dlg_Wait(true);
			Dialog.dlg_Wait(true);
			Transform root = g.Find("1_MainObject").transform;
			Transform[] waits = System.Array.FindAll(root.GetComponentsInChildren<Transform>(true), t => t.name == "dlg_Wait");
			// Two show calls leave a single wait indicator, counted with inactive children
			// included, and one hide call hides it.
			Assert.True(waits.Length == 1 && waits[0].gameObject.activeSelf);
			Dialog.dlg_Wait(false);
			Assert.False(waits[0].gameObject.activeSelf);
		}
	}

	[Fact]
	public void BlinkFlashAndShakeEndWhereTheyStartedAndCallOnFinished()
	{
		using (GameDriver g = new GameDriver())
		{
			GameObject go = new GameObject("witch");
			UISprite sprite = go.AddComponent<UISprite>();
			Vector3 origin = new Vector3(10f, 20f, 0f);
			go.transform.localPosition = origin;
			int done = 0;
			WSTweenTimeAlpha.Begin(go, 0.1f, 1f, 0f, 1.5f).onFinished = t => done++;		// the witch's hit immunity
			WSTweenTimeColor.Begin(go, 0.15f, Color.white, Color.red, 0.5f).onFinished = t => done++;	// a monster's hit flash
			UITweener.Begin<WSTweenShaker>(go, 1f).onFinished = t => done++;
			bool blinked = false, flashed = false, shook = false;
			// Samples every frame for 14 frames, about 0.47 s, so that a momentary blink, red
			// flash or shift in position is caught.
			for (int i = 0; i < 14; i++)
			{
				g.Run("frames 1");
				blinked |= sprite.alpha == 0f;
				flashed |= sprite.color.g == 0f;
				shook |= go.transform.localPosition != origin;
			}
			Assert.True(blinked && flashed && shook);
			g.Run("frames 35");
			// After 49 frames, about 1.6 s, all three have finished, each calling onFinished once,
			// and each has restored the alpha, color and position it started from.
			Assert.Equal(3, done);
			Assert.Equal(1f, sprite.alpha);
			Assert.Equal(Color.white, sprite.color);
			Assert.Equal(origin, go.transform.localPosition);
		}
	}

	[Fact]
	public void ResultDialogsOpenInTheirModesAndCloseThroughTheCallersCallback()
	{
		using (GameDriver g = new GameDriver())
		{
			ToGame(g);
			string dlg = "1_MainObject/dlg_StageClear(Clone)";
			int closed = 0;
			Dialog.dlg_PauseGame(() => closed++, 120, 30);
			// Pause, clear and game over share one dialog object, and the title sprite tells the
			// modes apart.
			Assert.Equal("img_pause", g.Find(dlg + "/mTitleSprite").GetComponent<UISprite>().spriteName);
			// The pause dialog freezes the game manager until it is closed, and exiting it runs
			// the caller's callback once.
			Assert.True(WSGameManager.Instance.FreezeMode);
			g.Run("tap " + dlg + " OnExitDlg");
			Assert.Equal(1, closed);
			Assert.False(WSGameManager.Instance.FreezeMode);
			Assert.Null(g.Find(dlg));

			Dialog.dlg_StageClear(() => closed++, 120, 30);
			Assert.Equal("img_clear", g.Find(dlg + "/mTitleSprite").GetComponent<UISprite>().spriteName);
			// The coin label shows the third argument.
			Assert.Equal("30", g.Text(dlg + "/mGetCoinLabel"));
			g.Run("tap " + dlg + " OnExitDlg");
			Assert.Equal(2, closed);

			Dialog.dlg_GameOver(() => closed++, 120, 30);
			Assert.Equal("img_failed", g.Find(dlg + "/mTitleSprite").GetComponent<UISprite>().spriteName);
			g.Run("tap " + dlg + " OnGameLobby");		// a failed stage closes without asking
			Assert.Equal(3, closed);
			Assert.Null(g.Find(dlg));
		}
	}

	[Fact]
	public void PoolReusesDespawnedCopiesAndAMonsterShooterFiresOncePerInterval()
	{
		using (GameDriver g = new GameDriver())
		{
			ToGame(g);
			GameObject bat = PoolManager.Spawn("Mob_Bat1");
			// A despawned copy is deactivated and handed back by the next Spawn of the same name,
			// while a further Spawn made while it is active creates a new copy.
			PoolManager.Despawn(bat);
			Assert.False(bat.activeSelf);
			Assert.Same(bat, PoolManager.Spawn("Mob_Bat1"));
			Assert.True(bat.activeSelf);
			Assert.NotSame(bat, PoolManager.Spawn("Mob_Bat1"));

			WSTinyBulletManager shooter = bat.GetComponent<WSTinyBulletManager>();
			shooter.mShootData = DataManager.GetSHOOT(61);		// one way, slow: no shot leaves the screen here
			shooter.mfShootInterval = 0.5f;
			shooter.mfShootDuration = 0f;
			shooter.ReStart();
			Transform shots = WSGameManager.Instance.mMonBulletRoot;
			System.Func<int> flying = () => { int n = 0; for (int i = 0; i < shots.childCount; i++) if (shots.GetChild(i).gameObject.activeSelf) n++; return n; };
			// A 0.5 s interval is 15 frames: no shot after 13 frames, one after 17, still one
			// after 27, and two after 33. So the shooter fires once per interval and not at the
			// start.
			g.Run("frames 13");
			Assert.Equal(0, flying());
			g.Run("frames 4");
			Assert.Equal(1, flying());
			g.Run("frames 10");
			Assert.Equal(1, flying());
			g.Run("frames 6");
			Assert.Equal(2, flying());
		}
	}

	[Fact]
	public void PlayerInputTriggerMovesTheAnimationStateWithTheDragAndBack()
	{
		using (new GameDriver())
		{
			WSPlayerInput input = new GameObject("input").AddComponent<WSPlayerInput>();
			WSStateMachine sm = new WSStateMachine();
			foreach (string key in new[] { "aniidle", "aniup", "anidown" })
				sm.AddState(key, new WSState(), new WSPlayerInputTrigger(sm, key, input));
			sm.AddState("anidie", new WSState());
			sm.InitializeState(sm.GetState("aniidle"), sm.GetTrigger("aniidle"));
			foreach (string key in new[] { "aniup", "anidown", "aniidle" })
			{
				input.mMeanSpeedY = key == "aniup" ? WSConstantsTable.sThresholdSpeed : key == "anidown" ? -WSConstantsTable.sThresholdSpeed : 0f;
				// Three FrameMove calls are given for a speed at the threshold, or at zero, to
				// switch the state, and the check covers both the key and the state object.
				for (int i = 0; i < 3; i++) sm.FrameMove();
				Assert.Equal(key, sm.CurrKey);
				Assert.Same(sm.GetState(key), sm.CurrState);
			}
			// The witch dies while the drag's change to "aniup" is pending: dead, she follows no drag.
			input.mMeanSpeedY = WSConstantsTable.sThresholdSpeed;
			sm.FrameMove();
			sm.ChangeState("anidie");
			input.mMeanSpeedY = 0f;
			for (int i = 0; i < 5; i++) sm.FrameMove();
			// The pending drag change is not applied over anidie, and later frames at zero speed
			// do not bring back aniidle either.
			Assert.Equal("anidie", sm.CurrKey);
		}
	}

	[Fact]
	public void GluedObjectsHoldTheirOffsetOnTheFollowedAxisAndAnEffectBulletFadesOutASecondAfterItsLife()
	{
		using (GameDriver g = new GameDriver())
		{
			Transform witch = new GameObject("witch").transform;
			witch.localPosition = new Vector3(10f, 20f, 0f);
			WSGluTransform onY = new GameObject("onY").AddComponent<WSGluTransform>(), onX = new GameObject("onX").AddComponent<WSGluTransform>();
			onY.mAxis = WSGluTransform.eGluAxis.GluAxis_Y;
			onX.mAxis = WSGluTransform.eGluAxis.GluAxis_X;
			foreach (WSGluTransform glu in new[] { onY, onX }) { glu.mOffset = new Vector3(5f, 20f, -1f); glu.mTargetTransform = witch; }
			GameObject shot = new GameObject("shot");
			UISprite sprite = shot.AddComponent<UISprite>();
			WSEffectBullet bullet = shot.AddComponent<WSEffectBullet>();
			bullet.mDelayTime = 1f;
			bullet.mLifeTime = 2f;
			g.Run("frames 45");
			// Only the followed axis is set, to target plus offset: onY gets y = 20 + 20 = 40 and
			// onX gets x = 10 + 5 = 15, while the other axes, z included, stay 0.
			Assert.Equal(new Vector3(0f, 40f, 0f), onY.transform.localPosition);
			Assert.Equal(new Vector3(15f, 0f, 0f), onX.transform.localPosition);
			// At 45 frames, 1.5 s, the bullet is still fully opaque.
			Assert.Equal(1f, sprite.color.a);
			g.Run("frames 50");		// 3.2 s: its 2 s of life and the fade-out of a second are over
			// Unity's overloaded equality makes a destroyed component compare equal to null.
			Assert.True(bullet == null);
		}
	}
}
