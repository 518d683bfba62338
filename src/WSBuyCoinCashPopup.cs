/*
 * Purchase popup that shows an item's icon, name and its gold and cash prices, drawing each price
 * red when the player's balance cannot cover it. Init stores the prices and the confirm callback.
 * BTN_Confirm checks both balances in UserData again. Only when both are covered does it run the
 * callback and close; otherwise it opens the buy-cash or buy-gold prompt, and a cash shortfall is
 * handled first.
 */
using UnityEngine;

public class WSBuyCoinCashPopup : MonoBehaviour
{
	private vDelegate onOKPub;
	
	public UISprite mIcon;
	public UILabel mLabelName;
	public UILabel mLabelGold;
	public UILabel mLabelCash;
	public UILabel mLabelButtonOK;
	public UILabel mLabelContent;
	
	/// <summary>
	/// Prices kept from Init so BTN_Confirm can test them against the balances at click time; a
	/// price of 0 or less never counts as a shortfall.
	/// </summary>
	private int mNeedGold;
	private int mNeedCash;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Init(string icon, string name, int gold, int cash, vDelegate subsc)
	{
		onOKPub = subsc;
		mNeedGold = gold;
		mNeedCash = cash;
		if(mIcon)
		{
			mIcon.spriteName = icon;
			mIcon.MakePixelPerfect();
		}
		
		if(mLabelName)
		{
			mLabelName.text = name;
		}
		
		if(mLabelGold)
		{
			mLabelGold.text = gold.ToString();
			// Example: a price of 500 with 300 game money shows red, while a price of 0 stays
			// yellow whatever the balance.
			if(0 < mNeedGold && mNeedGold > UserData.Instance.mUserInfoData.GameMoney)
			{
				mLabelGold.color = Color.red;
			}
			else
			{
				mLabelGold.color = Color.yellow;
			}
		}
		
		if(mLabelCash)
		{
			mLabelCash.text = cash.ToString();
			if(0 < mNeedCash && mNeedCash > UserData.Instance.mUserInfoData.Cash)
			{
				mLabelCash.color = Color.red;
			}
			else
			{
				mLabelCash.color = Color.yellow;
			}
		}
		
		if(mLabelButtonOK)
		{
			mLabelButtonOK.text = DataManager.GetStringNameTable(64);
		}
		
		if(mLabelContent)
		{
			mLabelContent.text = DataManager.GetStringDescTable(74);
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
		if(mNeedGold <= UserData.Instance.mUserInfoData.GameMoney && mNeedCash <= UserData.Instance.mUserInfoData.Cash)
		{
			if(onOKPub != null)
			{
				onOKPub();
			}
			
			Destroy(this.gameObject);
		}
		else if(0 < mNeedCash && mNeedCash > UserData.Instance.mUserInfoData.Cash)
		{
			// When both currencies are short, this cash prompt is opened rather than the gold one.
			Dialog.dlg_Popup_04Ex(WSCoinCashConfirm.eConfirmBuyGoldorCash.ConfirmBuyCash);
		}
		else if(0 < mNeedGold && mNeedGold > UserData.Instance.mUserInfoData.GameMoney)
		{
			Dialog.dlg_Popup_04Ex(WSCoinCashConfirm.eConfirmBuyGoldorCash.ConfirmBuyGold);
		}
	}
}
