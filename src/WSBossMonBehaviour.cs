/*
 * Drives one boss from entry to exit. It walks in from the right to x 300, then cycles from a
 * timed wait into one of three behaviours picked by table rates. It also drifts toward the
 * player's height, recalls monsters on a timer, and runs a countdown; when the countdown expires
 * the boss flies off and a loss is reported. Its owner must set mBossData before Start and set the
 * animation machine before the boss first leaves its entry move. OnHPZero starts the death
 * sequence, whose tween callback sets DESTROY; the next Update then reports a win and destroys the
 * object.
 */
using UnityEngine;
 
 

public class WSBossMonBehaviour : MonoBehaviour 
{
		
	/// <summary>
	/// The order of these members matters: the vertical tracking in Update tests the range
	/// WAIT..ATTACK02 by comparing enum values.
	/// </summary>
	enum eWSBOSSSTATE
	{
		BOSSSTATE_NONE = 0,
		BOSSSTATE_MOVETO,
		BOSSSTATE_WAIT,
		BOSSSTATE_ATTACK01,
		BOSSSTATE_ATTACK02,
		BOSSSTATE_ACTION,
		BOSSSTATE_GOAWAY,
		BOSSSTATE_DESTROYING,
		BOSSSTATE_DESTROY,
	};
	
	/// <summary>
	/// Update null-checks this before FrameMove, but the state code calls ChangeState on it with no
	/// check.
	/// </summary>
	WSStateMachine		mAnimStateMachine;
	eWSBOSSSTATE		mBossState  = eWSBOSSSTATE.BOSSSTATE_MOVETO;
	
	/// <summary>
	/// Target x for the current move. Leftward moves stop once x &lt;= target; GOAWAY stops once x
	/// &gt; target.
	/// </summary>
	float				mMoveToPosX = 300;
	float				mMoveSpeed	= 120;
	float				mWaitTime	= 0;
	WSBulletManager 	mBulletManager;

	int					mAttackAmount	 = 0;			//정해진 횟수만큼만 공격한다
	
	WSCollidee	mCollidee = null;
	//보스가 어느정도 트레이스하는 부분 :
	float 				mTraceInterval  = 0;
	bool				mbTrace			= false;
	/// <summary>
	/// The player's y is sampled once when a chase begins; the boss steers toward that fixed value,
	/// not the player's live position.
	/// </summary>
	float				mTracePosY		= 0;
	
	/// <summary>
	/// Unit heading used for movement, which is then scaled by mMoveSpeed. A negative speed moves
	/// the boss against this vector.
	/// </summary>
	Vector3				mForwordVec 		= WSConstantsTable.sDirGo2Left;
	Vector3				mFollowVec 			= WSConstantsTable.sDirGo2Left;
	Table.BOSS_ACTION	mBossActionData 	= null;
	/// <summary>
	/// Sub-step counter shared by ATTACK02 and ACTION. Each of those states resets it to 0 when
	/// entered.
	/// </summary>
	int					mActionMode 		= 0;
	float				mFollowCheckInterval= 0;
	float				mFollowTime			= 0;
	
	protected Table.DropItemInfo 	mDropItemInfo	= null;
	/// <summary>
	/// The countdown only runs once the boss reaches its post, and only if mTimeCountdown was set
	/// above zero.
	/// </summary>
	bool				mStopCountDown			= true;
	
	//몬스터 리콜 시간
	float				mRecallMonsterTime 		= 15.0f;
	
	//연출
	float				mDestroyEffectTime		= 0;
	
	[HideInInspector] public Table.BOSS	mBossData		= null;    
	/// <summary>
	/// Seconds left before the boss leaves. If it is never set above zero, the first WAIT expiry
	/// sends the boss away.
	/// </summary>
	[HideInInspector] public float	mTimeCountdown		= 0;
	/// <summary>
	/// Points per whole second left on the countdown, awarded when the boss dies.
	/// </summary>
	[HideInInspector] public int	mTimeBonus			= 0;
	
