/*
 * Plays two or three Facebook players against one GameServer. Relogin restarts the engine as
 * another user and device, so what one player did is seen by the next login. Start creates the
 * driver and reaches the lobby, OpenRanking opens the ranking and waits for its rows, and Yes
 * confirms a question and returns the text of the answer popup. Friends are a semicolon-separated
 * list of id|name|flag entries, where true marks a friend who plays and false one who can only be
 * invited. The ranking's first row is the object named Row, and the second is found by its clone
 * suffix.
 */
using UnityEngine;
using Xunit;

/// <summary>Ranking and friends, hats, invites, renting a friend's witch and the message box: two players are two
/// Facebook logins (two devices) on the same server.</summary>
public class SocialTests
{
	const string Rank = "1_MainObject/ETCObject/dlg_RankingFriend(Clone)", Rows = Rank + "/mRankingDraggablePanel/Row",
		Popup = "1_MainObject/dlg_Popup(Clone)", Rent = "1_MainObject/dlg_FriendConfirm(Clone)";

	// fbUser "id|name|", device id = the Facebook id.
	static GameDriver Start(string fbUser, string friends)
	{
		// The Facebook id before the first bar doubles as the device id, so each player gets its
		// own device on the same server.
		GameDriver g = new GameDriver(fbUser, friends, fbUser.Split('|')[0]);
		ToLobby(g);
		return g;
	}

	static void ToLobby(GameDriver g)
	{
		Assert.True(g.FacebookToLobby());
		g.Run("frames 3");
	}

	// The other player: the engine started afresh as the driver does, on the same server.
	static void Relogin(GameDriver g, string fbUser, string friends)
	{
		g.Relogin(fbUser, friends, fbUser.Split('|')[0]);
		ToLobby(g);
	}

	static void OpenRanking(GameDriver g, int rows)
	{
		g.Run("tap " + GameDriver.LobbyPath + " OnRanking");
		// With two or more rows the wait is for Row(Clone), which exists only once the second row
		// has been built.
		Assert.True(g.Until(() => g.Find(Rows + (rows > 1 ? "(Clone)" : "")) != null));
		g.Run("frames 3");
	}

	// Answers the open question with yes; the answer popup's text (the popup is closed).
	static string Yes(GameDriver g)
	{
		// The first confirm answers the question. The reply popup then opens, and its text is read
		// before the second confirm closes it.
		g.Run("tap " + Popup + " BTN_Confirm");
		Assert.True(g.Until(() => g.Find(Popup) != null, 100));
		string text = g.Text(Popup + "/txt_Content");
		g.Run("tap " + Popup + " BTN_Confirm");
		return text;
	}

	/// <summary>
	/// True when the row's send-hat button accepts taps.
	/// </summary>
	static bool SendEnabled(GameDriver g, string row) { return g.Find(row + "/mSendHat").GetComponentInChildren<UIButton>().isEnabled; }

