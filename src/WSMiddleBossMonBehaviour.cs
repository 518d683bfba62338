/*
 * Runs a mid-boss through a single state machine driven from Update. The boss enters until it
 * reaches a target x, then waits and rolls table percentages to pick a bullet attack, a monster
 * summon or a charge pattern. While waiting or attacking it also drifts toward the player's y. A
 * countdown sends it away once it expires. OnHPZero starts a shrink tween whose end sets the final
 * state, and Update then raises OnDestroyPub and destroys the object. mBossData must be assigned
 * before Start runs, and SetAnimStateManchine must be called before the first attack, because
 * neither is null-checked where it is used.
 */
using UnityEngine;

public class WSMiddleBossMonBehaviour : MonoBehaviour {

	/// <summary>
	/// The declared order matters: the y-tracking check selects WAIT through ATTACK02 by comparing
	/// enum values, so inserting a value in that range changes which states track.
	/// </summary>
	enum eWSBOSSSTATE {
		BOSSSTATE_NONE,
		BOSSSTATE_MOVETO,	//中央に向かって移動
		BOSSSTATE_WAIT,
		BOSSSTATE_ATTACK01,	//弾発射
		BOSSSTATE_ATTACK02,
		BOSSSTATE_ACTION,	//パターン攻撃
		BOSSSTATE_GOAWAY,
		BOSSSTATE_DESTROYING,
		BOSSSTATE_DESTROY,
	};

	/// <summary>
	/// Main state. mActionMode holds the sub-step inside ATTACK02 (0 to 2) and ACTION (0 to 8).
	/// </summary>
	private eWSBOSSSTATE	mBossState = eWSBOSSSTATE.BOSSSTATE_MOVETO;

	/// <summary>
	/// Target x, reused per phase: 300 on entry, 700 when leaving, a random portal x, -300 for a
	/// charge and -500 for flying off.
	/// </summary>
	private float	mMoveToPosX = 300.0f;
	/// <summary>
	/// Scalar applied to mForwordVec each frame; a negative value reverses the heading.
	/// </summary>
	private float	mMoveSpeed = 120.0f;

	private WSStateMachine	mAnimStateMachine = null;
	private WSBulletManager	mBulletManager = null;

	//ボスバトルデータをセットしておく
	[HideInInspector]
	public	Table.BOSS	mBossData = null;
	/// <summary>
	/// Seconds left in the current pause. Table values are milliseconds scaled by 0.001, so an
	/// action_term of 1500 gives 1.5 s.
	/// </summary>
	private float	mWaitTime = 0.0f;
	/// <summary>
	/// Number of times the ATTACK01 animation plays before the boss returns to WAIT.
	/// </summary>
	private int		mAttackAmount = 1;

	/// <summary>
	/// Seconds until the next y-tracking target is sampled, from FALLOW_y in milliseconds.
	/// </summary>
	private float	mTraceInterval = 0.0f;
	private bool	mbTrace = false;
	private float	mTracePosY = 0.0f;

	private Table.BOSS_ACTION	mBossActionData = null;
	private int					mActionMode = 0;

	//タイムラグ秒
	[HideInInspector]
	public	float		mTimeCountdown = 0.0f;

	//秒あたりのボーナスポイント
	[HideInInspector]
	public	int			mTimeBonus = 0;

	/// <summary>
	/// Unit heading used for movement. mFollowVec keeps the unnormalised vector toward the player.
	/// </summary>
	Vector3			mForwordVec = WSConstantsTable.sDirGo2Left;
	Vector3			mFollowVec = WSConstantsTable.sDirGo2Left;

	/// <summary>
	/// Homing resamples the player direction when this interval runs out, and homing ends when
	/// mFollowTime runs out.
	/// </summary>
	float			mFollowCheckInterval = 0.0f;
	float			mFollowTime	= 0.0f;

	/// <summary>
	/// Raised just before the object is destroyed, both on death and on leaving.
	/// </summary>
	public	vDelegate	OnDestroyPub = null;