	void Awake()
	{
		mBossState  = eWSBOSSSTATE.BOSSSTATE_MOVETO;
		mMoveToPosX = 300;
		WSGameManager.Instance.SetBossHP( 100, 100 );	//104이벤때문에 강제적으로 풀HP를 보여준다
	}
	
	// Use this for initialization
	void Start () 
	{	
		mBossActionData 	= DataManager.GetBOSS_ACTION( mBossData.boss_action );
		mBulletManager 		= base.gameObject.GetComponent<WSBulletManager>();
		mTraceInterval 		= mBossData.FALLOW_y * 0.001f;
		mbTrace				= false;
		// Used directly as seconds, with no millisecond scaling like the other table times.
		mRecallMonsterTime	= mBossData.call_rate;
		
		//우선 충돌기부터 On
		mCollidee = this.GetComponent<WSCollidee>();
		if(mCollidee)
		{
			mCollidee.mbEnableCollide = true;
		} 
		//드랍 아이템정보
		mDropItemInfo = DataManager.GetDropItemInfo( mBossData.REWARD_ITEM );
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(null != mAnimStateMachine)
		{
			// The animation advances before the player check, so it keeps playing even when there
			// is no player.
			mAnimStateMachine.FrameMove();
		}
		
		if(null == WSGameManager.Instance.mPlayerBehaviour)
			return;
		
		//카운트다운
		if(false == mStopCountDown) 
		{
			mTimeCountdown -= Time.deltaTime;
			if(mTimeCountdown < 0)
			{
				mTimeCountdown = 0;
				mStopCountDown = true;
				
				if(mCollidee)
					mCollidee.mbEnableCollide = false;		//장렬히 전사할떄까지 떄릴 수 없도록
				WSGameManager.Instance.OnBossCountZero();
			}
			
			WSGameManager.Instance.SetBossCountDown(mTimeCountdown);
		}
		
		Vector3 pos = this.transform.localPosition;
		//혹시 파괴 이펙이 켜졌다면..
		switch( mBossState )
		{
		// DESTROYING runs ahead of the freeze check, so the explosion particles keep spawning
		// while frozen. The first one appears at once because the timer starts at 0, then one
		// follows every 0.2 s.
		case eWSBOSSSTATE.BOSSSTATE_DESTROYING:
			mDestroyEffectTime -= Time.deltaTime;
			if(mDestroyEffectTime <= 0)
			{
				mDestroyEffectTime = 0.2f;
				SpawnAEffectParticle();
			}
			break;
		case eWSBOSSSTATE.BOSSSTATE_DESTROY:
			WSGameManager.Instance.OnBossPlayResult(true);
			mBossState = eWSBOSSSTATE.BOSSSTATE_NONE;
			// The return right after DestroyImmediate stops any later code from touching the
			// destroyed object.
			DestroyImmediate(gameObject); //파괴 이펙에서의 사운드만 재생된다
			return;
		}
		
		//일시 정지 모드에서는 아래 루틴은 무시한다
		if( WSGameManager.Instance.FreezeMode )
			return ;
		
		//상황에 따른 움직임
		switch( mBossState )
		{
		case eWSBOSSSTATE.BOSSSTATE_MOVETO:
			pos += mForwordVec * (Time.deltaTime * mMoveSpeed);
			this.transform.localPosition = pos;
			if(pos.x <= mMoveToPosX) 
			{
				// action_term is in milliseconds: 1500 gives a 1.5 s wait before the next
				// behaviour.
				mWaitTime  = mBossData.action_term * 0.001f;
				mBossState = eWSBOSSSTATE.BOSSSTATE_WAIT;
				if(mStopCountDown && mTimeCountdown > 0)
					mStopCountDown = false;
			}
			break;
		case eWSBOSSSTATE.BOSSSTATE_WAIT:
			mWaitTime -= Time.deltaTime;
			if(mWaitTime <= 0)
			{
				mWaitTime = mBossData.action_term * 0.001f;
				//카운트 다 되었다면.. 도망간다
				if(mTimeCountdown <= 0) 
				{
					mBossState	= eWSBOSSSTATE.BOSSSTATE_GOAWAY;
					mAnimStateMachine.ChangeState("aniidle");
					mBulletManager.StopBullet = true;
					mMoveToPosX = 700;
					// A negative speed runs mForwordVec backwards, so the boss moves toward x 700
					// and GOAWAY's > test ends the move.
					mMoveSpeed	= -120;
				}
				else
				{
					// Range(0,100) on ints gives 0..99. With weapon01_rate 30 and weapon02_rate
					// 20, rolls 0-29 pick ATTACK01, 30-49 pick ATTACK02, and 50-99 pick ACTION.
					int rate = Random.Range(0, 100);
					//공격 1
					if(rate < mBossData.weapon01_rate) 
					{
						mBossState = eWSBOSSSTATE.BOSSSTATE_ATTACK01;
						mBulletManager.CurrBullet = mBossData.weapon01;
						mBulletManager.StopBullet = false;
						mAnimStateMachine.ChangeState("aniattack01");
						// Bullets fire for the whole state, and the attack animation repeats
						// weapon01_AMOUNT times before the boss returns to WAIT.
						mAttackAmount = mBossData.weapon01_AMOUNT;
					}		
					else if(rate < (mBossData.weapon01_rate + mBossData.weapon02_rate))
					{
						mBossState = eWSBOSSSTATE.BOSSSTATE_ATTACK02;
						//공격2는 굳이 공격2 or 1애니가 나오지만 1회용
						if(null != mAnimStateMachine.GetState("aniattack02"))
							mAnimStateMachine.ChangeState( "aniattack02"  );
						else
							mAnimStateMachine.ChangeState( "aniattack01"  );
						mAttackAmount = 1;
						mActionMode = 0;
					}
					else 
					{
						mBossState 			= eWSBOSSSTATE.BOSSSTATE_ACTION;
						if( null != mAnimStateMachine.GetState("aniattack03")  )
							mAnimStateMachine.ChangeState( "aniattack03"  );
						mMoveSpeed 			= mBossData.SPEED;
						mActionMode  		= 0;
					}
				}
			} 
			break;
		case eWSBOSSSTATE.BOSSSTATE_ATTACK01:
			WSCharacterAnimState aniState = mAnimStateMachine.CurrState as WSCharacterAnimState;
			if(null != aniState && aniState.IsFinishedAnim)
			{
				// Each completed play of the animation uses up one attack. While attacks remain,
				// the same animation is restarted instead of changing state.
				mAttackAmount--;
				if(mAttackAmount <= 0)
				{	
					mWaitTime = mBossData.action_term  * 0.001f;
					mBossState = eWSBOSSSTATE.BOSSSTATE_WAIT;
					mAnimStateMachine.ChangeState("aniidle");
					mBulletManager.StopBullet = true;
				}
				else //임시처리 :: 안되는것 같은데.. 되돌려 본다
				{
					WSCharacterAnimState wchaState = mAnimStateMachine.CurrState as WSCharacterAnimState;
					wchaState.ResetAnimation();
				}
			}
			break;
		case eWSBOSSSTATE.BOSSSTATE_ATTACK02:
			// On its first frame, ATTACK02 summons one monster of id weapon02 (ids <= 0 summon
			// nothing), then waits for the animation to finish.
			if(0 == mActionMode)
			{
				if(mBossData.weapon02 > 0)
					WSMonsterManager.Instance.SpawnSpecifyMonster( mBossData.weapon02 );
				mActionMode = 1;
			} 
			else if(1 == mActionMode)
			{
				aniState = mAnimStateMachine.CurrState as WSCharacterAnimState;
				if(null != aniState && aniState.IsFinishedAnim)
				{
					mActionMode = 2;
					mWaitTime 	= mBossData.action_term * 0.001f;
					
					mBossState = eWSBOSSSTATE.BOSSSTATE_WAIT;
					mAnimStateMachine.ChangeState("aniidle");
				}
			}
			break;
		// ACTION steps: 0 picks an x in the table range; 1 walks left to it; 2 pauses STOP_TERM; 3
		// homes in or 4 charges straight; 5 leaves and re-enters; 7 pauses RETURN_TERM; the final
		// branch walks back to x 300.
		case eWSBOSSSTATE.BOSSSTATE_ACTION:
			if(0 == mActionMode)
			{
				mMoveToPosX = Random.Range(mBossActionData.RANGE_MIN, mBossActionData.RANGE_MAX);
				mActionMode = 1;
			}
			else if(1 == mActionMode) //분홍 박스 위치까지 움직인다
			{
				pos += mForwordVec * (Time.deltaTime * mMoveSpeed);
				this.transform.localPosition = pos;
				if(pos.x <= mMoveToPosX) 
				{
					mActionMode = 2;
					mWaitTime	= mBossActionData.STOP_TERM * 0.001f;
				}
			}
			else if(2 == mActionMode) //잠시 멈춘다
			{
				mWaitTime -= Time.deltaTime;
				if(mWaitTime <= 0)
				{
					mFollowTime = mBossActionData.HOMING_TIME  * 0.001f;
					// A HOMING_TIME above zero chooses a timed chase (3). Otherwise the boss
					// charges along its current heading (4) toward x -300. Both run at
					// ASSULT_SPEED.
					if(mFollowTime > 0)
					{
						mActionMode = 3;
						mMoveToPosX = -300;			//화면 밖위치
					} 
					else
					{
						mActionMode = 4;
						mMoveToPosX = -300;		//화면 밖위치
					}
					
					mMoveSpeed  = mBossActionData.ASSULT_SPEED;
					mFollowCheckInterval = 0;
				}
			}
			else if(3 == mActionMode) //트레이스
			{
				// Mode 3 has no position test; only HOMING_TIME ending it moves the boss on,
				// resetting the heading to leftward.
				mFollowTime -= Time.deltaTime;
				if(mFollowTime <= 0)
				{
					if(mBossActionData.RETURN_TERM > 0)
					{
						mActionMode 		= 7;
						mWaitTime 			= mBossActionData.RETURN_TERM * 0.001f;
						mForwordVec 		= WSConstantsTable.sDirGo2Left;
						mFollowVec			= WSConstantsTable.sDirGo2Left;
					}
					else
					{
						mActionMode 		= 5;
						mMoveToPosX			= -500;
						mForwordVec 		= WSConstantsTable.sDirGo2Left;
						mFollowVec			= WSConstantsTable.sDirGo2Left;
					}
				}
				
				mFollowCheckInterval -= Time.deltaTime;
				if(3 == mActionMode && mFollowCheckInterval <= 0)
				{
					// The direction to the player is only recomputed every
					// sMonsterFollowCheckInterval, so the chase turns in steps rather than every
					// frame; once homing has ended, the exit heading set above stays.
					mFollowCheckInterval = WSConstantsTable.sMonsterFollowCheckInterval;
					
					Vector3 vecMonFollow = Vector3.zero;
					if(null != WSGameManager.Instance.mPlayerBehaviour)
					{
						// The raw offset is kept in mFollowVec, and the normalized copy gives a
						// constant speed whatever the distance.
						vecMonFollow = WSGameManager.Instance.mPlayerBehaviour.GetGlobalPosition() - pos;
						mFollowVec = vecMonFollow;
						mForwordVec = mFollowVec;
						mForwordVec.Normalize();
					}
					else
						mForwordVec = vecMonFollow;
				}
					
				pos += mForwordVec * (Time.deltaTime * mMoveSpeed);
				this.transform.localPosition = pos;
			}
			else if(4 == mActionMode) //그 자리에서 짧게 트레이스
			{
				pos += mForwordVec * (Time.deltaTime * mMoveSpeed);
				this.transform.localPosition = pos;
				if(pos.x <= mMoveToPosX) 
				{
					if(mBossActionData.RETURN_TERM > 0)
					{
						mActionMode 		= 7;
						mWaitTime 			= mBossActionData.RETURN_TERM * 0.001f;
						mForwordVec 		= WSConstantsTable.sDirGo2Left;
					}
					else
					{
					 	mActionMode 		= 5;
						mMoveToPosX			= -500;
						mForwordVec 		= WSConstantsTable.sDirGo2Left;
					}
				}
			}
			else if(5 == mActionMode) //화면 밖으로 사라진다
			{
				pos += mForwordVec * (Time.deltaTime * mMoveSpeed);
				this.transform.localPosition = pos;
				if(pos.x <= mMoveToPosX) 
				{
					// Reaching x -500 puts the boss back at (500, 0) with its default entry speed
					// and target. That replays the opening entry, including a reset y of 0.
					this.transform.localPosition = new Vector3(500, 0, 0);
					mMoveSpeed 	= 120;
					mMoveToPosX = 300f;
						
					mBossState = eWSBOSSSTATE.BOSSSTATE_MOVETO;
					mAnimStateMachine.ChangeState("aniidle");
				}
			}
			else if(7 == mActionMode) //컴백
			{
				mWaitTime -= Time.deltaTime;
				if(mWaitTime <= 0)
				{
					mActionMode	= 8;
					// After the RETURN_TERM pause, mode 8 walks back at the table SPEED.
					mMoveSpeed  = mBossData.SPEED;
					mFollowVec 	= WSConstantsTable.sDirGo2Left;
					mForwordVec = mFollowVec;
				}
			}
			else //Action범위로 이동하는 루틴
			{
				// Subtracting the leftward heading moves the boss right until it reaches the fixed
				// home line x 300, the same x as the entry target.
				pos -= mForwordVec * (Time.deltaTime * mMoveSpeed);
				this.transform.localPosition = pos;
				if(pos.x >= 300) 
				{
					mWaitTime = mBossData.action_term * 0.001f;
					mBossState = eWSBOSSSTATE.BOSSSTATE_WAIT;
					mAnimStateMachine.ChangeState("aniidle");
				}
			}
			
			break;
		case eWSBOSSSTATE.BOSSSTATE_GOAWAY:
			pos += mForwordVec * (Time.deltaTime * mMoveSpeed);
			this.transform.localPosition = pos;
			if(pos.x > mMoveToPosX) 
			{
				// In guest mode, a popup with a 1.5 s argument is shown and StartGuestModeFade is
				// passed as its delegate; otherwise the failed result is reported straight away.
				if(UserData.Instance.mbGuestMode)
					Dialog.dlg_Popup( eMsgBoxType.OK, DataManager.GetStringDescTable(93), new vDelegate(WSGameManager.Instance.StartGuestModeFade), null, 1.5f );
				else
					WSGameManager.Instance.OnBossPlayResult(false);
				
				mBossState = eWSBOSSSTATE.BOSSSTATE_NONE;
				DestroyImmediate(gameObject);
			}
			break;
		}
		
		//추적 관련 :
		if(mBossState >= eWSBOSSSTATE.BOSSSTATE_WAIT && mBossState <= eWSBOSSSTATE.BOSSSTATE_ATTACK02)
		{
			if(false == mbTrace)
			{
				mTraceInterval -= Time.deltaTime; 
				if(mTraceInterval <= 0)
				{
					mbTrace = true;
					if(null != WSGameManager.Instance.mPlayerBehaviour)
					{
						mTracePosY = WSGameManager.Instance.mPlayerBehaviour.GetGlobalPosition().y;
					}
				}
			}
			else
			{
				float distance = mTracePosY - pos.y;
				
				if(distance >= -20.0f && distance <= 20f)
				{
					//다시 멈춘다
					mTraceInterval = mBossData.FALLOW_y * 0.001f;
					mbTrace	       = false;
				}
				else
				{
					if(distance < 0)
					{
						pos.y -= mBossData.SPEED * Time.deltaTime;
						this.transform.localPosition = pos;
					}
					else
					{
						pos.y += mBossData.SPEED * Time.deltaTime;
						this.transform.localPosition = pos;
					}
				}
			}
		}
		
		//몬스터 리콜 기능
		if(eWSBOSSSTATE.BOSSSTATE_DESTROYING != mBossState && eWSBOSSSTATE.BOSSSTATE_DESTROY != mBossState) //최종 사망시에는 몬스터를 부르지 않는다
		{
			// Monster recall pauses under FreezeMode because of the early return above, but it
			// keeps running during GOAWAY.
			mRecallMonsterTime -= Time.deltaTime;
			if(mRecallMonsterTime <= 0)
			{
				mRecallMonsterTime = mBossData.call_rate; 
				WSMonsterManager.Instance.SpawnRandomMonster();
			}
		}
	}
	
