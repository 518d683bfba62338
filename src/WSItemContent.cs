/*
 * Grid cell for one inventory item. Init stores the item, shows its count only when it reaches
 * minCnt, and sets the icon sprite, its tint and the check mark. A click passes the item to
 * onItemSelectPub only while the cell is enabled. Start makes the parent the checkbox radio root,
 * so the sibling cells in a grid act as one radio group.
 */
using UnityEngine;

public class WSItemContent : MonoBehaviour
{
	public delegate	void	OnItemSelect( WSHaveItem item );

	public OnItemSelect		onItemSelectPub;
	
	public UILabel			mCountLabel;
	public UISprite 		mIconSpr;
	public UISprite 		mCheckSpr;
	public UIButton			mButton;

	private WSHaveItem		mItemInfo;
	private bool			mState = true;

	///////////////////////////////////////////////////////////////////
	// =.= api

	private void Awake()
	{
		if (mCountLabel) { mCountLabel.text = string.Empty; }
	}

	private void Start()
	{
		UICheckbox _uc = gameObject.GetComponent<UICheckbox>();
		if (_uc) { _uc.radioButtonRoot = transform.parent; }
	}

	private void Update()
	{
	}

	public void Init( WSHaveItem item, bool state, bool sprState, bool checkSpr, int minCnt = 1 )
	{
		mItemInfo = item;

		if (mCountLabel)
		{
			// With the default minCnt of 1, a count of 0 leaves the label blank and a count of 3
			// shows "3".
			if (minCnt <= mItemInfo.count)
				mCountLabel.text = mItemInfo.count.ToString();
			else
				mCountLabel.text = string.Empty;
		}
		
		Table.ITEM _itemData = DataManager.GetITEMData(mItemInfo.itemID);

		if (mIconSpr)
		{
			mIconSpr.spriteName = _itemData.RESOURCE;
			mIconSpr.MakePixelPerfect();

			if (sprState) mIconSpr.color = Color.white;
			else mIconSpr.color = new Color(0.2f,0.2f,0.2f,1f);
		}

		mState = state;
		// A disabled cell turns gray, overriding the sprState tint set above.
		if (!state && mIconSpr) mIconSpr.color = Color.gray;

		if (mCheckSpr)
		{
			if (checkSpr)	mCheckSpr.enabled = true;
			else			mCheckSpr.enabled = false;
		}
	}

	private void OnItemSelected()
	{
		// Disabled cells ignore clicks, and so does a cell whose callback is not set.
		if (mState && onItemSelectPub != null) { onItemSelectPub(mItemInfo); }
	}
	
	private void OnDestory() { Destroy(gameObject); }
}
