/*
 * Covers start-up from the title screen: the guest path to the lobby and Facebook login when the
 * account link fails and when it works. It also covers a Facebook id already bound to another
 * user, the forced update popup and the back-key exit popup. Failures are injected through
 * GameServer.Answer, a callback given each request name. It either throws to act as a lost request
 * or returns a result object with a ResultCode in place of the server's, and null is returned for
 * every other request. Setting Answer to null ends the injection. RefusedFacebookLogin runs one
 * failed attempt and leaves the title ready for the next.
 */
using System;
using UnityEngine;
using Xunit;

public class StartupTests
{
	// A Facebook login whose link to the account fails: an error popup with no wait indicator under it, whose OK
	// leads back to the title's login buttons.
	static void RefusedFacebookLogin(GameDriver g, string error)
	{
		string popup = "1_MainObject/dlg_Popup(Clone)";
		Assert.True(g.ToLoginButtons());
		g.Run("tap " + GameDriver.TitlePath + " OnLoginFacebook");
		Assert.True(g.Until(() => g.Find(popup) != null, 300));
		Assert.True(g.Idle());
		Assert.StartsWith(error, g.Text(popup + "/txt_Content"));
		g.Run("tap " + popup + " BTN_Confirm");
	}

	[Fact]
	public void GuestStartUpReachesTheLobbyWithTheServersGoldAndCash()
	{
		using (GameDriver g = new GameDriver(setUp: s => { s.StartGold = 1234; s.StartCash = 56; }))
		{
			Assert.True(g.GuestToLobby());
			g.Run("frames 2");
			// Two frames after arrival the lobby shows exactly the gold and cash the server was
			// seeded with.
			Assert.Equal("1234", g.Text(GameDriver.LobbyPath + "/mGoldLabel"));
			Assert.Equal("56", g.Text(GameDriver.LobbyPath + "/mCashLabel"));
			Assert.True(UserData.Instance.mbGuestMode);
		}
	}

	[Fact]
	public void AFailedFacebookLoginClosesItsWaitAndARetryStoresTheAuthEntryWithTheEmailOnTheServer()
	{
		using (GameDriver g = new GameDriver())
		{
			g.Run("frames 300");	// the title's login buttons
			g.Run("tap " + GameDriver.TitlePath + " OnLoginFacebook");
			// With no Facebook user set yet, the login logs no identity set and must still close
			// its wait.
			Assert.Contains("no identity set", GameDriver.Logged(() => g.Run("frames 30")));
			Assert.True(g.Idle());
			FB.User = "fb100|Ann|ann@example.com";
			// The link's request is lost on the way, then refused; each time the player may log in again.
			g.Server.Answer = m => { if (m == "InsertUserAuthInfo") throw new Exception("lost"); return null; };
			RefusedFacebookLogin(g, WSConstantsTable.sStrErrorInternetProblem_en);
			// A ResultCode of 2008 is shown as the server error text followed by the code.
			g.Server.Answer = m => m == "InsertUserAuthInfo" ? new { ResultCode = 2008, ResultReference = "" } : null;
			RefusedFacebookLogin(g, WSConstantsTable.sStrErrorServer_en + "\n ErrCode : 2008");
			g.Server.Answer = null;
			Assert.True(g.FacebookToLobby());
			WSNetGetUserAuthListData[] rows = null;
			// Asks the server for this user's auth rows; AuthType 1 is the Facebook link checked
			// here, with id, nickname and email from FB.User.
			WSNetworkManager.Instance.GetUserAuthListByID(WSNetworkManager.Instance.UserID, (m, p, e) => rows = p as WSNetGetUserAuthListData[]);
			Assert.True(g.Until(() => rows != null));
			Assert.Contains(rows, r => r.AuthType == 1 && r.AuthID == "fb100" && r.AuthNick == "Ann" && r.AuthEmail == "ann@example.com");
			Assert.False(UserData.Instance.mbGuestMode);

			// A later login with another email updates the link; lost on the way, it too leads back to the login.
			g.Relogin("fb100|Ann|ann@new.example", "", "device-1");
			g.Server.Answer = m => { if (m == "UpdateUserAuth") throw new Exception("lost"); return null; };
			RefusedFacebookLogin(g, WSConstantsTable.sStrErrorInternetProblem_en);
			g.Server.Answer = null;
			Assert.True(g.FacebookToLobby());
			// Once the update goes through, the client's Facebook auth entry carries the new
			// email.
			Assert.Equal("ann@new.example", UserData.Instance.GetAuthInfo(1).AuthEmail);
		}
	}

	[Fact]
	public void AFacebookIdOwnedByAnotherUserMovesThisDeviceToThatUser()
	{
		using (GameDriver g = new GameDriver("fb5|Eve|", device: "phone"))
		{
			Assert.True(g.FacebookToLobby());
			int owner = WSNetworkManager.Instance.UserID;
			g.Relogin("fb5|Eve|", "", "tablet");
			// While ExchangeUserInfoForDevice is refused, the tablet keeps a user id different
			// from the phone's owner.
			g.Server.Answer = m => m == "ExchangeUserInfoForDevice" ? new { ResultCode = 2008, ResultReference = "" } : null;
			RefusedFacebookLogin(g, WSConstantsTable.sStrErrorServer_en + "\n ErrCode : 2008");
			Assert.NotEqual(owner, WSNetworkManager.Instance.UserID);
			g.Server.Answer = null;
			Assert.True(g.FacebookToLobby());
			// Once it goes through, the tablet's user id becomes the owner of fb5.
			Assert.Equal(owner, WSNetworkManager.Instance.UserID);
			Assert.Equal("fb5", UserData.Instance.GetAuthInfo(1).AuthID);
		}
	}

	[Fact]
	public void AVersionThatIsNotCurrentStopsAtTheUpdatePopup()
	{
		using (GameDriver g = new GameDriver(setUp: s => s.CurrentVersion = "9.9.9"))
		{
			string popup = "1_MainObject/dlg_Popup(Clone)";
			Assert.True(g.Until(() => g.Find(popup) != null));
			g.Run("tap " + GameDriver.TitlePath + " OnLoginGuest");
			g.Run("frames 300");
			// Even after a guest tap and 300 frames the game stays in scene 0 with no user id.
			Assert.Equal(0, Application.loadedLevel);
			Assert.Equal(0, WSNetworkManager.Instance.UserID);
			Assert.Equal(WSConstantsTable.sStrPrlogueNeedUpdate_en, g.Text(popup + "/txt_Content"));

			// The confirm opens the store page through Application.OpenURL, seen in the log.
			Assert.Contains("OpenURL: https://play.google.com/", GameDriver.Logged(() => g.Run("tap " + popup + " BTN_Confirm")));
		}
	}

	[Fact]
	public void BackKeyOpensTheExitPopupWhoseCancelReturnsAndOkQuits()
	{
		using (GameDriver g = new GameDriver())
		{
			Assert.True(g.GuestToLobby());
			string popup = "1_MainObject/popup_Exit(Clone)";
			g.Run("key Escape");
			g.Run("tap " + popup + " OnExitCancel");
			Assert.Null(g.Find(popup));
			Assert.False(Engine.QuitRequested);

			g.Run("key Escape");
			g.Run("tap " + popup + " OnExitOK");
			Assert.True(Engine.QuitRequested);
		}
	}
}
