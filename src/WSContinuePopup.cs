/*
 * Popup offering to continue the current stage for the star-coin price read from item record 2000.
 * Init fills the labels from the string tables and the price label from that record. OnOK compares
 * the price with the player's cash. If the cash covers it, OnOK shows a wait indicator and sends a
 * continue request; if not, it opens the buy-cash prompt. The reply handler resumes play and
 * closes this popup and the stage clear popup on result code 0, or offers the cash shop on 2006.
 */
using UnityEngine;

public class WSContinuePopup : MonoBehaviour
{
	public UILabel mTitleLabel;
	public UILabel mExplainLabel;
	public UILabel mCashLabel;
	public UILabel mNeedLabel;
	public UILabel mBuyLabel;
	public UILabel mCancelLabel;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Init()
	{
		if(mCashLabel != null)
		{
			// Same record that OnOK reads, so the price shown and the price checked come from one
			// source.
			Table.ITEM itemData = DataManager.GetITEMData (2000);
			mCashLabel.text = string.Empty;
			mCashLabel.text = itemData.ID.ToString();
			if(itemData.ID != 1)
			{
				mCashLabel.text = itemData.BUY_STARCOIN.ToString();
			}
		}
		
		if(mTitleLabel != null)
		{
			mTitleLabel.text = DataManager.GetStringNameTable(94);
		}
		
		if(mExplainLabel != null)
		{
			mExplainLabel.text = DataManager.GetStringDescTable(94);
		}
		
		if(mNeedLabel)
		{
			mNeedLabel.text = DataManager.GetStringDescTable(11);
		}
		
		if(mBuyLabel)
		{
			mBuyLabel.text = DataManager.GetStringNameTable(10);
		}
		
		if(mCancelLabel)
		{
			mCancelLabel.text = DataManager.GetStringNameTable(7);
		}
		
		Debug.Log("dbgLog///////////////DataManager.GetStringNameTable(10) : " + DataManager.GetStringNameTable(10) + ", DataManager.GetStringNameTable(7) : " + DataManager.GetStringNameTable(7));
	}
	
	void OnDestroy()
	{
		Destroy(this.gameObject);
	}
	
	void OnExitDlg()
	{
		Destroy(this.gameObject);
	}
	
	void OnOK()
	{
		// Price and cash are read at click time, so a balance that changed while the popup was
		// open is used.
		if(DataManager.GetITEMData(2000).BUY_STARCOIN <= UserData.Instance.mUserInfoData.Cash)
		{
			// Wait indicator stays up until the server replies; every answer closes it.
			Dialog.dlg_Wait(true);
			
			WSNetworkManager.Instance.ContinueUserPlayStage(UserData.Instance.mUserPlayStageID, OnResultContinueUserPlayStage);
		}
		else if(DataManager.GetITEMData(2000).BUY_STARCOIN > UserData.Instance.mUserInfoData.Cash)
		{
			// Unity defers Destroy to the end of the frame, so the prompt below still opens.
			Destroy(this.gameObject);
			Dialog.dlg_Popup_04Ex(WSCoinCashConfirm.eConfirmBuyGoldorCash.ConfirmBuyCash);
		}
	}
	
	void OnResultContinueUserPlayStage(string method, object param, eWSNETERROR err)
	{
		// Only the ContinueUserPlayStage reply is handled, and the wait indicator is closed before
		// any result is examined.
		if ("ContinueUserPlayStage" == method)
        {
			Dialog.dlg_Wait(false);
			Debug.Log("dbgLog//////// ContinueUserPlayStage - err : " + err);
            if (err == eWSNETERROR.WSNE_OK)
            {
                // A payload that is not a WSNetResultInfo ends the handler and leaves the popup
                // open.
                WSNetResultInfo res = param as WSNetResultInfo;
                if (res == null)
                    return;

                Debug.Log("dbgLog//////// ContinueUserPlayStage res.ResultCode : " + res.ResultCode);
                if (res.ResultCode == 0)
                {
                    WSGameManager.Instance.SetContinue();
					Dialog.DestroyStageClearPopup();
					Dialog.dlg_Wait(false);
					Destroy(this.gameObject);
                }
				else if(2006 == res.ResultCode)		//코인 부족 시
				{
					// Answering yes runs OnChargeStarCoin; the no callback is null, so this popup
					// stays open.
					Dialog.dlg_Popup( eMsgBoxType.YES_NO, DataManager.GetStringNameTable(46), OnChargeStarCoin, null, 1.5f);
				}
            }
			else if(eWSNETERROR.WSNE_COUNTZERO == err)
			{
				// WSNE_COUNTZERO replies are handled exactly like WSNE_OK ones.
				WSNetResultInfo res = param as WSNetResultInfo;
                if (res == null)
                    return;

                Debug.Log("dbgLog////////ContinueUserPlayStage Count Zero res.ResultCode : " + res.ResultCode);
                if (res.ResultCode == 0)
                {
                    WSGameManager.Instance.SetContinue();
					Dialog.DestroyStageClearPopup();
					Dialog.dlg_Wait(false);
					Destroy(this.gameObject);
                }
				else if(2006 == res.ResultCode)		//코인 부족 시
				{
					Dialog.dlg_Popup( eMsgBoxType.YES_NO, DataManager.GetStringNameTable(46), OnChargeStarCoin, null, 1.5f);
				}
			}
			else
			{
                // Other errors are only reported, and the popup stays open so OK can be pressed
                // again.
                WSNetworkManager.Instance.PrintError(err);
			}
        }
	}
	
	/// <summary>
	/// Closes this popup and then opens the cash shop.
	/// </summary>
	void OnChargeStarCoin()
	{
		Destroy (this.gameObject);
		Dialog.dlg_Cash_Shop();
	}
}
