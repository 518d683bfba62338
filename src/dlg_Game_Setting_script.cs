/*
 * Full settings dialog: music, effects, control sensitivity and message-alarm toggles, plus help,
 * a support page, a version line and logout. Start copies the current values into the checkboxes
 * and labels, sets the localized titles, and hides logout in guest mode. Each BTN_ handler changes
 * one setting, saves it to PlayerPrefs, and updates UserData or WSSoundManager. The alarm checkbox
 * state seen at Start is kept in mbMessageArrive. OnDestroy compares that state with the checkbox
 * and calls NativeManager.SetRegister only when it changed.
 */
using UnityEngine;


public class dlg_Game_Setting_script : MonoBehaviour {
	
	public UILabel mLabelBGM;
	public UILabel mLabelFX;
	public UILabel mLabelControl;
	public UILabel mLabelMessage;
	public UILabel mLabelPrivatePolicy;
	public UILabel mLabelVersion;
	public UILabel mLabelConfirm;
	public UILabel mLabelQnA;
	public UILabel mTitleControl;
	public UILabel mTitleAlam;
	public UILabel mTitleHelp;
	public UILabel mTitleQnA;
	public UILabel mTitleSetting;
	
	public UICheckbox m_CheckBoxBGM;
	public UICheckbox m_CheckBoxFX;
	public UICheckbox m_CheckBoxMessage;
	
	/// <summary>
	/// Holds the alarm checkbox state taken in Start. OnDestroy compares against it to detect a
	/// change made while the dialog was open.
	/// </summary>
	bool mbMessageArrive = true;
	
	public GameObject m_LogOutBtn;
	// Use this for initialization
	void Start () {
		m_CheckBoxBGM.isChecked = WSSoundManager.Instance.GetBGM();
		if(WSSoundManager.Instance.GetBGM()) {
			if (mLabelBGM) mLabelBGM.text = "ON";
		}	else {
			if (mLabelBGM) mLabelBGM.text = "OFF";
		}
		
		m_CheckBoxFX.isChecked = WSSoundManager.Instance.GetFX();
		if(WSSoundManager.Instance.GetFX()) {
			if (mLabelFX) mLabelFX.text = "ON";
		}	else {
			if (mLabelFX) mLabelFX.text = "OFF";
		}
		
		
		m_CheckBoxMessage.isChecked = UserData.Instance.mbMessageAlarm;
		if(UserData.Instance.mbMessageAlarm) {
			if (mLabelMessage) mLabelMessage.text = "ON";
		}	else {
			if (mLabelMessage) mLabelMessage.text = "OFF";
		}
		
		// This is read after the checkbox is set from UserData.mbMessageAlarm above, so it
		// reflects the alarm setting when the dialog opened.
		mbMessageArrive = m_CheckBoxMessage.isChecked;
		
       if(1.1f > UserData.Instance.GetControlSense())
       {
           if(mLabelControl)
               mLabelControl.text = "1x";
       }
       else if(1.6f > UserData.Instance.GetControlSense())
       {
           if(mLabelControl)
               mLabelControl.text = "1.5x";
       }
       else if(2.1f > UserData.Instance.GetControlSense())
       {
           if(mLabelControl)
               mLabelControl.text = "2x";
       }
       else if(2.6f > UserData.Instance.GetControlSense())
       {
           if(mLabelControl)
               mLabelControl.text = "2.5x";
       }
       else
       {
           if(mLabelControl)
               mLabelControl.text = "3x";
       }
		
		if(mLabelConfirm) mLabelConfirm.text = DataManager.GetStringNameTable(6);
		if(mLabelPrivatePolicy) mLabelPrivatePolicy.text = DataManager.GetStringNameTable(75);
		// The version line reads: string 76, a colon, the network version string, a dot, then the
		// user ID.
		if(mLabelVersion) mLabelVersion.text = DataManager.GetStringNameTable(76) + ":" + WSNetworkManager.Instance.str_version + "." + WSNetworkManager.Instance.UserID;
		
		if(mTitleSetting) mTitleSetting.text = DataManager.GetStringNameTable(5);
		
		if(mTitleControl) mTitleControl.text = DataManager.GetStringDescTable(6);
		if(mTitleAlam) mTitleAlam.text = DataManager.GetStringDescTable(7);
		if(mTitleHelp) mTitleHelp.text = DataManager.GetStringDescTable(8);
		if(mTitleQnA) mTitleQnA.text = DataManager.GetStringDescTable(9);
		
		// Guest users get no logout button.
		if (m_LogOutBtn && UserData.Instance.mbGuestMode)
		{
			m_LogOutBtn.SetActive(false);
		}
	}
	void BTN_BGM()
	{
		if(WSSoundManager.Instance.GetBGM())
		{
			PlayerPrefs.SetInt("OptionBGM",0);
			PlayerPrefs.Save();
			WSSoundManager.Instance.SetBGM(false);
			if(m_CheckBoxBGM) m_CheckBoxBGM.isChecked = false;
			if (mLabelBGM) mLabelBGM.text = "OFF";
		}
		else
		{
			PlayerPrefs.SetInt("OptionBGM",1);
			PlayerPrefs.Save();
			WSSoundManager.Instance.SetBGM(true);
			if(m_CheckBoxBGM) m_CheckBoxBGM.isChecked = true;
			if (mLabelBGM) mLabelBGM.text = "ON";
		}
	}
	