	public void SetAnimStateManchine( WSStateMachine sm )
	{
		mAnimStateMachine = sm;
	}
	
	/// <summary>
	/// Flashes the boss from white to red over 0.15 s and pushes the collidee's current and max HP
	/// to the HUD.
	/// </summary>
	public void OnLoseHP( WSCollidee ce, WSCollider cd )
	{
		WSTweenTimeColor.Begin(this.gameObject, 0.15f, Color.white, Color.red, 0.5f);
		WSGameManager.Instance.SetBossHP( ce.HP, ce.mMaxHP );
		
		//보스 피격 :: 사운드 출력
		string resPath = "BULLET_SND_KILL_BIG_HIT";
		WSSoundManager.Instance.PlayClipFromResourceManager( resPath, false );
	}
	
	public void OnHPZero(WSCollidee ce, WSCollider cd)
	{
		mBossState = eWSBOSSSTATE.BOSSSTATE_DESTROYING;
		mStopCountDown = true;
		mAnimStateMachine.ChangeState("anidamage");
		if(null != mBulletManager)
			mBulletManager.StopBullet = true;
		
		 
		//보스 Point
		int point = mBossData.POINT_RANK + mTimeBonus * (int)mTimeCountdown;
		WSGameManager.Instance.RankPoint += point;
		ShowRewardRankPoint( mBossData.POINT_RANK, 48, false );
		
		WSEventTimer.Instance.AddTimer("showtimebonuspoint", 0.8f, new OnFinishTimer(ShowTimeBonusPoint), mTimeBonus * (int)mTimeCountdown, WSEventTimer.eAddStyle.AddNew);
		
		//드랍템 아이템 : 보스 사망
		for( int i = 0; i < mDropItemInfo.ITEMs.Length; ++i )
		{
			CreateDropItems( mDropItemInfo.ITEMs[i], mDropItemInfo.RATEs[i], mDropItemInfo.AMOUNTs[i] );
		}
		WSGameManager.Instance.OnBossDead();
		ShowDestoryEffect();
		
		
		//몬스터 사망 :: 사운드 출력
		string resPath = "MOB_SND_KILL_BOSS";
		WSSoundManager.Instance.PlayClipFromResourceManager( resPath, false );
	}
	
