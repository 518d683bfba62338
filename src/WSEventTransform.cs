using UnityEngine;

public class WSEventTransform : MonoBehaviour 
{

	public float mPosY1 = 0.0f;
	public float mPosY2 = 480.0f;
	
	[HideInInspector]
	public bool mState = false;

	[HideInInspector]
	public OnCompleteEvent _onCompleteEvent;
	
	protected bool 	mbChanging = false;
	protected float mfChageProgress = 0.0f;
	
	protected float mfStartPosY;
	protected float mfFinishPosY;
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		OnUpdate();
	}
	
	public void ChangeState( bool state )
	{
		// Requests made during a transition or for the current state are dropped, not queued.
		if( state == mState || mbChanging )
			return;
		
		mbChanging = true;
		
		mState = state;
		mfChageProgress = 0.0f;
		
		if( state )
		{
			mfStartPosY = mPosY1;
			mfFinishPosY = mPosY2;
		}
		else
		{
			mfStartPosY = mPosY2;
			mfFinishPosY = mPosY1;
		}
	}

	protected  virtual void OnUpdate()
	{
		if( mbChanging )
		{
			// A full slide takes about 3 seconds, since 1/0.333 is about 3.
			mfChageProgress += UnityEngine.Time.deltaTime * 0.333f;
			if( mfChageProgress >= 1.0f )
			{
				mfChageProgress = 1.0f;
				mbChanging = false;
				// The completion callback runs before the last position is set within the same
				// frame.
				if( _onCompleteEvent != null )
					_onCompleteEvent();
			}
			
			Vector3 v = transform.localPosition;
			// SpringLerp with the accumulated progress as its time step eases toward the target,
			// which the last frame sets exactly.
			v.y = mbChanging ? NGUIMath.SpringLerp( mfStartPosY, mfFinishPosY, 5, mfChageProgress ) : mfFinishPosY;
			transform.localPosition = v;
		}
	}
}
