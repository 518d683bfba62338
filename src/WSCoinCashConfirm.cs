/*
 * Prompt shown when the player lacks gold or cash. Init sets the text and shows only the icon that
 * matches the enum value, and BTN_Confirm opens the matching shop before closing.
 */
using UnityEngine;

public class WSCoinCashConfirm : MonoBehaviour
{
	public enum eConfirmBuyGoldorCash
	{
		ConfirmBuyGold = 0,
		ConfirmBuyCash,
	};
	
	/// <summary>
	/// Kept from Init so BTN_Confirm opens the shop that matches the text shown; it is
	/// ConfirmBuyGold until Init sets it.
	/// </summary>
	eConfirmBuyGoldorCash mGoldOrCash;
	public UILabel mLabelContent;
	public UILabel mLabelButton;
	public GameObject mGoldIcon;
	public GameObject mCashIcon;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Init(eConfirmBuyGoldorCash param)
	{
		mGoldOrCash = param;
		if(eConfirmBuyGoldorCash.ConfirmBuyGold == param)
		{
			if(mLabelContent)
			{
				mLabelContent.text = DataManager.GetStringNameTable(47);
			}
			
			if(mLabelButton)
			{
				mLabelButton.text = DataManager.GetStringDescTable(47);
			}
			
			if(mGoldIcon)
			{
				mGoldIcon.SetActive(true);
			}
			
			if(mCashIcon)
			{
				mCashIcon.SetActive(false);
			}
		}
		else
		{
			// Any value other than ConfirmBuyGold takes this cash branch.
			if(mLabelContent)
			{
				mLabelContent.text = DataManager.GetStringNameTable(46);
			}
			
			if(mLabelButton)
			{
				mLabelButton.text = DataManager.GetStringDescTable(46);
			}
			
			if(mGoldIcon)
			{
				mGoldIcon.SetActive(false);
			}
			
			if(mCashIcon)
			{
				mCashIcon.SetActive(true);
			}
		}
	}
	
	void OnDestroy()
	{
		Destroy(this.gameObject);
	}
	
	void OnExitDlg()
	{
		Destroy(this.gameObject);
	}
	
	void BTN_Confirm()
	{
		if(eConfirmBuyGoldorCash.ConfirmBuyGold == mGoldOrCash)
		{
			Dialog.dlg_Gold_Shop();
		}
		else
		{
			Dialog.dlg_Cash_Shop();
		}
		// The prompt closes after either shop is opened.
		Destroy(this.gameObject);
	}
}
