/*
 * An enemy that comes from a pool and is driven by a state machine each frame. It moves in from
 * one of four directions until it passes a randomly picked stop coordinate, waits, then charges
 * either straight on or toward the player. It is removed once it leaves the screen. Reset clears
 * its state, and ReStart reads speed, stop range, drop tables and start direction from the three
 * table records, so those records must be assigned first. Hit notifications drive knockback, a
 * pooled HP bar, and on death drop items, points and a perfect bonus that the _onPreDestroy
 * callback decides inside ProcDie. Removal after a kill is deferred: the handlers set
 * MONSTATE_DESTROY, and the next Update despawns the object and parks it in MONSTATE_NONE.
 */
using UnityEngine;

public class WSMonsterBehaviour : MonoBehaviour {
	#region Enum
	/// <summary>
	/// MONSTATE_NONE makes Update do nothing, and MONSTATE_DESTROY makes the next Update despawn
	/// the object.
	/// </summary>
	protected enum eWSMONSTATE {
		MONSTATE_NONE=0,
		MONSTATE_MOVETO,
		MONSTATE_WAITTIME,
		MONSTATE_MOVEFORWAD,
		MONSTATE_DESTROY,
		MONSTATE_STATIC,
	};
	#endregion
	#region Field
	// Protected
	// Actor
	protected float mMoveSpeed = 240.0f;
	/// <summary>
	/// Unit direction that Update scales by mMoveSpeed times the frame delta. ReStart sets it from
	/// START, and the end of the wait either sets it again or aims it at the player.
	/// </summary>
	protected Vector3 mForwordVec = WSConstantsTable.sDirGo2Left;
	// Move
	protected float mMoveToPosX = 0.0f;
	/// <summary>
	/// Seconds. It is set from STOP_TERM milliseconds times 0.001, so 1500 gives 1.5 s.
	/// </summary>
	protected float mWaitTime = 0.0f;
	// State
	protected eWSMONSTATE mState = eWSMONSTATE.MONSTATE_MOVETO;
	/// <summary>
	/// While true, Update pushes the monster toward +x with a force that fades as mStepBackProgress
	/// climbs from 0 to 1.
	/// </summary>
	protected bool mStepBackMode = false;
	protected float mStepBackProgress = 0.0f;
	// Public
	[HideInInspector] public Table.MON_CREATE mMonsterCreateData;
	[HideInInspector] public Table.MON_ACTION mMonsterActionData;
	[HideInInspector] public Table.MONSTER mMonsterData;
	// Particle
	[HideInInspector] public OnPreDestroy _onPreDestroy = null;
	// Drop Item
	protected Table.DropItemInfo mDropItemInfo;
	protected Table.DropItemInfo mRewardAllUnitDropItemInfo;
	// Misc
	protected WSProgressBar mHPProgressBar;

	/// <summary>
	/// Frame delta used for all movement this frame; it is quadrupled in invincible mode.
	/// </summary>
	protected float mfDletaTime;
	#endregion
	#region Method
	// Common
	#region Initialize/Term/Reset
	public virtual void Reset() {
		//----------------
		// Class member
		//----------------
		// Actor
		mState = eWSMONSTATE.MONSTATE_MOVETO;
		// The table SPEED replaces this value in ReStart.
		mMoveSpeed = 240.0f;
		// Move
		mMoveToPosX = 0.0f;
		mWaitTime = 0.0f;
		// State
		mStepBackMode = false;
		mStepBackProgress = 0.0f;
		// Drop Item
		mDropItemInfo = null;
		mRewardAllUnitDropItemInfo = null;
		// Misc
		mHPProgressBar = null;
		//----------------
		// Interface
		//----------------
		// Particle
		_onPreDestroy = null;
	}

