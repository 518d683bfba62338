/*
 * Item detail popup. Init fills the name and description and enables the use and compose buttons
 * by item type and ownership. Each button sends a result code to the subscriber and destroys the
 * popup: 0 for use, 1 for compose, 2 for sell.
 */
using UnityEngine;

public class WSItemPopup : MonoBehaviour
{
	public delegate	void			OnResItemPopup( int res );
	public	OnResItemPopup			onResItemPopupPub;
	
	public UILabel					mButtonComposeLabel;
	public UILabel					mButtonUseLabel;
	public UILabel					mButtonSellLabel;
	public UILabel					mTitleExplain;
	public UILabel					mContentExplain;
	public UIButton					mButtonUse;
	public UIButton					mButtonCompose;
	
	private int						mItemID;

	private void Awake()
	{
		if (mButtonComposeLabel) { mButtonComposeLabel.text = DataManager.GetStringNameTable(64); }	// 조합
		if (mButtonUseLabel) { mButtonUseLabel.text = DataManager.GetStringNameTable(12); } // 사용하기
		if (mButtonSellLabel) { mButtonSellLabel.text = DataManager.GetStringNameTable(11); } // 팔기
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
	
	///////////////////////////////////////////////////////////////////
	// =.= api
	
	public void Init( int itemId, OnResItemPopup subsc )
	{
		mItemID = itemId;
		// For an item id of zero or less, Init returns before storing the callback, so none of the
		// buttons report anything.
		if (0 >= mItemID) return;
		
		Table.ITEM _item = DataManager.GetITEMData( mItemID );
		
		// 아이템 설명
		if (mTitleExplain) { mTitleExplain.text = DataManager.GetStringNameTable( itemId ); }
		if (mContentExplain) { mContentExplain.text = DataManager.GetStringDescTable( itemId ); }
		
		// mButton 설정
		if (mButtonUse)
		{
			// Use stays enabled only for TYPE 0 items that sit in none of the three battle slots
			// and are held at least once.
			bool _canUse = true;
			
			// 장착 불가 조건
			if (0 == _item.TYPE)
			{
				// 전투 조합 아이템
				// 장착 여부 확인
				for (int idx=0; idx<3; ++idx)
				{
					// Checks each of the three battle-item slots; a match disables use.
					int _itemId = UserData.Instance.GetUsingBattleItemIDBySlot( idx );
					if (_itemId == itemId)
					{
						_canUse = false; // 장착중
						break;
					}
				}
				
				// 가지고 있지 않으면 막음
				if (_canUse)
				{
					if (0 >= UserData.Instance.GetUserItemUnitCount(itemId))
						_canUse = false;
				}
			}
			// 전투 아이템 아님 장착 불가
			else
			{
				_canUse = false;
			}
			
			mButtonUse.isEnabled = _canUse;
		}
		
		// mButtonCompose 설정
		if (mButtonCompose)
		{
			// Compose is enabled for item TYPEs 0, 3, 4 and 5 only.
			if (0 == _item.TYPE ||
				3 == _item.TYPE ||
				4 == _item.TYPE ||
				5 == _item.TYPE)
			{
				mButtonCompose.isEnabled = true;
			}
			else
			{
				mButtonCompose.isEnabled = false;
			}
		}
		
		onResItemPopupPub = subsc;
	}
	
	private void OnDestroy() { Destroy(gameObject); }

	private void OnComposeItem()
	{
		if (onResItemPopupPub != null) onResItemPopupPub(1);	// 조합하기

		// Compose also opens the compose-button help tip before the popup closes.
		Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_COMPOSEBTN, false);

		Destroy(gameObject);
	}
	
	private void OnUseItem()
	{
		if (onResItemPopupPub != null) onResItemPopupPub(0);	// 사용하기
		Destroy(gameObject);
	}
	private void OnSellItem()
	{
		if (onResItemPopupPub != null) onResItemPopupPub(2);
		Destroy(gameObject);
	}
}
