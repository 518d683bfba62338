/*
 * Ramps the scroll speed of every child WSScrollBG and moves every child WSEventTransform to a
 * requested state. Start caches both child lists, so the two public calls only reach children that
 * exist at that moment. SetScrollSpeedUp picks a start and end value, and Update then blends
 * mBonusSpeed between them over about one second.
 */
using UnityEngine;

public class WSBGBehaviour : MonoBehaviour {
	private WSScrollBG[] mScrollBGs;
	private WSEventTransform[] mEventTransforms;
	private float mfProgress;
	
	private bool mActive = false;
	private float mfFrom = 1.0f;
	private float mfTo = 1.0f;

	void Start () {
		mScrollBGs = GetComponentsInChildren<WSScrollBG>();
		mEventTransforms = GetComponentsInChildren<WSEventTransform>();
	}
	
	void Update () {
		// Progress grows by real seconds, so the blend takes about one second; half a second after
		// a speed-up, fValue is Lerp(1, 4, 0.5) = 2.5.
		if( mActive && mfProgress < 1.0f )
		{
			mfProgress += Time.deltaTime;
			mfProgress = Mathf.Clamp01( mfProgress );	
			float fValue = Mathf.Lerp( mfFrom, mfTo, mfProgress );
			foreach( WSScrollBG bg in mScrollBGs )
			bg.mBonusSpeed = fValue;
			if( mfProgress >= 1.0f )
				mActive = false;
		}	
	}
	
	public void SetPositonUp( bool state, OnCompleteEvent subsc )
	{
		bool bExecute = false;
		// With no event-transform children the loop never runs, so subsc is never stored and never
		// called.
		foreach( WSEventTransform eventTransform in mEventTransforms)
		{
			// Each transform moves to the requested state. Only the first one gets subsc, so the
			// callback fires once rather than once per child.
			eventTransform.ChangeState( state );
			if( !bExecute )
			{
				eventTransform._onCompleteEvent = subsc;
				bExecute = true;
			}
			else
				eventTransform._onCompleteEvent = null;
		}
	}
	
	public void SetScrollSpeedUp( bool state )
	{
		// Both branches reset mfProgress to 0, so a new call restarts the ramp from its fixed
		// start value, not from the current speed.
		if( state )
		{
			mfFrom = 1.0f;
			mfTo = 4.0f;
			mfProgress = 0.0f;
			mActive = true;			
		}
		else
		{
			mfFrom = 4.0f;
			mfTo = 1.0f;
			mfProgress = 0.0f;	
			mActive = true;			
		}
	}
}
