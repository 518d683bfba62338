/*
 * Drives the main menu screen. Awake fills the currency and button labels from user data and the
 * string tables, then asks the server for the message count. Update keeps the count label in step
 * with UserData and asks for the count again whenever the stored update time is more than five
 * minutes old. Button handlers open other dialogs through Dialog, and some also show a help tip.
 * The gift box button fetches the message list, stores it in UserData and opens the message box,
 * or shows a popup when the list is empty or the request fails.
 */
using UnityEngine;

public class WSDlg_MainManu : MonoBehaviour
{
	public UILabel mGoldLabel;
	public UILabel mCashLabel;
	
	public UILabel mGameStartLabel;
	public UILabel mItemLabel;
	public UILabel mRankingLabel;
	public UILabel mWitchRoomLabel;
	public UILabel mSettingLabel;
	public UILabel mGiftBoxLabel;
	public UILabel mPetLabel;
	public UILabel mWitchUpgradeLabel;
	public UILabel mWitchUnlockLabel;
	
	public UILabel mMessageCountLabel;
	
	public GameObject mGoUpgrade;
	public GameObject mGoUnlock;
	
	void Awake()
	{
		if(mGoldLabel)
			mGoldLabel.text = UserData.Instance.GetGold().ToString();
		if(mCashLabel)
			mCashLabel.text = UserData.Instance.GetCash().ToString();
		
		if(mGameStartLabel)
			mGameStartLabel.text = DataManager.GetStringNameTable(1);
		if(mItemLabel)
			mItemLabel.text = DataManager.GetStringNameTable(3);
		if(mRankingLabel)
			mRankingLabel.text = DataManager.GetStringNameTable(54);
		if(mWitchRoomLabel)
			mWitchRoomLabel.text = DataManager.GetStringNameTable(4);
		if(mSettingLabel)
			mSettingLabel.text = DataManager.GetStringNameTable(5);
		if(mGiftBoxLabel)
			mGiftBoxLabel.text = DataManager.GetStringNameTable(61);
		if(mPetLabel)
			mPetLabel.text = DataManager.GetStringNameTable(29);
		if(mWitchUpgradeLabel)
			mWitchUpgradeLabel.text = DataManager.GetStringNameTable(2);
		if(mWitchUnlockLabel)
			mWitchUnlockLabel.text = DataManager.GetStringDescTable(14);
		
		// Unlike the labels above, this one is used without a null check, here and in Update, so
		// it must be assigned in the inspector.
		mMessageCountLabel.text = UserData.Instance.nMessageCount.ToString();
		
		// The reply goes to the network manager's own handler, not this dialog; the label only
		// picks up a changed nMessageCount through the comparison in Update.
		WSNetworkManager.Instance.CheckUserMessageByID(WSNetworkManager.Instance.OnResultCheckUserMessageByID);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Comparing the text first means the label is set only when the count changes; for
		// example, label "3" with a count of 4 is set once and then left alone.
		if(!mMessageCountLabel.text.Equals(UserData.Instance.nMessageCount.ToString()))
		{
			mMessageCountLabel.text = UserData.Instance.nMessageCount.ToString();
		}
		
		// Checks again once more than five minutes have passed since the last count.
		if((System.DateTime.Now - UserData.Instance.mMessageUpdateTime).TotalMinutes > 5)
		{
			WSNetworkManager.Instance.CheckUserMessageByID(WSNetworkManager.Instance.OnResultCheckUserMessageByID);
		}
	}
	
	void OnDestroy()
	{
		Destroy(gameObject);
	}
	
	void OnGameStart()
	{
		Dialog.dlg_SelectStage();
	}

	void OnGameSetting()
	{
		Dialog.dlg_Game_Setting(false);
	}
	
	void OnRanking()
	{
		Dialog.dlg_RankingFriend();
	}
	
	void OnInventory()
	{
		Dialog.dlg_Inventory();
		Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_ITEMBTN, false);
	}
	
	void OnGiftBox()
	{
		WSNetworkManager.Instance.GetUserMassageListByID(OnResultGetUserMassageListByID);
	}
	void OnWitchRoom()
	{
		if(UserData.Instance.mbGuestMode)
		{
			Dialog.dlg_Popup(eMsgBoxType.OK,
				DataManager.GetStringDescTable(92),
				null,
				null,
				1.5f);
			return;
		}
		Dialog.dlg_WebView("http://notice.example/gameNotice/ssNotice.html");
	}
	
	void OnPetDlg()
	{
		Dialog.dlg_PetUpgrade();
		Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_PETBTN, false);
	}
	
	void OnUpgradeCharacter()
	{
		Dialog.dlg_Character_Upgrade();
		Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_UPGRADEWITCHBTN, false);
	}
	
	void OnUnlockCharacter()
	{
		Dialog.dlg_Character_Upgrade();
		Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_UPGRADEWITCHBTN, false);
	}
	
	/// <summary>
	/// Shows the upgrade button when the witch is bought and the unlock button when it is not. A
	/// negative index, or one at or past Count, returns early and leaves both buttons as they were.
	/// </summary>
	public void OnChangedWitch(int idx)
	{
		if(idx < 0)
			return;
		
		if(UserData.Instance.mWitchInfos.Count <= idx)
			return;
		
		WSCharacterInfo witch = UserData.Instance.mWitchInfos[idx+1];
		
		if(witch.bPurchase)
		{
			if(mGoUpgrade)
				mGoUpgrade.SetActive(true);
			if(mGoUnlock)
				mGoUnlock.SetActive(false);
		}
		else
		{
			if(mGoUpgrade)
				mGoUpgrade.SetActive(false);
			if(mGoUnlock)
				mGoUnlock.SetActive(true);
		}
	}
	
	public void OnResultGetUserMassageListByID(string method, object param, eWSNETERROR err)
	{
		// The wait indicator is closed before the method or error is checked, so it is cleared on
		// every reply that reaches this handler.
		Dialog.dlg_Wait(false);
		if("GetUserMessageListByID" == method)
		{
			if(eWSNETERROR.WSNE_SUCCESS == err)
			{
				// The list is rebuilt from scratch and keyed by position: three messages become
				// keys 0, 1 and 2, replacing whatever an earlier fetch stored.
				UserData.Instance.mUserMessageList.Clear();
				WSNetGetUserMessageListData[] messangeList = param as WSNetGetUserMessageListData[];
				
				int count = 0;
				foreach(WSNetGetUserMessageListData message in messangeList)
				{
					UserData.Instance.mUserMessageList.Add(count, message);
					count++;
				}
				Dialog.dlg_MessageBox();
			}
			else if(err == eWSNETERROR.WSNE_COUNTZERO)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK,
					DataManager.GetStringDescTable(95),
					null,
					null,
					1.5f);
			}
			else
			{
				// Any other error shows a connection-problem text, Korean or English depending on
				// the font language.
				if( UserData.GetFontLanguage() == SystemLanguage.Korean)
					Dialog.dlg_Popup(eMsgBoxType.OK,
						WSConstantsTable.sStrErrorInternetProblem_kr,
						null,
						null,
						1.5f);
				else
					Dialog.dlg_Popup(eMsgBoxType.OK,
						WSConstantsTable.sStrErrorInternetProblem_en,
						null,
						null,
						1.5f);
			}
		}
	}
}
