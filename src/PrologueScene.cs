/*
 * Runs the game's start-up scene as a state machine that Update advances one step per frame. It
 * shows a first logo, then a title screen, optionally checks the app version, downloads resources,
 * loads table data, and then waits for the player to choose Facebook or guest login. Fade and
 * network callbacks move mState forward; PS_NONE parks the machine until one of them fires. The
 * Facebook path fetches name and email, inserts or updates the account's auth record, and may move
 * an existing account onto this device before user data is reloaded. The scene ends by fading out
 * and loading scene index 1.
 */
using UnityEngine;
using System;
using Facebook;

public class PrologueScene : MonoBehaviour
{
	
	/// <summary>
	/// States are compared only by name; PS_KAKAO, PS_DALDELOR and PS_STARTUPDATERESOURCE-style
	/// gaps are fine, but order here has no meaning to the switch.
	/// </summary>
	public enum ePrologueState
	{
		PS_NONE,
		PS_KAKAO,
		PS_DALDELOR,
		PS_SHOWNSPEC,
		PS_NSPEC,
		PS_SHOWTITLE,
		PS_TITLE,
		PS_CHECKVERSION,
		PS_GETRESOURCELIST,
		PS_STARTUPDATERESOURCE,
		PS_UPDATINGRESOURCE,
		PS_LOADINGTABLEDATA,
		PS_SHOWLOGOANI,
		PS_WAITLOGINFACEBOOK,
		PS_GETUSERINFO,
		PS_LOADLEVEL,
	}

	/// <summary>
	/// Prefabs instantiated under the main object for the two logo screens; when either is null,
	/// that screen is skipped.
	/// </summary>
	public GameObject mLogoNSpecPrefab = null;
	public GameObject mLogoTitlePrefab = null;

	/// <summary>
	/// Set once a login choice has started fetching user info, so the PS_WAITLOGINFACEBOOK branch
	/// does not start it again every frame; LoginCallback failures and OnTransNo reset it.
	/// </summary>
	private bool mStartUserInfo = false;
	private ePrologueState mState = ePrologueState.PS_SHOWNSPEC;

	/// <summary>
	/// Cached result of finding "1_MainObject", looked up lazily by both logo methods.
	/// </summary>
	private GameObject m_MainObject = null;
	/// <summary>
	/// User ID returned by the server for an account transfer; -1 means no transfer is pending, and
	/// OnTransYes does nothing in that case.
	/// </summary>
	private int mTransUserID = -1;
	
	/// <summary>
	/// Stays null if the title prefab is missing or lacks the component, which is why most uses are
	/// guarded.
	/// </summary>
	private WSLogoTitleBehaviour mTitleBehaviour = null;
	/// <summary>
	/// Countdown in seconds for the logo states, reduced by Time.deltaTime each frame.
	/// </summary>
	private float mfLogoTime = 0;
	/// <summary>
	/// Name and email read from the Facebook Graph response, compared with or stored in the local
	/// auth record.
	/// </summary>
	private string strAuthEmail;
	private string strAuthNickName;
	
	/// <summary>
	/// Only read by CheckUpdateComplete, which moves on to PS_LOADLEVEL only when all four are
	/// true.
	/// </summary>
	bool bCheckID = false;
	bool bCheckNick = false;
	bool bCheckEmail = false;
	bool bCheckToken = false;
	
	bool tokenSent = false;
	
	/// <summary>
	/// Time.deltaTime scales with Time.timeScale, so a scale of 0 left by an earlier scene would
	/// stop the logo countdowns from ever expiring.
	/// </summary>
	void Awake()
	{
		Time.timeScale = 1;
	}

	void Start()
	{
		// Reading WSNetworkManager.Instance runs the singleton accessor at scene start, before any
		// network state needs it.
		mState = ePrologueState.PS_SHOWNSPEC;

		WSNetworkManager netMgr = WSNetworkManager.Instance;
	}
	