	WSCollidee	mCollidee = null;

	protected		Table.DropItemInfo	mDropItemInfo = null;

	/// <summary>
	/// Stays true until the boss first reaches its x target, so the countdown only starts once it
	/// has arrived.
	/// </summary>
	bool		mStopCountDown = true;
	float		mRecallMonsterTime = 15.0f;

	//Spawn時スタート
	void Awake() {
		mBossState = eWSBOSSSTATE.BOSSSTATE_MOVETO;
		mMoveToPosX = 300.0f;
	}

	// Use this for initialization
	void Start () {
		// Start dereferences mBossData here, so it must be set between spawning and the first
		// frame.
		mBossActionData = DataManager.GetBOSS_ACTION(mBossData.boss_action);
		mBulletManager = gameObject.GetComponent<WSBulletManager>();
		mTraceInterval = (float)(mBossData.FALLOW_y) * 0.001f;
		mbTrace = false;

		// call_rate is used as seconds directly, with no 0.001 scaling, unlike the other timings.
		mRecallMonsterTime = mBossData.call_rate;

		mCollidee = GetComponent<WSCollidee>();
		if( mCollidee )
		{
			mCollidee.mbEnableCollide = true;
		}

		mDropItemInfo = DataManager.GetDropItemInfo(mBossData.REWARD_ITEM);
	}
	
