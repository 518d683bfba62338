/*
 * Shows the dialog for renting a friend's witch. Init fills up to three level-info slots from a
 * dictionary keyed by slot index 0 to 2, then selects the first slot. The slot buttons record the
 * chosen index and show its hat cost, which is attack level plus HP level. OnOK refuses if a
 * friend witch is already chosen, and otherwise asks yes/no before OnRentFriendWitch checks the
 * user's hats and sends the rent request. The network callback stores the rented witch in
 * UserData, refreshes user info and closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class WSDlg_FriendConfirm : MonoBehaviour
{
	/// <summary>
	/// Slot index 0 to 2 last chosen by an OnWitchSlot handler; the rent request and its result
	/// callback both read mData at this key.
	/// </summary>
	int mSelectedWitchIdx;
	public UILabel mTitleLabel;
	public UILabel mExplainLabel;
	public UILabel mNeedLabel;
	public UILabel mNeedCountLabel;
	public UILabel mButtonOKLabel;
	public UILabel mHatExplainLabel;

	public UISprite mWitchIcon1;
	public UISprite mWitchIcon2;
	public UISprite mWitchIcon3;
	public GameObject mLevelInfoSlot1;
	public GameObject mLevelInfoSlot2;
	public GameObject mLevelInfoSlot3;

	/// <summary>
	/// Filled in Init with keys 0 to 2, but only for slot references assigned in the inspector.
	/// </summary>
	private Dictionary<int, GameObject> mLevelInfoSlotDic = new Dictionary<int, GameObject>();
	private Dictionary<int, UISprite> mWitchIconDIc   = new Dictionary<int, UISprite>();

	/// <summary>
	/// Replaced by the dictionary passed to Init; keys are slot indices, and a missing key means an
	/// empty slot.
	/// </summary>
	private  Dictionary<int, WSNetGetUserBuddyWitchListData> mData = new Dictionary<int, WSNetGetUserBuddyWitchListData>();

	void Start ()
	{
		// Each label is optional and takes its localised text from the string table by id.
		if(null != mTitleLabel)		mTitleLabel.text		= DataManager.GetStringNameTable(55);
		if(null != mExplainLabel)	mExplainLabel.text		= DataManager.GetStringNameTable(82);
		if(null != mNeedLabel)		mNeedLabel.text			= DataManager.GetStringNameTable(84);
		if(null != mButtonOKLabel)	mButtonOKLabel.text		= DataManager.GetStringNameTable(83);
		if(null != mHatExplainLabel)mHatExplainLabel.text	= DataManager.GetStringNameTable(86);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy()
	{
		GameObject.Destroy( gameObject );
		
	}

	void OnExitDlg()
	{
		GameObject.Destroy( gameObject );
	}

	public void Init(Dictionary<int, WSNetGetUserBuddyWitchListData> data)
	{	
		// Dictionary.Add throws on a key already present, so Init can only run once per dialog
		// instance.
		if(mLevelInfoSlot1)	mLevelInfoSlotDic.Add(0, mLevelInfoSlot1);
		if(mLevelInfoSlot2)	mLevelInfoSlotDic.Add(1, mLevelInfoSlot2);
		if(mLevelInfoSlot3)	mLevelInfoSlotDic.Add(2, mLevelInfoSlot3);
		
		if(mWitchIcon1)		mWitchIconDIc.Add(0, mWitchIcon1);
		if(mWitchIcon2)		mWitchIconDIc.Add(1, mWitchIcon2);
		if(mWitchIcon3)		mWitchIconDIc.Add(2, mWitchIcon3);

		if(null != mNeedCountLabel)		mNeedCountLabel.text		= "0" ;

		mData = data;
		// In each slot the first child label shows HP and the second shows attack level; a slot
		// with no data shows a dash in both.
		for(int i = 0; i < mLevelInfoSlotDic.Count; ++i)
		{
			if(mData.ContainsKey(i))
			{
				UILabel[] labels = mLevelInfoSlotDic[i].GetComponentsInChildren<UILabel>();
				// The HP label shows the HP value from the character HP table for this character
				// and HP level, not the level number.
				if(labels[0])	labels[0].text = DataManager.GetCHARACTERHP(mData[i].CharacterID , mData[i].HPLevel).HP.ToString();
				if(labels[1])	labels[1].text = mData[i].AttackLevel.ToString();

			}
			else
			{
				UILabel[] labels = mLevelInfoSlotDic[i].GetComponentsInChildren<UILabel>();
				if(labels[0])	labels[0].text = "-";
				if(labels[1])	labels[1].text = "-";
			}
		}
		// Selecting slot 0 here keeps mSelectedWitchIdx and the cost label in step with what is
		// shown first.
		OnWitchSlot01();
	}

	void OnWitchSlot01()
	{
		mSelectedWitchIdx = 0;
		// Cost is attack level plus HP level, so levels 3 and 2 give 5; an empty slot shows 0.
		int needCount = 0;
		if(mData.ContainsKey(0))
			needCount = mData[0].AttackLevel + mData[0].HPLevel;

		if(null != mNeedCountLabel)
			mNeedCountLabel.text		= needCount.ToString() ;

	}
	
	void OnWitchSlot02()
	{
		mSelectedWitchIdx = 1;
		int needCount = 0;
		if(mData.ContainsKey(1))
			needCount = mData[1].AttackLevel + mData[1].HPLevel;
		
		if(null != mNeedCountLabel)
			mNeedCountLabel.text		= needCount.ToString() ;

	}
	
	void OnWitchSlot03()
	{
		mSelectedWitchIdx = 2;
		int needCount = 0;
		if(mData.ContainsKey(2))
			needCount = mData[2].AttackLevel + mData[2].HPLevel;

		if(null != mNeedCountLabel)
			mNeedCountLabel.text		= needCount.ToString() ;
	}

	void OnRentFriendWitch()
	{
		// Runs only after the yes/no popup is confirmed; with too few hats it shows message 90 and
		// sends nothing.
		int needCount = mData[mSelectedWitchIdx].AttackLevel + mData[mSelectedWitchIdx].HPLevel;
		if(UserData.Instance.HatCount < needCount)
		{
			Dialog.dlg_Popup(eMsgBoxType.OK,DataManager.GetStringNameTable (90));
			return;
		}
		WSNetworkManager.Instance.RentBuddyItemWitch(mData[mSelectedWitchIdx].UserID, mData[mSelectedWitchIdx].ID, OnResultRentBuddyItemWitch);
	}

	void OnResultRentBuddyItemWitch(string method, object param, eWSNETERROR err)
	{
		// The wait dialog is closed first, so it also goes away on a null or failed result.
		Dialog.dlg_Wait (false);
		if("RentBuddyItemWitch" == method)
		{
			WSNetResultInfo res	= param as WSNetResultInfo;
			
			if(res == null)
			{
				Debug.Log("devLog/////// null== res");
				WSNetworkManager.Instance.PrintError(err);
				return;
			}
			Debug.Log("devLog/////// res = "+ res.ResultCode);
			// On result 0 a local copy of the rented witch is built from the selected slot's data.
			if(res.ResultCode == 0)
			{
				GetUserItemWitchListByIDData data		= new GetUserItemWitchListByIDData();
				data.ID								= mData[mSelectedWitchIdx].ID;
				data.UserID							= mData[mSelectedWitchIdx].UserID;
				// Character ID comes from the slot index plus one, so slot 2 gives 3.
				data.CharacterID					= (mSelectedWitchIdx + 1);
				data.AttackLevel					= 	mData[mSelectedWitchIdx].AttackLevel;
				data.HPLevel						= mData[mSelectedWitchIdx].HPLevel;
				UserData.Instance.mSelectedFriendWitch = null;
				UserData.Instance.mSelectedFriendWitch = new WSCharacterInfo((data.CharacterID), true);
				UserData.Instance.mSelectedFriendWitch.witchInfo = data;

				// User info is requested again so local values, such as the hat count, follow the
				// server after the rent.
				WSNetworkManager.Instance.GetUserInfo(WSNetworkManager.Instance.OnResultGetUserInfo);
				Dialog.dlg_Popup(eMsgBoxType.OK, DataManager.GetStringNameTable (91));
				GameObject.Destroy( gameObject );
			}
			else if(res.ResultCode == 2006)
			{
				// Result 2006 shows the same message, string 90, as the local hat check.
				Dialog.dlg_Popup(eMsgBoxType.OK,DataManager.GetStringNameTable (90));
			}
			else
			{
				WSNetworkManager.Popup(WSConstantsTable.sStrErrorServer_kr, WSConstantsTable.sStrErrorServer_en);
			}
		}
	}

	void OnOK()
	{
		// A friend witch already chosen blocks a second rent; otherwise an empty slot gets message
		// 88 instead of the confirm popup.
		if(UserData.Instance.mSelectedFriendWitch != null)
		{
			Dialog.dlg_Popup(eMsgBoxType.OK, DataManager.GetStringNameTable (89));
		}
		else if(mData.ContainsKey(mSelectedWitchIdx))
		{
			Dialog.dlg_Popup(eMsgBoxType.YES_NO,DataManager.GetStringNameTable (87), new vDelegate(OnRentFriendWitch));
		}
		else
		{
			Dialog.dlg_Popup(eMsgBoxType.OK,DataManager.GetStringNameTable (88));
		}
	}
}
