/*
 * Fills one obtained-item cell. The count label is blank for a count of one or less and shows the
 * number otherwise, and the icon uses the item table's RESOURCE sprite name.
 */
using UnityEngine;

public class WSObtainItemContents : MonoBehaviour 
{
	public UILabel mCountLabel;
	public UISprite mIconSpr;

	private WSHaveItem mItemInfo;

	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	public void Init(WSHaveItem item)
	{
		mItemInfo = item;

		if( mCountLabel )
		{
			if( 1 >= mItemInfo.count )
			{
				mCountLabel.text = string.Empty;
			}
			else
			{
				mCountLabel.text = mItemInfo.count.ToString();
			}
		}
		
		Table.ITEM it = DataManager.GetITEMData(mItemInfo.itemID);
		if( mIconSpr )
		{
			mIconSpr.spriteName = it.RESOURCE;
			mIconSpr.MakePixelPerfect();
		}
	}


	void OnDestory()
	{
		Destroy(gameObject);
	}
}
