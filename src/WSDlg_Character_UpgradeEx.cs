/*
 * Drives the character upgrade screen. A character index chosen elsewhere goes to
 * OnSelectedCharacter, which fills the name and description labels and shows either the upgrade
 * panel or the unlock panel. The attack-level, HP-level and unlock handlers look up the required
 * item and the owned count, then open a confirm dialog that calls back with a result code. On code
 * 0 or 2 the matching network request is sent behind a wait dialog. The network callbacks then
 * update local witch data, play a per-character sound and effect, and refresh currency through
 * OnCompleteUpdateUserInfo. Every handler and callback reads mCurrCharacterIdx, so a selection
 * must happen before any button is used.
 */
using UnityEngine;

public class WSDlg_Character_UpgradeEx : MonoBehaviour 
{
	public UILabel					mGoldLabel;
	public UILabel					mCashLabel;
	
	public UILabel					mLabelButtonLevel;
	public UILabel					mLabelButtonHP;
	public UILabel					mLabelButtonUnlock;
	public UILabel					mLabelExplain;
	public UILabel					mLabelName;
	
	public GameObject				mDlgUpgrade;
	public GameObject				mDlgUnlock;
	public WSDlg_SelectCharacter	mSelectCharacter;

	/// <summary>
	/// Index from the last accepted OnSelectedCharacter call. Every lookup into mWitchInfos in this
	/// class adds one to it, so index 0 reads mWitchInfos[1].
	/// </summary>
	private int						mCurrCharacterIdx;

	// Use this for initialization
	void Awake ()
	{
		// Currency labels are written here and otherwise only in OnCompleteUpdateUserInfo after a
		// server refresh.
		if(mGoldLabel)
			mGoldLabel.text = UserData.Instance.GetGold().ToString();
		if(mCashLabel)
			mCashLabel.text = UserData.Instance.GetCash().ToString();
		
		// Button captions come from the name string table, while the unlock caption is a fixed
		// literal. Name and description stay blank until a character is selected.
		if(mLabelButtonLevel)
			mLabelButtonLevel.text = DataManager.GetStringNameTable(8);
		if(mLabelButtonHP)
			mLabelButtonHP.text = DataManager.GetStringNameTable(9);
		if(mLabelButtonUnlock)
			mLabelButtonUnlock.text = "UNLOCK";
		
		if(mLabelExplain)
			mLabelExplain.text = string.Empty;
		if(mLabelName)
			mLabelName.text = string.Empty;
	}
	
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnDestroy()
	{
		Destroy(gameObject);
	}
	
	void OnExitDlg()
	{
		// Returns to the main menu with the room and pot names kept in UserData, then notifies the
		// linked selection dialog, if any.
		Dialog.MainMenu(UserData.Instance.mSelectedRoomName, UserData.Instance.mSelectedPotName);
		if(mSelectCharacter)
			mSelectCharacter.OutOfLevelUp();
	}
	
	/// <summary>
	/// Opens the gold shop dialog only; this class rewrites the currency labels just in Awake and
	/// OnCompleteUpdateUserInfo.
	/// </summary>
	void OnAddGold()
	{
		Dialog.dlg_Gold_Shop();
	}
	
	void OnAddCash()
	{
		Dialog.dlg_Cash_Shop();
	}

