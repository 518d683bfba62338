/*
 * Exit confirmation popup: Start fills its labels, then OK reports 0 and cancel reports -1 to
 * onResPopupPub, and each one closes the popup.
 */
using UnityEngine;

public class WSExitPopup : MonoBehaviour
{
	public WSDelegate onResPopupPub;
	public UILabel mLabel;
	public UILabel mCloseLabel;
	// Use this for initialization
	void Start ()
	{
		if(mLabel)
		{
			mLabel.text = DataManager.GetStringDescTable(96);
		}
		
		if(mCloseLabel)
		{
			mCloseLabel.text = DataManager.GetStringDescTable(10);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnExitOK()
	{
		if(onResPopupPub != null)
		{
			onResPopupPub(0);
		}
		Destroy(this.gameObject);
	}
	
	void OnExitCancel()
	{
		if(onResPopupPub != null)
		{
			onResPopupPub(-1);
		}
		 
		Destroy(this.gameObject);
	}
}
