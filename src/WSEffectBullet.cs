/*
 * Runs a timed effect bullet as a state machine. It fades in with its collider off. When the delay
 * runs out, it enables the collider and swaps to the fire animation. When the lifetime ends, it
 * disables the collider, fades out and destroys itself. mLifeTime counts down from spawn, so it
 * includes the delay. OnHitSubsc spawns a pooled hit effect at the bullet's position.
 */
using UnityEngine;

public class WSEffectBullet : MonoBehaviour 
{	
	// Use this for initialization
	void Start()
	{
		mUiSprite = GetComponent(typeof(UISprite)) as UISprite;
		Color c = mUiSprite.color;
		c.a = 0.0f;
		mUiSprite.color = c;
		mState = NONE;
		
		mCollider = GetComponent(typeof(WSCollider)) as WSCollider;
		if( null != mCollider )
			mCollider.EnableCollode = false;
		
		mUiSpriteAnim = GetComponent(typeof(UISpriteAnimation)) as UISpriteAnimation;
		// A prefix of three characters or fewer counts as unset and leaves the animation
		// unchanged.
		if( mUiSpriteAnim && mSpawnAnimationNamePrefix.Length > 3)
			mUiSpriteAnim.namePrefix = mSpawnAnimationNamePrefix;
	}
	
	// Update is called once per frame
	void Update()
	{
		// With an owner set, only the y coordinate follows it each frame; x is left as it is.
		if( null != mOwnerTransform )
		{
			Vector3 v = transform.localPosition;
			v.y = mOwnerTransform.localPosition.y;
			transform.localPosition = v;
		}
		
		switch(mState)
		{
		case NONE:
		{
			Color c = mUiSprite.color;
			c.a += Time.deltaTime;
		
			// Clamped before it is set, so the alpha stops at 1 and the fade-out takes a second.
			if( c.a > 1.0f )
				c.a = 1.0f;
			mUiSprite.color = c;
			
			mLifeTime -= Time.deltaTime;
			// Both timers run in this state. With a delay of 0.5 and a lifetime of 2, the collider
			// is live from 0.5 to 2 seconds after spawn.
			mDelayTime -= Time.deltaTime;
			
			if( mDelayTime <= 0.0f )
			{
				mState = SPAWN_END;
				
				if( null != mCollider )
					mCollider.EnableCollode = true;
				
				if( mUiSpriteAnim && mFireAnimationNamePrefix.Length > 3)
					mUiSpriteAnim.namePrefix = mFireAnimationNamePrefix;
			}
		}
		break;
		
		case SPAWN_END:
		{
			Color c = mUiSprite.color;
			c.a += Time.deltaTime;
			if( c.a > 1.0f )
				c.a = 1.0f;
			mUiSprite.color = c;
			
			mLifeTime -= Time.deltaTime;
			if( mLifeTime <= 0.0f )
			{
				mState = FIRE_END;
				
				if( null != mCollider )
					mCollider.EnableCollode = false;
			}
		}
		break;
		
		case FIRE_END:
		{
			Color c = mUiSprite.color;
			// Alpha falls by one per second, so a fade from full takes about a second. The object
			// is then destroyed on the following frame.
			c.a -= Time.deltaTime;
			mUiSprite.color = c;
			if( c.a <= 0.0f )
			{
				c.a = 0.0f;
				mState = AUTO_DESTROY;
			}
		}
		break;
		
		case AUTO_DESTROY:
		{
			DestroyImmediate( this.gameObject );
		}
		break;
		}
	}
	
	[HideInInspector]
	public string mHitEffect;
	
	// Attributes
	[HideInInspector]
	public float 		mLifeTime	=  0.0f;
	[HideInInspector]
	public float 		mDelayTime	=  0.0f;
	
	[HideInInspector]
	public Transform 	mOwnerTransform = null;
	
	private UISprite		mUiSprite = null;
	
	UISpriteAnimation 	mUiSpriteAnim	= null;
	
	[HideInInspector]
	public string		mSpawnAnimationNamePrefix = string.Empty;
	[HideInInspector]
	public string		mFireAnimationNamePrefix = string.Empty;
	
	public Vector3		mOffset = Vector3.zero;
	
	const int NONE			= 0;
	const int SPAWN_END		= 1;
	const int FIRE_END		= 2;
	const int AUTO_DESTROY	= 3;
	private int mState = NONE;

	WSCollider mCollider = null;

	public void OnForceDestroy()
	{
		DestroyImmediate( this.gameObject );
	}

	public void OnHitSubsc()
	{
		// An effect name of three characters or fewer means there is no hit effect.
		if( 3 >= mHitEffect.Length )
			return;

		GameObject eff = PoolManager.Spawn( mHitEffect );
		
		if( null == eff )
			return;
		
		Vector3 pos = this.transform.localPosition;
		pos.z = 0;
		
		// The effect goes under the front effect root at the bullet's local position with z set to
		// zero. Its tween and sprite animation are then restarted, so a reused pooled effect plays
		// from the start.
		eff.transform.parent = WSGameManager.Instance.mFrontEffectRoot;
		eff.transform.localPosition = pos;
		eff.transform.localRotation = Quaternion.identity;
		eff.transform.localScale = Vector3.one;
		
		UITweener tw = (UITweener) eff.GetComponent( typeof(UITweener) );
		if( tw )
		{
			tw.Reset();
			tw.Play( true );
		}
		
		UISpriteAnimation as1 = (UISpriteAnimation) eff.GetComponentInChildren( typeof(UISpriteAnimation) );
		if( as1 )
		{
			as1.Reset();
		}
	}
}
