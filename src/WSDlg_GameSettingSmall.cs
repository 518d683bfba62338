/*
 * Small settings dialog for background music, sound effects and control sensitivity. Start copies
 * the current WSSoundManager and UserData values into the checkboxes and the ON/OFF or multiplier
 * labels. Each BTN_ handler flips or steps one setting, saves it to PlayerPrefs, applies it, and
 * refreshes its label. Both the label and the step sort the stored float using the same
 * thresholds: 1.1, 1.6, 2.1 and 2.6.
 */
using UnityEngine;

public class WSDlg_GameSettingSmall : MonoBehaviour
{
	public UILabel mLabelBGM;
	public UILabel mLabelFX;
	public UILabel mLabelControl;
	public UILabel mLabelConfirm;
	public UILabel mTitleSetting;
	public UILabel mTitleControl;
	
	public UICheckbox m_CheckBoxBGM;
	public UICheckbox m_CheckBoxFX;
	
	// Use this for initialization
	void Start ()
	{
		// The checkboxes are read here without a null check, unlike the labels, so both must be
		// assigned.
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
		
       // Each threshold sits 0.1 above a step value, so a stored 1.5 is below 1.6 and shows
       // "1.5x".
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
		if(mTitleSetting) mTitleSetting.text = DataManager.GetStringNameTable(5);
		if(mTitleControl) mTitleControl.text = DataManager.GetStringDescTable(6);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Saves 1 or 0 under the PlayerPrefs key OptionBGM, then updates the sound manager, the
	/// checkbox and the label to match.
	/// </summary>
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
		// Cycles 1 → 1.5 → 2 → 2.5 → 3 → 1. Example: a stored 2.0 fails the 1.1 and 1.6 checks, is
		// below 2.1, and becomes 2.5.
		float speed = 1.0f;
		
       if(1.1f > UserData.Instance.GetControlSense())
       {
			speed = 1.5f;
           if(mLabelControl)
               mLabelControl.text = "1.5x";
       }
       else if(1.6f > UserData.Instance.GetControlSense())
       {
			speed = 2.0f;
           if(mLabelControl)
               mLabelControl.text = "2x";
       }
       else if(2.1f > UserData.Instance.GetControlSense())
       {
			speed = 2.5f;
           if(mLabelControl)
               mLabelControl.text = "2.5x";
       }
       else if(2.6f > UserData.Instance.GetControlSense())
       {
			speed = 3.0f;
           if(mLabelControl)
               mLabelControl.text = "3x";
       }
       else
       {
			speed = 1.0f;
           if(mLabelControl)
               mLabelControl.text = "1x";
       }
	   
		PlayerPrefs.SetFloat("OptionControl",speed);
		PlayerPrefs.Save();
		
       UserData.Instance.SetControlSense(speed);
       
        // Pushes the new sensitivity into the live player input, if one exists, as a uniform
        // scale. Example: 2.5 gives (2.5, 2.5, 2.5).
        if(null != WSPlayerInput.Instance) 
        {
            WSPlayerInput.Instance.scale = Vector3.one * UserData.Instance.GetControlSense();
        }
	}
	
	void OnDestroy()
	{
		Destroy(this.gameObject);
	}
}