	// Update is called once per frame
	void Update () {
		// The animation advances even while the game is frozen or no player exists.
		if( null != mAnimStateMachine )
		{
			mAnimStateMachine.FrameMove();	
		}

		// Without a player nothing below runs, so the countdown, movement and destruction all
		// stall.
		if( null == WSGameManager.Instance.mPlayerBehaviour ) return;

		// The countdown runs from the first arrival and stops at zero; the boss then leaves.
		if( !mStopCountDown )
		{
			// Clamping at zero keeps the time bonus multiplier in OnHPZero from going negative.
			mTimeCountdown = Mathf.Max(0.0f, mTimeCountdown - Time.deltaTime);
		}

		// A local copy is edited and written back by each branch that moves the boss.
		Vector3	thisPosition = gameObject.transform.localPosition;

		// mDestroyEffectTime starts at 0, so the first particle appears on the first DESTROYING
		// frame, then another every 0.2 s.
		if( eWSBOSSSTATE.BOSSSTATE_DESTROYING == mBossState )
		{
			mDestroyEffectTime -= Time.deltaTime;
			if( 0.0f >= mDestroyEffectTime )
			{
				mDestroyEffectTime = 0.2f;
				SpawnAEffectParticle();
			}
		}
		else if( eWSBOSSSTATE.BOSSSTATE_DESTROY == mBossState )
		{
			// NONE is set before the callback so that no later frame repeats the destruction.
			mBossState = eWSBOSSSTATE.BOSSSTATE_NONE;
			
			if( null != OnDestroyPub )
			{
				OnDestroyPub();
			}

			DestroyImmediate( gameObject );
			return;
		}

		// The freeze check comes after the destruction handling, so a dying boss still finishes
		// while frozen.
		if( WSGameManager.Instance.FreezeMode ) return;

		if( eWSBOSSSTATE.BOSSSTATE_MOVETO == mBossState )
		{
			thisPosition += mForwordVec * ( Time.deltaTime * mMoveSpeed );
			gameObject.transform.localPosition = thisPosition;
			if( thisPosition.x <= mMoveToPosX )
			{
				mWaitTime = (float)(mBossData.action_term) * 0.001f;
				mBossState = eWSBOSSSTATE.BOSSSTATE_WAIT;

				// Later returns to MOVETO after a charge do not restart or reset the countdown.
				if( mStopCountDown )
				{
					mStopCountDown = false;
				}
			}
		}
		else if( ( eWSBOSSSTATE.BOSSSTATE_WAIT == mBossState ) && ( 0.0f >= mTimeCountdown ) )
		{
			// Out of time: a negative speed along the left direction takes it right, past x = 700.
			mBossState = eWSBOSSSTATE.BOSSSTATE_GOAWAY;
			// mTimeCountdown defaults to 0, so if nothing sets it, the boss leaves on its first
			// waiting frame.
			mMoveToPosX = 700.0f;
			mMoveSpeed = -120.0f;
		}
		else if( eWSBOSSSTATE.BOSSSTATE_WAIT == mBossState )
		{
			mWaitTime -= Time.deltaTime;
			if( mWaitTime <= 0.0f )
			{
				mWaitTime = (float)(mBossData.action_term) * 0.001f;
				// The roll is 0 to 99. With weapon01_rate 30 and weapon02_rate 20, rolls 0 to 29
				// pick ATTACK01, 30 to 49 pick ATTACK02 and 50 to 99 pick ACTION; if the two rates
				// add up to 100 or more, ACTION is never chosen.
				int rate = Random.Range(0, 100);
				if( rate < mBossData.weapon01_rate )
				{
					mBossState = eWSBOSSSTATE.BOSSSTATE_ATTACK01;
					// Bullets of weapon01 fire until the loop count runs out and StopBullet is set
					// again.
					mBulletManager.CurrBullet = mBossData.weapon01;
					mBulletManager.StopBullet = false;
					mAnimStateMachine.ChangeState("aniattack01");

					mAttackAmount = mBossData.weapon01_AMOUNT;
				}
				else if( rate < (mBossData.weapon01_rate + mBossData.weapon02_rate) )
				{
					mBossState = eWSBOSSSTATE.BOSSSTATE_ATTACK02;
					// When the prefab has no second attack animation, the first one is reused.
					if( null != mAnimStateMachine.GetState("aniattack02") )
					{
						mAnimStateMachine.ChangeState("aniattack02");
					}
					else
					{
						mAnimStateMachine.ChangeState("aniattack01");
					}
					mAttackAmount = 1;
					mActionMode = 0;
				}
				else
				{
					mBossState = eWSBOSSSTATE.BOSSSTATE_ACTION;
					// Without an aniattack03 state, the current animation keeps playing through
					// the pattern.
					if( null != mAnimStateMachine.GetState("aniattack03") )
					{
						mAnimStateMachine.ChangeState("aniattack03");
					}

					mMoveSpeed = mBossData.SPEED;
					mActionMode = 0;
				}
			}
		}
		else if( eWSBOSSSTATE.BOSSSTATE_ATTACK01 == mBossState )
		{
			// Each finished animation counts as one attack. With weapon01_AMOUNT 3, the animation
			// is reset and replayed twice more before the boss goes back to WAIT.
			WSCharacterAnimState animState = mAnimStateMachine.CurrState as WSCharacterAnimState;
			if( null != animState )
			{
				if( animState.IsFinishedAnim )
				{
					mAttackAmount--;
					if( mAttackAmount <= 0 )
					{
						mWaitTime = (float)(mBossData.action_term) * 0.001f;
						mBossState = eWSBOSSSTATE.BOSSSTATE_WAIT;
						mAnimStateMachine.ChangeState("aniidle");

						mBulletManager.StopBullet = true;
					}
					else
					{
						WSCharacterAnimState stat = mAnimStateMachine.CurrState as WSCharacterAnimState;
						stat.ResetAnimation();
					}
				}
			}
		}
		else if( eWSBOSSSTATE.BOSSSTATE_ATTACK02 == mBossState )
		{
			//悪魔召喚
			if( mActionMode == 0 )
			{
				// The summon happens once on entering ATTACK02; an id of 0 or less skips it but
				// still waits for the animation.
				if( mBossData.weapon02 > 0 )
				{
					WSMonsterManager.Instance.SpawnSpecifyMonster(mBossData.weapon02);
				}
				mActionMode = 1;
			}
			else if( mActionMode == 1 )
			{
				WSCharacterAnimState animState = mAnimStateMachine.CurrState as WSCharacterAnimState;
				if( null != animState )
				{
					if( animState.IsFinishedAnim )
					{
						// The state leaves ATTACK02 here, and mActionMode is set back to 0 the
						// next time ATTACK02 is chosen.
						mActionMode = 2;

						mWaitTime = (float)(mBossData.action_term) * 0.001f;
						mBossState = eWSBOSSSTATE.BOSSSTATE_WAIT;
						mAnimStateMachine.ChangeState("aniidle");
					}
				}
			}
		}
		else if( eWSBOSSSTATE.BOSSSTATE_ACTION == mBossState )
		{
			if( mActionMode == 0 )
			{
				//ここでポータル値決めちゃう
				mMoveToPosX = Random.Range(mBossActionData.RANGE_MIN, mBossActionData.RANGE_MAX);
				// The portal x is drawn once; the following frames move toward it.
				mActionMode = 1;
			}
			else if( mActionMode == 1 )
			{
				//ポータルに向かって移動
				thisPosition += mForwordVec * ( Time.deltaTime * mMoveSpeed );
				gameObject.transform.localPosition = thisPosition;
				// Arrival is tested as x at or below the target, so the portal must lie ahead
				// along the heading or the boss never stops.
				if( thisPosition.x <= mMoveToPosX )
				{
					mActionMode = 2;
	
					// STOP_TERM is the pause at the portal, in milliseconds.
					mWaitTime = mBossActionData.STOP_TERM * 0.001f;
				}
			}
			else if( mActionMode == 2 )
			{
				mWaitTime -= Time.deltaTime;
				if( mWaitTime <= 0.0f )
				{
					// A HOMING_TIME above 0 picks homing (mode 3), otherwise a straight charge
					// (mode 4). Both set a target x of -300, but mode 3 ends only on time.
					mFollowTime = mBossActionData.HOMING_TIME * 0.001f;
					if( mFollowTime > 0.0f )
					{
						mActionMode = 3;
						mMoveToPosX = -300.0f;
					}
					else
					{
						mActionMode = 4;
						mMoveToPosX = -300.0f;
					}
					//突撃スピード
					mMoveSpeed = mBossActionData.ASSULT_SPEED;

					// A zero interval makes the first homing frame sample the player direction at
					// once.
					mFollowCheckInterval = 0.0f;
				}
			}
			else if( mActionMode == 3 )
			{
				//フォローモード
				mFollowTime -= Time.deltaTime;
				if( mFollowTime <= 0.0f )
				{
					//リターン
					if( mBossActionData.RETURN_TERM > 0 )
					{
						// A RETURN_TERM above 0 waits in mode 7 and then flies back to x 300.
						// Otherwise mode 5 flies on to -500 and re-enters from the spawn point.
						mActionMode = 7;
						mWaitTime = mBossActionData.RETURN_TERM * 0.001f;
						mForwordVec = WSConstantsTable.sDirGo2Left;
						mFollowVec = WSConstantsTable.sDirGo2Left;
					}
					//帰らない
					else
					{
						mActionMode = 5;
						mMoveToPosX = -500.0f;
						mForwordVec = WSConstantsTable.sDirGo2Left;
						mFollowVec = WSConstantsTable.sDirGo2Left;
					}
				}
				mFollowCheckInterval -= Time.deltaTime;
				if( ( mActionMode == 3 ) && ( mFollowCheckInterval <= 0.0f ) )
				{
					// Direction to the player is sampled on this interval, not every frame, so the
					// boss turns in steps; once homing has ended, the exit heading set above stays.
					mFollowCheckInterval = WSConstantsTable.sMonsterFollowCheckInterval;
					//プレイヤー方向へのベクトル
					Vector3	target = Vector3.zero;
					if( null != WSGameManager.Instance.mPlayerBehaviour )
					{
						target = WSGameManager.Instance.mPlayerBehaviour.GetGlobalPosition() - thisPosition;
						mFollowVec = target;
						mForwordVec = mFollowVec;
						// Normalising keeps the speed in units per second whatever the distance to
						// the player.
						mForwordVec.Normalize();
					}
					else
					{
						mForwordVec = target;
					}
				}
				thisPosition += mForwordVec * ( Time.deltaTime * mMoveSpeed );
				gameObject.transform.localPosition = thisPosition;
			}
			else if( mActionMode == 4 )
			{
				//後方へ突撃
				thisPosition += mForwordVec * ( Time.deltaTime * mMoveSpeed );
				gameObject.transform.localPosition = thisPosition;
				//突撃完了したら、その場に止まる
				if( thisPosition.x <= mMoveToPosX )
				{
					//リターン
					if( mBossActionData.RETURN_TERM > 0 )
					{
						// The straight charge ends at x -300 or less and branches on RETURN_TERM
						// the same way homing does.
						mActionMode = 7;
						mWaitTime = mBossActionData.RETURN_TERM * 0.001f;
						mForwordVec = WSConstantsTable.sDirGo2Left;
					}
					//帰らない
					else
					{
						mActionMode = 5;
						mMoveToPosX = -500.0f;
						mForwordVec = WSConstantsTable.sDirGo2Left;
					}
				}
			}
			else if( mActionMode == 5 )
			{
				//ポータル方向へ戻る
				thisPosition += mForwordVec * ( Time.deltaTime * mMoveSpeed );
				gameObject.transform.localPosition = thisPosition;
				// On passing -500 the boss jumps to (500, 0, 0) with entry speed and target
				// restored, so it flies in again through MOVETO, and its y is reset to 0.
				if( thisPosition.x <= mMoveToPosX )
				{
					//スポーン位置に戻る
					gameObject.transform.localPosition = new Vector3(500.0f, 0.0f, 0.0f);
					//スピードを戻して
					mMoveSpeed = 120.0f;
					//元の位置に向かって
					mMoveToPosX = 300.0f;

					mBossState = eWSBOSSSTATE.BOSSSTATE_MOVETO;
					mAnimStateMachine.ChangeState("aniidle");
				}
			}
			//RETURN_TERM時間立ってからの移動
			else if( mActionMode == 7 )
			{
				mWaitTime -= Time.deltaTime;
				if( mWaitTime <= 0.0f )
				{
					//真左に移動
					mActionMode = 8;
					// Mode 8, reached through the else branch below, uses the table SPEED for the
					// return.
					mMoveSpeed = mBossData.SPEED;
					mFollowVec = WSConstantsTable.sDirGo2Left;
					mForwordVec = mFollowVec;
				}
			}
			//戻ってくるとき
			else
			{
				// Subtracting the heading moves the boss opposite to its charge until x reaches
				// 300 or more, then it waits again.
				thisPosition -= mForwordVec * ( Time.deltaTime * mMoveSpeed );
				gameObject.transform.localPosition = thisPosition;
				if( thisPosition.x >= 300.0f )
				{
					mWaitTime = mBossData.action_term * 0.001f;
					mBossState = eWSBOSSSTATE.BOSSSTATE_WAIT;
					mAnimStateMachine.ChangeState("aniidle");
				}
			}
		}
		else if( mBossState == eWSBOSSSTATE.BOSSSTATE_GOAWAY )
		{
			thisPosition += mForwordVec * ( Time.deltaTime * mMoveSpeed );
			gameObject.transform.localPosition = thisPosition;
			// Leaving ends once x exceeds 700, the target set when the countdown expired.
			if( thisPosition.x > mMoveToPosX )
			{
				mBossState = eWSBOSSSTATE.BOSSSTATE_NONE;
				if( null != OnDestroyPub )
				{
					OnDestroyPub();
				}
				DestroyImmediate( gameObject );
			}
		}

		//y方向に追尾する臆病な行動
		if( ( mBossState >= eWSBOSSSTATE.BOSSSTATE_WAIT ) &&
			( mBossState <= eWSBOSSSTATE.BOSSSTATE_ATTACK02 ) )
		{
			// Tracking alternates between two phases: wait out mTraceInterval and snapshot the
			// player's y, then move toward it at SPEED. For example, with the player at y 100 and
			// the boss at 40, the diff is 60 and the boss climbs until the diff is within ±20,
			// then the interval restarts.
			if( !mbTrace )
			{
				mTraceInterval -= Time.deltaTime;
				if( mTraceInterval <= 0.0f )
				{
					mbTrace = true;
					if( null != WSGameManager.Instance.mPlayerBehaviour )
					{
						mTracePosY = WSGameManager.Instance.mPlayerBehaviour.GetGlobalPosition().y;
					}
				}
			}
			else
			{
				float	diff = mTracePosY - thisPosition.y;
				if( ( diff >= -20.0f ) &&
					( diff <= 20.0f ) )
				{
					mTraceInterval = (float)(mBossData.FALLOW_y) * 0.001f;
					mbTrace = false;
				}
				else if( diff < 0.0f )
				{
					thisPosition.y -= mBossData.SPEED * Time.deltaTime;
					gameObject.transform.localPosition = thisPosition;
				}
				else
				{
					thisPosition.y += mBossData.SPEED * Time.deltaTime;
					gameObject.transform.localPosition = thisPosition;
				}
			}
		}

		if( ( WSMiddleBossMonBehaviour.eWSBOSSSTATE.BOSSSTATE_DESTROYING  != mBossState ) &&
			( WSMiddleBossMonBehaviour.eWSBOSSSTATE.BOSSSTATE_DESTROY  != mBossState ) )
		{
			//定期的にデータに記載している時間ごとに
			mRecallMonsterTime -= Time.deltaTime;
			// Each time call_rate seconds pass, one random monster is spawned.
			if( mRecallMonsterTime <= 0.0f )
			{
				mRecallMonsterTime = mBossData.call_rate;
				WSMonsterManager.Instance.SpawnRandomMonster();
			}
		}
	}

