/*
 * Spawns the objects of one stage bonus wave, either monsters or items, depending on whether the
 * stage data names a monster. A caller drives it each frame with FrameMove. It creates UINT_AMOUNT
 * objects, all at once when both create terms are zero, otherwise one per random interval. Each
 * spawned object calls back into OnPreDestroyMonster when it leaves or dies. Those calls keep the
 * created, destroyed and killed counts that decide mbComplete and whether the player cleared the
 * wave.
 */
using UnityEngine;

public class WSBonusCreater {
	private Table.STAGE_BONUS mStageData;
	private Table.MONSTER mMonsterData;
	private Table.ITEM mItemData;
	
	private int mMondID;
	private int mItemID;
	
	private int mCreatedCount;
	private int mDestryedCount;
	private int mKillCount;
	private bool mbCreateComplete = false;
	[HideInInspector]
	public bool mbComplete = false;
	
	private Transform mTransform;
	/// <summary>
	/// Starts at zero, so in timed mode the first object appears on the first FrameMove.
	/// </summary>
	private float mNextCreatTime = 0.0f;

	public WSBonusCreater( Table.STAGE_BONUS stageData, Transform trans )
	{
		mStageData = stageData;
		mMondID = mStageData.MON;
		mItemID = mStageData.ITEMID;
		
		if( mMondID != 0 )
			mMonsterData = DataManager.GetMONSTER(mMondID);
		else
			mItemData = DataManager.GetITEMData(mItemID);
		
		mTransform = trans;
		mCreatedCount = 0;
		mDestryedCount = 0;
		mKillCount = 0;
		mbCreateComplete = false;
	}
	
	public void FrameMove()
	{
		if( mbCreateComplete ) return;
		
		if( mStageData.CREATE_TERM_MIN == 0 && mStageData.CREATE_TERM_MAX == 0 )
		{
			for( int i=0 ; i<mStageData.UINT_AMOUNT ; i++ )
			{
					if( !SpawnAMonster() )
						mDestryedCount++;
					mCreatedCount++;
			}
			
				mbCreateComplete = true;
				// Here mbComplete is true at once only if every spawn failed, or if UINT_AMOUNT is
				// 0 or less.
				mbComplete = ( mCreatedCount <= mDestryedCount );
			return;
		}
		
		mNextCreatTime -= Time.deltaTime;
		
		if( mNextCreatTime <= 0.0f )
		{
			// An object that could not be spawned counts as removed at once, not killed.
			if( !SpawnAMonster() )
				mDestryedCount++;
            // The interval is taken in thousandths of a second; a value of 1000 waits one second.
            mNextCreatTime = Random.Range(mStageData.CREATE_TERM_MIN, mStageData.CREATE_TERM_MAX)*0.001f;			
			mCreatedCount++;
			// The count is checked after spawning, so timed mode always creates at least one
			// object, even when UINT_AMOUNT is 0.
			if( mCreatedCount >= mStageData.UINT_AMOUNT )
			{
				mbCreateComplete = true;
				mbComplete = ( mCreatedCount <= mDestryedCount );
				return;
			}
		}
	}
	