	/// <summary>
	/// Dereferences mMonsterActionData, mMonsterData and mMonsterCreateData, so all three must be
	/// set before this call.
	/// </summary>
	public virtual void ReStart() {
		//----------------
		// Class member
		//----------------
		// Actor
		mState = eWSMONSTATE.MONSTATE_MOVETO;
		mMoveSpeed = mMonsterActionData.SPEED;
		// Move
		mMoveToPosX = Random.Range(mMonsterActionData.RANGE_MIN, mMonsterActionData.RANGE_MAX);
		// Drop Item
		mDropItemInfo = DataManager.GetDropItemInfo(mMonsterData.REWARD_ITEM);
		mRewardAllUnitDropItemInfo = DataManager.GetDropItemInfo(mMonsterCreateData.REWARD_ITEM_ALLUNIT);
		// 方向設定
		if (mMonsterCreateData.START == 0) {
			mForwordVec = WSConstantsTable.sDirGo2Left;
		} else if (mMonsterCreateData.START == 1) {
			mForwordVec = WSConstantsTable.sDirGo2Down;
		} else if (mMonsterCreateData.START == 2) {
			mForwordVec = WSConstantsTable.sDirGo2Up;
		} else {
			mForwordVec = WSConstantsTable.sDirGo2Right;
		}
	}
	#endregion
	#region Runtime
	void Awake() {
		mState = eWSMONSTATE.MONSTATE_MOVETO;
	}
	// Use this for early initialization
	void Start () {
	}
	// Update is called once per frame
	private void Update () {
		// An instance already despawned does nothing here, even if Update still runs.
		if ( mState == eWSMONSTATE.MONSTATE_NONE ) {
			return;
		}
		Vector3 pos = transform.localPosition;
		// This check comes before the freeze check, so a removal that was deferred still happens
		// while the game is frozen.
		if ( mState == eWSMONSTATE.MONSTATE_DESTROY ) {
			ProcDestroyGameObject();
			mState = eWSMONSTATE.MONSTATE_NONE;
			return;
		}
		if( true == WSGameManager.Instance.FreezeMode ) {
			return;
		}
		if( null == WSGameManager.Instance.mPlayerBehaviour ) {
			return;
		}
		// In invincible mode monsters move four times faster; a 1/60 s frame counts as 1/15 s.
		mfDletaTime = Time.deltaTime;
		if( true == WSGameManager.Instance.InvincibleMode ) {
			mfDletaTime *= 4.0f;
		}
		// Back grand
		if( true == mStepBackMode ) {
			// The push decays linearly from STEP_BACK to 0. It is clamped so the monster's right
			// edge goes no further than SIZE_X past the screen maximum.
			float stepBack = Mathf.Lerp( (float)mMonsterData.STEP_BACK, 0.0f, mStepBackProgress );
			pos.x += stepBack * mfDletaTime;
			if( (mMonsterData.SIZE_X + WSConstantsTable.sScreenMaxPos.x) < pos.x ) {
				pos.x = (mMonsterData.SIZE_X + WSConstantsTable.sScreenMaxPos.x);
			}
			// At 60 fps progress grows by 0.05 per frame, so knockback ends after about 20 frames.
			mStepBackProgress += mfDletaTime * 3.0f;
			if( 1.0f <= mStepBackProgress ) {
				mStepBackMode = false;
			}
		}
		// ProcState
		switch( mState ) {
		// ==================
		case eWSMONSTATE.MONSTATE_MOVETO:
			pos += (mForwordVec * (mfDletaTime * mMoveSpeed));
			transform.localPosition = pos;
			// ==========
			if (mMonsterCreateData.START == 0) {
				if (pos.x <= mMoveToPosX) {
					mState = eWSMONSTATE.MONSTATE_WAITTIME;
					mWaitTime = (float)mMonsterActionData.STOP_TERM * 0.001f;
				}
			} else if (mMonsterCreateData.START == 1) {
				if (pos.y <= mMoveToPosX) {
					mState = eWSMONSTATE.MONSTATE_WAITTIME;
					mWaitTime = (float)mMonsterActionData.STOP_TERM * 0.001f;
				}
			} else if (mMonsterCreateData.START == 2) {
				if (pos.y >= mMoveToPosX) {
					mState = eWSMONSTATE.MONSTATE_WAITTIME;
					mWaitTime = (float)mMonsterActionData.STOP_TERM * 0.001f;
				}
			} else {
				if (pos.x >= mMoveToPosX) {
					mState = eWSMONSTATE.MONSTATE_WAITTIME;
					mWaitTime = (float)mMonsterActionData.STOP_TERM * 0.001f;
				}
			}
			break;
		// ==================
		case eWSMONSTATE.MONSTATE_WAITTIME:
			// pos is written back so that knockback added above still moves the monster while it
			// waits.
			transform.localPosition = pos;
			// ==========
			mWaitTime -= mfDletaTime;
			if ( mWaitTime <= 0.0f ) {
				// Homing only tests HOMING_TIME > 0. It aims once, from the current local position
				// toward the player's GetGlobalPosition, at the moment the wait ends.
				if (mMonsterActionData.HOMING_TIME > 0) { // ホーミング
					if (null != WSGameManager.Instance.mPlayerBehaviour) {
						mForwordVec = WSGameManager.Instance.mPlayerBehaviour.GetGlobalPosition() - pos;
						mForwordVec.Normalize();
					}
				} else {
					// 通常
					if (mMonsterCreateData.START == 0) {
						mForwordVec = WSConstantsTable.sDirGo2Left;
					} else if (mMonsterCreateData.START == 1) {
						mForwordVec = WSConstantsTable.sDirGo2Down;
					} else if (mMonsterCreateData.START == 2) {
						mForwordVec = WSConstantsTable.sDirGo2Up;
					} else {
						mForwordVec = WSConstantsTable.sDirGo2Right;
					}
				}
				mState = eWSMONSTATE.MONSTATE_MOVEFORWAD;
				// The charge uses ASSULT_SPEED instead of the approach SPEED.
				mMoveSpeed = mMonsterActionData.ASSULT_SPEED;
			}
			break;
		// ==================
		case eWSMONSTATE.MONSTATE_MOVEFORWAD:
			// This state has no exit of its own; only the bounds check below or a kill ends it.
			pos += (mForwordVec * (mfDletaTime * mMoveSpeed));
			transform.localPosition = pos;
			break;
		}
		if ( mState != eWSMONSTATE.MONSTATE_DESTROY ) {
			bool bDelete = false;
			// The bounds are widened by the monster size on each side, so the monster is removed
			// only once it is fully off screen.
			if ((mMonsterData.SIZE_X + WSConstantsTable.sOutScreenMaxPos.x) < pos.x) {
				bDelete = true;
			} else if (pos.x < (-mMonsterData.SIZE_X + WSConstantsTable.sOutScreenMinPos.x)) {
				bDelete = true;
			}
			if ((mMonsterData.SIZE_Y + WSConstantsTable.sOutScreenMaxPos.y) < pos.y) {
				bDelete = true;
			} else if (pos.y < (-mMonsterData.SIZE_Y + WSConstantsTable.sOutScreenMinPos.y)) {
				bDelete = true;
			}
			if ( bDelete ) {
				// An escape counts as a miss. ProcDie must run while the state is still live,
				// because it ignores DESTROY and NONE. The state then goes straight to NONE
				// instead of waiting a frame.
				WSGameManager.Instance.CalcBonusPoint( false );
				ProcDie( false );
				ProcDestroyGameObject();
				mState = eWSMONSTATE.MONSTATE_NONE;
			}
		}
	}

