using UnityEngine;

public class WSLogoTitleBehaviour : MonoBehaviour
{
	public GameObject mFireworkObject = null;
	public GameObject mSunSpriteObject = null;
	public GameObject mTitleSpriteObject = null;

	public UIButton mLoginFacebook;
	public UIButton mLoginGuest;

	public TweenPosition mTweenPos = null;
	public TweenScale mSunTweenScale = null;
	public TweenAlpha mSunTweenAlpha = null;
	public TweenAlpha mTitleTweenAlpha = null;
	public GameObject mProgressRootObject = null;
	public TweenScale mProgressBar = null;
	public UILabel mProgressLable = null;
	public TweenAlpha mCopyrightTweenAlpha;

	/// <summary>
	/// Called once, with null, when the five-second wait that PlayAni starts runs out.
	/// </summary>
	public WSDelegate mOnFinishedPub = null;

	public bool mbLoginFacebook = false;
	public bool mbLoginGuest = false;

	private bool mbPlayingAni = false;
	/// <summary>
	/// Seconds left before mOnFinishedPub fires; only counts down while mbPlayingAni is set.
	/// </summary>
	private float mWaitTime = 0.0f;

	private int mProgressRate = 0;
	public int ProgressRate
	{
		get {return mProgressRate;}
		set
		{
			mProgressRate = value;
			// Values up to 100 show and animate the bar, and 101 or more hide it. At 50 the target
			// x scale is 0.501, and the added 0.001 keeps the scale above zero at 0.
			if(mProgressRate<101)
			{
// 읽기가 완료되기 전까지하고, 읽기가 완료되면 setActive(false)
				if(mProgressRootObject)
				{
					mProgressRootObject.SetActive(true);
				}
				if(mProgressBar)
				{
					// The tween starts from the bar's current scale, so each update grows the bar
					// from where it is.
					mProgressBar.from = mProgressBar.transform.localScale;
					mProgressBar.to.x = 0.01f*(float)mProgressRate+0.001f;
					mProgressBar.to.y = 1.0f;
					mProgressBar.to.z = 1.0f;

					mProgressBar.Reset();
					mProgressBar.Play(true);
				}
			}
			else
			{
				if(mProgressRootObject)
				{
					mProgressRootObject.SetActive(false);
				}
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	public void SetActiveTitle()
	{
		mTitleSpriteObject.SetActive(true);
	}

	public void SetActiveLoginBtn()
	{
		mLoginFacebook.gameObject.SetActive(true);
		mLoginGuest.gameObject.SetActive(true);
	}

	void OnLoginFacebook()
	{
		mbLoginFacebook = true;
	}

	void OnLoginGuest()
	{
		mbLoginGuest = true;
	}

	void Update ()
	{
		if(mbPlayingAni)
		{
			// The countdown does not depend on the tweens, so the callback fires after five
			// seconds whatever they are doing.
			mWaitTime -= Time.deltaTime;
			if(mWaitTime<=0.0f)
			{
				mbPlayingAni = false;
				if(null!=mOnFinishedPub)
					mOnFinishedPub(null);
			}
		}
	}

	void OnDestroy()
	{
		GameObject.Destroy( gameObject );
		
	}

	public void PlayAni()
	{
		mWaitTime = 5.0f;
		mbPlayingAni = true;
		if(mSunSpriteObject)
		{
			mSunSpriteObject.SetActive(true);
		}

		if(mSunTweenScale)
		{
			// Assigning onFinished replaces any earlier delegate on these tweens.
			mSunTweenScale.onFinished = OnShowFirework;
			mSunTweenScale.Reset();
			mSunTweenScale.Play(true);
		}

		if(mSunTweenAlpha)
		{
			mSunTweenAlpha.onFinished = OnStartMove;
			mSunTweenAlpha.Reset();
			mSunTweenAlpha.Play(true);
		}

	}

	public void OnShowFirework(UITweener tw)
	{
		if(mFireworkObject)
		{
			mFireworkObject.SetActive(true);
		}
	}

	public void OnStartMove(UITweener tw)
	{
		if(mTweenPos)
		{
			mTweenPos.onFinished = OnFinishMove;
			mTweenPos.Reset();
			mTweenPos.Play(true);
		}
	}

	public void OnFinishMove(UITweener tw)
	{
		if(mFireworkObject)
		{
			mFireworkObject.SetActive(false);
		}

		if(mSunTweenScale)
		{
			// The callbacks are cleared before the sun tweens replay, so the second run does not
			// show the firework or start the move again.
			mSunTweenScale.onFinished = null;
			mSunTweenScale.from = Vector3.one;
			mSunTweenScale.to = Vector3.one*3.0f;
			mSunTweenScale.duration = 0.5f;
			mSunTweenScale.Reset();
			mSunTweenScale.Play(true);
		}

		if(mSunTweenAlpha)
		{
			mSunTweenAlpha.onFinished = null;
			mSunTweenAlpha.from = 1.0f;
			mSunTweenAlpha.to = 0.0f;
			// The 0.5 second delay matches the scale duration, so the sun grows to three times its
			// size first and then fades over one second.
			mSunTweenAlpha.delay = 0.5f;
			mSunTweenAlpha.duration = 1.0f;
			mSunTweenAlpha.Reset();
			mSunTweenAlpha.Play(true);
		}

		if(mTitleSpriteObject)
		{
			mTitleSpriteObject.SetActive(true);
		}

		if(mTitleTweenAlpha)
		{
			mTitleTweenAlpha.Reset();
			mTitleTweenAlpha.Play(true);
		}

		if (mCopyrightTweenAlpha)
		{
			mCopyrightTweenAlpha.gameObject.SetActive(true);
			mCopyrightTweenAlpha.Reset();
			mCopyrightTweenAlpha.Play(true);
		}
	}

	public void SetProgressLabel(string msg)
	{
		if(mProgressLable)
			mProgressLable.text = msg;
	}
}