	/// <summary>
	/// Rejects negative indexes and indexes not below mWitchInfos.Count, then stores the index and
	/// chooses which panels to show.
	/// </summary>
	public void OnSelectedCharacter(int idx)
	{
		if (idx < 0)
			return;
		
		if (UserData.Instance.mWitchInfos.Count <= idx)
			return;
		
		mCurrCharacterIdx = idx;
		WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[idx+1];
		
		// Text keys are 6000 plus the shifted index, so idx 1 reads name and description entry
		// 6002.
		if(mLabelExplain)
			mLabelExplain.text = DataManager.GetStringDescTable(6000 + (idx+1));
		if(mLabelName)
			mLabelName.text = DataManager.GetStringNameTable(6000 + (idx+1));
		
		// A purchased character shows only the upgrade panel. An unpurchased one hides it and
		// shows the unlock panel only when DEFAULT is nonzero, so with DEFAULT 0 neither panel is
		// visible.
		if(witchInfo.bPurchase)
		{
			if(mDlgUpgrade)
				mDlgUpgrade.SetActive(true);
			if(mDlgUnlock)
				mDlgUnlock.SetActive(false);			
		}
		else
		{
			// The CHARACTER row is read only for unpurchased characters, to decide from DEFAULT
			// whether the unlock panel is shown.
			Table.CHARACTER tbl = DataManager.GetCHARACTER(witchInfo.characterID);
			if(mDlgUpgrade)
				mDlgUpgrade.SetActive(false);
			if(tbl.DEFAULT == 0)
			{
				if(mDlgUnlock)
					mDlgUnlock.SetActive(false);
			}
			else
			{
				if(mDlgUnlock)
					mDlgUnlock.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Stops at sMaxWitchLevel and reads the table row for the next level, skipping it when ITEM is
	/// not positive. It passes the owned count, 0 when the item is absent from inventory, to the
	/// confirm dialog, whose answer arrives in OnResLevelUpgradeSubsc.
	/// </summary>
	void OnLevelUpgrade()
	{
		Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_UPGRADEATTHPBTN, false);
		
		WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[mCurrCharacterIdx + 1];
		if(witchInfo.witchInfo.AttackLevel >= WSConstantsTable.sMaxWitchLevel)
			return;
		
		// Example: AttackLevel 3 reads the CHARACTER_LEVEL row for level 4, which requires AMOUNT
		// units of ITEM.
		Table.CHARACTER_LEVEL tblLevel = DataManager.GetCHARACTERLEVEL(witchInfo.characterID, (witchInfo.witchInfo.AttackLevel + 1));
		if(tblLevel.ITEM <= 0)
			return;
		
		int nCount = 0;
		if(UserData.Instance.mInventoryItems.ContainsKey(tblLevel.ITEM))
			nCount = UserData.Instance.mInventoryItems[tblLevel.ITEM].count;
		
		Dialog.dlg_Confirm_UpgradeWitch(mCurrCharacterIdx, tblLevel.ITEM, tblLevel.AMOUNT, nCount, OnResLevelUpgradeSubsc);
	}
	/// <summary>
	/// Same pattern as OnLevelUpgrade, using HPLevel, the CHARACTER_HP table and
	/// OnResHPUpgradeSubsc.
	/// </summary>
	void OnHPUpgrade()
	{
		Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_UPGRADEATTHPBTN, false);
		
		WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[mCurrCharacterIdx + 1];
		if(witchInfo.witchInfo.HPLevel >= WSConstantsTable.sMaxWitchLevel)
			return;
		
		Table.CHARACTER_HP tbl = DataManager.GetCHARACTERHP(witchInfo.characterID, witchInfo.witchInfo.HPLevel + 1);
		if(tbl.ITEM <= 0)
			return;
		
		int nCount = 0;
		if(UserData.Instance.mInventoryItems.ContainsKey(tbl.ITEM))
			nCount = UserData.Instance.mInventoryItems[tbl.ITEM].count;
		
		Dialog.dlg_Confirm_UpgradeWitch(mCurrCharacterIdx, tbl.ITEM, tbl.AMOUNT, nCount, OnResHPUpgradeSubsc);
	}
	
	/// <summary>
	/// Unlike the upgrade handlers there is no level cap or positive-item check. OPEN_ITEM and
	/// OPEN_AMOUNT from the CHARACTER row define the cost.
	/// </summary>
	void OnUnlockCharacter()
	{
		Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_UNLOCKBTN, false);
		
		WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[mCurrCharacterIdx + 1];		
		Table.CHARACTER tbl = DataManager.GetCHARACTER(witchInfo.characterID);
		
		int nCount = 0;
		if(UserData.Instance.mInventoryItems.ContainsKey(tbl.OPEN_ITEM))
			nCount = UserData.Instance.mInventoryItems[tbl.OPEN_ITEM].count;

		Dialog.dlg_Confirm_UpgradeWitch(mCurrCharacterIdx, tbl.OPEN_ITEM, tbl.OPEN_AMOUNT, nCount, OnResUnlockSubsc);
	}
	
