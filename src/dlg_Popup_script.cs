/*
 * Shows a message popup with OK and Cancel labels, runs the yes or no delegate for the pressed
 * button, then destroys itself. A message starting with the internet connection error text also
 * makes OK reload scene 0 after the yes delegate.
 */
using UnityEngine;

public class dlg_Popup_script : MonoBehaviour {
	private UILabel m_txt_Contet;
	private vDelegate m_dgYes; 
	private vDelegate m_dgNo; 

	private bool game_restart_flag = false;
	
	public void Init(eMsgBoxType eType, string strContent, vDelegate dgYes, vDelegate dgNo)
	{
		m_txt_Contet = transform.FindChild("txt_Content").GetComponent<UILabel>();
		m_txt_Contet.text = strContent;
		Debug.Log ("dlg_Popup_script =>" + strContent);

		if (strContent.StartsWith ("Internet connection error")) {
			game_restart_flag = true;
		}

		m_dgYes = dgYes;
		m_dgNo = dgNo;
		

		UILabel BTN_CONFIRM_TEXT = null;
		UILabel BTN_CANCLE_TEXT = null;

		// Each button label is optional and is set only when its child path exists.
		var tmp = transform.FindChild ("Scale/BTN_Confirm/Label");
		if (tmp) {
			BTN_CONFIRM_TEXT = tmp.GetComponent<UILabel>();
		}
		
		tmp = transform.FindChild ("Scale/BTN_Cancle/Label");
		if (tmp) {
			BTN_CANCLE_TEXT = tmp.GetComponent<UILabel>();
		}

		if (BTN_CONFIRM_TEXT)
			BTN_CONFIRM_TEXT.text = "OK";

		if (BTN_CANCLE_TEXT)
			BTN_CANCLE_TEXT.text = "Cancel";
	}
	
	void BTN_Confirm()
	{
		if( null != m_dgYes )
			m_dgYes.Invoke();
		if (game_restart_flag) {
			Application.LoadLevel(0);
		}
		Destroy(gameObject);
	}
	
	void BTN_Cancle()
	{
		if( null != m_dgNo )
			m_dgNo.Invoke();
		Destroy(gameObject);
	}
}