	/// <summary>
	/// Must be called before the boss first leaves WAIT, since the attack branches use the machine
	/// without a null check.
	/// </summary>
	public void SetAnimStateManchine(WSStateMachine sm)
	{
		mAnimStateMachine = sm;
	}

	/// <summary>
	/// Flashes the boss red and plays a hit sound whenever it loses HP without dying.
	/// </summary>
	public void OnLoseHP(WSCollidee ce, WSCollider cd)
	{
		WSTweenTimeColor.Begin(gameObject, 0.15f, Color.white, Color.red, 0.5f);
		WSSoundManager.Instance.PlayClipFromResourceManager("BULLET_SND_KILL_BIG_HIT", false);
	}

	public void OnHPZero(WSCollidee ce, WSCollider cd)
	{
		// The shrink tween started below moves the state on to DESTROY when it finishes.
		mBossState = eWSBOSSSTATE.BOSSSTATE_DESTROYING;

		if( null != mBulletManager )
		{
			mBulletManager.StopBullet = true;
		}

		//スコァ加算
		int		rankPoint = mBossData.POINT_RANK + mTimeBonus * (int)mTimeCountdown;
		WSGameManager.Instance.RankPoint += rankPoint;
		//ここでドロップアイテムを撒いちゃう

		for( int iLoop = 0; iLoop < mDropItemInfo.ITEMs.Length; iLoop++ )
		{
			// ITEMs, RATEs and AMOUNTs are read as parallel arrays sized by ITEMs.
			CreateDropItems(mDropItemInfo.ITEMs[iLoop], mDropItemInfo.RATEs[iLoop], mDropItemInfo.AMOUNTs[iLoop]);
		}

		//演出エフェクト
		ShowDestoryEffect();

		string		soundbank = "MOB_SND_KILL_BOSS";
		WSSoundManager.Instance.PlayClipFromResourceManager(soundbank, false);
	}

