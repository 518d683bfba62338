/*
 * Lists the user's messages in a scrolling grid. Start writes a header with the message count.
 * Init sets the clip area and passes the count and SetupMessageContents to UIDraggablePanelEx,
 * which calls back with a row and an index to fill a WSDlg_MessageContent. Exiting returns to the
 * main menu with the stored room and pot names.
 */
using UnityEngine;

public class WSDlg_MessageBox : MonoBehaviour
{
	public UIGrid mMessageGrid;
	public GameObject mMessageContent;
	public UIPanel mMessageDraggablePanel;
	
	public UILabel mMessageCountLabel;

	// Use this for initialization
	void Start ()
	{
		if(mMessageCountLabel)
			mMessageCountLabel.text = DataManager.GetStringDescTable(12)+"  (" + UserData.Instance.mUserMessageList.Count.ToString() + ")";
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy()
	{
		GameObject.Destroy( gameObject );
	}

	void OnExitDlg()
	{
		Dialog.MainMenu(UserData.Instance.mSelectedRoomName, UserData.Instance.mSelectedPotName);
	}

	public void Init()
	{	
		if(mMessageGrid && mMessageContent)
		{
			if(null != mMessageDraggablePanel)
			{
				mMessageDraggablePanel.transform.localPosition = new Vector3(0,0,-1);
				mMessageDraggablePanel.clipRange = new Vector4(0f, -25, 550, 410);
			}
			
			UIDraggablePanelEx dp = mMessageDraggablePanel.GetComponent<UIDraggablePanelEx>();	
			dp.Initialize(UserData.Instance.mUserMessageList.Count, SetupMessageContents);
			
			mMessageGrid.Reposition();
			
		}
	}
	
	void SetupMessageContents(UIDraggablePanelEx.GridContents contents, int index)
	{
		// An index outside 0 to Count-1, or one that is not a key in the message dictionary,
		// leaves the row as it was.
		if(index >= UserData.Instance.mUserMessageList.Count || index < 0)
			return;
		if( UserData.Instance.mUserMessageList.ContainsKey(index) == true )
		{
			contents.index = index;
			
			contents.obj.GetComponent<WSDlg_MessageContent>().Init(index, UserData.Instance.mUserMessageList[index]);
		}
	}
}
