/*
 * Plays an egg-hatching sequence driven by taps and a per-frame state machine. Init loads the egg
 * sprite, the resulting pet's sprites, name and description, and arms the tap stage. Each tap
 * routed to OnExitDlg advances the crack sprite and shakes the egg until the crack frames run out.
 * Update then fades the egg, waits 1 second to show the first effect, and waits 0.75 seconds more
 * to reveal the pet, its name and the explain dialog. It then parks in the end state, where the
 * next tap opens the pet upgrade dialog.
 */
using UnityEngine;

public class WSDlg_HatchEffect : MonoBehaviour
{
	private enum eHatchEffectState
	{
		HES_TOUCHCRACK,
		HES_HIDEEGG,
		HES_1STEFFECT,
		HES_2NDEFFECT,
		HES_END,
	}
	
	/// <summary>
	/// Starts at HES_TOUCHCRACK, the enum's first value, even before Init runs; only OnExitDlg
	/// leaves that state, and HES_HIDEEGG lasts a single frame.
	/// </summary>
	private eHatchEffectState mState;
	public GameObject mEffectGo01;
	public GameObject mRestItemNameGo;
	public UILabel mRestItemNameLabel;
	public GameObject mEggIconGo;
	public UISprite mEggIconSpr;
	public GameObject mPetIconGo;
	public UISprite mPetIconSpr;
	public UISprite mCrackSpr;
	public string[] mCrackSprName;
	public GameObject mTouchEffectGo;
	public UILabel mNoticeLabel;
	public GameObject mNoticeGo;
	
	public WSTweenShaker mEggShaker;
	
	public UISprite mIconSmallPet;
	public UILabel mLabelPetNameOnDlgExplain;
	public UILabel mLabelPetExpainOnDlgExplain;
	
	public GameObject mExplainDlgGo;

