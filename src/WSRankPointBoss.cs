/*
 * Sets up a boss score popup: it shows the score, labels it Time Bonus or Boss Bonus according to
 * the flag, and restarts every child tween.
 */
using UnityEngine;

public class WSRankPointBoss : MonoBehaviour 
{
	public UILabel mScoreLabel;
	public UILabel mBonusLabel;

	void Start () 
	{
	}
	
	public void Init(int score, bool timebonus)
	{
		if( mScoreLabel )
		{
			mScoreLabel.text = score.ToString();
		}

		if( mBonusLabel )
		{
			if( timebonus )
			{
				mBonusLabel.text = "Time Bonus";
			}
			else
			{
				mBonusLabel.text = "Boss Bonus";
			}
		}
		
		UITweener [] ts = GetComponentsInChildren<UITweener>();
		foreach( UITweener t in ts )
		{
			t.Reset();
			t.Play(true);
		}
	}
}
