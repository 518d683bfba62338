/*
 * Shows the stage title banner, wrapping the overall stage number into the current level to pick
 * the title string and sprites.
 */
using UnityEngine;

public class WSStageTitle : MonoBehaviour 
{
	public UILabel mStageTitleLabel;
	public UISprite mLevelSpr;
	public UISprite mStageSpr;


	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	

	public void Init(int level, int stage)
	{
		// The stage wraps to the range 1..sMaxStagePerLevel; if the maximum were 5, stage 7 would
		// give (6 % 5) + 1 = 2. "d2" pads with zeros, so level 3 becomes title_level03.
		int st = ((stage - 1) % WSConstantsTable.sMaxStagePerLevel) + 1;
		if( mStageTitleLabel )
		{
			mStageTitleLabel.text = DataManager.GetStringNameTable(20+st);
		}

		if( mLevelSpr )
		{
			mLevelSpr.spriteName = "title_level" + level.ToString("d2");
		}

		if( mStageSpr )
		{
			mStageSpr.spriteName = "title_stage" + st.ToString("d2");
		}
	}


	void OnDestroy()
	{
		Destroy(gameObject);
	}
}
