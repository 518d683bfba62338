/*
 * Talks to the game server through HTTP form posts and keeps UserData in step with the answers.
 * Every public call goes through Send, which starts the Request coroutine on the singleton; that
 * singleton is created on first use and kept across scene loads. Request posts the form, and Parse
 * turns the JSON into a WSNetResultInfo or a typed row array by reflection. The result then goes,
 * in that order, to an internal store handler that writes UserData, to the caller's callback, and
 * to every subscriber of onReceiveNetResult. RefreshProc chains Requests one after another for
 * login and refresh, and mRefreshCount counts the runs in flight so CompleteGetUserData turns true
 * only when the last one ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Client of the game server. Each request posts a form (UserID plus the call's parameters) to
/// sServerUrlBase + the call's name and reads a JSON answer: {"ResultCode":n,"ResultReference":"..."}
/// for commands, {"List":[{field:value,...}]} for lists. Results are delivered from a coroutine,
/// never inside the request call: first the caller's callback, then onReceiveNetResult.
/// </summary>
public class WSNetworkManager : MonoBehaviour
{
	public enum eAuthType { AT_NONE = 0, AT_FACEBOOK = 1 }
	/// <summary>
	/// IsResultOK accepts only RC_DEFAULT (0) as success. Any other code, 2010 included, reaches
	/// callers as a failed WSNetResultInfo, and they must read ResultCode themselves.
	/// </summary>
	public enum eResultCode : ushort { RC_DEFAULT = 0, RC_AUTH_USER_TRANS = 2010 }
	/// <summary>
	/// These values go to the server as plain ints through the (int) casts in UpdateUserItemWitch
	/// and UpdateUserItemPet, so their numbers must not change.
	/// </summary>
	public enum eUpdateWitchInfoCommand { UWIC_ATTACK = 1, UWIC_HP = 2 }
	public enum eUpdatePetInfoCommand { UPIC_POWER = 1, UPIC_USECOUNT = 2, UPIC_ACTION = 3 }

	/// <summary>
	/// Assigned only by the Instance getter, which creates it on first use.
	/// </summary>
	private static WSNetworkManager sInst;

	/// <summary>
	/// Every result, including the internal loads and "CompleteGetUserData". Scene objects
	/// subscribe with += and never unsubscribe, so handlers of destroyed objects are dropped
	/// before each broadcast.
	/// </summary>
	[HideInInspector]
	public OnReceiveNetResult onReceiveNetResult = null;

	/// <summary>
	/// Public, so Unity serializes it and a value set in the Inspector takes the place of this
	/// initializer; CheckAppVersion sends it unchanged.
	/// </summary>
	public string str_version = "1.0.0";

	/// <summary>
	/// Posted as the UserID field of every form. It is still 0 in the first LoginUserByDevice post.
	/// Only SetUserID and a failed login change it.
	/// </summary>
	private int mUserID = 0;
	private bool mbCompleteGetUserData = false;
	private int mRefreshCount = 0;		// logins and refreshes in flight

	/// <summary>
	/// Creating the GameObject here means the manager never has to be placed in a scene.
	/// DontDestroyOnLoad on the component keeps its whole GameObject alive, so running requests
	/// survive scene changes.
	/// </summary>
	public static WSNetworkManager Instance {
		get {
			if( sInst == null ) {
				sInst = new GameObject("03_NetworkManager").AddComponent<WSNetworkManager>();
				DontDestroyOnLoad(sInst);
			}
			return sInst;
		}
	}

	public int UserID {
		get { return mUserID; }
	}

	/// <summary>
	/// False from the start of a login or refresh until every one in flight is done.
	/// </summary>
	public bool CompleteGetUserData {
		get { return mbCompleteGetUserData; }
	}

#region Startup and user data
	/// <summary>
	/// A command with no store handler, so nothing in this class reads the version answer; only cb
	/// and the broadcast see it.
	/// </summary>
	public void CheckAppVersion( OnReceiveNetResult cb )
	{
		Send("CheckAppVersion", null, null, cb, "str_version", str_version);
	}

	public void GetResourceFileList( OnReceiveNetResult cb )
	{
		// OnResultGetResourceFileList registers every bundle before cb runs, so cb already finds
		// them in WSResourceManager.
		Send("GetResourceFileList", typeof(WSNetGetResourceFileListData), OnResultGetResourceFileList, cb);
	}

	/// <summary>
	/// Logs this device in (the server makes its user on first use), loads all user data, then
	/// sets CompleteGetUserData and broadcasts "CompleteGetUserData".
	/// </summary>
	public void StartGetUserInfo()
	{
		// Cleared before the coroutine starts, so any code polling CompleteGetUserData waits from
		// this call on.
		mbCompleteGetUserData = false;
		// Example of overlapping runs: two refreshes raise the count to 2. The first to finish
		// brings it to 1 and leaves the flag false; the second brings it to 0 and sets the flag
		// true.
		++mRefreshCount;
		StartCoroutine( RefreshProc(true, true, true, true, true, true, true, null) );
	}

	/// <summary>
	/// authAndFriendLists: the auth, invite and buddy witch lists. onComplete runs after every
	/// asked part is stored, failed parts included.
	/// </summary>
	public void UpdateUserInfosFromServer( bool userInfo, bool witches, bool itemUnits, bool pets, bool stageScores = false, bool authAndFriendLists = false, vDelegate onComplete = null )
	{
		mbCompleteGetUserData = false;
		++mRefreshCount;
		StartCoroutine( RefreshProc(false, userInfo, witches, itemUnits, pets, stageScores, authAndFriendLists, onComplete) );
	}

	/// <summary>
	/// Each part is yielded as a nested coroutine, so the parts run one after another and each
	/// waits for the previous answer and its store handler. Login must come first, because it sets
	/// the mUserID that the later forms post.
	/// </summary>
	IEnumerator RefreshProc( bool login, bool userInfo, bool witches, bool itemUnits, bool pets, bool stageScores, bool authAndFriendLists, vDelegate onComplete )
	{
		if( login ) {
			yield return Request("LoginUserByDevice", null, OnResultLogin, null, "deviceID", SystemInfo.deviceUniqueIdentifier);
			// A failed login drops this run from the count and stops. The flag is not set here,
			// onComplete does not run and nothing is broadcast, so the flag stays false until
			// another run finishes.
			if( mUserID <= 0 ) {
				--mRefreshCount;
				yield break;
			}
		}
		// A failed part passes a string as param; its handler's `as` cast then gives null and it
		// keeps the old data, and the sequence goes on to the next part.
		if( userInfo ) yield return Request("GetUserInfo", typeof(GetUserInfoData), OnResultGetUserInfo, null);
		if( witches ) yield return Request("GetUserItemWitchListByID", typeof(GetUserItemWitchListByIDData), OnResultGetWitchList, null);
		if( itemUnits ) yield return Request("GetUserItemUnitListByID", typeof(GetUserItemUnitListByIDData), OnResultGetItemUnitList, null);
		if( pets ) yield return Request("GetUserItemPetListByID", typeof(GetUserItemPetListByIDData), OnResultGetPetList, null);
		if( stageScores ) yield return Request("GetUserScoreStageListByID", typeof(WSNetGetUserScoreStageListData), OnResultGetScoreStageList, null);
		if( authAndFriendLists ) {
			// targetUserID is the player's own ID, so this loads the player's own auth links.
			yield return Request("GetUserAuthListByID", typeof(WSNetGetUserAuthListData), OnResultGetAuthList, null, "targetUserID", mUserID);
			yield return Request("GetUserInviteListByID", typeof(WSNetGetUserInviteListData), OnResultGetInviteList, null);
			yield return Request("GetUserBuddyWitchListByID", typeof(WSNetGetUserBuddyWitchListData), OnResultGetBuddyWitchList, null);
		}
		// The flag and onComplete change in the same step: the Prologue polls the one and is
		// called back by the other.
		mbCompleteGetUserData = ( --mRefreshCount == 0 );
		if( onComplete != null ) {
			onComplete();
		}
		// Only login runs broadcast this, with a null param and WSNE_OK, after the flag and
		// onComplete.
		if( login ) {
			Broadcast("CompleteGetUserData", null, eWSNETERROR.WSNE_OK);
		}
	}

	public void GetUserInfo( OnReceiveNetResult cb )
	{
		// No store handler, so UserData.mUserInfoData changes only if cb does it, for example by
		// passing OnResultGetUserInfo as cb.
		Send("GetUserInfo", typeof(GetUserInfoData), null, cb);
	}

	public void UpdateUserInfo( string command, string value1, string value2, OnReceiveNetResult cb )
	{
		Send("UpdateUserInfo", null, null, cb, "command", command, "value1", value1, "value2", value2);
	}

	public void GetUserScoreStageListByID()
	{
		// No callback: the rows are stored by OnResultGetScoreStageList, and only broadcast
		// subscribers learn that the load is done.
		Send("GetUserScoreStageListByID", typeof(WSNetGetUserScoreStageListData), OnResultGetScoreStageList, null);
	}
#endregion

#region Account
	public void InsertUserAuthInfo( WSNetGetUserAuthListData data, OnReceiveNetResult cb )
	{
		// Nothing in UserData changes on success here, unlike UpdateUserAuth.
		Send("InsertUserAuthInfo", null, null, cb, "authType", data.AuthType, "authID", data.AuthID, "authToken", data.AuthToken,
			"authNick", data.AuthNick, "authEmail", data.AuthEmail, "authPhoto", data.AuthPhoto);
	}

	public void UpdateUserAuth( int authType, string authID, string authToken, string authNick, string authEmail, OnReceiveNetResult cb )
	{
		// The closure keeps this call's arguments and writes them into UserData only when
		// ResultCode is 0. It runs before cb, so cb already sees the new values.
		Send("UpdateUserAuth", null, delegate( string method, object param, eWSNETERROR err ) {
			if( IsResultOK(param) ) {
				UserData.Instance.UpdateAuthInfo(authType, "ChangeID", authID);
				UserData.Instance.UpdateAuthInfo(authType, "ChangeToken", authToken);
				UserData.Instance.UpdateAuthInfo(authType, "ChangeNick", authNick);
				UserData.Instance.UpdateAuthInfo(authType, "ChangeEmail", authEmail);
			}
		}, cb, "authType", authType, "authID", authID, "authToken", authToken, "authNick", authNick, "authEmail", authEmail);
	}

	/// <summary>
	/// On success the device belongs to transUserID, and UserID is switched before the callback.
	/// </summary>
	public void ExchangeUserInfoForDevice( int transUserID, OnReceiveNetResult cb )
	{
		Send("ExchangeUserInfoForDevice", null, delegate( string method, object param, eWSNETERROR err ) {
			if( IsResultOK(param) ) {
				// Only the ID moves to transUserID. The lists held in UserData still belong to the
				// previous user until a refresh reloads them.
				SetUserID(transUserID);
			}
		}, cb, "deviceID", SystemInfo.deviceUniqueIdentifier, "transUserID", transUserID);
	}

	public void GetUserAuthListByID( int userID, OnReceiveNetResult cb )
	{
		// With no store handler the list is not written to UserData, unlike the
		// OnResultGetAuthList step of a refresh.
		Send("GetUserAuthListByID", typeof(WSNetGetUserAuthListData), null, cb, "targetUserID", userID);
	}
#endregion

#region Money and items
	/// <summary>
	/// This command and the others in this region have no store handler, so gold, cash and items
	/// held in UserData change only through cb or a later refresh.
	/// </summary>
	public void CheckUserConditionRewardForReview( OnReceiveNetResult cb )
	{
		Send("CheckUserConditionRewardForReview", null, null, cb);
	}

	public void RecordUserWallet( string orderID, string purchaseData, string purchaseTime, OnReceiveNetResult cb )
	{
		Send("RecordUserWallet", null, null, cb, "orderID", orderID, "purchaseData", purchaseData, "purchaseTime", purchaseTime);
	}

	public void DoUserBuy( int itemShopID, OnReceiveNetResult cb )
	{
		Send("DoUserBuy", null, null, cb, "itemShopID", itemShopID);
	}

	public void PushUserItemUnit( int itemID, int count, OnReceiveNetResult cb )
	{
		Send("PushUserItemUnit", null, null, cb, "itemID", itemID, "count", count);
	}

	public void SellUserItemUnit( int itemUniqID, int count, OnReceiveNetResult cb )
	{
		Send("SellUserItemUnit", null, null, cb, "itemUniqID", itemUniqID, "count", count);
	}

	public void ComposeUserItemCompose( int composeID, string materials, OnReceiveNetResult cb )
	{
		Send("ComposeUserItemCompose", null, null, cb, "composeID", composeID, "materials", materials);
	}

	public void ComposeUserItemComposeByGold( int composeID, string materials, OnReceiveNetResult cb )
	{
		Send("ComposeUserItemComposeByGold", null, null, cb, "composeID", composeID, "materials", materials);
	}

	public void InsertUserItemWitch( int characterID, OnReceiveNetResult cb )
	{
		Send("InsertUserItemWitch", null, null, cb, "characterID", characterID);
	}

	public void UpdateUserItemWitch( int witchID, eUpdateWitchInfoCommand command, int level, OnReceiveNetResult cb )
	{
		Send("UpdateUserItemWitch", null, null, cb, "witchID", witchID, "command", (int)command, "level", level);
	}

	/// <summary>
	/// itemUniqID and actionType are sent with every command, whatever the command is.
	/// </summary>
	public void UpdateUserItemPet( int petID, eUpdatePetInfoCommand command, int itemUniqID, int actionType, OnReceiveNetResult cb )
	{
		Send("UpdateUserItemPet", null, null, cb, "petID", petID, "command", (int)command, "itemUniqID", itemUniqID, "actionType", actionType);
	}

	public void AwakeUserItemPet( int eggUniqID, OnReceiveNetResult cb )
	{
		Send("AwakeUserItemPet", null, null, cb, "eggUniqID", eggUniqID);
	}
#endregion

#region Play
	public void StartUserPlay( int playLevel, int stageID, string petInfo, OnReceiveNetResult cb )
	{
		Send("StartUserPlay", null, null, cb, "playLevel", playLevel, "stageID", stageID, "petInfo", petInfo);
	}

	public void StartUserPlayStage( int userPlayID, int playLevel, int stageID, OnReceiveNetResult cb )
	{
		Send("StartUserPlayStage", null, null, cb, "userPlayID", userPlayID, "playLevel", playLevel, "stageID", stageID);
	}

	public void ContinueUserPlayStage( int userPlayStageID, OnReceiveNetResult cb )
	{
		Send("ContinueUserPlayStage", null, null, cb, "userPlayStageID", userPlayStageID);
	}

	/// <summary>
	/// Convert.ToString with the invariant culture sends the bools as "True" or "False" and the
	/// ints without group separators.
	/// </summary>
	public void EndUserPlayStage( int userPlayStageID, int rankPoint, int gold, string items, string spentItems, bool clear, bool rentUse, OnReceiveNetResult cb )
	{
		Send("EndUserPlayStage", null, null, cb, "userPlayStageID", userPlayStageID, "rankPoint", rankPoint, "gold", gold,
			"items", items, "spentItems", spentItems, "clear", clear, "rentUse", rentUse);
	}

	public void EndUserPlay( int userPlayID, int stageID, int rankPoint, int gold, string items, string spentItems, bool rentUse, bool stageClearExit, OnReceiveNetResult cb )
	{
		Send("EndUserPlay", null, null, cb, "userPlayID", userPlayID, "stageID", stageID, "rankPoint", rankPoint, "gold", gold,
			"items", items, "spentItems", spentItems, "rentUse", rentUse, "stageClearExit", stageClearExit);
	}
#endregion

#region Friends and messages
	public void GetUserBuddyScoreListByID( OnReceiveNetResult cb )
	{
		// No store handler here; OnResultGetBuddyScoreListByID fills UserData.mBuddyScoreList only
		// when passed as cb.
		Send("GetUserBuddyScoreListByID", typeof(WSNetGetUserBuddyScoreListData), null, cb);
	}

	public void GetUserBuddyScoreListByIDAndStage( int stageID, OnReceiveNetResult cb )
	{
		Send("GetUserBuddyScoreListByIDAndStage", typeof(WSNetGetUserBuddyScoreByIDAndStageData), null, cb, "stageID", stageID);
	}

	public void SendHatToBuddy( int buddyUserID, OnReceiveNetResult cb )
	{
		Send("SendHatToBuddy", null, null, cb, "buddyUserID", buddyUserID);
	}

	public void RentBuddyItemWitch( int buddyUserID, int witchID, OnReceiveNetResult cb )
	{
		Send("RentBuddyItemWitch", null, null, cb, "buddyUserID", buddyUserID, "witchID", witchID);
	}

	public void InsertUserInvite( int authType, string authID, OnReceiveNetResult cb )
	{
		Send("InsertUserInvite", null, null, cb, "authType", authType, "authID", authID);
	}

	/// <summary>
	/// The check time is stamped when the request is sent, so the main menu's poll does not send
	/// one request per frame while the answer is on its way.
	/// </summary>
	public void CheckUserMessageByID( OnReceiveNetResult cb )
	{
		UserData.Instance.mMessageUpdateTime = DateTime.Now;
		Send("CheckUserMessageByID", null, null, cb);
	}

	/// <summary>
	/// The server call and the method string are "GetUserMessageListByID".
	/// </summary>
	public void GetUserMassageListByID( OnReceiveNetResult cb )
	{
		Send("GetUserMessageListByID", typeof(WSNetGetUserMessageListData), null, cb);
	}
#endregion

#region Result handlers
	/// <summary>
	/// Only the first row is kept. An empty answer or a failure leaves the previous data in place.
	/// </summary>
	public void OnResultGetUserInfo( string method, object param, eWSNETERROR err )
	{
		GetUserInfoData[] rows = param as GetUserInfoData[];
		if( rows != null && rows.Length > 0 ) {
			UserData.Instance.mUserInfoData = rows[0];
		}
	}

	/// <summary>
	/// Keys 0..n-1 in the server's order (score, highest first); rows without an AuthID are left
	/// out, as the ranking dialog does.
	/// </summary>
	public void OnResultGetBuddyScoreListByID( string method, object param, eWSNETERROR err )
	{
		WSNetGetUserBuddyScoreListData[] rows = param as WSNetGetUserBuddyScoreListData[];
		// WSNE_COUNTZERO still delivers an empty array, which is not null, so an empty answer
		// clears the list; only a failure keeps it.
		if( rows == null ) {
			return;
		}
		UserData.Instance.mBuddyScoreList.Clear();
		foreach( WSNetGetUserBuddyScoreListData row in rows ) {
			if( !string.IsNullOrEmpty(row.AuthID) ) {
				// Using Count as the key keeps the keys contiguous. Rows A (AuthID "x"), B ("")
				// and C ("y") are stored as 0:A and 1:C.
				UserData.Instance.mBuddyScoreList.Add(UserData.Instance.mBuddyScoreList.Count, row);
			}
		}
	}

	/// <summary>
	/// ResultReference is the count of unread messages.
	/// </summary>
	public void OnResultCheckUserMessageByID( string method, object param, eWSNETERROR err )
	{
		int count;
		// IsResultOK has already proved param is a WSNetResultInfo, so the cast cannot throw. A
		// reference that is not a number leaves the count and the time unchanged.
		if( IsResultOK(param) && int.TryParse(((WSNetResultInfo)param).ResultReference, out count) ) {
			UserData.Instance.nMessageCount = count;
			UserData.Instance.mMessageUpdateTime = DateTime.Now;
		}
	}

	/// <summary>
	/// ResultReference is the stored NotHat value.
	/// </summary>
	public void OnSetHat( string method, object param, eWSNETERROR err )
	{
		int notHat;
		// Before any GetUserInfo has stored a row, mUserInfoData is null and the answer is
		// dropped.
		if( IsResultOK(param) && UserData.Instance.mUserInfoData != null && int.TryParse(((WSNetResultInfo)param).ResultReference, out notHat) ) {
			UserData.Instance.mUserInfoData.NotHat = notHat;
		}
	}

	public void PrintError( eWSNETERROR err )
	{
		Debug.LogWarning("WSNetworkManager error : " + err);
		// Only transport and parse failures show a popup; every other value is only logged.
		if( eWSNETERROR.WSNE_WWWERROR == err ) {
			Popup(WSConstantsTable.sStrErrorInternetProblem_kr, WSConstantsTable.sStrErrorInternetProblem_en);
		} else if( eWSNETERROR.WSNE_EXCEPTION == err ) {
			Popup(WSConstantsTable.sStrErrorServer_kr, WSConstantsTable.sStrErrorServer_en);
		}
	}

	void OnResultLogin( string method, object param, eWSNETERROR err )
	{
		// On success, ResultReference carries the user ID as an int string.
		if( IsResultOK(param) ) {
			SetUserID(int.Parse(((WSNetResultInfo)param).ResultReference));
		} else {
			// The 0 makes RefreshProc stop after login. A transport error gets the internet popup;
			// any other failure, a non-zero ResultCode or a parse exception, gets the
			// account-creation popup.
			mUserID = 0;
			if( eWSNETERROR.WSNE_WWWERROR == err ) {
				PrintError(err);
			} else {
				Popup(WSConstantsTable.sStrErrorCreateAccount_kr, WSConstantsTable.sStrErrorCreateAccount_en);
			}
		}
	}

	void OnResultGetResourceFileList( string method, object param, eWSNETERROR err )
	{
		WSNetGetResourceFileListData[] rows = param as WSNetGetResourceFileListData[];
		if( rows != null ) {
			foreach( WSNetGetResourceFileListData row in rows ) {
				WSResourceManager.Instance.AddAssetBundleFile(row.Name, row.Version);
			}
		}
	}

	/// <summary>
	/// The three WSCharacterInfo objects are updated in place, since screens keep them.
	/// </summary>
	void OnResultGetWitchList( string method, object param, eWSNETERROR err )
	{
		GetUserItemWitchListByIDData[] rows = param as GetUserItemWitchListByIDData[];
		if( rows == null ) {
			return;
		}
		// Every known witch is reset before the answer is applied, so a witch missing from a
		// non-null answer ends up unpurchased. An empty answer resets all of them.
		foreach( WSCharacterInfo info in UserData.Instance.mWitchInfos.Values ) {
			info.bPurchase = false;
			info.witchInfo = null;
		}
		foreach( GetUserItemWitchListByIDData row in rows ) {
			UserData.Instance.AddWitchInfo(row);
		}
	}

	void OnResultGetItemUnitList( string method, object param, eWSNETERROR err )
	{
		GetUserItemUnitListByIDData[] rows = param as GetUserItemUnitListByIDData[];
		if( rows == null ) {
			return;
		}
		// The items are cleared before new ones are set, and the PlayerPrefs step runs last, so it
		// sees only the freshly stored items.
		UserData.Instance.ClearUserItemUnitInfo();
		foreach( GetUserItemUnitListByIDData row in rows ) {
			UserData.Instance.SetUserItemUnitInfo(row);
		}
		UserData.Instance.InitUsingBattleItemFromPlayerPrefs();
	}

	void OnResultGetPetList( string method, object param, eWSNETERROR err )
	{
		GetUserItemPetListByIDData[] rows = param as GetUserItemPetListByIDData[];
		if( rows == null ) {
			return;
		}
		// Only IDs missing from the answer are removed, instead of clearing the dictionary.
		// Holding {1,2,3} with an answer of {2,4}: 2 and 4 go through AddPetInfo, and 1 and 3 are
		// removed.
		List<int> gone = new List<int>(UserData.Instance.mPetInfos.Keys);
		foreach( GetUserItemPetListByIDData row in rows ) {
			gone.Remove(row.ID);
			UserData.Instance.AddPetInfo(row);
		}
		foreach( int id in gone ) {
			UserData.Instance.mPetInfos.Remove(id);
		}
		UserData.Instance.InitUsingPetInfoFromPlayerPrefs();
	}

	void OnResultGetScoreStageList( string method, object param, eWSNETERROR err )
	{
		WSNetGetUserScoreStageListData[] rows = param as WSNetGetUserScoreStageListData[];
		if( rows == null ) {
			return;
		}
		UserData.Instance.mMyScoreStageList.Clear();
		foreach( WSNetGetUserScoreStageListData row in rows ) {
			// Stage IDs start at 1 and keys at 0, so stage 1 is stored under key 0.
			UserData.Instance.mMyScoreStageList[row.StageID - 1] = row;
		}
	}

	void OnResultGetAuthList( string method, object param, eWSNETERROR err )
	{
		WSNetGetUserAuthListData[] rows = param as WSNetGetUserAuthListData[];
		if( rows == null ) {
			return;
		}
		UserData.Instance.ClearAuthList();
		foreach( WSNetGetUserAuthListData row in rows ) {
			UserData.Instance.AddAuthInfo(row, row.AuthType);
		}
	}

	void OnResultGetInviteList( string method, object param, eWSNETERROR err )
	{
		WSNetGetUserInviteListData[] rows = param as WSNetGetUserInviteListData[];
		if( rows == null ) {
			return;
		}
		UserData.Instance.mInviteList.Clear();
		foreach( WSNetGetUserInviteListData row in rows ) {
			// Keyed by AuthID: a later row with the same AuthID replaces the earlier one.
			UserData.Instance.mInviteList[row.AuthID] = row;
		}
	}

	void OnResultGetBuddyWitchList( string method, object param, eWSNETERROR err )
	{
		WSNetGetUserBuddyWitchListData[] rows = param as WSNetGetUserBuddyWitchListData[];
		if( rows == null ) {
			return;
		}
		UserData.Instance.mBuddyWitchList.Clear();
		foreach( WSNetGetUserBuddyWitchListData row in rows ) {
			UserData.Instance.AddBuddyWitchList(row);
		}
	}
#endregion

#region Transport
	/// <summary>
	/// Returns at once. Results arrive frames later in the coroutine, so a caller never sees its
	/// callback run inside this call.
	/// </summary>
	void Send( string method, Type rowType, OnReceiveNetResult store, OnReceiveNetResult cb, params object[] fields )
	{
		StartCoroutine( Request(method, rowType, store, cb, fields) );
	}

	/// <summary>
	/// rowType null: a command, answered with a WSNetResultInfo. Otherwise a list, answered with
	/// an array of rowType (WSNE_COUNTZERO when empty). store (the manager's own handler) runs
	/// before the caller's callback, the broadcast last.
	/// </summary>
	IEnumerator Request( string method, Type rowType, OnReceiveNetResult store, OnReceiveNetResult cb, params object[] fields )
	{
		WWWForm form = new WWWForm();
		// UserID is always the first field. fields are name/value pairs; for ("stageID", 3) the
		// loop adds stageID = "3".
		form.AddField("UserID", mUserID);
		// i + 1 < Length drops a trailing name that has no value. Null values go out as empty
		// strings.
		for( int i = 0; i + 1 < fields.Length; i += 2 ) {
			form.AddField((string)fields[i], Convert.ToString(fields[i + 1], CultureInfo.InvariantCulture) ?? string.Empty);
		}
		WWW www = new WWW(WSConstantsTable.sServerUrlBase + method, form);
		yield return www;

		object param;
		eWSNETERROR err = eWSNETERROR.WSNE_OK;
		// On a transport error, param is the error text. Every row handler's `as` cast turns that
		// into null.
		if( !string.IsNullOrEmpty(www.error) ) {
			param = www.error;
			err = eWSNETERROR.WSNE_WWWERROR;
		} else {
			try {
				param = Parse(www.text, rowType);
				// WSNE_COUNTZERO marks a list with no rows, and param is still the empty array.
				if( param is Array && ((Array)param).Length == 0 ) {
					err = eWSNETERROR.WSNE_COUNTZERO;
				}
			} catch( Exception e ) {
				param = e.Message;
				err = eWSNETERROR.WSNE_EXCEPTION;
			}
		}
		www.Dispose();
		Debug.Log("WSNetworkManager " + method + " : " + err);

		// Store runs first so cb and subscribers read the updated UserData. The calls are
		// unguarded: an exception in one ends the coroutine, and the later ones never run.
		if( store != null ) {
			store(method, param, err);
		}
		if( cb != null ) {
			cb(method, param, err);
		}
		Broadcast(method, param, err);
	}

	static object Parse( string text, Type rowType )
	{
		JSONNode root = JSON.Parse(text);
		// A command answer: ResultCode is parsed with the invariant culture and ResultReference is
		// kept as text.
		if( rowType == null ) {
			WSNetResultInfo info = new WSNetResultInfo();
			info.ResultCode = int.Parse(root["ResultCode"].Value, CultureInfo.InvariantCulture);
			info.ResultReference = root["ResultReference"].Value;
			return info;
		}
		JSONNode list = root["List"];
		// A List that is not a JSON array throws, and Request reports that as WSNE_EXCEPTION.
		if( !list.ToString().StartsWith("[") ) {
			throw new FormatException("answer without List");
		}
		// The array's element type is rowType, so handlers can cast param to, for example,
		// GetUserInfoData[].
		Array rows = Array.CreateInstance(rowType, list.Count);
		int n = 0;
		foreach( JSONNode node in list ) {
			object row = Activator.CreateInstance(rowType);
			// Each public field of rowType is filled from the JSON key of the same name. Strings
			// are kept as they are, DateTime uses the exact format, and other types go through
			// ChangeType, so "3" becomes 3 for an int field.
			foreach( FieldInfo f in rowType.GetFields() ) {
				string v = node[f.Name].Value;
				if( f.FieldType == typeof(string) ) {
					f.SetValue(row, v);
				} else if( f.FieldType == typeof(DateTime) ) {
					f.SetValue(row, DateTime.ParseExact(v, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
				} else {
					f.SetValue(row, Convert.ChangeType(v, f.FieldType, CultureInfo.InvariantCulture));
				}
			}
			rows.SetValue(row, n++);
		}
		return rows;
	}

	void Broadcast( string method, object param, eWSNETERROR err )
	{
		if( onReceiveNetResult == null ) {
			return;
		}
		foreach( Delegate d in onReceiveNetResult.GetInvocationList() ) {
			// Unity's == reports a destroyed object as null, so only handlers whose Unity target
			// is destroyed are removed. Static handlers and plain C# targets stay.
			if( d.Target is UnityEngine.Object && (UnityEngine.Object)d.Target == null ) {
				onReceiveNetResult -= (OnReceiveNetResult)d;
			}
		}
		// Checked again because the removals can leave the delegate empty.
		if( onReceiveNetResult != null ) {
			onReceiveNetResult(method, param, err);
		}
	}

	static bool IsResultOK( object param )
	{
		WSNetResultInfo info = param as WSNetResultInfo;
		// Arrays and error strings are not WSNetResultInfo, so any list answer or failure gives
		// false.
		return info != null && info.ResultCode == (ushort)eResultCode.RC_DEFAULT;
	}

	void SetUserID( int id )
	{
		// Keeps this field and UserData's copy in step; both places that change the ID go through
		// here.
		mUserID = id;
		UserData.Instance.SetUserID(id.ToString());
	}

	/// <summary>
	/// An OK popup in the font language's text; yes (if any) runs on OK.
	/// </summary>
	public static void Popup( string kr, string en, vDelegate yes = null )
	{
		// Korean text is shown only when the font language is Korean; any other language gets the
		// English text.
		Dialog.dlg_Popup(eMsgBoxType.OK, UserData.GetFontLanguage() == SystemLanguage.Korean ? kr : en, yes, null, 1.5f);
	}
#endregion
}