	[Fact]
	public void RankingListsFriendsByScoreWithStageAndNameAndAHatGoesOnceADayAndTheFriendToBeatFliesInAtPlay()
	{
		using (GameDriver g = Start("f2|Bob|", "f1|Ann|true"))
		{
			string reply = null;
			// The second comma field of StartUserPlay's reply is passed to EndUserPlayStage, which
			// records 500 points as a cleared stage 1 for this player.
			WSNetworkManager.Instance.StartUserPlay(1, 1, "", (m, p, e) => reply = ((WSNetResultInfo)p).ResultReference);
			Assert.True(g.Until(() => reply != null));
			WSNetworkManager.Instance.EndUserPlayStage(int.Parse(reply.Split(',')[1]), 500, 0, "", "", true, false, (m, p, e) => reply = "ended");
			Assert.True(g.Until(() => reply == "ended"));

			Relogin(g, "f1|Ann|", "f2|Bob|true");
			OpenRanking(g, 2);
			// Rows are ranked by score: the player with 500 comes first, and the player logged in
			// now follows with 0.
			Assert.Equal(new[] { "1", "Bob", "500", "2", "Ann", "0" }, new[] { g.Text(Rows + "/mRankOutLabel"), g.Text(Rows + "/mFriendNameLabel"),
				g.Text(Rows + "/mFriendPointLabel"), g.Text(Rows + "(Clone)/mRankOutLabel"), g.Text(Rows + "(Clone)/mFriendNameLabel"), g.Text(Rows + "(Clone)/mFriendPointLabel") });
			// Bob cleared stage 1 and is on stage 2; Ann is on stage 1 (the stage map's icons).
			Assert.Equal("Worldmap_st02", g.Find(Rows + "/mStageSprite").GetComponent<UISprite>().spriteName);
			Assert.Equal("Worldmap_st01", g.Find(Rows + "(Clone)/mStageSprite").GetComponent<UISprite>().spriteName);
			// The own row, second here, has no send button.
			Assert.False(g.Find(Rows + "(Clone)/mSendHat").activeSelf);
			UserData.Instance.mBuddyScoreList[0].SendDate = System.DateTime.Now.AddYears(-1);	// a hat to Bob a year ago to the day
			// One frame after the send date is moved a year back, the friend's button is enabled
			// again.
			g.Run("frames 1");
			Assert.True(SendEnabled(g, Rows));

			g.Run("tap " + Rows + " OnClickSendHat");
			Assert.Equal("Hat sent!", Yes(g));
			// Sending also credits the sender, whose hat count reads 1.
			Assert.True(g.Until(() => g.Text(Rank + "/mHatCountLabel") == "1"));
			Assert.False(SendEnabled(g, Rows));

			g.Run("tap " + Rank + " OnExitDlg");
			// The rows are rebuilt on reopening and the button stays disabled, so the once-a-day
			// rule does not rest on the old rows.
			OpenRanking(g, 2);
			Assert.False(SendEnabled(g, Rows));

			// At the next play Bob, the only (so the highest) friend to beat, flies in as the rival.
			string witch = "1_MainObject/dlg_ChoiceWitch(Clone)/mWitchSlots0/mWitchSlotPrefab(Clone)";
			g.Run("tap " + Rank + " OnExitDlg");
			g.Run("tap " + GameDriver.LobbyPath + " OnGameStart");
			g.Run("tap 1_MainObject/ETCObject/dlg_SelectStage(Clone) OnStartGame");
			Assert.True(g.Until(() => g.Find(witch) != null));
			g.Run("tap " + witch + " OnChoiceWitch");
			// The rival appears as TargetPlayer under the drop item root, awaited with a limit of
			// 300.
			Assert.True(g.Until(() => g.Find("1_MainObject/mDropItemRoot/TargetPlayer(Clone)") != null, 300));
		}
	}

	[Fact]
	public void TheOwnRowsHatSwitchIsSentOnLeavingAndThenAFriendsHatIsRefused()
	{
		using (GameDriver g = Start("f1|Ann|", "f2|Bob|true"))
		{
			Relogin(g, "f2|Bob|", "f1|Ann|true");
			OpenRanking(g, 2);
			Assert.True(g.Find(Rows + "/mSendOnOff").activeSelf);
			// The switch changes only on screen. Leaving the ranking sends it, so the wait holds
			// until NotHat reads 1 and the lobby is back.
			g.Run("tap " + Rows + "/mSendOnOff OnClick");
			g.Run("tap " + Rank + " OnExitDlg");
			Assert.True(g.Until(() => UserData.Instance.mUserInfoData.NotHat == 1 && g.InLobby()));

			Relogin(g, "f1|Ann|", "f2|Bob|true");
			OpenRanking(g, 2);
			// Back as the first player, a hat to the friend who turned hats off is refused.
			g.Run("tap " + Rows + "(Clone) OnClickSendHat");
			Assert.Equal("You cannot send a hat now.", Yes(g));
		}
	}

