/*
 * Shows one chosen item in a slot. When the slot is released, it hands that item to the subscriber
 * and then destroys itself.
 */
using UnityEngine;

public class WSUseItemSlot : MonoBehaviour
{
	public delegate void OnUnUseItem(WSHaveItem item);
	public OnUnUseItem onUnUseItemPub;
	
	private WSHaveItem mItemInfo;
	public UISprite mIconSprite;
	public UILabel mCountLabel;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void Init(WSHaveItem item, OnUnUseItem subsc)
	{
		mItemInfo = item;
		// A null item, or an ID of zero or below, returns before the icon, the count or the
		// callback is set, so releasing such a slot only destroys it.
		if(mItemInfo == null)
			return;
		
		if(mItemInfo.itemID <= 0)
			return;
		
		Table.ITEM tItem = DataManager.GetITEMData(mItemInfo.itemID);
		
		if(mIconSprite)
		{
			mIconSprite.spriteName = tItem.RESOURCE;
			mIconSprite.MakePixelPerfect();
		}
		if(mCountLabel)
			mCountLabel.text = mItemInfo.count.ToString();
		
		onUnUseItemPub = subsc;
	}
	
	void OnDestory()
	{
		Destroy(gameObject);
	}
	
	void OnReleaseItem()
	{
		if(onUnUseItemPub != null)
			onUnUseItemPub(mItemInfo);
		Destroy(gameObject);
	}
	
	
}