	// 被弾通知
	public virtual void OnLoseHP(WSCollidee ce, WSCollider cd) {
		// Hits on a monster that is dying or already gone are ignored.
		if ( mState == eWSMONSTATE.MONSTATE_DESTROY || mState == eWSMONSTATE.MONSTATE_NONE ) {
			return;
		}
		// 被弾エフェクト
		WSTweenTimeColor.Begin( this.gameObject, 0.15f, Color.white, Color.red, 0.5f );
		// 被弾ノックバック
		if( (null != cd) && (true == cd.mStepBack) ) {
			mStepBackMode = true;
			mStepBackProgress = 0.0f;
		}
		// HP バー
		if( null == mHPProgressBar ) {
			GameObject items = WSGameManager.Instance.mMonHPBarPrefab;
			if( null == items ) {
				return;
			}

			GameObject go = PoolManager.Spawn( items.name );
			if( null == go ) {
				return;
			}
			go.transform.parent = WSGameManager.Instance.mTopEffectRoot;
			Vector3 pos = transform.localPosition;
			pos.z = items.transform.localPosition.z;
			go.transform.localPosition = pos;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = items.transform.localScale;
			WSGluTransform glu = go.GetComponent<WSGluTransform>();
			if( null != glu ) {
				// The bar stays 20 units above the monster and keeps the prefab's depth relative
				// to the monster's z.
				glu.mOffset = new Vector3( 0.0f, 20.0f,
										items.transform.localPosition.z - transform.localPosition.z );
				glu.mTargetTransform = transform;
			}
			WSProgressBar bar = go.GetComponent<WSProgressBar>();
			bar.mOriginalSize = items.transform.localScale;
			mHPProgressBar = bar;
			// リセット
			UITweener[] uitwSets = go.GetComponents<UITweener>();
			for(int i = 0; i < uitwSets.Length; ++i) {
				uitwSets[i].Reset();
				uitwSets[i].Play( true );
			}
		}
		float hp = ce.HP;
		float maxhp = ce.mMaxHP;
		// If max HP is not positive, 100 is used instead, so 30 HP with max 0 gives 0.3.
		mHPProgressBar.Progress = hp / ((0.0f < maxhp) ? maxhp : 100.0f);
	}