	private void ShowRewardRankPoint( int point, float offset, bool timebonus  )
	{
		// The popup copies z from mRankPointPrefab, a different prefab from the one it
		// instantiates, and sits offset pixels below the boss.
		GameObject go = (GameObject )GameObject.Instantiate( WSGameManager.Instance.mRankPointBossPrefab );
		go.transform.parent			= WSGameManager.Instance.mTopEffectRoot;
		Vector3 pos 				= this.transform.localPosition;
		pos.z 						= WSGameManager.Instance.mRankPointPrefab.transform.localPosition.z;
		pos.y -= offset;
		go.transform.localPosition	= pos;
		go.transform.localRotation	= Quaternion.identity;
		go.transform.localScale		= Vector3.one;
		
		WSRankPointBoss rankPointBoss = go.GetComponentInChildren<WSRankPointBoss>(); 
		if(rankPointBoss)
		{
			rankPointBoss.Init( point, timebonus );
		}
	}
	void ShowTimeBonusPoint(object param  )
	{

		// The timer passes the bonus as a boxed int, so the parameter has to be unboxed as int.
		int timeBonus =  (int )param;
		ShowRewardRankPoint(  timeBonus, 48, true  );
		
	}
	/// <summary>
	/// Rate is a percent: 30 drops when the 0..99 roll is below 30. A rate of 0 or less never
	/// drops; 100 or more always drops. Item 1 spawns from its own pooled resource, while every
	/// other id uses the shared item_bomb object with its sprite swapped to the item's resource.
	/// </summary>
	private  void CreateDropItems( int item, int rate, int count  )
	{
		//우선은 아무것도 드랍안하는 경우도 있다
		if( item <= 0 )	return;
		
		//드랍율
		if( rate <= Random.Range( 0 , 100 ) )  return;
		
		//필요한 아이템의 정보를 출력한다
 		Table.ITEM itemData	= DataManager.GetITEMData( item );
		for( int i = 0; i < count; ++i )
		{
			if( 1 == item ) 
			{
				GameObject go = PoolManager.Spawn( itemData.RESOURCE );
				if( null == go )
				{ 
					// If the pool returns nothing, the copies still left in count are abandoned.
					return ;
				}
	
				go.transform.parent			= WSGameManager.Instance.mDropItemRoot; //레이어 1로 올려보내기 >> 사운드 이펙 있은 후
				Vector3 pos 				= this.transform.localPosition;
				pos.z 						= 0;
				go.transform.localPosition	= pos;
				go.transform.localRotation	= Quaternion.identity;
				go.transform.localScale		= Vector3.one;
				
				//아이템 정보도 보내자..
				WSDropItem wsItem = go.GetComponent<WSDropItem>();
				if(wsItem)
				{
					wsItem.Reset();
					wsItem.mItemData = itemData;
					wsItem.ReStart();
				}
				
				WSCollidee ce = go.GetComponent<WSCollidee>();
				if(ce)
				{
					ce.Reset();
					// With an HP of 1, the first hit triggers the dropped item's OnHPZero.
					ce.HP = 1;
					ce.mSize.Set( (float)itemData.SIZE_X, (float)itemData.SIZE_Y );
					ce.onHPZeroProc = new WSCollidee.CollideeEventProc( wsItem.OnHPZero );
				}
			}
			else
			{
				GameObject go = PoolManager.Spawn( "item_bomb" );
				if( null == go )
				{ 
					return ;
				}
	
				go.transform.parent			= WSGameManager.Instance.mDropItemRoot; //레이어 1로 올려보내기 >> 사운드 이펙 있은 후
				Vector3 pos 				= this.transform.localPosition;
				pos.z 						= 0;
				go.transform.localPosition	= pos;
				go.transform.localRotation	= Quaternion.identity;
				go.transform.localScale		= Vector3.one;	
			
				
				//이펙에서 스프라이트 위치 변경
				UISprite spr = go.GetComponentInChildren<UISprite>();
				if(spr)
				{
					spr.spriteName = itemData.RESOURCE;
					spr.MakePixelPerfect();
				}
				
				
				//아이템 정보도 보내자..
				WSDropItem wsItem = go.GetComponent<WSDropItem>();
				if(wsItem)
				{
					wsItem.Reset();
					wsItem.mItemData = itemData;
					wsItem.ReStart();
				}
				
				WSCollidee ce = go.GetComponent<WSCollidee>();
				if(ce)
				{
					ce.Reset();
					ce.HP = 1;
					ce.mSize.Set( (float)itemData.SIZE_X, (float)itemData.SIZE_Y );
					ce.onHPZeroProc = new WSCollidee.CollideeEventProc( wsItem.OnHPZero );
				}
			}
		}
		
	}
	
