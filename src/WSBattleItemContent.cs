/*
 * Shows one owned item as an icon and count label and hands taps to a subscriber delegate. Init
 * must run first: it stores the item and delegate, which OnUseBattleItem and UpdateContent then
 * read.
 */
using UnityEngine;

public class WSBattleItemContent : MonoBehaviour
{
	public UISprite mIconSprite;
	public UILabel mCountLabel;

	public UIButton mButton;

	WSDelegate onUseItemPub;

	WSHaveItem mItemInfo = null;

	/// <summary>
	/// 값이 표시 될 최소 개수입니다. -1로 하면 항상 값이 표시됨
	/// </summary>
	public int mMinShowCountLabel = 0;

	void Start ()
	{

	}

	void Update ()
	{

	}

	void OnDestory ()
	{
		Destroy( this.gameObject );
	}

	/// <summary>
	/// Passes this component, not the item, to the subscriber, and only while the item's count is
	/// above zero; the subscriber reads the item back through GetItemContentInfo.
	/// </summary>
	void OnUseBattleItem ()
	{
		if (null == mItemInfo)
		{
			return;
		}

		if (mItemInfo.count <= 0)
		{
			return;
		}

		if (null != onUseItemPub)
		{
			onUseItemPub( this );
		}
	}

	public void Init( WSHaveItem item, WSDelegate subsc )
	{
		mItemInfo = item;

		if (null == mItemInfo)
		{
			return;
		}

		// 해쉬값이 0일 경우 잘못된 정보이기 때문에 리턴
		if (0 >= mItemInfo.itemID)
		{
			return;
		}
		
		Table.ITEM data = DataManager.GetITEMData( mItemInfo.itemID );

		if (mIconSprite)
		{
			mIconSprite.spriteName = data.RESOURCE;
			mIconSprite.MakePixelPerfect();
		}

		if (mCountLabel)
		{
			// With the default minimum 0, a count of 0 shows "0"; with a minimum of 2, a count of
			// 1 leaves the label empty.
			if (mItemInfo.count >= mMinShowCountLabel)
			{
				mCountLabel.text = mItemInfo.count.ToString();
			}
			else
			{
				mCountLabel.text = string.Empty;
			}
		}

		onUseItemPub = subsc;
	}

	public void UpdateContent ()
	{
		if (mCountLabel)
		{
			if (mItemInfo.count >= mMinShowCountLabel)
			{
				mCountLabel.text = mItemInfo.count.ToString();
			}
			else
			{
				mCountLabel.text = string.Empty;
			}
		}

		// Only a negative count disables the button, and nothing here enables it again.
		if ((0 > mItemInfo.count) && mButton)
		{
			mButton.isEnabled = false;
		}
	}

	public WSHaveItem GetItemContentInfo()
	{
		return mItemInfo;
	}
}
