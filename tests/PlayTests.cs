/*
 * Each test builds a GameDriver with its own server, logs in, and drives the game through the
 * host's tap and drag commands, asserting on label text, sprite names and manager fields. Guest
 * sets the server's starting cash and potion count before the server starts, then fills battle
 * slot 0 with item 101. StartStage takes the lobby to a running play. Play steps frames, steering
 * only on some of them, until a condition holds. Each driver is disposed by its using block, which
 * stops the server and resets the engine, so one test's state does not reach the next.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Playing: the stage map, a stage to its boss, bonus stage and clear, death, game over and continue, pause,
/// the rival bar and a guest's escaped boss. The witch shoots by herself; the tests steer her with the host's drag as a
/// player does, toward the next monster (ram: onto it; dodge: away from the boss) and drink an equipped potion (slot 0)
/// below half HP.</summary>
public class PlayTests
{
	/// <summary>
	/// Result is one dialog used for clear, failure and pause; the tests tell these apart by its
	/// title sprite (img_clear, img_failed, img_pause).
	/// </summary>
	const string Map = "1_MainObject/ETCObject/dlg_SelectStage(Clone)", Hud = "1_MainObject/dlg_GameMain(Clone)",
		Result = "1_MainObject/dlg_StageClear(Clone)", Popup = "1_MainObject/dlg_Popup(Clone)", Choice = "1_MainObject/dlg_ChoiceWitch(Clone)";

	static GameDriver Guest(int cash = 10, int potions = 0)
	{
		// The setUp callback runs before Server.Start, so the cash and potion counts are in place
		// before the first login; the slot entry is written after the constructor returns and
		// before the guest login.
		GameDriver g = new GameDriver(setUp: s => { s.StartCash = cash; s.StartItems[101] = potions; });
		PlayerPrefs.SetInt("BattleItemSlot00", 101);
		Assert.True(g.GuestToLobby());
		return g;
	}

	// Another player on the same server, logged in with Facebook.
	static void Login(GameDriver g, string fbUser, string friends)
	{
		// The device id is the first '|' field of the Facebook user, so "f2|Bob|" plays as device
		// "f2" and each identity is a separate player.
		g.Relogin(fbUser, friends, fbUser.Split('|')[0]);
		Assert.True(g.FacebookToLobby());
	}

	static string Sprite(GameDriver g, string path) { return g.Find(path).GetComponent<UISprite>().spriteName; }

	// Lobby -> stage map -> Start (the selected stage) -> the first witch -> the play's help tip closed. True when the
	// tip froze the play while it showed.
	static bool StartStage(GameDriver g)
	{
		g.Run("tap " + GameDriver.LobbyPath + " OnGameStart");
		g.Run("tap " + Map + " OnStartGame");
		Assert.True(g.Until(() => g.Find(Choice + "/mWitchSlots0/mWitchSlotPrefab(Clone)") != null));
		g.Run("tap " + Choice + "/mWitchSlots0/mWitchSlotPrefab(Clone) OnChoiceWitch");
		// The play's help tip (first play only) pauses the game until it is closed.
		Assert.True(g.Until(() => g.Find(Hud) != null || g.Find("1_MainObject/dlg_HelpTip(Clone)") != null, 300));
		// Read before the tip is closed, so it reports whether the play was frozen while the tip
		// showed.
		bool frozen = WSGameManager.Instance.FreezeMode;
		g.Run("tap 1_MainObject/dlg_HelpTip(Clone) OnExitDlg");
		Assert.True(g.Until(() => g.Find(Hud) != null, 300));
		return frozen;
	}

	static bool Play(GameDriver g, Func<bool> done, string mode = "aim", int max = 8000)
	{
		int frame = 0;
		return g.Until(() =>
		{
			WSGameManager gm = WSGameManager.Instance;
			// Steering runs on frames 0, 10, 20 and so on; on the other frames, or while there is
			// no manager or witch yet, only done is checked. done is evaluated on every frame
			// either way.
			if (frame++ % 10 != 0 || gm == null || gm.mPlayerBehaviour == null) return done();
			Vector3 w = gm.mPlayerBehaviour.transform.localPosition;
			Transform next = null;
			// The next monster is the active one with the smallest x still right of the witch:
			// with the witch at x 100 and monsters at 50, 300 and 200, it is the one at 200.
			foreach (Transform t in gm.mMobRoot)
				if (t.gameObject.activeSelf && t.localPosition.x > w.x && (next == null || t.localPosition.x < next.localPosition.x)) next = t;
			// A boss is looked for first, and a middle boss only when no boss is present.
			Component[] boss = gm.mMobRoot.GetComponentsInChildren<WSBossMonBehaviour>();
			if (boss.Length == 0) boss = gm.mMobRoot.GetComponentsInChildren<WSMiddleBossMonBehaviour>();
			// With a boss on screen in dodge mode the witch only moves away from it. Otherwise she
			// follows the next monster in y, and also in x only in ram mode, so aim mode keeps her
			// column.
			if (mode == "dodge" && boss.Length > 0)
			{
				float y = boss[0].transform.localPosition.y;
				// She moves only when within 150 of the boss's height, toward 200 below it if the
				// boss is above zero, else 200 above. Boss at y 100, witch at y 50: gap 50, target
				// -200, so the drag is 0 -250.
				if (Math.Abs(y - w.y) < 150) g.Run("drag 0 " + (int)((y > 0 ? -200 : 200) - w.y));
			}
			else if (next != null) g.Run("drag " + (mode == "ram" ? (int)(next.localPosition.x - w.x) : 0) + " " + (int)(next.localPosition.y - w.y));
			GameObject potion = g.Find(Hud + "/mBattleItemSlot0/mBattleItemPrefab(Clone)");
			// The potion is drunk only while the HUD shows under 50 HP and the witch's
			// mbEnableCollide is true.
			if (potion != null && gm.mPlayerBehaviour != null && gm.mPlayerBehaviour.GetComponent<WSPlayerCollidee>().mbEnableCollide
				&& int.Parse(g.Text(Hud + "/mHPLabel")) < 50)
				g.Run("tap " + Hud + "/mBattleItemSlot0/mBattleItemPrefab(Clone) OnUseBattleItem");
			return done();
		}, max);
	}

	[Fact]
	public void StageMapOpensStageOneAndStartsAPlay()
	{
		using (GameDriver g = Guest())
		{
			g.Run("tap " + GameDriver.LobbyPath + " OnGameStart");
			// For a fresh guest, stage 1 shows its map icon and stage 2 the not-cleared slot.
			Assert.Equal(new[] { "Worldmap_st01", "Itemslot_nonclear" }, new[] { Sprite(g, Map + "/mGrid/WSStageContent01/mIconSpr"),
				Sprite(g, Map + "/mGrid/WSStageContent02/mIconSpr") });
			g.Run("tap " + Map + "/mGrid/WSStageContent02 OnItemSelected");	// locked: ignored
			Assert.Equal("1", g.Text(Map + "/mLabelStage"));
			g.Run("tap " + Map + " OnStartGame");
			Assert.True(g.Until(() => g.Find(Choice + "/mWitchSlots0/mWitchSlotPrefab(Clone)") != null));
			Assert.Equal(2, Application.loadedLevel);
			Assert.True(UserData.Instance.mUserPlayStageID > 0);
			Assert.Equal("Icon_Big_Luna", Sprite(g, Choice + "/mWitchSlots0/mWitchSlotPrefab(Clone)/mIconSpr"));
		}
	}

	[Fact]
	public void AStageIsClearedThroughItsBossAndBonusThenTheNextStageAndTheLobbyShowTheServersScoreAndGold()
	{
		using (GameDriver g = Guest(potions: 10))
		{
			StartStage(g);
			bool crateBar = false;	// a hit bonus crate's HP bar part full
			Assert.True(Play(g, () =>
			{
				// This runs on every frame, not only steering frames, so a bar that is partly
				// drained for a short time is still seen.
				if (WSGameManager.Instance != null)
					foreach (WSProgressBar bar in WSGameManager.Instance.mFrontEffectRoot.GetComponentsInChildren<WSProgressBar>())
						crateBar |= bar.Progress > 0f && bar.Progress < 1f;
				return g.Find(Result) != null;
			}));
			Assert.Equal("img_clear", Sprite(g, Result + "/mTitleSprite"));
			Assert.True(crateBar);
			string points = g.Text(Result + "/mGetPointLabel");

			// Next stage: the same HUD, coins carried. The server's first answer to its start is broken: the error
			// shows, and the start is sent again.
			g.Server.Answer = m => { if (m == "StartUserPlayStage") { g.Server.Answer = null; return new { Broken = 1 }; } return null; };
			// The answer hook clears itself on the first StartUserPlayStage it sees, so only that
			// one reply is broken and the resent start gets the normal handling.
			g.Run("tap " + Result + " OnExitDlg");
			Assert.True(g.Until(() => g.Find("1_MainObject/mBGRoot/BG_Stage02(Clone)") != null));
			Assert.Equal(WSConstantsTable.sStrErrorServer_en, g.Text(Popup + "/txt_Content"));
			g.Run("tap " + Popup + " BTN_Confirm");
			Assert.True(g.Until(() => g.Find("1_MainObject/dlg_StageTitle(Clone)") != null));
			// A condition that never holds just lets the second stage run for 150 frames; Play's
			// result is not checked.
			Play(g, () => false, max: 150);
			// Exactly one active game HUD must exist once the next stage is playing.
			Assert.Single(Array.FindAll(g.Find("1_MainObject").GetComponentsInChildren<WSDlg_GameMain>(), d => d.gameObject.activeSelf));

			g.Run("tap " + Hud + " OnPause");
			Assert.Equal("img_pause", Sprite(g, Result + "/mTitleSprite"));
			string total = g.Text(Hud + "/mCoinLabel");
			g.Run("tap " + Result + " OnGameLobby");
			g.Run("tap " + Popup + " BTN_Confirm");
			Assert.True(g.Until(g.InLobby));
			// The lobby gold is 1000 plus the coin count the HUD showed at the pause, so 37 coins
			// gives 1037.
			Assert.Equal((1000 + int.Parse(total)).ToString(), g.Text(GameDriver.LobbyPath + "/mGoldLabel"));
			g.Run("tap " + GameDriver.LobbyPath + " OnGameStart");
			Assert.True(g.Until(() => g.Text(Map + "/mLabelStage") == "2"));
			g.Run("tap " + Map + "/mGrid/WSStageContent01 OnItemSelected");
			// Selecting stage 1 again must show the cleared play's points as its best record
			// within 30 frames, and as its score.
			Assert.True(g.Until(() => g.Text(Map + "/mLabelBestRecord") == points, 30));
			Assert.Equal(points, g.Text(Map + "/mLabelScore"));
		}
	}

	[Fact]
	public void GameOverContinuesOnceForCashThenTheRefusedContinueOffersTheCashShopAndClosingEndsThePlay()
	{
		using (GameDriver g = Guest(cash: 5))
		{
			StartStage(g);
			Assert.True(Play(g, () => g.Find(Result) != null, "ram"));
			Assert.Equal("img_failed", Sprite(g, Result + "/mTitleSprite"));
			g.Run("tap " + Result + " OnGameContinue");
			g.Run("tap 1_MainObject/dlg_ContinuePopup(Clone) OnOK");
			// After the paid continue the result dialog closes and the witch choice comes back.
			Assert.True(g.Until(() => g.Find(Result) == null && g.Find(Choice + "/mWitchSlots0/mWitchSlotPrefab(Clone)") != null, 30));
			g.Run("tap " + Choice + "/mWitchSlots0/mWitchSlotPrefab(Clone) OnChoiceWitch");

			Assert.True(Play(g, () => g.Find(Result) != null, "ram"));
			g.Run("tap " + Result + " OnGameContinue");
			g.Run("tap 1_MainObject/dlg_ContinuePopup(Clone) OnOK");	// the server has no cash left
			Assert.True(g.Until(() => g.Find(Popup) != null, 30));
			// The refused request leaves no wait indicator showing.
			Assert.True(g.Idle());
			Assert.Equal(DataManager.GetStringNameTable(46), g.Text(Popup + "/txt_Content"));
			g.Run("tap " + Popup + " BTN_Confirm");
			Assert.NotNull(g.Find("1_MainObject/dlg_Cash_Shop(Clone)"));
			g.Run("tap 1_MainObject/dlg_Cash_Shop(Clone) OnExitDlg");
			string coins = g.Text(Result + "/mGetCoinLabel");
			g.Run("tap " + Result + " OnExitDlg");
			Assert.True(g.Until(g.InLobby));
			// Gold is 1000 plus the coins of the ended play, and cash reads 0 after the one paid
			// continue.
			Assert.Equal(new[] { (1000 + int.Parse(coins)).ToString(), "0" },
				new[] { g.Text(GameDriver.LobbyPath + "/mGoldLabel"), g.Text(GameDriver.LobbyPath + "/mCashLabel") });
		}
	}

	[Fact]
	public void AWitchWhoDiesBetweenTheBossThresholdAndItsTitleIsFollowedByTheBossAfterTheNextWitch()
	{
		using (GameDriver g = Guest(cash: 5, potions: 1))
		{
			StartStage(g);
			WSGameManager gm = WSGameManager.Instance;
			bool title = false;
			// Worn down to 60 HP, on to the boss threshold dodging the middle boss, then onto the monsters until she dies.
			Assert.True(Play(g, () => int.Parse(g.Text(Hud + "/mHPLabel")) is > 0 and <= 60, "ram"));
			// The middle boss is dodged until BossPoint reaches mBossCreate.CODITION_POINT.
			Assert.True(Play(g, () => gm.BossPoint >= gm.mBossCreate.CODITION_POINT, "dodge"));
			// title records whether the boss title showed before the result dialog. The witch must
			// die first, so it has to stay false.
			Assert.True(Play(g, () => (title |= g.Find("1_MainObject/dlg_BossTitle(Clone)") != null) || g.Find(Result) != null, "ram"));
			Assert.False(title);
			g.Run("tap " + Result + " OnGameContinue");
			g.Run("tap 1_MainObject/dlg_ContinuePopup(Clone) OnOK");
			Assert.True(g.Until(() => g.Find(Choice + "/mWitchSlots0/mWitchSlotPrefab(Clone)") != null, 30));
			g.Run("tap " + Choice + "/mWitchSlots0/mWitchSlotPrefab(Clone) OnChoiceWitch");
			// She keeps to the top edge, out of the monsters' way, so no kill runs the boss check again.
			Assert.True(g.Until(() => gm.mPlayerBehaviour != null, 30));
			g.Run("drag 0 1000");
			// The boss title must then come without the witch killing anything, within 3000
			// frames.
			Assert.True(g.Until(() => g.Find("1_MainObject/dlg_BossTitle(Clone)") != null, 3000));
		}
	}

	[Fact]
	public void RivalBarShowsTheFriendsScoreToBeatInEveryPlay()
	{
		using (GameDriver g = new GameDriver())
		{
			// Bob plays first, with Ann as a friend, to leave a score for her.
			Login(g, "f2|Bob|", "f1|Ann|true");
			string reply = null;
			// The play is started and ended straight through the network manager. The second comma
			// field of ResultReference, parsed as an int, is passed to EndUserPlayStage with a
			// score of 500.
			WSNetworkManager.Instance.StartUserPlay(1, 1, "", (m, p, e) => reply = ((WSNetResultInfo)p).ResultReference);
			Assert.True(g.Until(() => reply != null));
			WSNetworkManager.Instance.EndUserPlayStage(int.Parse(reply.Split(',')[1]), 500, 0, "", "", true, false, (m, p, e) => reply = "ended");
			Assert.True(g.Until(() => reply == "ended"));
			// Ann logs in next, so Bob's 500 is the score she has to beat.
			Login(g, "f1|Ann|", "f2|Bob|true");
			// The second play checks that the rival bar shows 500 again after being beaten in the
			// first.
			for (int play = 0; play < 2; play++)
			{
				StartStage(g);
				Assert.True(g.Until(() => g.Find(Hud + "/mTargetScoreRoot") != null, 100));
				Assert.Equal("500", g.Text(Hud + "/mLabelTargetScore"));
				Assert.True(Play(g, () => !g.Find(Hud + "/mTargetScoreRoot").activeSelf));	// beaten: no one left to beat
				Assert.True(WSGameManager.Instance.RankPoint > 500);
				g.Run("tap " + Hud + " OnPause");
				g.Run("tap " + Result + " OnGameLobby");
				g.Run("tap " + Popup + " BTN_Confirm");
				Assert.True(g.Until(g.InLobby));
			}
		}
	}

	[Fact]
	public void ThePlaysFirstTipFreezesItAndThePauseDialogsSettingsScaleTheDrag()
	{
		using (GameDriver g = Guest())
		{
			// True because this is the guest's first play, so the tip showed.
			Assert.True(StartStage(g));
			Assert.False(WSGameManager.Instance.FreezeMode);
			string small = "1_MainObject/dlg_GameSettingSmall(Clone)";
			g.Run("tap " + Hud + " OnPause");
			g.Run("tap " + Result + " OnGameSetting");
			// The control setting starts at 1.5x, and BTN_Control moves it to 2x.
			Assert.Equal("1.5x", g.Text(small + "/mLabelControl"));
			g.Run("tap " + small + " BTN_Control");
			Assert.Equal("2x", g.Text(small + "/mLabelControl"));
			g.Run("tap " + small + " OnDestroy");
			g.Run("tap " + Result + " OnExitDlg");
			Transform witch = WSGameManager.Instance.mPlayerBehaviour.transform;
			float y = witch.localPosition.y;
			g.Run("drag 0 30");
			// At 2x a drag of 30 moves the witch 60 in y, within a margin of 1.
			Assert.Equal(y + 60f, witch.localPosition.y, 1f);
		}
	}

	[Fact]
	public void ADodgedMiddleBossLeavesForTheBossAndAGuestWhoseBossEscapesIsSentBackToTheLogin()
	{
		using (GameDriver g = Guest(potions: 10))
		{
			StartStage(g);
			float middleX = 0f;
			bool titleAfterMiddle = false;
			Assert.True(Play(g, () =>
			{
				WSMiddleBossMonBehaviour[] middle = WSGameManager.Instance.mMobRoot.GetComponentsInChildren<WSMiddleBossMonBehaviour>();
				if (middle.Length > 0) middleX = middle[0].transform.localPosition.x;
				titleAfterMiddle |= middleX > 0f && middle.Length == 0 && g.Find("1_MainObject/dlg_BossTitle(Clone)") != null;
				return g.Find(Popup) != null;
			}, "dodge", 12000));
			Assert.True(middleX > 600f && titleAfterMiddle);	// it left to the right, not killed where it stood
			// The popup shows entry 93 of the description table.
			Assert.Equal(DataManager.GetStringDescTable(93), g.Text(Popup + "/txt_Content"));
			g.Run("tap " + Popup + " BTN_Confirm");
			// Confirming sends the guest back to scene 0's login buttons.
			Assert.True(g.ToLoginButtons());
			Assert.Equal(0, Application.loadedLevel);
			FB.User = "fb9|Gus|";
			Assert.True(g.FacebookToLobby());
			Assert.False(UserData.Instance.mbGuestMode);
			// A Facebook login from there must leave guest mode and store fb9 as the AuthID of
			// GetAuthInfo(1).
			Assert.Equal("fb9", UserData.Instance.GetAuthInfo(1).AuthID);
		}
	}
}