	private void ShowDestoryEffect()
	{
		if(WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey("ring"))
		{
			GameObject prefab = WSResourceManager.Instance.mEffectItemPrefabs["ring"];
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			Vector3 pos = this.transform.localPosition;
			pos.z = prefab.transform.localPosition.z;
			go.transform.parent			= WSGameManager.Instance.mTopEffectRoot;
			go.transform.localPosition	= pos;
			go.transform.localRotation	= Quaternion.identity;
			go.transform.localScale		= prefab.transform.localScale;
		}
		
		
		// When this shrink finishes, its callback sets DESTROY, which ends the death sequence
		// about 3 s after death.
		TweenScale tween = TweenScale.Begin( this.gameObject, 2.5f, new Vector3( 0.1f, 0.1f, 0.1f) );		//완전 사라지면 안되서 0.1f로..
		tween.delay = 0.5f;
		tween.onFinished = new UITweener.OnFinished(OnFinishedDestroyEffect);
				
		//폭팔 이펙이 나온다. 똑같은 방식으로 폭팔 이펙이 나오고 마지막에 END 이펙이 나온다.
		Vector3 Pos = this.transform.localPosition;
		Pos.z = -48f;
		// The effect root is moved to the boss and reset to full scale. The particles spawned
		// under it then shrink with it to 0.2.
		WSGameManager.Instance.mBossEffectRoot.localPosition = Pos;
		WSGameManager.Instance.mBossEffectRoot.localScale = Vector3.one;
		
		// The effect root's existing TweenScale is reused and played again if there is one;
		// otherwise Begin creates it.
		TweenScale bossEffectTween = WSGameManager.Instance.mBossEffectRoot.gameObject.GetComponent<TweenScale>();
		if(null == bossEffectTween)
			bossEffectTween = TweenScale.Begin(( WSGameManager.Instance.mBossEffectRoot.gameObject ), 2.5f, Vector3.one * 0.2f );
		else
		{
			bossEffectTween.Reset();
			bossEffectTween.Play(true);
		}
		bossEffectTween.delay = 0.5f;
	}
	