	/// <summary>
	/// Confirm dialog codes: 0 means enough items were already held, and 2 means the shortfall was
	/// just bought and user data refreshed. Any other code, such as 1 on cancel, does nothing here.
	/// </summary>
	void OnResLevelUpgradeSubsc(int res, int charId)
	{
		if(res == 0)
		{
			WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[charId + 1];
			Table.CHARACTER_LEVEL tbl = DataManager.GetCHARACTERLEVEL(witchInfo.characterID, (witchInfo.witchInfo.AttackLevel + 1));
			
			// For code 0 the inventory is checked again. A missing item or a count below AMOUNT
			// ends the flow silently, with no request and no wait dialog.
			int nCount = 0;
			if(UserData.Instance.mInventoryItems.ContainsKey(tbl.ITEM))
				nCount = UserData.Instance.mInventoryItems[tbl.ITEM].count;
			else
			{
				return;
			}
			
			if(nCount < tbl.AMOUNT)
			{
				return;
			}

			WSNetworkManager.Instance.UpdateUserItemWitch(witchInfo.witchInfo.ID, 
			                                              WSNetworkManager.eUpdateWitchInfoCommand.UWIC_ATTACK, 
				                                          (witchInfo.witchInfo.AttackLevel + 1), 
			                                              OnResultUpdateUserItemWitchAttackLevel);
			
			// The wait dialog opened here stays until OnCompleteUpdateUserInfo or an error branch
			// of the result callback closes it.
			Dialog.dlg_Wait(true);
		}
		else if(res == 2)
		{
			// Code 2 sends the request without the inventory check; the confirm dialog reports it
			// only after its purchase and refresh succeeded.
			WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[charId + 1];
			WSNetworkManager.Instance.UpdateUserItemWitch(witchInfo.witchInfo.ID, 
			                                              WSNetworkManager.eUpdateWitchInfoCommand.UWIC_ATTACK, 
				                                          (witchInfo.witchInfo.AttackLevel + 1), 
			                                              OnResultUpdateUserItemWitchAttackLevel);
			
			Dialog.dlg_Wait(true);
		}
	}
	/// <summary>
	/// Same flow as OnResLevelUpgradeSubsc but for HPLevel, the CHARACTER_HP table and the UWIC_HP
	/// command.
	/// </summary>
	void OnResHPUpgradeSubsc(int res, int charId)
	{
		if(res == 0)
		{
			WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[charId + 1];
			Table.CHARACTER_HP tbl = DataManager.GetCHARACTERHP(witchInfo.characterID, (witchInfo.witchInfo.HPLevel + 1));
			
			int nCount = 0;
			if(UserData.Instance.mInventoryItems.ContainsKey(tbl.ITEM))
				nCount = UserData.Instance.mInventoryItems[tbl.ITEM].count;
			else
			{
				return;
			}
			
			if(nCount < tbl.AMOUNT)
			{
				return;
			}
			
			WSNetworkManager.Instance.UpdateUserItemWitch(witchInfo.witchInfo.ID, 
			                                              WSNetworkManager.eUpdateWitchInfoCommand.UWIC_HP, 
			                                              (witchInfo.witchInfo.HPLevel + 1), 
			                                              OnResultUpdateUserItemWitchHPLevel);
			
			Dialog.dlg_Wait(true);
		}
		else if(res == 2)
		{
			WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[charId + 1];
			WSNetworkManager.Instance.UpdateUserItemWitch(witchInfo.witchInfo.ID, 
			                                              WSNetworkManager.eUpdateWitchInfoCommand.UWIC_HP, 
			                                              (witchInfo.witchInfo.HPLevel + 1), 
			                                              OnResultUpdateUserItemWitchHPLevel);
			
			Dialog.dlg_Wait(true);
		}
	}
	/// <summary>
	/// Same result-code handling for unlocking. The insert request uses mCurrCharacterIdx + 1
	/// rather than charId, so the current selection decides which entry is inserted.
	/// </summary>
	void OnResUnlockSubsc(int res, int charId)
	{
		if(res == 0)
		{
			WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[charId + 1];
			Table.CHARACTER tbl = DataManager.GetCHARACTER(witchInfo.characterID);
			
			int nCount = 0;
			if(UserData.Instance.mInventoryItems.ContainsKey(tbl.OPEN_ITEM))
				nCount = UserData.Instance.mInventoryItems[tbl.OPEN_ITEM].count;
			else
			{
				return;
			}
			
			if(nCount < tbl.OPEN_AMOUNT)
			{
				return;
			}
			
			WSNetworkManager.Instance.InsertUserItemWitch(mCurrCharacterIdx + 1,
			                                              OnResultInsertUserItemWitch);
			
			Dialog.dlg_Wait(true);
		}
		else if(res == 2)
		{
			WSNetworkManager.Instance.InsertUserItemWitch(mCurrCharacterIdx + 1,
			                                              OnResultInsertUserItemWitch);
			
			Dialog.dlg_Wait(true);
		}
	}
	
