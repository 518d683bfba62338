/*
 * Exercises the network manager's two ways of delivering an answer: the callback passed with a
 * call, and the onReceiveNetResult broadcast. Each test runs inside a GameDriver that owns the
 * server and the scenes for that test. Answers arrive only on later frames, so every check waits
 * through Until. The tests cover the order of the two deliveries, a refresh that is only partly
 * done, empty and failed lists, the error popup that restarts the game, and a refusal that the
 * client's own copy of its data would not predict.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The client against the server stand-in, through the game's scripts that call it and the rules they rest on.</summary>
public class NetworkTests
{
	const string Lobby = GameDriver.LobbyPath, Popup = "1_MainObject/dlg_Popup(Clone)";

	[Fact]
	public void BuyIsAnsweredAfterTheCallCallbackFirstAndTheShopsRefreshIsIncompleteUntilDone()
	{
		using (GameDriver g = new GameDriver())
		{
			Assert.True(g.GuestToLobby());
			Dialog.dlg_Gold_Shop();
			// Binds the shop dialog's OnResultDoUserBuy by name to the result delegate type, so
			// the test's callback can forward to it; CreateDelegate throws if no such method
			// exists or its signature differs.
			OnReceiveNetResult shop = (OnReceiveNetResult)Delegate.CreateDelegate(typeof(OnReceiveNetResult),
				g.Find("1_MainObject/dlg_Gold_Shop(Clone)").GetComponent<dlg_Gold_Shop_script>(), "OnResultDoUserBuy");
			WSNetworkManager net = WSNetworkManager.Instance;
			List<string> seen = new List<string>();
			net.onReceiveNetResult += (m, p, e) => { if (m == "DoUserBuy") seen.Add("broadcast " + m); };
			net.DoUserBuy(6, (m, p, e) => { seen.Add("callback " + m + " " + ((WSNetResultInfo)p).ResultCode); shop(m, p, e); });	// gold01: 10 cash for 1000 gold
			// Nothing is recorded yet, because the answer is handled only while frames run.
			Assert.Empty(seen);
			Assert.True(g.Until(() => UserData.Instance.GetGold() == 2000));
			// For the same answer, the call's own callback runs before the broadcast subscribers.
			Assert.Equal(new[] { "callback DoUserBuy 0", "broadcast DoUserBuy" }, seen);
			Assert.False(net.CompleteGetUserData);			// the item list of the same refresh is still on its way
			Assert.True(g.Until(() => net.CompleteGetUserData));
			// The 10 cash paid for the item is gone once the refresh completes.
			Assert.Equal(0, UserData.Instance.GetCash());
		}
	}

	[Fact]
	public void ListIsCountZeroWhenEmptyAnExceptionWhenBadAndAWwwErrorWhenUnreachableWhosePopupRestarts()
	{
		using (GameDriver g = new GameDriver())
		{
			string said = null;
			object rows = null;
			WSNetworkManager net = WSNetworkManager.Instance;
			net.GetUserMassageListByID((m, p, e) => said = m + " " + e);		// nobody logged in: an answer without a list
			Assert.True(g.Until(() => said != null));
			// With no login, the request ends in WSNE_EXCEPTION rather than in an empty list.
			Assert.Equal("GetUserMessageListByID WSNE_EXCEPTION", said);

			Assert.True(g.GuestToLobby());
			net.GetUserMassageListByID((m, p, e) => { said = m + " " + e; rows = p; });
			Assert.True(g.Until(() => rows != null));
			Assert.Equal("GetUserMessageListByID WSNE_COUNTZERO", said);
			// An empty list comes back as an empty array, not null, since the wait above required
			// rows to be non-null.
			Assert.Empty((WSNetGetUserMessageListData[])rows);

			List<string> broadcast = new List<string>();
			net.onReceiveNetResult += (m, p, e) => broadcast.Add(m + " " + e);
			// With the server stopped, the gift box's list request fails as WSNE_WWWERROR, and the
			// popup shows the connection-problem text.
			g.Server.Stop();
			g.Run("tap " + Lobby + " OnGiftBox");
			Assert.True(g.Until(() => g.Find(Popup) != null));
			Assert.Contains("GetUserMessageListByID WSNE_WWWERROR", broadcast);
			Assert.Equal(WSConstantsTable.sStrErrorInternetProblem_en, g.Text(Popup + "/txt_Content"));
			g.Run("tap " + Popup + " BTN_Confirm");
			// Confirming the error popup loads scene 0.
			Assert.Equal(0, Application.loadedLevel);
			// The lobby's scene object is gone; the next broadcast drops its handler.
			Assert.True(g.Until(() => broadcast.Contains("CheckAppVersion WSNE_WWWERROR")));
			Assert.DoesNotContain(net.onReceiveNetResult.GetInvocationList(), d => d.Target is MainMenuScene);
		}
	}

	[Fact]
	public void ContinueRefusedForWantOfCashOffersTheCashShop()
	{
		using (GameDriver g = new GameDriver())
		{
			OwnTypesTests.ToGame(g);							// 10 cash; a continue costs 5
			int spent = -1, refused = -1;
			WSNetworkManager.Instance.DoUserBuy(6, (m, p, e) => spent = ((WSNetResultInfo)p).ResultCode);	// the server's cash goes, the client's copy stays
			Assert.True(g.Until(() => spent == 0));
			Assert.Equal(10, UserData.Instance.GetCash());
			WSNetworkManager.Instance.onReceiveNetResult += (m, p, e) => { if (m == "ContinueUserPlayStage") refused = ((WSNetResultInfo)p).ResultCode; };
			Dialog.dlg_GameOver(null, 0, 0);
			// Continuing from the game-over dialog opens the continue popup, and its OK sends the
			// request the server turns down, although the client still shows 10 cash.
			g.Run("tap 1_MainObject/dlg_StageClear(Clone) OnGameContinue");
			g.Run("tap 1_MainObject/dlg_ContinuePopup(Clone) OnOK");
			Assert.True(g.Until(() => g.Find(Popup) != null));
			Assert.Equal(2006, refused);
			Assert.Equal("Not enough star coins. Get more?", g.Text(Popup + "/txt_Content"));
			g.Run("tap " + Popup + " BTN_Confirm");
			Assert.Null(g.Find("1_MainObject/dlg_ContinuePopup(Clone)"));
			// Confirming the refusal popup closes the continue popup and opens the cash shop.
			Assert.NotNull(g.Find("1_MainObject/dlg_Cash_Shop(Clone)"));
		}
	}
}
