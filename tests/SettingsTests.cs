/*
 * Drives the lobby's settings dialog, the help tips, the notice web view and the review buttons
 * with GameDriver text commands. Each test checks the visible labels together with what lands in
 * PlayerPrefs, the engine's quit flag and the logged native calls. Every test builds its own
 * GameDriver in a using block, so teardown runs even when an assertion throws. The help tip test
 * also points PlayerPrefs at a temporary file, so a restart within the test reads back what the
 * first run saved. A tap command names a scene object path, then the handler to invoke and any
 * argument.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The lobby's settings, help tips, the notice page, the review reward and push registration.</summary>
public class SettingsTests
{
	/// <summary>
	/// Paths of instantiated dialog prefabs, which Unity names with the (Clone) suffix, so each
	/// path resolves only while its dialog is open.
	/// </summary>
	const string Setting = "1_MainObject/dlg_Game_Setting(Clone)", Tip = "1_MainObject/dlg_HelpTip(Clone)",
		Popup = "1_MainObject/dlg_Popup(Clone)", Top = "1_MainObject/ETCObject/dlg_TopMenu(Clone)",
		Notice = "1_MainObject/WebViewObject";

	[Fact]
	public void MusicOffMutesThePlayingLobbyMusicAndOnUnmutesIt()
	{
		using (GameDriver g = new GameDriver())
		{
			Assert.True(g.GuestToLobby());
			g.Run("tap " + GameDriver.LobbyPath + " OnGameSetting");
			// The first AudioSource on the sound manager is taken as the lobby music, and it must
			// already be playing and unmuted before the switch is touched.
			AudioSource music = GameObject.Find("04_SoundManager").GetComponents<AudioSource>()[0];
			Assert.True(music.isPlaying && !music.mute);
			g.Run("tap " + Setting + " BTN_BGM");
			Assert.Equal("OFF", g.Text(Setting + "/mLabelBGM"));
			Assert.True(music.mute);
			// The stored OptionBGM value follows the label on each tap: 0 for OFF, 1 for ON.
			Assert.Equal(0, PlayerPrefs.GetInt("OptionBGM"));
			g.Run("tap " + Setting + " BTN_BGM");
			Assert.Equal("ON", g.Text(Setting + "/mLabelBGM"));
			Assert.False(music.mute);
			Assert.Equal(1, PlayerPrefs.GetInt("OptionBGM"));
		}
	}

	[Fact]
	public void AStoredSensitivityAboveThreeIsClampedThenStepsByHalvesAndWrapsToOne()
	{
		using (GameDriver g = new GameDriver())
		{
			// Seven is stored before login so the dialog starts from an out-of-range value, which
			// it shows as 3x.
			PlayerPrefs.SetFloat("OptionControl", 7f);
			Assert.True(g.GuestToLobby());
			g.Run("tap " + GameDriver.LobbyPath + " OnGameSetting");
			Assert.Equal("3x", g.Text(Setting + "/mLabelControl"));
			// Each tap steps up by 0.5 and wraps after 3: from the clamped 3x the taps give 1x,
			// 1.5x, 2x, 2.5x, 3x and back to 1x, six taps in all.
			foreach (string step in new[] { "1x", "1.5x", "2x", "2.5x", "3x", "1x" })
			{
				g.Run("tap " + Setting + " BTN_Control");
				Assert.Equal(step, g.Text(Setting + "/mLabelControl"));
			}
			// After the sixth tap both the in-memory sensitivity and the stored pref read 1, so
			// the wrap is written through.
			Assert.Equal(1f, UserData.Instance.GetControlSense());
			Assert.Equal(1f, PlayerPrefs.GetFloat("OptionControl"));
		}
	}

	[Fact]
	public void LoginAsksForThePushIdAndTurningTheAlarmOffUnregistersWhenSettingsClose()
	{
		using (GameDriver g = new GameDriver())
		{
			// Logged captures the log output of the action, so the login can be checked for the
			// push id request and for registration with 1.
			string log = GameDriver.Logged(() => Assert.True(g.GuestToLobby()));
			Assert.Contains(".SendUnityRegisterID()", log);
			Assert.Contains(".Register(1)", log);
			g.Run("tap " + GameDriver.LobbyPath + " OnGameSetting");
			// The alarm switch is a checkbox that also tells the dialog; the dialog's OK closes it.
			log = GameDriver.Logged(() =>
			{
				g.Run("tap " + Setting + "/m_CheckBoxMessage OnClick");
				g.Run("tap " + Setting + " BTN_MSGARRIVE");
			});
			Assert.Equal("OFF", g.Text(Setting + "/mLabelMessage"));
			// Toggling the alarm switch alone sends no registration call; only closing the dialog
			// through OnDestroy sends Register(0).
			Assert.DoesNotContain(".Register(", log);
			Assert.Contains(".Register(0)", GameDriver.Logged(() => g.Run("tap " + Setting + " OnDestroy")));
			Assert.Null(g.Find(Setting));
			Assert.Equal(0, PlayerPrefs.GetInt("OptionMSGAlarm"));
		}
	}

	[Fact]
	public void AMemberLogsOutAndTheAppEndsButAGuestHasNoLogout()
	{
		// The constructor's user string is a Facebook login given as id|name| with no email.
		using (GameDriver g = new GameDriver("fb100|Ann|"))
		{
			Assert.True(g.FacebookToLobby());
			g.Run("tap " + GameDriver.LobbyPath + " OnGameSetting");
			// The version label is the fixed text Version:1.0.0. followed by the server user id.
			Assert.Equal("Version:1.0.0." + WSNetworkManager.Instance.UserID, g.Text(Setting + "/mLabelVersion"));
			g.Run("tap " + Setting + " BTN_Logout");
			// Logout only asks first; nothing quits until the popup is confirmed.
			Assert.False(Engine.QuitRequested);
			g.Run("tap " + Popup + " BTN_Confirm");
			Assert.False(FB.IsLoggedIn);
			Assert.True(Engine.QuitRequested);

			// Empty Facebook user and friends restart the engine as a guest on the same server,
			// and a guest's settings keep the logout button inactive.
			g.Relogin("", "", "guest-phone");
			Assert.True(g.GuestToLobby());
			g.Run("tap " + GameDriver.LobbyPath + " OnGameSetting");
			Assert.False(g.Find(Setting + "/m_LogOutBtn").activeSelf);
		}
	}

	[Fact]
	public void AHelpTipShowsOnceEvenAfterARestartAndSettingsHelpStepsThroughEveryTip()
	{
		// A unique temp file for PlayerPrefs lets the tip's shown flag survive the Relogin restart
		// without touching other tests; the finally deletes it and clears the path even when an
		// assertion fails.
		Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		try
		{
			using (GameDriver g = new GameDriver())
			{
				Assert.True(g.GuestToLobby());
				// The first lobby visit opens tip 1 by itself.
				Assert.Equal("img_tip01", g.Find(Tip + "/mTipImage").GetComponent<UISprite>().spriteName);
				g.Run("tap " + Tip + " OnExitDlg");
				Assert.Null(g.Find(Tip));

				g.Relogin("", "", "device-1");
				Assert.True(g.GuestToLobby());
				// Two frames give the lobby a chance to open a tip, and none appears because the
				// shown flag was saved in the prefs file.
				g.Run("frames 2");
				Assert.Null(g.Find(Tip));

				g.Run("tap " + GameDriver.LobbyPath + " OnGameSetting");
				// Help closes the settings and opens the tips from the first. Each OnExitDlg moves
				// to the next, img_tip01 through img_tip15 (d2 pads to two digits), and the exit
				// on the fifteenth closes the dialog.
				g.Run("tap " + Setting + " BTN_Help");
				Assert.Null(g.Find(Setting));
				for (int i = 1; i <= 15; i++)
				{
					Assert.Equal("img_tip" + i.ToString("d2"), g.Find(Tip + "/mTipImage").GetComponent<UISprite>().spriteName);
					g.Run("tap " + Tip + " OnExitDlg");
				}
				Assert.Null(g.Find(Tip));
			}
		}
		finally
		{
			File.Delete(Engine.PlayerPrefsPath);
			Engine.PlayerPrefsPath = null;
		}
	}

	[Fact]
	public void TheNoticeOpensInTheWebViewForAMemberAndIsRefusedForAGuest()
	{
		using (GameDriver g = new GameDriver("fb100|Ann|"))
		{
			Assert.True(g.FacebookToLobby());
			// OnWitchRoom opens the notice: for a Facebook member it creates the web view object
			// at the Notice path with the notice page's address.
			g.Run("tap " + GameDriver.LobbyPath + " OnWitchRoom");
			WebViewObject view = g.Find(Notice).GetComponents<WebViewObject>()[0];
			Assert.Equal("http://notice.example/gameNotice/ssNotice.html", view.Url);
			Assert.True(view.Visible);
			Assert.Equal(new[] { 20, 70, 20, 20 }, new[] { view.MarginLeft, view.MarginTop, view.MarginRight, view.MarginBottom });	// room for the close bar on top
			g.Run("tap " + Notice + " BTN_Close");
			Assert.Null(g.Find(Notice));

			g.Relogin("", "", "guest-phone");
			Assert.True(g.GuestToLobby());
			g.Run("tap " + GameDriver.LobbyPath + " OnWitchRoom");
			// For a guest no web view is created; a popup explains why instead.
			Assert.Null(g.Find(Notice));
			Assert.Equal("Not available for guests. Please log in with Facebook.", g.Text(Popup + "/txt_Content"));
		}
	}

	[Fact]
	public void TheReviewRewardIsGivenOnceAndNotTwice()
	{
		// The server grants 15 star coins for a review, so the default balance of 10 shown in the
		// shop tests becomes the 25 checked below.
		using (GameDriver g = new GameDriver(setUp: s => s.ReviewRewardCash = 15))
		{
			Assert.True(g.GuestToLobby());
			// The scene's review buttons: decline records the choice only.
			g.Run("tap 1_MainObject OnRejectReview");
			Assert.Equal(1, PlayerPrefs.GetInt("Review"));
			// OpenReview is the logged native call. The reward arrives later, so the popup and the
			// coin label are polled with Until and a limit of 60.
			Assert.Contains(".OpenReview()", GameDriver.Logged(() => g.Run("tap 1_MainObject OnReview")));
			Assert.True(g.Until(() => g.Find(Popup) != null, 60));
			Assert.Equal("Thanks for the review! Reward received.", g.Text(Popup + "/txt_Content"));
			Assert.True(g.Until(() => g.Text(Top + "/mCoinLabel") == "25", 60));
			g.Run("tap " + Popup + " BTN_Confirm");

			// A second review tap grants nothing: after 60 frames no popup is open and the coins
			// still read 25.
			g.Run("tap 1_MainObject OnReview");
			g.Run("frames 60");
			Assert.Null(g.Find(Popup));
			Assert.Equal("25", g.Text(Top + "/mCoinLabel"));
		}
	}
}
