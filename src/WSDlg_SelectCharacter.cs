/*
 * Witch selection panel with one big icon for the selected witch and two small icons for the other
 * two. The zero-based indices in mSelected, mSubWitch1 and mSubWitch2 start as 0, 1 and 2 and are
 * changed only by swaps, so they always hold each index once. UserData.mWitchInfos is keyed by
 * index plus one. OnChangedWitch redraws the name, level, HP and big icon and then notifies the
 * subscriber, while Update re-syncs level and HP every frame. The move and level-up methods tween
 * the panel or its parts and then redraw the icons.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class WSDlg_SelectCharacter : MonoBehaviour
{
	/// <summary>
	/// Receives the zero-based index of the newly selected witch.
	/// </summary>
	public delegate void OnChangedCharacter(int idx);
	
	public Transform mRootTransform;
	public TweenPosition mTweenPos;
	public UILabel mWitchNameLabel;
	public UILabel mWitchLVLabel;
	public UILabel mWitchHPLabel;
	public GameObject mBigIcon;
	public GameObject mSubIcon1;
	public GameObject mSubIcon2;
	
	public TweenPosition mIconTween;
	public TweenPosition mWitchOutTween;
	public TweenPosition mBigIconTween;
	
	public GameObject[] mCharIconsPrefabs = new GameObject[3];
	public Vector3[] mCharIconPos = new Vector3[3];
	public Vector3[] mCharIconScale = new Vector3[3];
	public string[] mSmallIconName = new string[3];
	
	private List<GameObject> mCharIcons = new List<GameObject>();
	private int mFirstCharacterPos = 0;
	/// <summary>
	/// Index of the witch in the big icon; its table key is mSelected + 1.
	/// </summary>
	private int mSelected = 0;
	private int mSubWitch1 = 1;
	private int mSubWitch2 = 2;
	
	private OnChangedCharacter onChangedCharacterProc;
	
	/// <summary>
	/// Setting a handler calls it at once with the current selection so the subscriber starts in
	/// sync; setting null just clears it.
	/// </summary>
	public OnChangedCharacter ChangeCharacterPROC
	{
		set
		{
			onChangedCharacterProc = value;
			if(null != onChangedCharacterProc)
			{
				onChangedCharacterProc(mSelected);
			}
		}
	}
	
	// Use this for initialization
	void Awake ()
	{
		// Draws the default arrangement, witch 0 big with 1 and 2 small, as soon as the object
		// wakes.
		UpdateWitchIcon();
	}
	
	void UpdateWitchIcon()
	{
		if(mSubIcon1)
		{
			UISprite sprite = mSubIcon1.GetComponentInChildren< UISprite >();
			// The dictionary must contain key mSubWitch1 + 1, because the indexer has no fallback.
			WSCharacterInfo characterInfo = UserData.Instance.mWitchInfos[mSubWitch1 + 1];
			if(null != sprite)
			{
				sprite.spriteName = mSmallIconName[mSubWitch1];
				
				if(false == characterInfo.bPurchase)
				{
					// Witches not yet purchased are drawn at 20% brightness, and purchased ones in
					// plain white.
					sprite.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
				}
				else
				{
					sprite.color = Color.white;
				}
			}
        }
		
		if(mSubIcon2)
		{
			UISprite sprite = mSubIcon2.GetComponentInChildren<UISprite>();
			WSCharacterInfo characterInfo = UserData.Instance.mWitchInfos[mSubWitch2 + 1];
			if(null != sprite)
			{
				sprite.spriteName = mSmallIconName[mSubWitch2];
				
				if(false == characterInfo.bPurchase)
				{
					sprite.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
				}
				else
				{
					sprite.color = Color.white;
				}
			}
		}
		
		// Ends by redrawing the big icon and labels, which also notifies the subscriber.
		OnChangedWitch(mSelected);
	}
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		WSCharacterInfo characterInfo = null;
		// ContainsKey lets a missing entry skip the frame instead of throwing.
		if(true == UserData.Instance.mWitchInfos.ContainsKey(mSelected + 1))
		{
			characterInfo = UserData.Instance.mWitchInfos[mSelected + 1];
		}
		
		if(null == characterInfo)
		{
			return;
		}
		
		if(mWitchLVLabel != null && null != characterInfo.witchInfo)
		{
			// A label is written only when its text differs, so it is not reset on every frame.
			if(false == mWitchLVLabel.text.Equals(characterInfo.witchInfo.AttackLevel.ToString()))
			{
				mWitchLVLabel.text = characterInfo.witchInfo.AttackLevel.ToString();
			}
		}
		
		if(mWitchHPLabel != null && null != characterInfo && null != characterInfo.witchInfo)
		{
			// HP comes from the table, keyed by character ID and HP level.
			Table.CHARACTER_HP characterHP = DataManager.GetCHARACTERHP(characterInfo.characterID, characterInfo.witchInfo.HPLevel);
			if(false == mWitchHPLabel.text.Equals(characterHP.HP.ToString()))
			{
				mWitchHPLabel.text = characterHP.HP.ToString();
			}
		}
	}
	
	void OnDestroy()
	{
		Destroy(this.gameObject);
	}
	
	void OnClickSubIcon1()
	{
		// Example: with 0 selected and 1 in slot one, a click leaves 1 selected and 0 in slot one;
		// slot two is untouched, so only icon one is redrawn.
		int tmp = mSubWitch1;
		mSubWitch1 = mSelected;
		mSelected = tmp;
		
		if(mSubIcon1)
		{
			UISprite sprite = mSubIcon1.GetComponentInChildren<UISprite>();
			WSCharacterInfo characterInfo = UserData.Instance.mWitchInfos[mSubWitch1 + 1];
			if(null != sprite)
			{
				sprite.spriteName = mSmallIconName[mSubWitch1];
				
				if(false == characterInfo.bPurchase)
				{
					sprite.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
				}
				else
				{
					sprite.color = Color.white;
				}
			}
        }
		
		OnChangedWitch(mSelected);
	}
	
	void OnClickSubIcon2()
	{
		int tmp = mSubWitch2;
		mSubWitch2 = mSelected;
		mSelected = tmp;
		
		if(mSubIcon2)
		{
			UISprite sprite = mSubIcon2.GetComponentInChildren<UISprite>();
			WSCharacterInfo characterInfo = UserData.Instance.mWitchInfos[mSubWitch2 + 1];
			if(null != sprite)
			{
				sprite.spriteName = mSmallIconName[mSubWitch2];
				
				if(false == characterInfo.bPurchase)
				{
					sprite.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
				}
				else
				{
					sprite.color = Color.white;
				}
			}
        }
		
		OnChangedWitch(mSelected);
	}
	
	public void InToLevelUp()
	{
        if(mBigIconTween)
        {
            // Each tween starts from the part's current position, so a tween that is interrupted
            // carries on from where it stopped instead of jumping. All three run for 0.3 s.
            mBigIconTween.from = mBigIconTween.transform.localPosition;
			mBigIconTween.to = new Vector3(130.0f, -33.0f, 0.0f);
			mBigIconTween.duration = 0.3f;
            mBigIconTween.Reset();
			mBigIconTween.Play(true);
        }
		
		if(mWitchOutTween)
        {
            mWitchOutTween.from = mWitchOutTween.transform.localPosition;
			mWitchOutTween.to = new Vector3(115.0f, 0.0f, 0.0f);
			mWitchOutTween.duration = 0.3f;
            mWitchOutTween.Reset();
			mWitchOutTween.Play(true);
        }
		
		if(mIconTween)
        {
            mIconTween.from = mIconTween.transform.localPosition;
			mIconTween.to = new Vector3(0, -50, 0);
			mIconTween.duration = 0.3f;
            mIconTween.Reset();
			mIconTween.Play(true);
        }
		
		UpdateWitchIcon();
	}
	
	public void OutOfLevelUp()
	{
        if(mBigIconTween)
        {
            mBigIconTween.from = mBigIconTween.transform.localPosition;
			mBigIconTween.to = new Vector3(0.0f, -33.0f, 0.0f);
			mBigIconTween.duration = 0.3f;
            mBigIconTween.Reset();
			mBigIconTween.Play(true);
        }
		
		if(mWitchOutTween)
        {
            mWitchOutTween.from = mWitchOutTween.transform.localPosition;
			mWitchOutTween.to = new Vector3(0.0f, 0.0f, 0.0f);
			mWitchOutTween.duration = 0.3f;
            mWitchOutTween.Reset();
			mWitchOutTween.Play(true);
        }
		
		if(mIconTween)
        {
            mIconTween.from = mIconTween.transform.localPosition;
			mIconTween.to = new Vector3(0, 0, 0);
			mIconTween.duration = 0.3f;
            mIconTween.Reset();
			mIconTween.Play(true);
        }
	
		UpdateWitchIcon();
	}
	
	public void MoveToSide()
	{
        if(mTweenPos)
        {
            mTweenPos.from = mTweenPos.transform.localPosition;
			mTweenPos.to = new Vector3(0, 0, 0);
            mTweenPos.Reset();
			mTweenPos.Play(true);
        }
				
		UpdateWitchIcon();
	}
	
	public void MoveToCenter()
	{
        if(mTweenPos)
        {
            mTweenPos.from = mTweenPos.transform.localPosition;
			mTweenPos.to = new Vector3(-100.0f, 0.0f, 0.0f);
            mTweenPos.Reset();
			mTweenPos.Play(true);
        }
				
		UpdateWitchIcon();
	}
	
	public void MoveToOutOfScreen()
	{
        if(mTweenPos)
        {
            mTweenPos.from = mTweenPos.transform.localPosition;
			mTweenPos.to = new Vector3(1000.0f, 0.0f, 0.0f);
            mTweenPos.Reset();
			mTweenPos.Play(true);
        }
				
		UpdateWitchIcon();
	}
	
	public void ResetCharacterInfo()
	{
		OnChangedWitch(mSelected);
	}
	
	/// <summary>
	/// Indices outside 0 to Count-1 are ignored. Example: idx 2 reads key 3, name string 6003 and
	/// sprite witch03_big.
	/// </summary>
	void OnChangedWitch(int idx)
	{
		if(0 > idx)
		{
			return;
		}
		
		if(UserData.Instance.mWitchInfos.Count <= idx)
		{
			return;
		}
		
		WSCharacterInfo characterInfo = UserData.Instance.mWitchInfos[idx + 1];
		
		if(mWitchNameLabel)
		{
			mWitchNameLabel.text = DataManager.GetStringNameTable(6000 + idx + 1);
		}
		
		if(true == characterInfo.bPurchase)
		{
			// Level and HP are filled only for purchased witches; the others show "-".
			Table.CHARACTER_HP characterHP = DataManager.GetCHARACTERHP(characterInfo.characterID, characterInfo.witchInfo.HPLevel);
			
			if(mWitchLVLabel)
			{
				mWitchLVLabel.enabled = true;
				mWitchLVLabel.text = characterInfo.witchInfo.AttackLevel.ToString();
			}
			
			if(mWitchHPLabel)
			{
				mWitchHPLabel.enabled = true;
				mWitchHPLabel.text = characterHP.HP.ToString();
			}
		}
		else
		{
			if(mWitchLVLabel)
			{
				mWitchLVLabel.enabled = true;
				mWitchLVLabel.text = "-";
			}
			
			if(mWitchHPLabel)
			{
				mWitchHPLabel.enabled = true;
				mWitchHPLabel.text = "-";
			}
		}
		
		if(mBigIcon)
		{
			UISprite bigIcon = mBigIcon.GetComponentInChildren<UISprite>();
			string spriteName = "witch0" + (idx + 1).ToString() + "_big";
			if(null != bigIcon)
			{
				bigIcon.spriteName = spriteName;
				
				UIAtlas.Sprite sp = bigIcon.atlas.GetSprite(spriteName);
				if(null != sp)
				{
					// Scales the big icon to the atlas sprite's outer size, which shows it at
					// native pixel size; the scale is left as it is if the sprite is missing.
					bigIcon.transform.localScale = new Vector3(sp.outer.width, sp.outer.height, 1.0f);
				}
				
				if(false == characterInfo.bPurchase)
				{
					bigIcon.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
				}
				else
				{
					bigIcon.color = Color.white;
				}
			}
		}
		
		// The subscriber is notified only after every label has been updated.
		if(null != onChangedCharacterProc)
		{
			onChangedCharacterProc(idx);
		}
	}
}