	// HP0通知
	public virtual void OnHPZero(WSCollidee ce, WSCollider cd) {
		if ( mState == eWSMONSTATE.MONSTATE_DESTROY || mState == eWSMONSTATE.MONSTATE_NONE ) {
			return;
		}
		// ITEMs, RATEs and AMOUNTs are read as parallel arrays, indexed up to the length of ITEMs.
		ShowDestoryEffect();
		// 通常報酬
		for (int i = 0; i < mDropItemInfo.ITEMs.Length; i++) {
			CreateDropItems(mDropItemInfo.ITEMs[i], mDropItemInfo.RATEs[i], mDropItemInfo.AMOUNTs[i]);
		}
		WSGameManager.Instance.BossPoint += mMonsterData.POINT_BOSS;
		WSGameManager.Instance.RankPoint += mMonsterData.POINT_RANK;
		WSGameManager.Instance.CalcBonusPoint( true );
		// 全部撃破報酬
		bool bPerfect = ProcDie( true );
		if ( bPerfect ) {
			// A perfect kill shows the all-unit rank points and adds the all-unit drops and
			// points; otherwise the monster's own rank points are shown.
			ShowRewardRankPoint( mMonsterCreateData.POINT_RANK_ALLUNIT, 0.0f, true );
			for (int i = 0; i < mRewardAllUnitDropItemInfo.ITEMs.Length; i++) {
				CreateDropItems(mRewardAllUnitDropItemInfo.ITEMs[i], mRewardAllUnitDropItemInfo.RATEs[i], mRewardAllUnitDropItemInfo.AMOUNTs[i]);
			}
			WSGameManager.Instance.BossPoint += mMonsterCreateData.POINT_BOSS_ALLUNIT;
			WSGameManager.Instance.RankPoint += mMonsterCreateData.POINT_RANK_ALLUNIT;
		} else {
			ShowRewardRankPoint( mMonsterData.POINT_RANK, 0.0f, false );
		}
		mState = eWSMONSTATE.MONSTATE_DESTROY;
	}

