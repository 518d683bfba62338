/*
 * Shows numbered help tips in a dialog: a sprite named from the tip number, a description string
 * at 9000 plus that number, and a restarted typewriter effect. Init shows one tip, records it as
 * seen, and can freeze the game until the dialog closes; InitBySettingMenu starts at the first tip
 * and steps forward on each exit. A static array mirrors which tips have a saved PlayerPrefs key.
 */
using UnityEngine;

public class WSDlg_HelpTip : MonoBehaviour {
	private eWSShowHelpMode mShowMode = eWSShowHelpMode.SHOWHELPTIP_NORMAL;
	private eWSHelpTipNo mCurrHelpTip = eWSHelpTipNo.HT_FIRST_LOGIN;
	
	public UILabel	mTutorNameLabel;
	public UILabel mExplainLabel;
	public TypewriterEffect mExplainEffect;
	public UISprite mTipImage;
	bool mbPause;


	public enum eWSHelpTipNo
	{
		HT_FIRST_LOGIN = 1,
		HT_CLICK_WITCH,
		HT_CLICK_PETBTN,
		HT_CLICK_ITEMBTN,
		HT_CLICK_UPGRADEWITCHBTN,
		HT_CLICK_MISSIONBTN,
		HT_CLICK_BATTLEITEMBTN,
		HT_CLICK_MATERIALITEMBTN,
		HT_CLICK_COMPOSEBTN,
		HT_CLICK_UPGRADEATTHPBTN,
		HT_CLICK_UNLOCKBTN,
		HT_CLICK_UPGRADEPETBTN,
		HT_CLICK_HATCHBTN,
		HT_FIRST_OPENWORLDMAP,
		HT_FIRST_PLAY,

		HT_MAX,
	}

	public enum eWSShowHelpMode
	{
		SHOWHELPTIP_NORMAL = 0,
		SHOWHELPTIP_BYSETTING,
	}

	/// <summary>
	/// Indexed by tip number; slot 0 stays unused because numbering starts at 1.
	/// </summary>
	public static bool[] sbShowHelpTip = new bool[(int)eWSHelpTipNo.HT_MAX];
	// Use this for initialization
	void Start () {
		if(mTutorNameLabel)
		{
			mTutorNameLabel.text = DataManager.GetStringNameTable(85);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnDestroy()
	{
		Destroy(gameObject );
	}
	
	void OnExitDlg()
	{
		if(mShowMode == eWSShowHelpMode.SHOWHELPTIP_NORMAL)
		{
			// Only undo the freeze that Init applied when asked to pause.
			if(mbPause)
			{
				WSGameManager.Instance.FreezeMode = false;
			}
			Destroy(gameObject );
		}
		else
		{
			// Each exit advances one tip; after HT_FIRST_PLAY this reaches HT_MAX and the dialog
			// closes.
			mCurrHelpTip = mCurrHelpTip + 1;
			if(mCurrHelpTip >= eWSHelpTipNo.HT_MAX)
			{
				Destroy(gameObject);
			}
			else
			{
				ShowHelpTip((int)mCurrHelpTip);
			}
		}
	}


	void ShowHelpTip(int no)
	{
		if(mTipImage)
		{
			// "d2" pads to two digits, so tip 3 gives "img_tip03".
			string imageName = "img_tip" + no.ToString("d2");
			mTipImage.spriteName = imageName;
			mTipImage.MakePixelPerfect();
		}
		
		if(mExplainLabel)
		{
			Debug.Log ("nmkLog/////////////// HelpString : " + DataManager.GetStringDescTable(9000 + no));
			mExplainLabel.text = DataManager.GetStringDescTable(9000 + no);
		}

		if(mExplainEffect)
		{
			mExplainEffect.Reset();
		}

	}

	public void Init(eWSHelpTipNo tipNo, bool pause)
	{
		mShowMode = eWSShowHelpMode.SHOWHELPTIP_NORMAL;
		mCurrHelpTip = tipNo;
		ShowHelpTip((int)tipNo);
		SetHelpTipPlayerPref(tipNo);

		mbPause = pause;
		if(mbPause)
		{
			WSGameManager.Instance.FreezeMode = true;
		}
	}

	public void InitBySettingMenu()
	{
		mShowMode = eWSShowHelpMode.SHOWHELPTIP_BYSETTING;
		mCurrHelpTip = eWSHelpTipNo.HT_FIRST_LOGIN;
		ShowHelpTip((int)mCurrHelpTip);
	}

	public static void InitHelpTipPlayerPref()
	{
		
		for( int i = 1; i < (int)eWSHelpTipNo.HT_MAX; i ++)
		{
			// The member name, such as "HT_CLICK_WITCH", is the key, matching what
			// SetHelpTipPlayerPref writes.
			string key = ((eWSHelpTipNo)i).ToString();
			
			sbShowHelpTip[i] = PlayerPrefs.HasKey(key);
		}
	}
	
	public static void SetHelpTipPlayerPref(eWSHelpTipNo tipNo)
	{
		PlayerPrefs.SetInt(tipNo.ToString(), 1);
		PlayerPrefs.Save();
		
		sbShowHelpTip[(int)tipNo] = true;
	}	
		

	public static bool GetHelpTipPlayerPref(eWSHelpTipNo tipNo)
	{
		return sbShowHelpTip[(int)tipNo];
	}

}
