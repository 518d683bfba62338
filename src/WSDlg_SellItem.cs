/*
 * Quantity picker for selling one item. Init takes the owned count as both the maximum and the
 * starting sell count, and takes the unit price from SELL_GOLD. The minus and plus handlers keep
 * the count within 0 and that maximum and refresh the total. OnSellItem hands the chosen count to
 * the subscriber and closes.
 */
using UnityEngine;

public class WSDlg_SellItem : MonoBehaviour
{
	public UILabel					mTitleLabel;
	public UILabel					mItemNameLabel;
	public UILabel					mHadCntLabel;
	public UILabel					mSellCntLabel;
	public UILabel					mSellGoldLabel;
	public UILabel					mButtonSellLabel;
	public UILabel					mButtonCancelLabel;
	public UISprite					mItemIcon;

	private WSDelegate				onSellItemPub;
	
	private int						mMaxCnt;
	private int						mSellCnt;
	private int						mPrice;

	private void Start()
	{
		if (mTitleLabel) { mTitleLabel.text = DataManager.GetStringNameTable(80); }
		if (mButtonSellLabel) { mButtonSellLabel.text = DataManager.GetStringNameTable(11); }	// 팔기
		if (mButtonCancelLabel) { mButtonCancelLabel.text = DataManager.GetStringNameTable(7); }	// 취소
	}
	
	public void Init( int itemId, int hadCnt, WSDelegate subsc )
	{
		onSellItemPub = subsc;
		Table.ITEM _item = DataManager.GetITEMData( itemId );

		mMaxCnt = hadCnt;
		// Starts at the full amount: with 5 owned and a price of 20, the labels show 5 and 100.
		mSellCnt = hadCnt;
		mPrice = _item.SELL_GOLD;

		if (mItemNameLabel) { mItemNameLabel.text = DataManager.GetStringNameTable(itemId); }

		if (mItemIcon)
		{
			mItemIcon.spriteName = _item.RESOURCE;
			mItemIcon.MakePixelPerfect();
		}

		if (mHadCntLabel) { mHadCntLabel.text = mMaxCnt.ToString(); }
		if (mSellCntLabel) { mSellCntLabel.text = mSellCnt.ToString(); }
		if (mSellGoldLabel) { mSellGoldLabel.text = (mSellCnt * mPrice).ToString(); }
	}
	
	private void OnDestroy() { Destroy(gameObject); }

	private void OnSellItem()
	{
		// The count is passed even when it was lowered to 0.
		if (onSellItemPub != null) { onSellItemPub((object)mSellCnt); }
		Destroy(gameObject);
	}

	private void OnDecCount()
	{
		mSellCnt--;
		// Decrementing from 0 clamps back to 0, so the total never goes negative.
		if (0 > mSellCnt) mSellCnt = 0;
		if (mSellCntLabel) { mSellCntLabel.text = mSellCnt.ToString(); }
		if (mSellGoldLabel) { mSellGoldLabel.text = (mSellCnt * mPrice).ToString(); }
	}

	private void OnIncCount()
	{
		mSellCnt++;
		// Incrementing past the owned count clamps to it: with 5 owned, a sixth press stays at 5.
		if (mSellCnt > mMaxCnt) mSellCnt = mMaxCnt;
		if (mSellCntLabel) { mSellCntLabel.text = mSellCnt.ToString(); }
		if (mSellGoldLabel) { mSellGoldLabel.text = (mSellCnt * mPrice).ToString(); }
	}
}
