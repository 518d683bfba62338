/*
 * Plays one falling-icon effect. Init sets the icon sprite, then starts both alpha tweens and the
 * position tween after one shared random delay. When the position tween finishes, OnFalling
 * switches on the second effect object.
 */
using UnityEngine;

public class WSComposeEffectItem : MonoBehaviour {
	public UISprite mIconSpr = null;
	public TweenAlpha mTweenAlphaEff = null;
	public TweenAlpha mTweenAlphaIcon = null;
	public TweenPosition mTweenPos = null;
	
	public GameObject mEff02 = null;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Init(string spr)
	{
		if(mIconSpr) {
			mIconSpr.spriteName = spr;
		}
		
		// One delay is drawn per Init, between 0.5 and 1.0, so the fades and the movement start
		// together.
		float fDelay = (UnityEngine.Random.Range(0.5f,1.0f));
		
		if(mTweenAlphaEff) {
			mTweenAlphaEff.delay = fDelay;
			mTweenAlphaEff.Reset();
			mTweenAlphaEff.Play(true);
		}
		
		if(mTweenAlphaIcon) {
			mTweenAlphaIcon.delay = fDelay;
			mTweenAlphaIcon.Reset();
			mTweenAlphaIcon.Play(true);
		}
		
		if(mTweenPos) {
			mTweenPos.delay = fDelay;
			// The tween starts from wherever the object sits now, so callers must place it before
			// calling Init.
			mTweenPos.from = this.transform.localPosition;
			mTweenPos.onFinished = OnFalling;
			mTweenPos.Reset();
			mTweenPos.Play(true);
		}
	}
	
	void OnFalling(UITweener param) {
		if(mEff02) {
			mEff02.SetActive(true);
		}
	}
}