	// ドロップアイテム
	private void CreateDropItems(int item, int rate, int count) {
		// An item id of zero or less means no drop.
		if (item <= 0) {
			return;
		}
		// rate is a percent; Random.Range(0, 100) gives 0 to 99, so 100 always drops and 0 or
		// less never does.
		if (rate <= Random.Range(0, 100)) {
			return;
		}
		Table.ITEM itemData = DataManager.GetITEMData(item);
		// Each copy is spawned separately at the monster's position; a failed spawn stops the
		// remaining copies.
		for ( int cnt = 0; cnt < count; cnt++ ) {
			// Item 1 spawns its own RESOURCE prefab. Every other item uses the shared "item_bomb"
			// prefab, with its sprite switched to RESOURCE.
			if (item == 1) { // コイン
				GameObject go = PoolManager.Spawn(itemData.RESOURCE);
				if (null == go) {
					return;
				}
				go.transform.parent = WSGameManager.Instance.mDropItemRoot;
				Vector3 pos = transform.localPosition;
				pos.z = 0.0f;
				go.transform.localPosition = pos;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
				WSDropItem di = go.GetComponent<WSDropItem>();
				if (di) {
					di.Reset();
					di.mItemData = itemData;
					di.ReStart();
				}
				WSCollidee ce = go.GetComponent<WSCollidee>();
				if (ce) {
					ce.Reset();
					// The pickup gets HP 1 and a size from the item table, and its HP-zero event
					// goes to the drop item's OnHPZero.
					ce.HP = 1;
					ce.mSize.Set(itemData.SIZE_X, itemData.SIZE_Y);
					ce.onHPZeroProc = new WSCollidee.CollideeEventProc(di.OnHPZero);
				}
			} else {
				GameObject go = PoolManager.Spawn("item_bomb");
				if (null == go) {
					return;
				}
				go.transform.parent = WSGameManager.Instance.mDropItemRoot;
				Vector3 pos = transform.localPosition;
				pos.z = 0.0f;
				go.transform.localPosition = pos;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
				// スプライト
				UISprite spr = go.GetComponentInChildren<UISprite>();
				if (spr) {
					spr.spriteName = itemData.RESOURCE;
					spr.MakePixelPerfect();
				}
				WSDropItem di = go.GetComponent<WSDropItem>();
				if (di) {
					di.Reset();
					di.mItemData = itemData;
					di.ReStart();
				}
				WSCollidee ce = go.GetComponent<WSCollidee>();
				if (ce) {
					ce.Reset();
					ce.HP = 1;
					ce.mSize.Set(itemData.SIZE_X, itemData.SIZE_Y);
					ce.onHPZeroProc = new WSCollidee.CollideeEventProc(di.OnHPZero);
				}
			}
		}
	}
	// 破壊エフェクト表示
	virtual protected void ShowDestoryEffect() {
		// The death effect plays only when EFF_DEAD has at least three characters; its frames are
		// named EFF_DEAD plus "_". The sound plays either way.
		if ( mMonsterData.EFF_DEAD.Length >= 3 ) {
			// エフェクトの表示
			GameObject go = PoolManager.Spawn( "dead01" );
			if( null == go ) {
				return;
			}
			Vector3 pos = transform.localPosition;
			pos.z = 0.0f;
			go.transform.parent = WSGameManager.Instance.mFrontEffectRoot;
			go.transform.localPosition = pos;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			// リセット
			UITweener[] uitwSets = go.GetComponents<UITweener>();
			for(int i = 0; i < uitwSets.Length; ++i) {
				// Every tween on the effect is forced to 0.5 s before it replays.
				uitwSets[i].duration = 0.5f;
				uitwSets[i].Reset();
				uitwSets[i].Play( true );
			}
			UISpriteAnimation anmSprite = go.GetComponentInChildren<UISpriteAnimation>();
			if( true == anmSprite ) {
				anmSprite.namePrefix = mMonsterData.EFF_DEAD + "_";
				anmSprite.Reset();
			}
		}
		// 音
		string se = mMonsterData.SOUND_DEAD;
		WSSoundManager.Instance.PlayClipFromResourceManager(se, false);
	}
	// 報酬ランクポイント
	private void ShowRewardRankPoint(int point, float offset, bool perfect=false) {
		// offset moves the popup down from the monster.
		GameObject go = PoolManager.Spawn( WSGameManager.Instance.mRankPointPrefab.name );
		go.transform.parent = WSGameManager.Instance.mTopEffectRoot;
		Vector3 pos = transform.localPosition;
		pos.z = WSGameManager.Instance.mRankPointPrefab.transform.localPosition.z;
		pos.y -= offset;
		go.transform.localPosition = pos;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		WSRankPoint rp = go.GetComponentInChildren<WSRankPoint>();
		if( true == rp ) {
			rp.Init( point, Color.green, perfect );
		}
	}

	// 被弾で倒された通知
	public void OnColliderCrashed() {
		// Death without rewards or points. The state changes only after ProcDie, and Update
		// despawns the object on the next frame.
		ShowDestoryEffect();
		ProcDie( false );
		mState = eWSMONSTATE.MONSTATE_DESTROY;
	}

	// この敵キャラが死ぬ通知
	private bool ProcDie(bool state) {
		bool bPerfect = false;
		if ( mState == eWSMONSTATE.MONSTATE_DESTROY || mState == eWSMONSTATE.MONSTATE_NONE ) {
			return bPerfect;
		}
		// HPゲージを削除する
		if(null != mHPProgressBar) {
			PoolManager.Despawn(mHPProgressBar.gameObject);
			mHPProgressBar = null;
		}
		// パーティクルを削除する
		if( null != _onPreDestroy ) {
			bPerfect = _onPreDestroy( state );
			_onPreDestroy = null;
		} else {
			// With no callback the call is logged and the result is false.
			Debug.LogError( "null == _onPreDestroy" );
		}
		return bPerfect;
	}

	// 削除
	virtual protected void ProcDestroyGameObject() {
		// The object is deactivated first and then handed back to the pool.
		this.gameObject.SetActive( false );
		PoolManager.Despawn( this.gameObject );
	}
	#endregion
	#endregion
}