	// False when the pool returned nothing.
	private bool SpawnAMonster()
	{
		Vector3 tr = Vector3.zero;
		// sScreenMaxPos.x is 400, so objects enter at x = 440, just off the right edge.
		tr.x = WSConstantsTable.sScreenMaxPos.x+40;
		tr.y = Random.Range(mStageData.CREATE_Y_MIN, mStageData.CREATE_Y_MAX);
		
		if( mMondID != 0 )
		{
			// Every monster reuses the pooled "box_01" object; its look comes from sprite names
			// built on the monster's RESOURCE.
			GameObject gBGMonster = PoolManager.Spawn( "box_01" );
			if( null == gBGMonster ) return false;
			
			gBGMonster.transform.parent = mTransform;
			gBGMonster.transform.localPosition = tr;
			gBGMonster.transform.localRotation = Quaternion.identity;
			gBGMonster.transform.localScale = Vector3.one;
			
			UISprite gSprite = gBGMonster.GetComponent<UISprite>();
			if( gSprite )
			{
				gSprite.spriteName = mMonsterData.RESOURCE+"_Forward_1";			
			}
			
			UISpriteAnimation gSPA = gBGMonster.GetComponent<UISpriteAnimation>();
			if( gSPA )
			{
				gSPA.namePrefix = mMonsterData.RESOURCE+"_Forward_";
			}
			
			WSBonusBehaviour gMonster = gBGMonster.GetComponent<WSBonusBehaviour>();
			if( gMonster )
			{
				// ReStart runs last because it reads mRewardItem to load the drop table.
				gMonster.Reset();
				gMonster._onPreDestroy = OnPreDestroyMonster;
				gMonster.mMoveSpeed = mStageData.MON_SPEEED;
				gMonster.mRewardItem = mMonsterData.REWARD_ITEM;
				gMonster.mstrDeadEffect = mMonsterData.EFF_DEAD;
				gMonster.mStepBackValue = mMonsterData.STEP_BACK;
				gMonster.ReStart();
			}

			WSCollidee gCollidee = gBGMonster.GetComponent<WSCollidee>();
			if( gCollidee )
			{
				gCollidee.Reset();
				gCollidee.mMaxHP = mMonsterData.HP;
				gCollidee.HP = mMonsterData.HP;
				gCollidee.mSize.Set(mMonsterData.SIZE_X, mMonsterData.SIZE_Y );
				gCollidee.onLoseHPProc = gMonster.OnLoseHP;
				gCollidee.onHPZeroProc = gMonster.OnHPZero;
			}
		}
		else
		{
			if( mItemData.ID == 1 )
			{
				GameObject objTemp = PoolManager.Spawn(mItemData.RESOURCE);
				if( null == objTemp ) return false;
				
				objTemp.transform.parent = WSGameManager.Instance.mDropItemRoot;
				objTemp.transform.localPosition = tr;
				objTemp.transform.localRotation = Quaternion.identity;
				objTemp.transform.localScale = Vector3.one;
				WSDropItem dropitem = objTemp.GetComponent<WSDropItem>();
				if( dropitem )
				{
					dropitem.Reset();
					dropitem._onPreDestroy = OnPreDestroyMonster;
					dropitem.mItemData = mItemData;
					dropitem.mItemEffect = WSDropItem.ITEMCREATEEFFECT.ICE_None;
					// The negated stage speed makes items travel left like the monsters.
					dropitem.mSpeedX = mStageData.MON_SPEEED * -1.0f;
					dropitem.ReStart();
				}
				
				WSCollidee collidee = objTemp.GetComponent<WSCollidee>();
				if( collidee )
				{
					collidee.Reset();
					collidee.HP = 1;
					collidee.mSize.Set(mItemData.SIZE_X, mItemData.SIZE_Y);
					collidee.onHPZeroProc = dropitem.OnHPZero;
				}
			}
			else
			{
				GameObject objTemp = PoolManager.Spawn( "item_bomb" );
				if( null == objTemp ) return false;
				objTemp.transform.parent = WSGameManager.Instance.mDropItemRoot;
				tr.z = 0;
				objTemp.transform.localPosition = tr;
				objTemp.transform.localRotation = Quaternion.identity;
				objTemp.transform.localScale = Vector3.one;
				UISprite gSprite = objTemp.GetComponentInChildren<UISprite>();
				if( gSprite )
				{
					gSprite.spriteName = mItemData.RESOURCE; 
					gSprite.MakePixelPerfect();
				}
				WSDropItem dropitem = objTemp.GetComponent<WSDropItem>();
				if( dropitem )
				{
					dropitem.Reset();
					dropitem._onPreDestroy = OnPreDestroyMonster;
					dropitem.mItemData = mItemData;
					dropitem.mItemEffect = WSDropItem.ITEMCREATEEFFECT.ICE_None;
					dropitem.mSpeedX = mStageData.MON_SPEEED * -1.0f;
					dropitem.ReStart();
				}
				
				WSCollidee collidee = objTemp.GetComponent<WSCollidee>();
				if( collidee )
				{
					collidee.Reset();
					collidee.HP = 1;
					collidee.mSize.Set(mItemData.SIZE_X, mItemData.SIZE_Y);
					collidee.onHPZeroProc = dropitem.OnHPZero;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Each call counts one removal and, when destroyedbyPlayer is true, one kill. It returns false
	/// while spawning continues or objects remain. Once all created objects are gone, it sets
	/// mbComplete and returns true only if every removal was a kill. Failed spawns count as
	/// removals without kills, so created 5, destroyed 5, kills 4 returns false.
	/// </summary>
	public bool OnPreDestroyMonster( bool destroyedbyPlayer )
	{
		mDestryedCount++;
		if( destroyedbyPlayer )
			mKillCount++;
		
		if( mbCreateComplete == false )
			return false;
		
		if( mCreatedCount > mDestryedCount )
		{
			mbComplete = false;
			return false;
		}
		
		mbComplete = true;
		return ( mKillCount >= mDestryedCount );
	}
}
