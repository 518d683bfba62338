/*
 * Room and cooker dialog. Awake shows gold, cash and the title, and Start runs Init, which clears
 * the item grid and resets its scroll position. A selection opens the RoomConfirm box in a mode
 * chosen from itemNo. Its OnOK callback opens the room or cooker view and records the choice in
 * UserData, which OnExitDlg later passes to the main menu.
 */
using UnityEngine;

public class WSDlg_WitchRoom : MonoBehaviour
{
	public UILabel					mGoldLabel;
	public UILabel					mCashLabel;
	public UILabel					mTitleLabel;

	public UIGrid					mGrid;
	public GameObject				mItemContent;
	public UIPanel					mDraggablePanel;

	/// <summary>
	/// Item held between OnItemSelectedSubsc and the confirm callback; OnOK clears it at the end.
	/// </summary>
	private WSHaveItem				mSlelectedItem;
	
	///////////////////////////////////////////////////////////////////
	// =.= stand alone functions
	
	private void Awake()
	{
		if (mGoldLabel) { mGoldLabel.text = UserData.Instance.GetGold().ToString(); }
		if (mCashLabel) { mCashLabel.text = UserData.Instance.GetCash().ToString(); }
		if (mTitleLabel) { mTitleLabel.text = DataManager.GetStringNameTable(4); }
	}

	private void Start()
	{
		Init ();
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		Destroy(gameObject);
	}

	private void OnExitDlg()
	{
		Dialog.MainMenu( UserData.Instance.mSelectedRoomName, UserData.Instance.mSelectedPotName );
	}


	///////////////////////////////////////////////////////////////////
	// =.= api

	private void Init()
	{
		if (mGrid && mItemContent)
		{
			WSItemContent [] itemList = mGrid.GetComponentsInChildren<WSItemContent>();
			// Existing WSItemContent entries are removed at once, and the panel returns to its
			// first position before Reposition.
			foreach (WSItemContent _item in itemList) { DestroyImmediate(_item.gameObject); }

			if (null != mDraggablePanel)
			{
				mDraggablePanel.transform.localPosition = new Vector3( -330f, 50f, -1f );
				mDraggablePanel.clipRange = new Vector4( 330f, 0f, 760f, 116f );
			}

			mGrid.Reposition();
		}
	}
	
	public void OnItemSelectedSubsc( WSHaveItem item )
	{
		// 구입
		if (item.itemNo > 0)
		{
			mSlelectedItem = item;
			Dialog.dlg_RoomConfirm( item, 0, OnOK );
		}
		// 선택
		else
		{
			mSlelectedItem = item;
			Dialog.dlg_RoomConfirm( item, 1, OnOK );
		}
	}

	private void OnOK( object param )
	{
		// [[ 1.7 Room 구입 시 아이템 등록 ]]
		if (null == mSlelectedItem) { return; }
		// The callback's param is not read; the action follows from the stored item alone.
		Table.ITEM _item = DataManager.GetITEMData( mSlelectedItem.itemID );
		
		// 구입
		if (mSlelectedItem.itemNo > 0)
		{
			// 룸
			if (6 == _item.TYPE)
			{
				// TYPE 6 opens the room view with the item's RESOURCE and stores its id and name
				// as the selected room.
				Dialog.dlg_Room( _item.RESOURCE );
				UserData.Instance.mSelectedRoomId = _item.ID;
				UserData.Instance.mSelectedRoomName = _item.RESOURCE;
			}
			// 기본 요리도구
			else if (7 == _item.TYPE)
			{
				// TYPE 7 opens the cooker view and stores its id and name as the selected pot.
				Dialog.dlg_Cooker( _item.RESOURCE, 1, true );
				UserData.Instance.mSelectedPotId = _item.ID;
				UserData.Instance.mSelectedPotName = _item.RESOURCE;
			}
		}
		// 선택
		else
		{
			// The local key is derived from the item id, e.g. itemID 25 gives -1025, so each item
			// gets its own negative key.
			UserData.Instance.AddUserItemUnitInfo( -1000-mSlelectedItem.itemID, -1, mSlelectedItem.itemID, 1 );	// 서버가 할당하지 않는 대리키
			// 룸
			if (6 == _item.TYPE)
			{
				Dialog.dlg_Room( _item.RESOURCE );
				UserData.Instance.mSelectedRoomId = _item.ID;
				UserData.Instance.mSelectedRoomName = _item.RESOURCE;
			}
			// 기본 요리도구
			else if (7 == _item.TYPE)
			{
				Dialog.dlg_Cooker( _item.RESOURCE, 1, true );
				UserData.Instance.mSelectedPotId = _item.ID;
				UserData.Instance.mSelectedPotName = _item.RESOURCE;
			}
			// Init clears and resets the grid after the new item is registered.
			Init ();	// 화면 갱신
		}

		mSlelectedItem = null;
	}

}