	/// <summary>
	/// On success it refreshes user info, plays an unlock sound chosen by index, shows the unlock
	/// effect, marks the entry purchased and reselects it. Error branches close the wait dialog and
	/// show a Korean or English popup by font language. Error values other than the three handled
	/// do nothing here.
	/// </summary>
	void OnResultInsertUserItemWitch(string method, object param, eWSNETERROR err)
	{
		if(err == eWSNETERROR.WSNE_OK)
		{
			WSNetResultInfo res = param as WSNetResultInfo;
			if(res == null)
				return;
			
			if(res.ResultCode == 0)
			{
				WSNetworkManager.Instance.UpdateUserInfosFromServer(true, true, true, false, false, false, OnCompleteUpdateUserInfo);
				
				string soundPath = string.Empty;				
				// Indexes 0 and 1 have their own clips; every other index uses the third clip.
				switch(mCurrCharacterIdx)
				{
				case 0:
					soundPath = "Sound/effect/PC_SND_LUNA_UNSEALED";
					break;
				case 1:
					soundPath = "Sound/effect/PC_SND_ROSE_UNSEALED";
					break;
				default:
					soundPath = "Sound/effect/PC_SND_MIKA_UNSEALED";
					break;
				}
				WSSoundManager.Instance.PlayClip(soundPath, false);

				Dialog.dlg_UnlockWitchEffect();
				
				WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[mCurrCharacterIdx + 1];
				// Setting bPurchase locally is what makes the following OnSelectedCharacter call
				// take the purchased branch and swap to the upgrade panel.
				witchInfo.bPurchase = true;
				
				OnSelectedCharacter(mCurrCharacterIdx);
			}
			else
			{
				Debug.Log("InsertUserItemWitch error code : " + res.ResultCode);
				Dialog.dlg_Wait(false);
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_kr + "(" + res.ResultCode + ")", null, null, 1.5f);
				else
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_en + "(" + res.ResultCode + ")", null, null, 1.5f);
			}
		}
		else if(err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
		}
		else if(err == eWSNETERROR.WSNE_WWWERROR)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "(" + method + "," + param + ")", null, null, 1.5f);
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "(" + method + "," + param + ")", null, null, 1.5f);
		}
	}
	
	/// <summary>
	/// Mirrors the unlock result handler for attack level. The new level is ResultReference parsed
	/// as an integer, so the local value follows what the server returned rather than a local
	/// increment.
	/// </summary>
	void OnResultUpdateUserItemWitchAttackLevel(string method, object param, eWSNETERROR err)
	{
		if(err == eWSNETERROR.WSNE_OK)
		{
			WSNetResultInfo res = param as WSNetResultInfo;
			if(res == null)
				return;
			
			if(res.ResultCode == 0)
			{
				// The first refresh flag is false here but true in the unlock handler. Either way
				// completion runs OnCompleteUpdateUserInfo, which closes the wait dialog.
				WSNetworkManager.Instance.UpdateUserInfosFromServer(false, true, true, false, false, false, OnCompleteUpdateUserInfo);
				
				WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[mCurrCharacterIdx + 1];
				witchInfo.witchInfo.AttackLevel = int.Parse(res.ResultReference);
				
				string soundPath = string.Empty;				
				switch(mCurrCharacterIdx)
				{
				case 0:
					soundPath = "Sound/effect/PC_SND_LUNA_LEVELUP";
					break;
				case 1:
					soundPath = "Sound/effect/PC_SND_ROSE_LEVELUP";
					break;
				default:
					soundPath = "Sound/effect/PC_SND_MIKA_LEVELUP";
					break;
				}
				WSSoundManager.Instance.PlayClip(soundPath, false);

				Dialog.dlg_UpgradeWitchEffect();
			}
			else
			{
				Debug.Log("UpdateUserItemWitchAttackLevel error code : " + res.ResultCode);
				Dialog.dlg_Wait(false);
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
				else
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
			}
		}
		else if(err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
		}
		else if(err == eWSNETERROR.WSNE_WWWERROR)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "(" + method + "," + param + ")", null, null, 1.5f);
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "(" + method + "," + param + ")", null, null, 1.5f);
		}
	}
	
	/// <summary>
	/// Same as the attack-level handler but for HPLevel, with its own sound set. Its result-code
	/// error popup appends the code, while the attack handler's does not.
	/// </summary>
	void OnResultUpdateUserItemWitchHPLevel(string method, object param, eWSNETERROR err)
	{
		if(err == eWSNETERROR.WSNE_OK)
		{
			WSNetResultInfo res = param as WSNetResultInfo;
			if(res == null)
				return;
			
			if(res.ResultCode == 0)
			{
				WSNetworkManager.Instance.UpdateUserInfosFromServer(false, true, true, false, false, false, OnCompleteUpdateUserInfo);
				
				WSCharacterInfo witchInfo = UserData.Instance.mWitchInfos[mCurrCharacterIdx + 1];
				witchInfo.witchInfo.HPLevel = int.Parse(res.ResultReference);
				
				string soundPath = string.Empty;				
				switch(mCurrCharacterIdx)
				{
				case 0:
					soundPath = "Sound/effect/PC_SND_LUNA_REBIRTH";
					break;
				case 1:
					soundPath = "Sound/effect/PC_SND_ROSE_REBIRTH";
					break;
				default:
					soundPath = "Sound/effect/PC_SND_MIKA_REBIRTH";
					break;
				}
				WSSoundManager.Instance.PlayClip(soundPath, false);

				Dialog.dlg_UpgradeWitchEffect();
			}
			else
			{
				Debug.Log("UpdateUserItemWitchHPLevel error code : " + res.ResultCode);
				Dialog.dlg_Wait(false);
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr + "(" + res.ResultCode + ")", null, null, 1.5f);
				else
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en + "(" + res.ResultCode + ")", null, null, 1.5f);
			}
		}
		else if(err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
		}
		else if(err == eWSNETERROR.WSNE_WWWERROR)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "(" + method + "," + param + ")", null, null, 1.5f);
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "(" + method + "," + param + ")", null, null, 1.5f);
		}
	}
	
	/// <summary>
	/// Completion callback for every server refresh in this class. It rewrites both currency labels
	/// from UserData and closes the wait dialog opened before the request.
	/// </summary>
	void OnCompleteUpdateUserInfo()
	{		
		if(mGoldLabel)
			mGoldLabel.text = UserData.Instance.GetGold().ToString();
		if(mCashLabel)
			mCashLabel.text = UserData.Instance.GetCash().ToString();
		
		Dialog.dlg_Wait(false);
	}
}