	/// <summary>
	/// Countdown in seconds shared by the two timed effect states; each state reloads it when it
	/// hands over to the next.
	/// </summary>
	private float mWaitTime;
	private int mTouchCnt;
	// Use this for initialization
	void Start ()
	{
		if(mNoticeLabel)
		{
			mNoticeLabel.text = DataManager.GetStringNameTable(79);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// HES_TOUCHCRACK waits on taps and HES_END waits on one more tap, so neither does any work
		// here.
		switch(mState)
		{
		case eHatchEffectState.HES_TOUCHCRACK:
			break;
		case eHatchEffectState.HES_HIDEEGG:
			if(mEggIconSpr)
			{
				TweenAlpha eggalpha = mEggIconSpr.GetComponent<TweenAlpha>();
				if(eggalpha)
				{
					eggalpha.enabled = true;
					eggalpha.Reset();
					eggalpha.Play(true);
				}
			}
			{
				string soundPath = "Sound/effect/UI_SND_BUTTEN_PET_COMBINATION";
				WSSoundManager.Instance.PlayClip(soundPath, false);
			}
			mState = eHatchEffectState.HES_1STEFFECT;
			mWaitTime = 1.0f;
			break;
		case eHatchEffectState.HES_1STEFFECT:
			{
				mWaitTime -= Time.deltaTime;
				if(mWaitTime <= 0.0f)
				{
					mState = eHatchEffectState.HES_2NDEFFECT;
					mWaitTime = 0.75f;
					ShowEffect01();
				}
			}
			break;
		case eHatchEffectState.HES_2NDEFFECT:
			{
				mWaitTime -= Time.deltaTime;
				if(mWaitTime <= 0.0f)
				{
					if(mExplainDlgGo)
					{
						mExplainDlgGo.SetActive(true);
					}
					mState = eHatchEffectState.HES_END;
					ShowEffect02();
				}
			}
			break;
		}
	}

	void OnDestroy()
	{
		Destroy(this.gameObject);
	}

	void OnExitDlg()
	{
		if(mState == eHatchEffectState.HES_TOUCHCRACK)
		{
			mTouchCnt++;
			// Three taps per crack frame: with three names, taps 1–2 show frame 0, taps 3–5 frame
			// 1, taps 6–8 frame 2, and the 9th tap gives 3, which ends cracking.
			int cracknum = mTouchCnt/3;
			{
				string soundPath = "Sound/effect/UI_SND_BUTTEN_PET_COMBINATION_HIT";
				WSSoundManager.Instance.PlayClip(soundPath, false);
			}
			if(cracknum >= mCrackSprName.Length)
			{
				mState = eHatchEffectState.HES_HIDEEGG;
				if(mCrackSpr)
				{
					mCrackSpr.enabled = false;
				}
				if(mNoticeGo)
				{
					mNoticeGo.SetActive(false);
				}
			}
			else
			{
				if(mTouchEffectGo)
				{
					mTouchEffectGo.SetActive(true);

					WSTweenInstantTimer wstimer = mTouchEffectGo.GetComponent<WSTweenInstantTimer>();
					if(wstimer)
					{
						wstimer.Reset();
						wstimer.Play(true);
					}

					UISpriteAnimation sprAni = mTouchEffectGo.GetComponentInChildren<UISpriteAnimation>();
					if(sprAni)
					{
						sprAni.Reset();
					}
				}
				if(mCrackSpr)
				{
					if(!mCrackSpr.enabled)
					{
						mCrackSpr.enabled = true;
					}
					mCrackSpr.spriteName = mCrackSprName[cracknum];
					mCrackSpr.MakePixelPerfect();
				}

				if(mEggShaker)
				{
					mEggShaker.enabled = true;
					mEggShaker.Reset();
					mEggShaker.Play(true);
				}
			}
		}
		else if(mState == eHatchEffectState.HES_END)
		{
			Dialog.dlg_PetUpgrade();
		}
	}

	public void Init(int eggItem, int resPet)
	{
		Table.ITEM eggItemInfo = DataManager.GetITEMData(eggItem);
		if(mEggIconSpr)
		{
			mEggIconSpr.spriteName = eggItemInfo.RESOURCE;
			mEggIconSpr.MakePixelPerfect();
		}

		Table.PET resPetInfo = DataManager.GetPETData(resPet);
		if(mPetIconSpr)
		{
			mPetIconSpr.spriteName = "Pet_" + resPetInfo.RESOURCE;
			mPetIconSpr.MakePixelPerfect();
		}
		if(mRestItemNameLabel)
		{
			// Name and description share the key 8000 plus the pet id, so pet 12 reads entry 8012.
			mRestItemNameLabel.text = DataManager.GetStringNameTable(8000 + resPet);
		}

		mState = eHatchEffectState.HES_TOUCHCRACK;
		mTouchCnt = 0;
		
		mWaitTime = 1.0f;
		
		if(mIconSmallPet)
		{
			mIconSmallPet.spriteName = "Pet_" + resPetInfo.RESOURCE;
			mIconSmallPet.MakePixelPerfect();
		}
		// The description entry holds the name and the explanation separated by ';'; with fewer
		// than two parts both labels keep their current text.
		string[] strp = DataManager.GetStringDescTable(8000 + resPet).Split(';');
		if(strp.Length >= 2)
		{
			if(mLabelPetNameOnDlgExplain)
			{
				mLabelPetNameOnDlgExplain.text = strp[0];
			}
			if(mLabelPetExpainOnDlgExplain)
			{
				mLabelPetExpainOnDlgExplain.text = strp[1];
			}
		}
	}
	
	void ShowEffect01()
	{
		if(mEffectGo01)
		{
			mEffectGo01.SetActive(true);
		}
	}
	
	void ShowEffect02()
	{
		if(mRestItemNameGo)
		{
			mRestItemNameGo.SetActive(true);
		}

		if(mPetIconGo)
		{
			mPetIconGo.SetActive(true);
		}
	}
}
