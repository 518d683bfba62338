/*
 * Runs one pooled bonus object that drifts left across the screen. It may be pushed back when hit,
 * shows a lazily created HP bar, and can drop items when killed. Its creator calls Reset, sets the
 * public fields, then calls ReStart, which loads the drop table for mRewardItem. Leaving the left
 * edge reports _onPreDestroy(false). Reaching zero HP plays the death effect, rolls drops, reports
 * _onPreDestroy(true) and sets mbDestroy, so the next Update hides the object and returns it to
 * the pool.
 */
using UnityEngine;

public class WSBonusBehaviour : MonoBehaviour {
	private Vector3 mForwordVec = WSConstantsTable.sDirGo2Left;
	[HideInInspector]
	public OnPreDestroy _onPreDestroy;
	
	private bool mbDestroy;
	[HideInInspector]
	public int mRewardItem;
	[HideInInspector]
	public float mMoveSpeed = 240.0f;

	private Table.DropItemInfo mDropItemInfo;
	private WSProgressBar mHPProgressBar;
	[HideInInspector]
	public string mstrDeadEffect = string.Empty;

	protected bool mStepBackMode = false;
	protected float mStepBackProgress = 0.0f;
	[HideInInspector]
	public float mStepBackValue = 0.0f;

	/// <summary>
	/// Clears per-life state for pool reuse; the public tuning fields are left for the creator to
	/// set.
	/// </summary>
	public void Reset()
	{
		mForwordVec = new Vector3(-1.0f, 0.0f, 0.0f);

		_onPreDestroy = null;
		mbDestroy = false;
		
		mDropItemInfo = null;
		
		mHPProgressBar = null;

		mStepBackMode = false;
		mStepBackProgress = 0.0f;
	}
	
	public void ReStart()
	{
		mDropItemInfo = DataManager.GetDropItemInfo( mRewardItem );
	}
	
	void Start () {
	
	}
	
	void Update () {
		// The despawn check comes before the freeze check, so a finished object is still returned
		// to the pool while the game is frozen.
		if( mbDestroy )
		{
			gameObject.SetActive(false);
			PoolManager.Despawn(gameObject);
			return;
		}
		if (WSGameManager.Instance.FreezeMode == true) return;
		
		if( null == WSGameManager.Instance.mPlayerBehaviour ) return;
		
		Vector3 tr = transform.localPosition;
		
		if( mStepBackMode )
		{
			// The push fades from mStepBackValue to 0 as progress runs 0 to 1 at three per second,
			// so it lasts about a third of a second; with a value of 300 at progress 0.5, x gains
			// 150 units per second.
			float fCurValue = Mathf.Lerp( mStepBackValue, 0.0f, mStepBackProgress );
			tr.x += fCurValue * Time.deltaTime;
			mStepBackProgress += Time.deltaTime * 3.0f;
			if( mStepBackProgress >= 1.0f )
				mStepBackMode = false;
		}

		tr += mForwordVec * (Time.deltaTime * mMoveSpeed);
		transform.localPosition = tr;
			
		// sOutScreenMinPos.x is -440, so the object leaves once x drops below -480.
		if( tr.x < WSConstantsTable.sOutScreenMinPos.x-40 )
		{
			if( null != mHPProgressBar )
				PoolManager.Despawn(mHPProgressBar.gameObject);			
			if( null != _onPreDestroy )
			{
				_onPreDestroy( false );
				_onPreDestroy = null;
			}
			gameObject.SetActive(false);
			PoolManager.Despawn(gameObject);
			mbDestroy = true;
		}
	}
	
	public void OnLoseHP( WSCollidee ce, WSCollider cd )
	{
		// After death or leaving the screen, further hits are ignored.
		if( mbDestroy ) return;
		
		WSTweenTimeColor.Begin( gameObject, 0.15f, 
			                    Color.white, Color.red, 0.5f );
		
		// Only colliders flagged for step-back push the object; a new hit restarts the push at
		// full strength.
		if( null != cd && cd.mStepBack == true )
		{
			mStepBackMode = true;
			mStepBackProgress = 0.0f;
		}

		// The bar is built on the first hit only and then reused. A glue component keeps it 20
		// units above this object.
		if( null == mHPProgressBar )
		{
			GameObject mPregress = WSGameManager.Instance.mMonHPBarPrefab;
			// If the prefab or the pool gives nothing, the method returns before the progress
			// update; the next hit tries again.
			if( null == mPregress ) return;
			GameObject	objGauge = PoolManager.Spawn(mPregress.name);
			if( null == objGauge )
				return ;	
			objGauge.transform.parent = WSGameManager.Instance.mFrontEffectRoot;
			Vector3 vTrans = transform.localPosition;
			vTrans.z = mPregress.transform.localPosition.z;
			objGauge.transform.localPosition = vTrans;
			objGauge.transform.localRotation = Quaternion.identity;
			objGauge.transform.localScale = mPregress.transform.localScale;		
			
			WSGluTransform gGlu = objGauge.GetComponent<WSGluTransform>();
			if( null != gGlu )
			{
				gGlu.mOffset = new Vector3( 0, 20, mPregress.transform.localPosition.z - transform.localPosition.z );
				gGlu.mTargetTransform = transform;
			}
			
			WSProgressBar gProgressBar = objGauge.GetComponent<WSProgressBar>();
			gProgressBar.mOriginalSize = mPregress.transform.localScale;
			mHPProgressBar = gProgressBar;

			UITweener[] tweeners = objGauge.GetComponents<UITweener>();
            foreach( UITweener tween in tweeners )
            {
                tween.Reset();
                tween.Play(true);
            }
		}
		
		// A non-positive mMaxHP falls back to 100; HP 30 of max 120 gives 0.25.
		mHPProgressBar.Progress = (float)ce.HP / (ce.mMaxHP>0 ? ce.mMaxHP : 100);
		
	}
	
