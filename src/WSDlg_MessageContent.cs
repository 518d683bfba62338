/*
 * Fills one row of the message list. Init picks the icon and count from the gift type, then sets
 * the message text and its send time.
 */
using UnityEngine;


public class WSDlg_MessageContent : MonoBehaviour
{
	public UILabel mExplainLabel;
	public UILabel mItemCountLabel;
	public UILabel mMessageDateLabel;
	public UISprite mItemIconSprite;

	private string mItemName = string.Empty;

	private int mIndex = -1;

	/// <summary>
	/// Values are compared with data.GiftType; any other value leaves the icon and count label
	/// unchanged.
	/// </summary>
	enum eMessageItemType
	{
		Coin = 2,
		Gold = 3,
		Hat = 4,
		Item = 7
	};

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(int nIndex, WSNetGetUserMessageListData data)
	{
		mIndex = nIndex;
		switch(data.GiftType)
		{
		case (int)eMessageItemType.Item:
			{
				// Item gifts take their sprite from the item table entry for GiftTargetID, while
				// coin, gold and hat use fixed sprite names.
				Table.ITEM item	= DataManager.GetITEMData(data.GiftTargetID);
				mItemIconSprite.spriteName = item.RESOURCE;
				mItemCountLabel.text = data.GiftCount.ToString();
			}	break;
		
		case (int)eMessageItemType.Coin:
			{
				mItemIconSprite.spriteName = "item_coin";
				mItemCountLabel.text = data.GiftCount.ToString();
			}	break;
		
		case (int)eMessageItemType.Gold:
			{
				mItemIconSprite.spriteName = "item_gold";
				mItemCountLabel.text = data.GiftCount.ToString();
			}	break;
		
		case (int)eMessageItemType.Hat:
			{
				mItemIconSprite.spriteName = "item_hat";
				mItemCountLabel.text = data.GiftCount.ToString();
			}	break;
		}
		
		mExplainLabel.text			 = data.MessageText;
		// The send time is shown with its own ToString, with no formatting.
		mMessageDateLabel.text = data.MessageSend.ToString();
	}


}