	private void OnFinishedDestroyEffect( UITweener t )
	{
		// Update acts on DESTROY next frame by reporting the win and destroying the boss.
		mBossState = eWSBOSSSTATE.BOSSSTATE_DESTROY;
	}
	
	//이펙트 파티블.. 파괴 이펙처럼 가능, 풀링 관리 등록 등으로 출력
	void SpawnAEffectParticle()
	{
		string fileName = "dead01";
		
		//파편 폭팔 이펙 생성 :
		GameObject go = PoolManager.Spawn( fileName );
		if( null == go )
		{ 
			return ;
		}
		//우선 대략적인 위치 연출
		Vector3  pos = Vector3.zero;
		// Each particle lands at a random offset of up to 80 units on each axis from the effect
		// root's origin. Its tweens restart at 0.5 s and its sprite animation is pointed at the
		// dead01_ frames.
		pos.x = Random.Range(-80f, 80f );
		pos.y = Random.Range(-80f, 80f );
		
		go.transform.parent			= WSGameManager.Instance.mBossEffectRoot;
		go.transform.localPosition	= pos;
		go.transform.localRotation	= Quaternion.identity;
		go.transform.localScale		= Vector3.one;
		UITweener[] arrTweens = go.GetComponents<UITweener>();
		foreach(UITweener tween in arrTweens)
		{
			tween.duration = 0.5f;
			tween.Reset();
			tween.Play(true);
		}
		
		UISpriteAnimation uisa = go.GetComponentInChildren<UISpriteAnimation>();
		if(uisa)
		{
			uisa.namePrefix = fileName + "_";
			uisa.Reset();
		}
	}
}
