/*
 * Fills one slot of a character choice list from a WSPlayWitchInfos and reports the pick to a
 * subscriber. A character already played is greyed, marked by the out sprite and not selectable.
 * Level and HP come from the character's witch info and are left as they are when it has none.
 */
using UnityEngine;

public class WSChoiceWitchSlot : MonoBehaviour
{
	public WSDelegate onChoiceWitchPub;

	public UILabel mHPLabel;
	public UILabel mLvLabel;
	public UISprite mIconSpr;
	public UISprite mOutSpr;

	public UIButton mButton;

	WSPlayWitchInfos mWitchInfo = null;

	void Start ()
	{

	}

	void Update ()
	{

	}

	public void Init( WSPlayWitchInfos witchInfo, WSDelegate subsc  )
	{
		mWitchInfo = witchInfo;

		if (mIconSpr)
		{
			Table.CHARACTER data = DataManager.GetCHARACTER(witchInfo.charInfo.characterID);
			mIconSpr.spriteName = "Icon_Big_"+ data.RESOURCE;
			if (witchInfo.played)
			{
				// Only the played case sets a colour; nothing here sets it back.
				mIconSpr.color = Color.gray;
			}
		}
		if (mOutSpr)
		{
			if (witchInfo.played)
			{
				mOutSpr.gameObject.SetActive(true);
			}
			else
			{
				mOutSpr.gameObject.SetActive(false);
			}
		}
		if (mButton)
		{
			if(witchInfo.played)
			{
				mButton.isEnabled = false;
			}
			else
			{
				mButton.isEnabled = true;
			}
		}


		if (null != witchInfo.charInfo.witchInfo)
		{
			if (mLvLabel)
			{
				mLvLabel.text = witchInfo.charInfo.witchInfo.AttackLevel.ToString();
			}
			if (mHPLabel)
			{
				// HP is looked up from the table by character id and HP level rather than kept in
				// the witch info.
				Table.CHARACTER_HP char_hp = DataManager.GetCHARACTERHP(witchInfo.charInfo.characterID, witchInfo.charInfo.witchInfo.HPLevel);

				mHPLabel.text = char_hp.HP.ToString();
			}
		}

		onChoiceWitchPub = subsc;
	}

	void OnDestroy()
	{
		Destroy(this.gameObject);
	}

	void OnChoiceWitch()
	{
		if (null != onChoiceWitchPub)
		{
			// Passes the info given to Init, so the subscriber learns which character was chosen.
			onChoiceWitchPub( mWitchInfo );
		}
	}
}