	/// <summary>
	/// Each state does its work and then either moves straight on, waits for a polled flag, or
	/// parks in PS_NONE until a fade or network callback sets the next state.
	/// </summary>
	void Update () 
	{
		switch(mState)
		{
		case ePrologueState.PS_SHOWNSPEC:
			// At 60 frames per second this first logo stays for about 90 frames before the
			// fade-out starts.
			mfLogoTime = 1.5f;
			LogoNspec();
			mState = ePrologueState.PS_NSPEC;
			break;
		
		case ePrologueState.PS_NSPEC:
			mfLogoTime -= Time.deltaTime;
			// 다음 상태로 
			if (mfLogoTime <= 0)
			{
				// Parks the timer at a large value; PS_SHOWTITLE reloads it before PS_TITLE counts
				// down again.
				mfLogoTime = 1000f;
				// The fade runs for one second, then OnShowTitle sets PS_SHOWTITLE.
				Dialog.dlg_FadeOut(new UITweener.OnFinished(this.OnShowTitle),1.0f);
				mState = ePrologueState.PS_NONE;
			}
			break;
			
		case ePrologueState.PS_SHOWTITLE:
			mfLogoTime = 0.5f;
			LogoTitle();
			// The 0.5 s countdown starts only after this fade-in ends and OnFinishTitle sets
			// PS_TITLE, so the title stays for about one second.
			Dialog.dlg_FadeIn(new UITweener.OnFinished(this.OnFinishTitle), 0.5f);
			if (mTitleBehaviour)
			{
				mTitleBehaviour.ProgressRate = 0;
			}
			mState = ePrologueState.PS_NONE;
			break;
		
		case ePrologueState.PS_TITLE:
			mfLogoTime -= Time.deltaTime;
			// 다음 상태로 
			if (mfLogoTime <= 0)
			{
				mfLogoTime = 1000f;
				// With version checking off, the flow goes straight to the resource list;
				// otherwise OnCheckAppVersion decides whether to continue.
				if(WSConstantsTable.bCheckVersionEnable == true)
				{
					mState = ePrologueState.PS_CHECKVERSION;
				}
				else
				{
					mState = ePrologueState.PS_GETRESOURCELIST;
				}
			}
			break;

		case ePrologueState.PS_CHECKVERSION:
			WSNetworkManager.Instance.CheckAppVersion( new OnReceiveNetResult(this.OnCheckAppVersion) );
			mState = ePrologueState.PS_NONE;
			break;
			
		case ePrologueState.PS_GETRESOURCELIST:
			// OnNetworkCallback is what moves to PS_STARTUPDATERESOURCE when GetResourceFileList
			// succeeds; OnNetResultGetResourceFileList only reports errors.
			WSNetworkManager.Instance.onReceiveNetResult += new OnReceiveNetResult(this.OnNetworkCallback);
			if (mTitleBehaviour)
			{
				mTitleBehaviour.ProgressRate = 10;
				// Each progress label picks the Korean string only when the font language is
				// Korean; any other language gets English.
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				{
					mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueCheckingUpdate_kr);
				}
				else
				{
					mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueCheckingUpdate_en);
				}
			}
			// The state is parked before the request, so a callback that runs during the call can
			// set the next state without it being overwritten.
			mState = ePrologueState.PS_NONE;
			WSNetworkManager.Instance.GetResourceFileList( new OnReceiveNetResult(this.OnNetResultGetResourceFileList) );
			break;