	/// <summary>
	/// Places a point popup at the boss position, lowered by offset, under the top effect root.
	/// </summary>
	void ShowRewardRankPoint(int point, float offset, bool timebonus)
	{
		GameObject effectPointObject = (GameObject)(Instantiate(WSGameManager.Instance.mRankPointBossPrefab));
		effectPointObject.transform.parent = WSGameManager.Instance.mTopEffectRoot;
		Vector3		effectPosition = gameObject.transform.localPosition;
		effectPosition.z = WSGameManager.Instance.mRankPointPrefab.transform.localPosition.z;
		effectPosition.y -= offset;
		effectPointObject.transform.localPosition = effectPosition;
		effectPointObject.transform.localRotation = Quaternion.identity;
		effectPointObject.transform.localScale = Vector3.one;
		WSRankPointBoss		rankPoint = effectPointObject.GetComponentInChildren<WSRankPointBoss>();
		if( rankPoint )
		{
			rankPoint.Init(point, timebonus);
		}
	}

	void ShowTimeBonusPoint(object param)
	{
		// param must hold a boxed int, or the cast throws.
		int		timeBonus = (int)param;

		ShowRewardRankPoint(timeBonus, 48.0f, true);
	}

	void CreateDropItems(int item, int rate, int count)
	{
		// Ids of 0 or less mean no drop.
		if( 0 >= item ) return;

		// A single roll decides for all copies: a drop happens only when the roll is below rate,
		// so a rate of 30 drops 30% of the time, 0 never and 100 always.
		if( rate <= Random.Range(0, 100) ) return;

		Table.ITEM	itemData = DataManager.GetITEMData(item);

		for( int iLoop = 0; iLoop < count; iLoop++ )
		{
			//コインと
			if( 1 == item )
			{
				GameObject itemMesh = PoolManager.Spawn(itemData.RESOURCE);
				// An empty pool result stops the loop, so any remaining copies are not dropped.
				if( null == itemMesh ) return;

				itemMesh.transform.parent = WSGameManager.Instance.mDropItemRoot;
				Vector3 effectPosition = gameObject.transform.localPosition;
				effectPosition.z = 0.0f;
				itemMesh.transform.localPosition = effectPosition;
				itemMesh.transform.localRotation = Quaternion.identity;
				itemMesh.transform.localScale = Vector3.one;
				WSDropItem	dropItem = itemMesh.GetComponent<WSDropItem>();
				if( dropItem )
				{
					dropItem.Reset();
					dropItem.mItemData = itemData;
					dropItem.ReStart();
				}
				WSCollidee	itemCollidee = itemMesh.GetComponent<WSCollidee>();
				if( itemCollidee )
				{
					itemCollidee.Reset();
					// HP 1 makes a single collision trigger the drop item's OnHPZero.
					itemCollidee.HP = 1;
					itemCollidee.mSize.Set((float)(itemData.SIZE_X), (float)(itemData.SIZE_Y));
					itemCollidee.onHPZeroProc = dropItem.OnHPZero;
				}
			}
			else
			{
				GameObject itemMesh = PoolManager.Spawn("item_bomb");
				if( null == itemMesh ) return;

				itemMesh.transform.parent = WSGameManager.Instance.mDropItemRoot;
				Vector3 effectPosition = gameObject.transform.localPosition;
				effectPosition.z = 0.0f;
				itemMesh.transform.localPosition = effectPosition;
				itemMesh.transform.localRotation = Quaternion.identity;
				itemMesh.transform.localScale = Vector3.one;
				UISprite	itemSprite = itemMesh.GetComponentInChildren<UISprite>();
				if( itemSprite )
				{
					itemSprite.spriteName = itemData.RESOURCE;
					itemSprite.MakePixelPerfect();
				}
				WSDropItem	dropItem = itemMesh.GetComponent<WSDropItem>();
				if( dropItem )
				{
					dropItem.Reset();
					dropItem.mItemData = itemData;
					dropItem.ReStart();
				}
				WSCollidee	itemCollidee = itemMesh.GetComponent<WSCollidee>();
				if( itemCollidee )
				{
					itemCollidee.Reset();
					itemCollidee.HP = 1;
					itemCollidee.mSize.Set((float)(itemData.SIZE_X), (float)(itemData.SIZE_Y));
					itemCollidee.onHPZeroProc = dropItem.OnHPZero;
				}
			}
		}
	}