	public void OnHPZero( WSCollidee ce, WSCollider cd )
	{
		if( mbDestroy ) return;
		
		ShowDestoryEffect();
		
		// ITEMs, RATEs and AMOUNTs are read by the same index as parallel entries.
		for( int i=0 ; i<mDropItemInfo.ITEMs.Length ; i++ )
			CreateDropItems( mDropItemInfo.ITEMs[i], mDropItemInfo.RATEs[i], mDropItemInfo.AMOUNTs[i] );
		
		if( null != mHPProgressBar )
		{
			PoolManager.Despawn(mHPProgressBar.gameObject);
			mHPProgressBar = null;
		}
		
		if( null != _onPreDestroy )
		{
			_onPreDestroy( true );
			_onPreDestroy = null;
		}
		
		mbDestroy = true;
	}
	
	/// <summary>
	/// Rate works as a percentage against an integer roll of 0 to 99; a drop happens when the roll
	/// is at most rate, so rate 30 gives 31 in 100 and rate 100 always drops.
	/// </summary>
	private void CreateDropItems( int item, int rate, int count )
	{
		if( item <= 0 ) return;
		if( rate < Random.Range( 0, 100 ) ) return;
		Table.ITEM itemData = DataManager.GetITEMData(item );
		
		for( int i=0 ; i<count ; i++ )
		{		
			// Item 1 spawns the prefab named by its RESOURCE; every other item reuses the shared
			// "item_bomb" object, with its sprite set to RESOURCE.
			if( item == 1 )
			{		
				// HP Item
				GameObject objTemp = PoolManager.Spawn(itemData.RESOURCE);
				// A pool failure ends the whole loop, so the remaining copies are not created.
				if( null == objTemp ) return;
				
				objTemp.transform.parent = WSGameManager.Instance.mDropItemRoot;
                Vector3 tr = transform.localPosition;
                tr.z = 0;
                objTemp.transform.localPosition = tr;
                objTemp.transform.localRotation = Quaternion.identity;
                objTemp.transform.localScale = Vector3.one;

				WSDropItem dropitem = objTemp.GetComponent<WSDropItem>();
				if( dropitem )
				{
					dropitem.Reset();
					dropitem.mItemData = itemData;
					dropitem.ReStart();
				}
				
				WSCollidee collidee = objTemp.GetComponent<WSCollidee>();
				if( collidee )
				{
					collidee.Reset();
					// A drop has 1 HP, so the first hit triggers the drop's own OnHPZero.
					collidee.HP = 1;
					collidee.mSize.Set(itemData.SIZE_X, itemData.SIZE_Y);
					collidee.onHPZeroProc = dropitem.OnHPZero;
				}
			}
			else // reward item( bomb ) 
			{				
				GameObject objTemp = PoolManager.Spawn( "item_bomb" );
				if( null == objTemp ) return;
				
				objTemp.transform.parent = WSGameManager.Instance.mDropItemRoot;
                Vector3 tr = transform.localPosition;
                tr.z = 0;
                objTemp.transform.localPosition = tr;
                objTemp.transform.localRotation = Quaternion.identity;
                objTemp.transform.localScale = Vector3.one;

				UISprite gSprite = objTemp.GetComponentInChildren<UISprite>();
				if( gSprite )
				{
					gSprite.spriteName = itemData.RESOURCE; 
					gSprite.MakePixelPerfect();
				}
				
				WSDropItem dropitem = objTemp.GetComponent<WSDropItem>();
				if( dropitem )
				{
					dropitem.Reset();
					dropitem.mItemData = itemData;
					dropitem.ReStart();
				}
				
				WSCollidee collidee = objTemp.GetComponent<WSCollidee>();
				if( collidee )
				{
					collidee.Reset();
					collidee.HP = 1;
					collidee.mSize.Set(itemData.SIZE_X, itemData.SIZE_Y);
					collidee.onHPZeroProc = dropitem.OnHPZero;
				}
			}
		}
	}
	
	private void ShowDestoryEffect()
	{
		// Names shorter than three characters play no death effect. Otherwise the shared "dead01"
		// animation uses frames prefixed with mstrDeadEffect and "_", and its tweens are forced to
		// half a second.
		if( mstrDeadEffect.Length >= 3 )
		{
			GameObject objTemp = PoolManager.Spawn("dead01");
			if( null == objTemp ) return;
			
			Vector3 vEffectPos = transform.localPosition;
			vEffectPos.z = 0;// for under shadow
			objTemp.transform.parent = WSGameManager.Instance.mFrontEffectRoot;
			objTemp.transform.localPosition = vEffectPos;
			objTemp.transform.localRotation = Quaternion.identity;
			objTemp.transform.localScale = Vector3.one;
			
			UITweener[] tweeners = objTemp.GetComponents<UITweener>();
            foreach( UITweener tween in tweeners )
            {
				tween.duration = 0.5f;
                tween.Reset();
                tween.Play(true);
            }
			
			UISpriteAnimation gSPA = objTemp.GetComponentInChildren<UISpriteAnimation>();
			if( gSPA )
			{
				gSPA.namePrefix = mstrDeadEffect+"_";
				gSPA.Reset();
			}
		}
	}
}