		case ePrologueState.PS_STARTUPDATERESOURCE:
			if (mTitleBehaviour)
			{
				mTitleBehaviour.ProgressRate = 20;
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				{
					mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueUpdatingResurce_kr);
				}
				else
				{
					mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueUpdatingResurce_en);
				}
			}
			// The state moves on before the download starts, and the same handler is subscribed so
			// that each download result raises the progress bar by 2.
			mState = ePrologueState.PS_UPDATINGRESOURCE;
			WSResourceManager.Instance.onDownloadResurcePub += new OnReceiveNetResult(this.OnNetworkCallback);
			WSResourceManager.Instance.EnsureDownloadAllResources();
			break;

		case ePrologueState.PS_UPDATINGRESOURCE:
			// Polled each frame; the download handler is removed only after IsDownloaded turns
			// true.
			if (WSResourceManager.Instance.IsDownloaded == true)
			{
				// Removing with a new delegate instance works because C# delegates compare equal
				// by target and method.
				WSResourceManager.Instance.onDownloadResurcePub -= new OnReceiveNetResult(this.OnNetworkCallback);
				WSResourceManager.Instance.LoadTableData();
				mState = ePrologueState.PS_LOADINGTABLEDATA;
				if (mTitleBehaviour)
				{
					mTitleBehaviour.ProgressRate = 80;
					if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					{
						mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueLoadingData_kr);
					}
					else
					{
						mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueLoadingData_en);
					}
				}
			}
			break;
		
		case ePrologueState.PS_LOADINGTABLEDATA:
			// Polled until the table load started in PS_UPDATINGRESOURCE completes, then the
			// screen fades out to switch the title art.
			if (WSResourceManager.Instance.IsTableDataLoaded == true)
			{
				mState = ePrologueState.PS_NONE;
				mTitleBehaviour.ProgressRate = 99;
				Dialog.dlg_FadeOut(new UITweener.OnFinished(this.OnFinishLoadResourceFadeOut),1.0f);
				if (mTitleBehaviour)
				{
					if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					{
						mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueLoadingComplete_kr);
					}
					else
					{
						mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueLoadingComplete_en);
					}
				}
				// DataManager and the experience table are built only after the table data is
				// loaded.
				DataManager.Init();
				UserData.Instance.MakeExpTable();
			}
			break;
			
		// OnFinishChangeTitle then enables the login buttons and moves to PS_WAITLOGINFACEBOOK.
		case ePrologueState.PS_SHOWLOGOANI:
			mState = ePrologueState.PS_NONE;
			Dialog.dlg_FadeIn(new UITweener.OnFinished(this.OnFinishChangeTitle), 1f);
			break;
			
		case ePrologueState.PS_WAITLOGINFACEBOOK:
			// Before a choice starts, this branch reads the title's button flags; after it, the
			// branch waits for CompleteGetUserData.
			if (!mStartUserInfo)
			{
				if (mTitleBehaviour)
				{
					if(mTitleBehaviour.mbLoginFacebook && (!mStartUserInfo))
					{
						mStartUserInfo = true;
						// The wait dialog stays up through the Facebook auth steps;
						// FinishGetUserInfo, PopupAuthError or a failed LoginCallback closes it.
						Dialog.dlg_Wait(true);
						// update user info from server
						UserData.Instance.Init();
						UserData.Instance.mbGuestMode = false;

						WSNetworkManager.Instance.StartGetUserInfo();
					}
					else if (mTitleBehaviour.mbLoginGuest)
					{
						// Guest login first logs out of Facebook, then fetches user info in guest
						// mode.
						mStartUserInfo = true;
						OnLoginGuest();
						UserData.Instance.Init();
						UserData.Instance.mbGuestMode = true;
						WSNetworkManager.Instance.StartGetUserInfo();
					}
				}
			}
			else
			{
				// Facebook mode parks the state and hands over to OnLoginFacebook; guest mode goes
				// to PS_GETUSERINFO, which calls FinishGetUserInfo on the next frame.
				if(WSNetworkManager.Instance.CompleteGetUserData)
				{
					if(UserData.Instance.mbGuestMode == false)
					{					
						mState = ePrologueState.PS_NONE;
						OnLoginFacebook();
					}
					else
					{
						mState = ePrologueState.PS_GETUSERINFO;
					}
				}
			}
			break;
			
		case ePrologueState.PS_GETUSERINFO:
			if(WSNetworkManager.Instance.CompleteGetUserData)
			{
				FinishGetUserInfo();
			}			
			break;
		// The fade-out's callback loads scene index 1.
		case ePrologueState.PS_LOADLEVEL:
			mState = ePrologueState.PS_NONE;
			Dialog.dlg_FadeOut(new UITweener.OnFinished(this.OnFinishFadeOut), 1.0f);
			break;
		}
		// Checked every frame in any state, so the exit popup can be opened at any point of
		// start-up.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Dialog.popup_Exit(new WSDelegate(this.ExitGame));
		}
	}

	/// <summary>
	/// Only a value of 0 from the exit popup quits; any other value leaves the game running.
	/// </summary>
	private void ExitGame(object param)
	{
		int nVal = (int)param;
		if (nVal == 0)
		{
			Application.Quit();
		}
	}

	private void OnFinishFadeOut(UITweener tween)
	{
		Application.LoadLevel(1);
	}
	
	/// <summary>
	/// The value 101 is set after the fade-out, just before the title art is switched and the fade
	/// back in begins.
	/// </summary>
	private void OnFinishLoadResourceFadeOut(UITweener tween)
	{
		mTitleBehaviour.ProgressRate = 101;
		mTitleBehaviour.SetActiveTitle();
		mState = ePrologueState.PS_SHOWLOGOANI;
	}

	private void OnFinishChangeTitle(UITweener tween)
	{
		mState = ePrologueState.PS_WAITLOGINFACEBOOK;
		mTitleBehaviour.SetActiveLoginBtn();
	}
	
	private void OnShowTitle(UITweener tween)
	{
		mState = ePrologueState.PS_SHOWTITLE;
	}
	
	private void OnFinishTitle(UITweener tween)
	{
		mState = ePrologueState.PS_TITLE;
	}

	/// <summary>
	/// Reached once user info has loaded in Facebook mode. With a live session and a non-empty user
	/// ID and token it goes straight to the auth steps; otherwise it asks for a login with the
	/// "email" permission and continues in LoginCallback.
	/// </summary>
	void OnLoginFacebook()
	{
		Debug.Log("nmkLog/////// OnLoginFacebook1");
		
		if(FB.IsLoggedIn &&
			FB.UserId.Length > 0 &&
			FB.AccessToken.Length > 0)
		{
			Debug.Log("nmkLog/////// OnLoginFacebook2");
			InsertUserAuthInfo();
			UserData.Instance.mbGuestMode = false;	
		}
		else
		{
			Debug.Log("nmkLog/////// OnLoginFacebook3");
            FB.Login("email", LoginCallback);
			UserData.Instance.mbGuestMode = false;	
			WSNetworkManager.Instance.GetUserBuddyScoreListByID(new OnReceiveNetResult(WSNetworkManager.Instance.OnResultGetBuddyScoreListByID));
		}
	}
	
	/// <summary>
	/// Ends any Facebook session so a guest start does not carry it over.
	/// </summary>
	void OnLoginGuest()
	{

		Debug.Log("nmkLog/////// OnLoginGuest");
		
		if(FB.IsLoggedIn)
		{
			FB.Logout();
		}

	}
	
	/// <summary>
	/// Graph API GET for the current user's name and email fields; the answer arrives in
	/// OnGetFacebookData.
	/// </summary>
	void GetFacebookData()
	{
		FB.API("/"+FB.UserId+"?fields=name,email", Facebook.HttpMethod.GET, OnGetFacebookData);		
	}
	
	/// <summary>
	/// On an error only a log is written and the wait dialog stays up. On success, a missing
	/// Facebook auth record is built, stored locally and inserted on the server; an existing one is
	/// compared field by field.
	/// </summary>
	void OnGetFacebookData(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else 
		{
			var mDic = SimpleJSON.JSON.Parse(result.Text);
			Debug.Log("Facebook Response:\n" + result.Text);
			
			strAuthEmail = mDic["email"].Value;           
           	Debug.Log("nmkLog/////////////////////OnFriendResponse email = "+strAuthEmail);
			
            strAuthNickName = mDic["name"].Value;  
           	Debug.Log("nmkLog/////////////////////OnFriendResponse NickName = "+strAuthNickName);
			Debug.Log("nmkLog///////////////////GetFacebookData : AuthEmail = "+strAuthEmail+", AuthNickName = "+strAuthNickName);
			
			// The new record uses the current game user ID, the session's user ID and token, a
			// single space as photo, and the local time for both timestamps.
			if (UserData.Instance.GetAuthInfo((int)WSNetworkManager.eAuthType.AT_FACEBOOK) == null)
			{
				Debug.Log("nmkLog///////////////////UserData.Instance.GetAuthInfo((int)WSNetworkManager.eAuthType.AT_FACEBOOK) == null");
				WSNetGetUserAuthListData data = new WSNetGetUserAuthListData();
				data.UserID		 = WSNetworkManager.Instance.UserID;
				data.AuthID		 = FB.UserId;
				data.AuthType 	 = (int)WSNetworkManager.eAuthType.AT_FACEBOOK;
				data.AuthToken	 = FB.AccessToken;
				data.AuthEmail	 = strAuthEmail;
				data.AuthNick	 = strAuthNickName;
				data.AuthPhoto	 = " ";
				data.AuthUpdate	 = DateTime.Now;
				data.AuthRegist	 = System.DateTime.Now;
				UserData.Instance.AddAuthInfo(data, (int)WSNetworkManager.eAuthType.AT_FACEBOOK);
				WSNetworkManager.Instance.InsertUserAuthInfo(data, new OnReceiveNetResult(OnResultInsertAuthInfo));
			}
			else
			{
				WSNetGetUserAuthListData data = UserData.Instance.GetAuthInfo((int)WSNetworkManager.eAuthType.AT_FACEBOOK);
				// When ID, token, nickname and email all match, no server call is made and the
				// flow finishes at once; any difference sends an update.
				if (data.AuthID.Equals(FB.UserId) &&
					data.AuthToken.Equals(FB.AccessToken) &&
					data.AuthNick.Equals(strAuthNickName) && 
					data.AuthEmail.Equals(strAuthEmail)
				)
				{
					Debug.Log("nmkLog///////////////////All Equals");
					FinishGetUserInfo();
				}
				else
				{
					WSNetworkManager.Instance.UpdateUserAuth( (int)WSNetworkManager.eAuthType.AT_FACEBOOK,
					FB.UserId,
					FB.AccessToken,
					strAuthNickName,
					strAuthEmail,
					new OnReceiveNetResult(OnResultUpdateUserAuth)
					);	
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the wait dialog, asks for the native register ID and the buddy score list, then sets
	/// PS_LOADLEVEL, which starts the scene change on the next frame.
	/// </summary>
	private void FinishGetUserInfo()
	{
		Dialog.dlg_Wait(false);
		NativeManager.Instance.GetRegisterID();
		WSNetworkManager.Instance.GetUserBuddyScoreListByID(new OnReceiveNetResult(WSNetworkManager.Instance.OnResultGetBuddyScoreListByID));

		mState = ePrologueState.PS_LOADLEVEL;

		
	}
	
	/// <summary>
	/// Used after an account moves to this device: all six refresh flags are requested with
	/// FinishGetUserInfo as callback, and PS_GETUSERINFO also polls CompleteGetUserData.
	/// </summary>
	private void StartGetUserInfo()
	{
		WSNetworkManager.Instance.UpdateUserInfosFromServer(true, true, true, true, true, true, new vDelegate(this.FinishGetUserInfo));
		mState = ePrologueState.PS_GETUSERINFO;
		Dialog.dlg_Wait(true);
	}
	
	/// <summary>
	/// Does nothing unless a session exists with a non-empty user ID and token.
	/// </summary>
	private void InsertUserAuthInfo()
	{
		if(FB.IsLoggedIn &&
			FB.UserId.Length > 0 &&
			FB.AccessToken.Length > 0)
		{
			Dialog.dlg_Wait(true);
			GetFacebookData();
		}
	}
    void PublishComplete(FBResult result)
    {
        Debug.Log("publish response: " + result.Text);
    }
	
	/// <summary>
	/// An error or a cancelled login clears the button flag and mStartUserInfo and returns to
	/// PS_WAITLOGINFACEBOOK, so the player can press a login button again.
	/// </summary>
	void LoginCallback(FBResult result)
	{
		Debug.Log("publish response received");
		
		if (result.Error != null)
		{
			mState = ePrologueState.PS_WAITLOGINFACEBOOK;
			mTitleBehaviour.mbLoginFacebook = false;
			mStartUserInfo = false;
			Dialog.dlg_Wait(false);
			Debug.Log("nmkLog /////ErrorResponse"+result.Error);
		}
		else if (!FB.IsLoggedIn)
		{
			mTitleBehaviour.mbLoginFacebook = false;
			mStartUserInfo = false;
			mState = ePrologueState.PS_WAITLOGINFACEBOOK;
			Dialog.dlg_Wait(false);
			Debug.Log("nmkLog /////Login cancelled by Player, FB.IsLoggedIn = "+FB.IsLoggedIn);
		}else
		{
			Debug.Log("nmkLog ///// login succeeded");
			InsertUserAuthInfo();
		}
	}
	
	/// <summary>
	/// Handles the server answer to UpdateUserAuth: a network or server fault shows an error whose
	/// OK resets login, RC_DEFAULT finishes, and RC_AUTH_USER_TRANS moves the referenced account
	/// here without asking.
	/// </summary>
	void OnResultUpdateUserAuth(string method, object param, eWSNETERROR err)
	{
		Dialog.dlg_Wait(false);
		
		Debug.Log ("nmkLog //// OnResultUpdateAuthID Call ; err = " + err.ToString());
		if (err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Debug.Log ("nmkLog///// WSNE_EXCEPTION : " + param);
			PopupAuthError(WSConstantsTable.sStrErrorServer_kr, WSConstantsTable.sStrErrorServer_en);
		}
		else if (err == eWSNETERROR.WSNE_WWWERROR)
		{
			Debug.Log ("nmkLog///// WWWError : " + param);
			PopupAuthError(WSConstantsTable.sStrErrorInternetProblem_kr, WSConstantsTable.sStrErrorInternetProblem_en);
		}
		else if (err == eWSNETERROR.WSNE_OK)
		{
			WSNetResultInfo res = param as WSNetResultInfo;
			if (res == null)
				return;
			else 
			{
				if(res.ResultCode == (ushort)WSNetworkManager.eResultCode.RC_DEFAULT)
				{
					FinishGetUserInfo();
				}
				else if (res.ResultCode == (ushort)WSNetworkManager.eResultCode.RC_AUTH_USER_TRANS) 
				{
					// ResultReference must be decimal integer text; int.Parse throws on anything
					// else.
					mTransUserID = int.Parse(res.ResultReference);
					OnTransYes();
					Debug.Log ("nmkLog/////////////1111ffffOnResultUpdateAuthID  - ResultReference = " + res.ResultReference);
				}
				else
				{
					Debug.Log ("nmkLog/////////////1111ffffOnResultUpdateAuthID  - resultcode = " + res.ResultCode);
					if (UserData.GetFontLanguage() == SystemLanguage.Korean)
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr + "\n ErrCode : " + res.ResultCode, new vDelegate(this.OnTransNo), null, 1.5f);
					}
					else
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en + "\n ErrCode : " + res.ResultCode, new vDelegate(this.OnTransNo), null, 1.5f);
					}
				}
			}
			
		}
	}
	
	/// <summary>
	/// Like OnResultUpdateUserAuth, but a transfer result that names the current user finishes
	/// instead of moving the account.
	/// </summary>
	void OnResultInsertAuthInfo(string method, object param, eWSNETERROR err)
	{
		Debug.Log ("nmkLog //// OnResultInsertAuthInfo Call");
		if (err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Debug.Log ("nmkLog///// WSNE_EXCEPTION : " + param);
			PopupAuthError(WSConstantsTable.sStrErrorServer_kr, WSConstantsTable.sStrErrorServer_en);
		}
		else if (err == eWSNETERROR.WSNE_WWWERROR)
		{
			Debug.Log ("nmkLog///// WWWError : " + param);
			PopupAuthError(WSConstantsTable.sStrErrorInternetProblem_kr, WSConstantsTable.sStrErrorInternetProblem_en);
		}
		else if (err == eWSNETERROR.WSNE_OK)
		{
			Dialog.dlg_Wait(false);
			Debug.Log ("nmkLog //// OnResultInsertAuthInfo Call eWSNETERROR.WSNE_OK");
			WSNetResultInfo res = param as WSNetResultInfo;
			if (res == null)
				return;
			if (res.ResultCode == (ushort)WSNetworkManager.eResultCode.RC_AUTH_USER_TRANS)
			{
				int nUserID = int.Parse(res.ResultReference);
				Debug.Log ("nmkLog //// OnResultInsertAuthInfo nUserID : " + nUserID);
				mTransUserID = nUserID;
				// For example, with UserID 100, a reference of "100" finishes at once, while "250"
				// stores 250 and requests the exchange.
				if(nUserID == WSNetworkManager.Instance.UserID)
				{
					FinishGetUserInfo();
				}
				else
				{
					OnTransYes();
				}
			}
			else if (res.ResultCode == (ushort)WSNetworkManager.eResultCode.RC_DEFAULT)
			{
				FinishGetUserInfo();
			}
			else
			{
				PopupAuthError(WSConstantsTable.sStrErrorServer_kr + "\n ErrCode : " + res.ResultCode, WSConstantsTable.sStrErrorServer_en + "\n ErrCode : " + res.ResultCode);
			}
		}
	}
	
	/// <summary>
	/// A failed auth link or account move: the wait dialog closes, and the popup's OK returns to the
	/// login buttons (OnTransNo).
	/// </summary>
	void PopupAuthError(string kr, string en)
	{
		Dialog.dlg_Wait(false);
		WSNetworkManager.Popup(kr, en, new vDelegate(this.OnTransNo));
	}

	/// <summary>
	/// Continues only when a transfer target was stored by one of the auth result handlers.
	/// </summary>
	void OnTransYes()
	{
		if (mTransUserID != -1)
		{
			WSNetworkManager.Instance.ExchangeUserInfoForDevice( mTransUserID, new OnReceiveNetResult(this.OnResultExchangeUserInfoForDevice) );
		}
	}
	
	/// <summary>
	/// Returns to the login buttons: clears the flags and transfer target, logs out of Facebook and
	/// drops the local auth records, so the next Facebook attempt rebuilds them.
	/// </summary>
	void OnTransNo()
	{
		mTitleBehaviour.mbLoginFacebook = false;
		mStartUserInfo = false;
		mTransUserID = -1;
		FB.Logout();
		UserData.Instance.mAuthList.Clear();
		mState = ePrologueState.PS_WAITLOGINFACEBOOK;
	}
	
	/// <summary>
	/// On RC_DEFAULT the moved account's data is fetched again through StartGetUserInfo; any other
	/// code or fault shows an error that returns to login.
	/// </summary>
	void OnResultExchangeUserInfoForDevice(string method, object param, eWSNETERROR err)
	{
		Dialog.dlg_Wait(false);
		Debug.Log ("nmkLog //// OnResultExchangeUserInfoForDevice Call ; err = " + err.ToString());
		if (err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Debug.Log ("nmkLog///// WSNE_EXCEPTION : " + param);
			PopupAuthError(WSConstantsTable.sStrErrorServer_kr, WSConstantsTable.sStrErrorServer_en);
		}
		else if (err == eWSNETERROR.WSNE_WWWERROR)
		{
			Debug.Log ("nmkLog///// WWWError : " + param);
			PopupAuthError(WSConstantsTable.sStrErrorInternetProblem_kr, WSConstantsTable.sStrErrorInternetProblem_en);
		}
		else if (err == eWSNETERROR.WSNE_OK)
		{
			
			WSNetResultInfo res = param as WSNetResultInfo;
			if (res == null)
				return;
			if (res.ResultCode == (ushort)WSNetworkManager.eResultCode.RC_DEFAULT)
			{
				Debug.Log ("nmkLog/////////////OnResultExchangeUserInfoForDevice  - resultcode = " + res.ResultCode);
				StartGetUserInfo();
			}
			else
			{
				Debug.Log ("nmkLog/////////////OnResultExchangeUserInfoForDevice  - resultcode = " + res.ResultCode);
				PopupAuthError(WSConstantsTable.sStrErrorServer_kr + "\n ErrCode : " + res.ResultCode, WSConstantsTable.sStrErrorServer_en + "\n ErrCode : " + res.ResultCode);
			}
		}
	}
	
	/// <summary>
	/// Logs the stored Facebook nickname and email, then requests the buddy list and moves to
	/// PS_LOADLEVEL only when all four check flags are set.
	/// </summary>
	void CheckUpdateComplete()
	{
		WSNetGetUserAuthListData data = UserData.Instance.GetAuthInfo((int)WSNetworkManager.eAuthType.AT_FACEBOOK);
		Debug.Log("nmkLogggg////// data.Nick = "+data.AuthNick+", data.AuthEmail : "+data.AuthEmail);
		if( bCheckID && bCheckToken && bCheckNick && bCheckEmail )
		{
			WSNetworkManager.Instance.GetUserBuddyScoreListByID(new OnReceiveNetResult(WSNetworkManager.Instance.OnResultGetBuddyScoreListByID));
			mState = ePrologueState.PS_LOADLEVEL;
		}
		
	}

	/// <summary>
	/// Only failures are handled here, with a popup that has no callback, so the state stays in
	/// PS_NONE; success is handled through OnNetworkCallback.
	/// </summary>
	void OnNetResultGetResourceFileList( string method, object param, eWSNETERROR err )
	{
		Debug.Log ("nmkLog 1111111 ////////// OnNetResultGetResourceFileList");
		if (err == eWSNETERROR.WSNE_EXCEPTION)
		{
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
			}
		}
		else if (err == eWSNETERROR.WSNE_WWWERROR)
		{
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "(" + method + "," + param + ")", null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "(" + method + "," + param + ")", null, null, 1.5f);
			}
		}
	}
	
	/// <summary>
	/// Opens a fixed external page for a new build; the state is not changed.
	/// </summary>
	void OnGetNewVersion()
	{
		Application.OpenURL("https://play.google.com/apps/testing/com.DaldeLor.WitchSkyEn");
	}
	
	/// <summary>
	/// Ignores results for any other method name. A missing result shows the network error; result
	/// code 2002 continues to the resource list; any other code shows the update-needed popup,
	/// whose OK calls OnGetNewVersion.
	/// </summary>
	void OnCheckAppVersion( string method, object param, eWSNETERROR err )
	{
		Debug.Log("nmkLog//////CheckAppVersion");
		if("CheckAppVersion" == method)
		{					
			
			WSNetResultInfo res = param as WSNetResultInfo;
			if(res == null)
			{
				Debug.Log("nmkLog//////CheckAppVersion. null == res ");
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				{
					Dialog.dlg_Popup(eMsgBoxType.OK,  WSConstantsTable.sStrErrorInternetProblem_kr, null, null, 1.5f);
				}
				else
				{
					Dialog.dlg_Popup(eMsgBoxType.OK,  WSConstantsTable.sStrErrorInternetProblem_en, null, null, 1.5f);
				}
			}
			else
			{
				Debug.Log("nmkLog//////CheckAppVersion. resultCode = "+res.ResultCode);
				switch(res.ResultCode)
				{
				case 2002:
					mState = ePrologueState.PS_GETRESOURCELIST;
					break;
					
				default:
					{
						Debug.Log("nmkLog//////CheckAppVersion. resultCode2134123123123213 = "+res.ResultCode);
						
						if(UserData.GetFontLanguage() == SystemLanguage.Korean)
						{
							Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrPrlogueNeedUpdate_kr, new vDelegate(this.OnGetNewVersion), null, 1.5f);
						}
						else
						{
							Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrPrlogueNeedUpdate_en, new vDelegate(this.OnGetNewVersion), null, 1.5f);
						}
					}
							break;
				}
			}
		}	
	}
	
	/// <summary>
	/// Shared by the network manager's result event and the resource download event. Every
	/// successful result adds 2 to the progress bar; a GetResourceFileList success also moves to
	/// PS_STARTUPDATERESOURCE. Failures are ignored.
	/// </summary>
	void OnNetworkCallback( string method, object param, eWSNETERROR err )
	{
		if (err == eWSNETERROR.WSNE_OK)
		{
			if ("GetResourceFileList" == method)
			{
				mState = ePrologueState.PS_STARTUPDATERESOURCE;
			}
			// Both branches add the same 2, so a GetResourceFileList success also raises the bar
			// through the else branch; for example, 25 download results after the 20 set at
			// download start give 70.
			if ("DownloadResources" == method)
			{
				if (mTitleBehaviour)
				{
					mTitleBehaviour.ProgressRate += 2;
				}
			}
			else 
			{
				if (mTitleBehaviour)
				{
						mTitleBehaviour.ProgressRate += 2;
				}
			}
		}
		else if (err == eWSNETERROR.WSNE_WWWERROR)
		{
		}
		else if (err == eWSNETERROR.WSNE_EXCEPTION)
		{
		}
	}

	/// <summary>
	/// Moves to the login-wait state whatever the parameter holds.
	/// </summary>
	void OnFinishedLogoAni(object param)
	{
		mState = ePrologueState.PS_WAITLOGINFACEBOOK;
	}

	/// <summary>
	/// Clears the main object through its OnDestroy receivers and adds the first logo under it.
	/// </summary>
	void LogoNspec()
	{
		if (null == m_MainObject)
		{
			m_MainObject = GameObject.Find("1_MainObject");
		}
		// The message goes to the main object and all its children; DontRequireReceiver avoids an
		// error when none of them has an OnDestroy method.
		if (m_MainObject != null)
		{
			// 메인 오브젝트를 부른다 
			m_MainObject.BroadcastMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);
		}
		
		if(null != mLogoNSpecPrefab)
		{
			NGUITools.AddChild(m_MainObject, mLogoNSpecPrefab);
		}
	}
	
	/// <summary>
	/// Same clearing as LogoNspec, then adds the title prefab and keeps its WSLogoTitleBehaviour
	/// for the later progress and login steps.
	/// </summary>
	void LogoTitle()
	{
		if (null == m_MainObject)
		{
			m_MainObject = GameObject.Find("1_MainObject");
		}
		if (m_MainObject != null)
		{
			// 메인 오브젝트를 부른다 
			m_MainObject.BroadcastMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);
		}
		
		if(null != mLogoTitlePrefab)
		{
			GameObject addObj = NGUITools.AddChild(m_MainObject, mLogoTitlePrefab);
			// The progress starts at 0 with the version-checking label, before PS_GETRESOURCELIST
			// raises it to 10.
			mTitleBehaviour = addObj.GetComponent<WSLogoTitleBehaviour>();
			if (mTitleBehaviour)
			{
				mTitleBehaviour.ProgressRate = 0;
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				{
					mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueCheckingVersion_kr);
				}
				else
				{
					mTitleBehaviour.SetProgressLabel(WSConstantsTable.sStrPrlogueCheckingVersion_en);
				}
			}
		}
	}
}