	/// <summary>
	/// Interval timer for death particles while DESTROYING.
	/// </summary>
	private	float	mDestroyEffectTime = 0.0f;

	/// <summary>
	/// Plays the death sequence: a ring effect if one is registered, then a 2.5 s shrink of the
	/// boss to 0.1 scale after a 0.5 s delay, while the shared boss effect root is moved onto the
	/// boss and scaled in parallel.
	/// </summary>
	void ShowDestoryEffect()
	{
		if( WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey("ring") )
		{
			GameObject		Prefab = WSResourceManager.Instance.mEffectItemPrefabs["ring"];
			GameObject		effectObject = Instantiate(Prefab) as GameObject;
			Vector3		ringPosition = gameObject.transform.localPosition;
			ringPosition.z = Prefab.transform.localPosition.z;
			effectObject.transform.parent = WSGameManager.Instance.mTopEffectRoot;
			effectObject.transform.localPosition = ringPosition;
			effectObject.transform.localRotation = Quaternion.identity;
			effectObject.transform.localScale = Prefab.transform.localScale;
		}

		//…の前にためる
		TweenScale	tw = TweenScale.Begin(gameObject, 2.5f, Vector3.one * 0.1f);
		tw.delay = 0.5f;
		// The end of this tween is what moves the boss to DESTROY and on to removal.
		tw.onFinished = OnFinishedDestroyEffect;

		//並行で爆発エフェクトを画面全体に吹き荒れさせる
		Vector3 effectPosition = gameObject.transform.localPosition;
		effectPosition.z = -48.0f;
		WSGameManager.Instance.mBossEffectRoot.localPosition = effectPosition;
		WSGameManager.Instance.mBossEffectRoot.localScale = Vector3.one;

		// An existing tween on the shared root is reused and played again from its start.
		TweenScale	tw2 = WSGameManager.Instance.mBossEffectRoot.gameObject.GetComponent<TweenScale>();
		if( null == tw2 )
		{
			tw2 = TweenScale.Begin(WSGameManager.Instance.mBossEffectRoot.gameObject, 2.5f, Vector3.one * 0.2f);
		}
		else
		{
			tw2.Reset();
			tw2.Play(true);
		}
		tw2.delay = 0.5f;
	}