	void BTN_FX()
	{
		if(WSSoundManager.Instance.GetFX())
		{
			PlayerPrefs.SetInt("OptionFX",0);
			PlayerPrefs.Save();
			WSSoundManager.Instance.SetFX(false);
			if(m_CheckBoxFX) m_CheckBoxFX.isChecked = false;
			if (mLabelFX) mLabelFX.text = "OFF";
		}
		else
		{
			PlayerPrefs.SetInt("OptionFX",1);
			PlayerPrefs.Save();
			WSSoundManager.Instance.SetFX(true);
			if(m_CheckBoxFX) m_CheckBoxFX.isChecked = true;
			if (mLabelFX) mLabelFX.text = "ON";
		}
	}
	
	void BTN_Control()
	{
       // Uses the same 1 → 1.5 → 2 → 2.5 → 3 → 1 cycle and thresholds as Start. Each branch saves
       // and applies its own value, and nothing here changes the player input scale.
       if(1.1f > UserData.Instance.GetControlSense())
       {
			PlayerPrefs.SetFloat("OptionControl",1.5f);
			PlayerPrefs.Save();
			
           UserData.Instance.SetControlSense(1.5f);
           if(mLabelControl)
               mLabelControl.text = "1.5x";
       }
       else if(1.6f > UserData.Instance.GetControlSense())
       {
			PlayerPrefs.SetFloat("OptionControl",2.0f);
			PlayerPrefs.Save();
           UserData.Instance.SetControlSense(2.0f);
           if(mLabelControl)
               mLabelControl.text = "2x";
       }
       else if(2.1f > UserData.Instance.GetControlSense())
       {
			PlayerPrefs.SetFloat("OptionControl",2.5f);
			PlayerPrefs.Save();
           UserData.Instance.SetControlSense(2.5f);
           if(mLabelControl)
               mLabelControl.text = "2.5x";
       }
       else if(2.6f > UserData.Instance.GetControlSense())
       {
			PlayerPrefs.SetFloat("OptionControl",3.0f);
			PlayerPrefs.Save();
           UserData.Instance.SetControlSense(3.0f);
           if(mLabelControl)
               mLabelControl.text = "3x";
       }
       else
       {
			PlayerPrefs.SetFloat("OptionControl",1.0f);
			PlayerPrefs.Save();
           UserData.Instance.SetControlSense(1.0f);
           if(mLabelControl)
               mLabelControl.text = "1x";
       }
	}
	
	/// <summary>
	/// Toggles the alarm in UserData and under the PlayerPrefs key OptionMSGAlarm. This method does
	/// not touch m_CheckBoxMessage, and OnDestroy reads that checkbox, not UserData.
	/// </summary>
	void BTN_MSGARRIVE()
	{
		if(UserData.Instance.GetMessageAlarm())
		{
			PlayerPrefs.SetInt("OptionMSGAlarm",0);
			PlayerPrefs.Save();
			UserData.Instance.SetMessageAlarm(false);
			if (mLabelMessage) mLabelMessage.text = "OFF";
		}
		else
		{
			PlayerPrefs.SetInt("OptionMSGAlarm",1);
			PlayerPrefs.Save();
			UserData.Instance.SetMessageAlarm(true);
			if (mLabelMessage) mLabelMessage.text = "ON";
		}
	}
	
	/// <summary>
	/// Opens the help dialog and closes this one.
	/// </summary>
	void BTN_Help()
	{
		Dialog.dlg_HelpTipBySettingMenu();
		Destroy(this.gameObject);
	}
	
	void BTN_QnA()
	{
		// Opens the support page in the system browser; this dialog stays open.
		Application.OpenURL("http://www.gamesupport.example/index.php/support/mobile");
	}
	
	void BTN_Logout()
	{
		// Shows a yes/no popup with string 92, passing OnLogout as the callback.
		Dialog.dlg_Popup(eMsgBoxType.YES_NO,DataManager.GetStringNameTable(92),OnLogout,null,1.5f);
	}
	
	void OnLogout()
	{
		// Logs out of the Facebook SDK session, then quits the application.
		FB.Logout();
		
		Application.Quit();
	}
	
	void OnDestroy()
	{
		// Registration is sent to the native layer only when the checkbox differs from its state
		// at Start: 1 when it is now checked, 0 when not.
		if(mbMessageArrive != m_CheckBoxMessage.isChecked)
		{
			mbMessageArrive = m_CheckBoxMessage.isChecked;
			if(mbMessageArrive)
			{
				NativeManager.Instance.SetRegister(1);
			}
			else
			{
				NativeManager.Instance.SetRegister(0);
			}
		}
		Destroy(this.gameObject);
	}
}
