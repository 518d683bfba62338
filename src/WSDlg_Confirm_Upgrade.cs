/*
 * Confirms spending items on a character upgrade or unlock and reports the outcome through the
 * stored delegate. It sends 0 when enough items are held, 1 on cancel, and 2 after the shortfall
 * was bought with gold or cash and user info refreshed. Init must run before the buttons, since it
 * stores the counts and callback they use.
 */
using UnityEngine;

public class WSDlg_Confirm_Upgrade : MonoBehaviour {

	public delegate void OnResCharUpgrade(int res, int charId);
	/// <summary>
	/// Receives the result code and the charId given to Init.
	/// </summary>
	public OnResCharUpgrade onResCharUpgradePub;
	
	public UISprite		mUnlockIcon;
	public UILabel		mItemTitle;
	public UILabel		mNeedTitle;
	public UILabel		mNeedCount;
	public UILabel		mItemExplain;
	
	public UILabel		mHaveItemCount;	
	
	public UILabel		mOKLabel;
	public UILabel		mCancelLabel;
	
	// private data
	private int			mSelecedCharId;
	/// <summary>
	/// Item id, required count and held count captured by Init for the purchase path.
	/// </summary>
	private int			mItemId;
	private int			mNeedCnt;
	private int			mHadCnt;

	void Awake ()
	{
		if(mNeedTitle)
		{
			mNeedTitle.text = DataManager.GetStringNameTable(28);
		}
	}

	public void Init(int charId, int itemId, int needCnt, int hadCnt, OnResCharUpgrade subsc)
	{
		Table.ITEM itemInfo = DataManager.GetITEMData(itemId);
		
		if(mOKLabel)
			mOKLabel.text = DataManager.GetStringNameTable(6);
		if(mCancelLabel)
			mCancelLabel.text = DataManager.GetStringNameTable(7);
		
		if(mUnlockIcon)
			mUnlockIcon.spriteName = itemInfo.RESOURCE;
		if(mItemTitle)
			mItemTitle.text = DataManager.GetStringNameTable(itemId);
		if(mItemExplain)
			mItemExplain.text = DataManager.GetStringDescTable(itemId);
			
		if(mNeedCount)
		{
			mNeedCount.text = needCnt.ToString();
			// Both counts turn yellow when the held count covers the need and red otherwise. For
			// example, need 3 with 1 held shows both in red.
			if(needCnt <= hadCnt)
				mNeedCount.color = Color.yellow;
			else
				mNeedCount.color = Color.red;
		}
		
		if(mHaveItemCount)
		{
			mHaveItemCount.text = hadCnt.ToString();
			if(needCnt <= hadCnt)
				mHaveItemCount.color = Color.yellow;
			else
				mHaveItemCount.color = Color.red;
		}
		
		mSelecedCharId = charId;
		onResCharUpgradePub = subsc;
		
		mItemId = itemId;
		mNeedCnt = needCnt;
		mHadCnt = hadCnt;
		
		return;
	}
	
	void OnDestroy()
	{
		Destroy(gameObject);
	}
	
	void OnUpgradeOK()
	{
		// When short, the price of the missing units is offered: BUY_GOLD 100, need 3 and have 1
		// give 200 gold, and BUY_STARCOIN scales the same way. Confirming the popup runs
		// OnUpgradeByGoldCash.
		if(mNeedCnt > mHadCnt)
		{
			Table.ITEM itemInfo = DataManager.GetITEMData(mItemId);
			int nGold = itemInfo.BUY_GOLD * (mNeedCnt - mHadCnt);
			int nCash = itemInfo.BUY_STARCOIN * (mNeedCnt - mHadCnt);
			Dialog.dlg_Popup_03Ex(itemInfo.RESOURCE, DataManager.GetStringNameTable(mItemId), nGold, nCash, OnUpgradeByGoldCash);
		}
		else
		{
			// With enough items the delegate gets code 0 and the dialog closes at once, with no
			// network call here.
			if(onResCharUpgradePub != null)
				onResCharUpgradePub(0, mSelecedCharId);
			Destroy(gameObject);
		}
	}
	
	void OnUpgradeCancel()
	{
		if(onResCharUpgradePub != null)
			onResCharUpgradePub(1, mSelecedCharId);
		Destroy(gameObject);
	}
	
	void OnUpgradeByGoldCash()
	{
		Dialog.dlg_Wait(true);
		// Requests only the missing quantity. On success the refresh ends in
		// OnCompleteUpdateUserInfo, which reports code 2.
		WSNetworkManager.Instance.PushUserItemUnit(mItemId, mNeedCnt-mHadCnt, OnResultPushUserItemUnit);
	}
	
	void OnResultPushUserItemUnit(string method, object param, eWSNETERROR err)
	{
		// Only responses for the PushUserItemUnit method are handled. Error branches close the
		// wait dialog, show a popup and leave this dialog open without calling the delegate.
		if("PushUserItemUnit" == method)
		{
			if(err == eWSNETERROR.WSNE_OK)
			{
				WSNetResultInfo res = param as WSNetResultInfo;
				if(res == null)
				return;
			
				if(res.ResultCode == 0)
				{
					WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, false, false, false, OnCompleteUpdateUserInfo);
				}
				else
				{
					Debug.LogWarning("PushUserItemUnit error : " + res.ResultCode);
					Dialog.dlg_Wait(false);
					if(UserData.GetFontLanguage() == SystemLanguage.Korean)
						Dialog.dlg_Popup(eMsgBoxType.OK, "PushUserItemUnit " + WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
					else
						Dialog.dlg_Popup(eMsgBoxType.OK, "PushUserItemUnit " + WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
				}
			}
			else if(err == eWSNETERROR.WSNE_EXCEPTION)
			{
				Dialog.dlg_Wait(false);
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					Dialog.dlg_Popup(eMsgBoxType.OK, "PushUserItemUnit " + WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
				else
					Dialog.dlg_Popup(eMsgBoxType.OK, "PushUserItemUnit " + WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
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
	}
	
	void OnCompleteUpdateUserInfo()
	{
		// The delegate runs before Destroy, so the caller's follow-up request starts while this
		// dialog still exists.
		if(onResCharUpgradePub != null)
			onResCharUpgradePub(2, mSelecedCharId);
		Destroy(gameObject);
	}
}
