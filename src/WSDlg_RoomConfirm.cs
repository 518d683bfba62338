/*
 * Confirmation box for a room or cooker item with two modes: mode 0 hides the cash label and shows
 * plain confirm wording, and mode 1 shows the cash label and purchase wording. Init sets the texts
 * and keeps the callback, and OnOK returns the mode to the caller boxed as an object and closes
 * the box.
 */
using UnityEngine;

public class WSDlg_RoomConfirm : MonoBehaviour
{
	public UILabel					mTitleLabel;
	public UILabel					mExplainLabel;
	public UILabel					mButtonLabel;
	public GameObject				mCashLableGo;
	
	private WSDelegate				onYesPub;

	private int						mMode;

	void Start()
	{
	}

	void Update()
	{
	}
	
	void OnDestroy() { Destroy(gameObject); }
	
	void OnExitDlg() { Destroy(gameObject); }

	///////////////////////////////////////////////////////////////////////////////
	// =.= api......
	//	OnOK
	//	Init
	public void Init( WSHaveItem item, int mode, WSDelegate onYesSubsc ) 
	{
		// The mode is kept so OnOK can report it back.
		mMode = mode;
		Table.ITEM _item = DataManager.GetITEMData(item.itemID);

		switch (mode)
		{
		// The explanation text depends on the item TYPE, 6 or 7; any other type leaves that label
		// unchanged. Any mode other than 0 or 1 changes no label.
		case 0:
			if (null != mCashLableGo) { mCashLableGo.SetActive(false); }
			if (null != mTitleLabel) { mTitleLabel.text = DataManager.GetStringNameTable(_item.ID); }
			// 나무맘 꾸미시겠습니까, 스토브 요리준비하시겠습니까
			if (null != mExplainLabel) { if (6 == _item.TYPE) { mExplainLabel.text = DataManager.GetStringNameTable(56); } else if (7 == _item.TYPE) { mExplainLabel.text = DataManager.GetStringNameTable(58); } }
			// 예
			if (null != mButtonLabel) { mButtonLabel.text = DataManager.GetStringNameTable(60); }
			break;
		case 1:
			if (null != mCashLableGo) { mCashLableGo.SetActive(true); }
			if (null != mTitleLabel) { mTitleLabel.text = DataManager.GetStringNameTable(_item.ID); }
			// 나무맘 꾸미시겠습니까, 스토브 요리준비하시겠습니까
			if (null != mExplainLabel) { if (6 == _item.TYPE) { mExplainLabel.text = DataManager.GetStringNameTable(57); } else if (7 == _item.TYPE) { mExplainLabel.text = DataManager.GetStringNameTable(59); } }
			// 구매
			if (null != mButtonLabel) { mButtonLabel.text = DataManager.GetStringNameTable(10); }
			break;
		}
		
		onYesPub = onYesSubsc;
	}
	private void OnOK()
	{
		// The caller receives the mode, e.g. 1 for a purchase, before the box is destroyed.
		if (onYesPub != null) { onYesPub((object)mMode); }	// 선택되었음
		Destroy(gameObject);	// 구매 확인창 종료
	}
}