	void OnFinishedDestroyEffect(UITweener t)
	{
		mBossState = eWSBOSSSTATE.BOSSSTATE_DESTROY;
	}

	/// <summary>
	/// Spawns one pooled death particle at a random offset within ±80 of the boss effect root, then
	/// restarts its tweens at 0.5 s and resets its sprite animation so that a reused object plays
	/// again from the start.
	/// </summary>
	void SpawnAEffectParticle()
	{
		string	spawnName = "dead01";
		GameObject	newParticle = PoolManager.Spawn(spawnName);
		if( null == newParticle ) return ;

		Vector3 newPosition = Vector3.zero;
		newPosition.x = Random.Range(-80.0f, 80.0f);
		newPosition.y = Random.Range(-80.0f, 80.0f);

		newParticle.transform.parent = WSGameManager.Instance.mBossEffectRoot;
		newParticle.transform.localPosition = newPosition;
		newParticle.transform.localRotation = Quaternion.identity;
		newParticle.transform.localScale = Vector3.one;

		//ここのスプライトアニメーションだけ手動で更新しちゃう
		var spriteTweens = newParticle.GetComponents<UITweener>();
		foreach( var tween in spriteTweens )
		{
			tween.duration = 0.5f;
			tween.Reset();
			tween.Play(true);
		}

		UISpriteAnimation	animSprite = newParticle.GetComponentInChildren<UISpriteAnimation>();
		if( animSprite )
		{
			animSprite.namePrefix = "dead01_";
			animSprite.Reset();
		}
	}
}