	[Fact]
	public void AFriendsWitchIsRentedForHatsAndJoinsTheNextPlayOnly()
	{
		using (GameDriver g = Start("f1|Ann|", "f2|Bob|true"))
		{
			// This player's friends add one who does not play, whose invite below earns the second
			// hat.
			Relogin(g, "f2|Bob|", "f1|Ann|true;f3|Cid|false");
			OpenRanking(g, 2);
			g.Run("tap " + Rows + "(Clone) OnUseFriendWitch");
			// The rent needs 2 hats, and with none owned the OK is refused.
			Assert.Equal("2", g.Text(Rent + "/mNeedCountLabel"));
			Assert.Equal("100", g.Text(Rent + "/mLevelInfoSlot1/HP"));
			g.Run("tap " + Rent + " OnOK");
			Assert.Equal("Not enough hats.", Yes(g));

			// Sending a hat and inviting the non-player each add one, bringing the count to 2. The
			// wait on HatCount covers the invite's reward arriving late.
			g.Run("tap " + Rows + "(Clone) OnClickSendHat");
			Yes(g);
			g.Run("tap " + Rank + " OnFriendList");
			Assert.True(g.Until(() => g.Find(Rank + "/mFriendDraggablePanel/Row") != null));
			g.Run("tap " + Rank + "/mFriendDraggablePanel/Row OnInviteFriend");
			Assert.True(g.Until(() => g.Find(Popup) != null));
			g.Run("tap " + Popup + " BTN_Confirm");
			Assert.True(g.Until(() => UserData.Instance.HatCount == 2));
			g.Run("tap " + Rent + " OnOK");
			Assert.Equal("Witch rented!", Yes(g));
			// Renting spends both hats. The rented witch belongs to user id 1, and the witch
			// choice dialog later labels it with the first player's name.
			Assert.True(g.Until(() => g.Text(Rank + "/mHatCountLabel") == "0"));
			Assert.Equal(1, UserData.Instance.mSelectedFriendWitch.witchInfo.UserID);

			g.Run("tap " + Rank + " OnExitDlg");
			g.Run("tap " + GameDriver.LobbyPath + " OnGameStart");
			g.Run("tap 1_MainObject/ETCObject/dlg_SelectStage(Clone) OnStartGame");
			Assert.True(g.Until(() => g.Find("1_MainObject/dlg_ChoiceWitch(Clone)/mWitchSlots0/mWitchSlotPrefab(Clone)") != null));
			Assert.True(g.Until(() => g.Text("1_MainObject/dlg_ChoiceWitch(Clone)/mFriendLabel") == "Ann"));
			g.Run("tap 1_MainObject/dlg_ChoiceWitch(Clone)/mWitchSlots0/mWitchSlotPrefab(Clone) OnChoiceWitch");
			Assert.True(g.Until(() => g.Find("1_MainObject/dlg_GameMain(Clone)") != null));
			// Pausing and returning to the lobby ends the play, after which the rental is cleared,
			// so it lasts for one play only.
			g.Run("tap 1_MainObject/dlg_GameMain(Clone) OnPause");
			g.Run("tap 1_MainObject/dlg_StageClear(Clone) OnGameLobby");
			g.Run("tap " + Popup + " BTN_Confirm");
			Assert.True(g.Until(g.InLobby));
			Assert.Null(UserData.Instance.mSelectedFriendWitch);
		}
	}

