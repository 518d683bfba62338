/*
 * Sets up one floating score popup: it shows the score in the given colour, shows the perfect
 * label only when perfect is true, and restarts every child tween.
 */
using UnityEngine;

public class WSRankPoint : MonoBehaviour 
{
	public UILabel mScoreLabel;
	public UILabel mPerfectLabel;

	void Start () 
	{
	}

	public void Init(int score, Color col, bool perfect)
	{
		if( mScoreLabel )
		{
			mScoreLabel.text = score.ToString();
			mScoreLabel.color = col;
		}

		if( mPerfectLabel )
		{
			if( perfect )
			{
				mPerfectLabel.gameObject.SetActive(true);
			}
			else
			{
				mPerfectLabel.gameObject.SetActive(false);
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