	[Fact]
	public void FriendsTabInvitesAFriendWhoDoesNotPlayAndCountsTheReward()
	{
		using (GameDriver g = Start("f1|Ann|", "f2|Bob|true;f3|Cid|false"))
		{
			OpenRanking(g, 1);
			g.Run("tap " + Rank + " OnFriendList");
			string friend = Rank + "/mFriendDraggablePanel/Row", reward = Rank + "/mFriendItemDraggablePanel/Row";
			Assert.True(g.Until(() => g.Find(friend) != null));
			Assert.Equal("Cid", g.Text(friend + "/mFriendNameLabel"));
			// Only the friend who does not play is listed, so no second row exists.
			Assert.Null(g.Find(friend + "(Clone)"));
			// The first invite reward needs 1 invite and stays unchecked until the invite below.
			Assert.Equal("1", g.Text(reward + "/mConditionLabel"));
			Assert.False(g.Find(reward + "/mCheck").activeSelf);

			g.Run("tap " + friend + " OnInviteFriend");
			Assert.True(g.Until(() => g.Find(Popup) != null));
			Assert.Equal("Invitation sent. You got a hat!", g.Text(Popup + "/txt_Content"));
			Assert.False(g.Find(friend + "/mButton").GetComponent<UIButton>().isEnabled);
			Assert.True(g.Find(reward + "/mCheck").activeSelf);
			g.Run("frames 3");
			Assert.Equal("Invited 1", g.Text(Rank + "/mInviteFriendLabel"));

			g.Run("tap " + Popup + " BTN_Confirm");
			g.Run("tap " + Rank + " OnExitDlg");
			Assert.True(g.Until(() => g.Text(GameDriver.LobbyPath + "/mMessageCountLabel") == "1"));
			// After the invite, the lobby shows one waiting message and 1500 gold, the default
			// 1000 plus 500.
			Assert.Equal("1500", g.Text(GameDriver.LobbyPath + "/mGoldLabel"));
		}
	}

	[Fact]
	public void MessageBoxListsTheServersMessagesAndSaysWhenEmpty()
	{
		using (GameDriver g = Start("f1|Ann|", "f2|Bob|true"))
		{
			string box = "1_MainObject/ETCObject/dlg_MessageBox(Clone)", row = box + "/mMessageDraggablePanel/Row";
			g.Run("tap " + GameDriver.LobbyPath + " OnGiftBox");
			Assert.True(g.Until(() => g.Find(Popup) != null));
			Assert.Equal("No messages.", g.Text(Popup + "/txt_Content"));
			UserData.Instance.mMessageUpdateTime = System.DateTime.Now.AddHours(-1);	// counted an hour ago: the lobby counts again
			g.Run("frames 1");
			// One frame later the time is within the last minute, so an hour-old count time makes
			// the lobby count messages again.
			Assert.True(UserData.Instance.mMessageUpdateTime > System.DateTime.Now.AddMinutes(-1));

			Relogin(g, "f2|Bob|", "f1|Ann|true");
			OpenRanking(g, 2);
			g.Run("tap " + Rows + "(Clone) OnClickSendHat");
			Yes(g);

			Relogin(g, "f1|Ann|", "f2|Bob|true");
			// The hat from the other player arrives as a message, counted in the lobby after
			// login.
			Assert.True(g.Until(() => g.Text(GameDriver.LobbyPath + "/mMessageCountLabel") == "1"));
			g.Run("tap " + GameDriver.LobbyPath + " OnGiftBox");
			Assert.True(g.Until(() => g.Find(row) != null));
			Assert.Equal("A hat from a friend", g.Text(row + "/mExplainLabel"));
			Assert.Equal("1", g.Text(row + "/mItemCountLabel"));
			Assert.Equal("item_hat", g.Find(row + "/mItemIconSprite").GetComponent<UISprite>().spriteName);
			Assert.NotEqual("", g.Text(row + "/mMessageDateLabel"));
			Assert.True(g.Until(() => g.Text(box + "/mMessageCountLabel") == "Messages  (1)"));

			g.Run("tap " + box + " OnExitDlg");
			// Closing the box after viewing sets the lobby count back to 0.
			Assert.True(g.Until(() => g.Text(GameDriver.LobbyPath + "/mMessageCountLabel") == "0"));
		}
	}
}
