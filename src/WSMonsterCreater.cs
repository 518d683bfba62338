/*
 * Runs one spawn wave for a stage row, or sets up a single middle boss. WSMonsterManager builds
 * each WSMonsterCreater and calls FrameMove every frame. The wave constructor looks up the create,
 * monster and action tables. FrameMove then calls SpawnAMonster, either all at once or on a random
 * timer, until UINT_AMOUNT spawns have been attempted. Each spawned monster gets OnDestroyMonster
 * as its _onPreDestroy hook, and those calls, together with failed spawns, drive the counters that
 * decide mbComplete, which the manager polls to drop the creater. The boss constructor spawns the
 * boss straight away and never uses the wave path.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using DownloadHelpers;

public class WSMonsterCreater 
{
    /// <summary>
    /// Table rows for one wave. mMonsterData comes from the create row's MON, so every monster a
    /// creater spawns shares one type. The boss constructor leaves all of these unset.
    /// </summary>
    private Table.STAGE mStageData;
    private Table.MON_CREATE mMonsterCreateData;
    private Table.MON_ACTION mMonsterActionData;
    private Table.BOSS_CREATE mBossCreate;
	private Table.MONSTER mMonsterData;

    private Transform mTransform;

    /// <summary>
    /// Set when the wave is over: all spawns attempted and every created monster counted as gone.
    /// UpdateMonsterCreater removes a creater once this is true; nothing in the boss path ever sets
    /// it.
    /// </summary>
    [HideInInspector]
    public bool mbComplete;

    /// <summary>
    /// Seconds left until the next timed spawn. It starts at 0, so the first monster of a timed
    /// wave appears on the first FrameMove.
    /// </summary>
    private float mNextCreatTime;
    private int mCreatedCount;
    /// <summary>
    /// Monsters counted as gone: each OnDestroyMonster call plus each spawn that failed.
    /// </summary>
    private int mDestryedCount;
    /// <summary>
    /// Counts only ends reported as done by the player; a failed spawn never adds here.
    /// </summary>
    private int mKillCount;

    /// <summary>
    /// True once UINT_AMOUNT spawns have been attempted. After that FrameMove stops spawning, and
    /// OnDestroyMonster starts judging completion.
    /// </summary>
    private bool mbCreateComplete;
    private bool mbMiddleBoss;

    //여러군데일때에 ID구분용 
    private int mUniqID;

    public WSMonsterCreater(Table.STAGE stageData, Transform trans)
    {
        mStageData = stageData;
        mMonsterCreateData = DataManager.GetMONSTERCREATE(mStageData.MON_CREATE);
        mMonsterData = DataManager.GetMONSTER(mMonsterCreateData.MON);
        mMonsterActionData = DataManager.GetMONSTERACTION(mStageData.MON_ACTION);
        mTransform = trans;

        mCreatedCount = 0;
        mDestryedCount = 0;
        mKillCount = 0;
        mbCreateComplete = false;

        // Range(int, int) excludes the top value, so the ID runs from 0 to 9999. It is used only
        // in spawned object names.
        mUniqID = UnityEngine.Random.Range(0, 10000);

    }

    /// <summary>
    /// Spawns the boss at once from two BOSS rows; the wave counters are set here but the boss path
    /// does not use them.
    /// </summary>
    public WSMonsterCreater(int idx, Table.BOSS_CREATE bossCreate, Transform trans)
    {
        mTransform = trans;

        mCreatedCount = 0;
        mDestryedCount = 0;
        mKillCount = 0;
        mbCreateComplete = false;
        mbMiddleBoss = true;

        SpawnMiddleBossMonster(idx, bossCreate);
    }
   

    public void FrameMove()
    {
        // mbMiddleBoss must be checked before any use of mMonsterCreateData, which the boss
        // constructor never sets.
        if (mbCreateComplete || mbMiddleBoss)
            return;

        // Both terms 0 means the whole wave spawns in this one frame. Example: UINT_AMOUNT 3 with
        // every pool empty gives created 3 and destroyed 3, so the wave completes here; otherwise
        // completion waits for OnDestroyMonster.
        if (mMonsterCreateData.CREATE_TERM_MIN == 0
            && mMonsterCreateData.CREATE_TERM_MAX == 0)
        {
            for (int i = 0; i < mMonsterCreateData.UINT_AMOUNT; i++)
            {
                if (!SpawnAMonster())
                    mDestryedCount++;
                mCreatedCount++;
            }
            mbCreateComplete = true;
            mbComplete = mCreatedCount <= mDestryedCount;
        }
        else
        {
            mNextCreatTime -= Time.deltaTime;
            if (mNextCreatTime <= 0f)
            {
                // A monster that could not be spawned counts as gone at once, not killed.
                if (!SpawnAMonster())
                    mDestryedCount++;
                // Terms are in milliseconds. Example: terms 1000 and 2000 give a wait of about 1
                // to 2 s, or 0.25 to 0.5 s in InvincibleMode.
                mNextCreatTime = UnityEngine.Random.Range(
                    mMonsterCreateData.CREATE_TERM_MIN,
                    mMonsterCreateData.CREATE_TERM_MAX) * 0.001f;

                if (WSGameManager.Instance.InvincibleMode)
                    mNextCreatTime *= 0.25f;

                mCreatedCount++;
                // The last timed spawn closes creation. mbComplete is true here only if every
                // monster of the wave has already counted as gone.
                if (mCreatedCount>=mMonsterCreateData.UINT_AMOUNT)
                {
                    mbCreateComplete = true;
                    mbComplete = mCreatedCount <= mDestryedCount;
                }
            }            
        }
    }

    /// <summary>
    /// Removes this creater from the manager's list. The class is not a MonoBehaviour, so Unity
    /// does not call this; the boss receives it as OnDestroyPub.
    /// </summary>
    private void OnDestroy()
    {
        WSMonsterManager.Instance.DestroyMonsterCreater(this);
    }

    #region middle-boss
    /// <summary>
    /// idx gives the boss's own sprite prefix, HP, size, power and weapon, while bossCreate.BOSS
    /// picks the asset bundle. Example: a bundle row RESOURCE of A loads WSBoss_A.unity3d from
    /// AssetBundleURL. If no prefab comes back, nothing is spawned.
    /// </summary>
    private void SpawnMiddleBossMonster(int idx, Table.BOSS_CREATE bossCreate)
    {
        Table.BOSS bossMon = DataManager.GetBOSS(idx);
        Table.BOSS bundleBoss = DataManager.GetBOSS(bossCreate.BOSS);

        string resName = "WSBoss_" + bundleBoss.RESOURCE + ".unity3d";
        string assetURL = WSConstantsTable.AssetBundleURL + resName;

        GameObject mobMiddleBoss =
            WSResourceManager.Instance.GetPrefabMiddleBoss(assetURL, bossMon.RESOURCE);

        if (null == mobMiddleBoss)
            return;

        GameObject boss = GameObject.Instantiate(mobMiddleBoss) as GameObject;

        boss.transform.parent = WSGameManager.Instance.mMobRoot;
        // Starts just past sScreenMaxPos.x by the boss width, at y 0, keeping the prefab's own z.
        boss.transform.localPosition = new Vector3(
            WSConstantsTable.sScreenMaxPos.x + bossMon.SIZE_X,
            0f, 
            mobMiddleBoss.transform.localPosition.z);
        boss.transform.localRotation = Quaternion.identity;
        boss.transform.localScale = Vector3.one;

        WSMiddleBossMonBehaviour wsmonster = boss.AddComponent<WSMiddleBossMonBehaviour>();

        WSStateMachine wsstatemachine = new WSStateMachine();

        wsmonster.SetAnimStateManchine(wsstatemachine);

        UISprite sprite = boss.GetComponentInChildren<UISprite>();
        UISpriteAnimation anim = boss.GetComponentInChildren<UISpriteAnimation>();
        
        string name = string.Empty;

        // idle
        name = "aniidle";
        // The idle state loops and is the state the machine starts in.
        WSCharacterAnimState state0 =
            new WSCharacterAnimState(sprite, anim, "Boss_" + bossMon.RESOURCE + "_Forward_");
        state0.mbLoop = true;
        wsstatemachine.AddState(name, state0);
        wsstatemachine.InitializeState(state0);
        
        // attack1
        name = "aniattack01";
        WSCharacterAnimState state1 =
            new WSCharacterAnimState(sprite, anim, "Boss_" + bossMon.RESOURCE + "_Attack_");
        state1.mbLoop = false;

        wsstatemachine.AddState(name, state1);

        // An optional attack animation counts as present when any atlas sprite name starts with
        // its prefix. The boss needs a UISprite in its children for this lookup.
        List<UIAtlas.Sprite> sprlist = sprite.atlas.spriteList;

        string aniname = "Boss_" + bossMon.RESOURCE + "_Attack02_";
        bool haveAni02 = false;
        
        for (int i = 0, cnt = sprlist.Count; i < cnt; ++i)
        {
            UIAtlas.Sprite spr = sprlist[i];
            if (spr.name.StartsWith(aniname))
            {
                haveAni02 = true;
                break;
            }
        }

        // aniattack02 is always registered. With its own frames it plays once; without them it
        // reuses the Attack_ frames, looped.
        if (haveAni02)
        {
            name = "aniattack02";

            WSCharacterAnimState state2 =
                new WSCharacterAnimState(sprite, anim, "Boss_" + bossMon.RESOURCE + "_Attack02_");
            state2.mbLoop = false;

            wsstatemachine.AddState(name, state2);
        }
        else
        {
            name = "aniattack02";

            WSCharacterAnimState state2 =
                new WSCharacterAnimState(sprite, anim, "Boss_" + bossMon.RESOURCE + "_Attack_");
            state2.mbLoop = true;

            wsstatemachine.AddState(name, state2);
        }

        // attack3
        string aniname03 = "Boss_" + bossMon.RESOURCE + "_Attack03_";
        bool haveAni03 = false;

        for (int i = 0, cnt = sprlist.Count; i < cnt; ++i)
        {
            UIAtlas.Sprite spr = sprlist[i];
            if (spr.name.StartsWith(aniname03))
            {
                haveAni03 = true;
                break;
            }
        }

        // aniattack03 is always registered and always loops, falling back to the Attack_ frames.
        if (haveAni03)
        {
            name = "aniattack03";
            WSCharacterAnimState state3 =
                new WSCharacterAnimState(sprite, anim, "Boss_" + bossMon.RESOURCE + "_Attack03_");
            state3.mbLoop = true;

            wsstatemachine.AddState(name, state3);
        }
        else
        {
            name = "aniattack03";
            WSCharacterAnimState state3 =
                new WSCharacterAnimState(sprite, anim, "Boss_" + bossMon.RESOURCE + "_Attack_");
            state3.mbLoop = true;

            wsstatemachine.AddState(name, state3);
        }

        wsmonster.mBossData = bossMon;
        // time_countdown is in milliseconds, so 30000 becomes 30 s. TIME_BONUS passes through
        // unscaled.
        wsmonster.mTimeCountdown = bossCreate.time_countdown*0.001f;
        wsmonster.mTimeBonus = bossCreate.TIME_BONUS;

        wsmonster.OnDestroyPub = OnDestroy;

        //===collidee
        WSCollidee wse1 = boss.AddComponent<WSCollidee>();
        wse1.mMaxHP = bossMon.HP;
        wse1.HP = bossMon.HP;
        wse1.mCollisionType = WSCollider.CollisionType.CTRect;
        wse1.mSize.Set(bossMon.SIZE_X, bossMon.SIZE_Y);
        wse1.onHPZeroProc = wsmonster.OnHPZero;
        wse1.onLoseHPProc = wsmonster.OnLoseHP;
        wse1.mbEnableCollide = false;

        //===collider
        WSCollider wsc = boss.AddComponent<WSCollider>();
        wsc.mTargetRoot = WSGameManager.Instance.mPlayerRoot;
        wsc.DamagePower = bossMon.POWER;
        wsc.mSize.Set(bossMon.SIZE_X, bossMon.SIZE_Y);
        wsc.mPiercing = true;
        wsc.mbDecreasePowerOnPiercing = false;
        // Only the collidee's disable hook is linked to the collider here, unlike the two-way link
        // used for wave monsters.
        wse1.onDisableProc = wsc.OnDisable;

        //===
        WSBulletManager wsbm = boss.AddComponent<WSBulletManager>();
        // Bullets leave from the negated spawn offset, with x replaced by half the boss width to
        // the left; SIZE_X 200 gives x -100.
        Vector3 pv = WSConstantsTable.sBulletSpawnOffet * -1f;
        pv.x = bossMon.SIZE_X * -0.5f;

        wsbm.Init(
            WSGameManager.Instance.mMonBulletRoot,
            boss.transform,
            pv,
            WSGameManager.Instance.mPlayerRoot,
            eWSDirection.WSD_TOLEFT);

        // Firing starts stopped, with one factory added from weapon01.
        wsbm.StopBullet = true;

        wsbm.AddBulletFactory(bossMon.weapon01, true);

    }
    #endregion

    #region monster
     
    /// <summary>
    /// Takes one pooled monster and fully reinitializes it. Every pooled component is Reset before
    /// new data is assigned, so no state from an earlier use carries over. False when none was
    /// spawned.
    /// </summary>
    private bool SpawnAMonster()
	{
		Vector3 spawnPos = Vector3.zero;

		// START picks the edge: 0 is past sScreenMaxPos.x by SIZE_X, 1 is above sScreenMaxPos.y, 2
		// is below sScreenMinPos.y, and any other value is left of sScreenMinPos.x. The random
		// coordinate along the edge uses the CREATE_Y range, also when it is x.
		if(mMonsterCreateData.START == 0)
		{
			spawnPos.x = mMonsterData.SIZE_X + WSConstantsTable.sScreenMaxPos.x;
			spawnPos.y = UnityEngine.Random.Range(mMonsterCreateData.CREATE_Y_MIN, mMonsterCreateData.CREATE_Y_MAX);
		}
		else if(mMonsterCreateData.START == 1)
		{
			spawnPos.x = UnityEngine.Random.Range(mMonsterCreateData.CREATE_Y_MIN, mMonsterCreateData.CREATE_Y_MAX);
			spawnPos.y = mMonsterData.SIZE_Y + WSConstantsTable.sScreenMaxPos.y;
		}
		else if(mMonsterCreateData.START == 2)
		{
			spawnPos.x = UnityEngine.Random.Range(mMonsterCreateData.CREATE_Y_MIN, mMonsterCreateData.CREATE_Y_MAX);
			spawnPos.y = -mMonsterData.SIZE_Y + WSConstantsTable.sScreenMinPos.y;
		}
		else
		{
			spawnPos.x = -mMonsterData.SIZE_X + WSConstantsTable.sScreenMinPos.x;
			spawnPos.y = UnityEngine.Random.Range(mMonsterCreateData.CREATE_Y_MIN, mMonsterCreateData.CREATE_Y_MAX);
		}

		// AIR monsters come from the Mob_Bat1 pool and get sprite, shooting and two-way collision
		// hooks. GROUND ones come from object01. Any other TYPE returns false.
		if(mMonsterData.TYPE == (int) eR2MobMovePatternType.AIR)
		{
			GameObject bat = PoolManager.Spawn("Mob_Bat1");
			// Without a pool the spawn is skipped; the caller counts it as already gone.
			if(null == bat)
				return false;

			bat.transform.parent = mTransform;
			// Example: mUniqID 42, monster ID 7 and mCreatedCount 3 give mon42-0703, since d2 pads
			// to two digits. mCreatedCount has not yet been raised for this spawn.
			bat.name = "mon" + mUniqID.ToString() + "-" + mMonsterData.ID.ToString("d2") + mCreatedCount.ToString("d2");
			spawnPos.z = 0f;
			bat.transform.localPosition = spawnPos;
			bat.transform.localRotation = Quaternion.identity;
			bat.transform.localScale = Vector3.one;

			UISprite sprite = bat.GetComponent<UISprite>();
			if(sprite)
				sprite.spriteName = mMonsterData.RESOURCE + "_Forward_1";
			UISpriteAnimation ani = bat.GetComponent<UISpriteAnimation>();
			if(ani)
				ani.namePrefix = mMonsterData.RESOURCE + "_Forward_";

			WSMonsterBehaviour wsb = bat.GetComponent<WSMonsterBehaviour>();                    
			if(wsb)
			{
				wsb.Reset();

				wsb.mMonsterActionData = mMonsterActionData;
				wsb.mMonsterData = mMonsterData;
				wsb.mMonsterCreateData = mMonsterCreateData;
				// The hook reports this monster's end back to OnDestroyMonster, which keeps the
				// wave counters.
				wsb._onPreDestroy = OnDestroyMonster;

				wsb.ReStart();
            }

			WSCollidee wse0 = bat.GetComponent<WSCollidee>();
			if(wse0)
			{
				wse0.Reset();

				wse0.mMaxHP = mMonsterData.HP;
				wse0.HP = mMonsterData.HP;
				wse0.mSize.Set(mMonsterData.SIZE_X, mMonsterData.SIZE_Y);
				wse0.onHPZeroProc = wsb.OnHPZero;
				wse0.onLoseHPProc = wsb.OnLoseHP;
			}

			WSCollider wsc0 = bat.GetComponent<WSCollider>();
			if(wsc0)
			{
				wsc0.Reset();

				wsc0.mTargetRoot = WSGameManager.Instance.mPlayerRoot;
				wsc0.DamagePower = mMonsterData.POWER;
				wsc0.mSize.Set(mMonsterData.SIZE_X, mMonsterData.SIZE_Y);
				wsc0.onColliderDetectProc = wsb.OnColliderCrashed;
			}

			// Each component's onDisableProc is pointed at the other's OnDisable, so each one's
			// disable hook calls the other's handler.
			if(wsc0 && wse0)
			{
				wsc0.onDisableProc = wse0.OnDisable;
				wse0.onDisableProc = wsc0.OnDisable;
			}

			WSTinyBulletManager wstbm = bat.GetComponent<WSTinyBulletManager>();
			if(wstbm)
			{
				// Shooting needs both a weapon and a shoot term. Otherwise the manager is disabled
				// and mShootData is cleared, so a pooled bat keeps no weapon from an earlier use.
				if(mMonsterData.WEAPON > 0 && mMonsterActionData.SHOOT_TERM > 0)
				{
					wstbm.enabled = true;
					wstbm.Reset();
					wstbm.mShootData = DataManager.GetSHOOT(mMonsterData.WEAPON);

					// Only monsters whose START equals STOC_RIGHT fire rightward; all others fire
					// left.
					if(mMonsterCreateData.START == (int)eR2MobMoveSpawnPosition.STOC_RIGHT)
						wstbm.mShootDirection = eWSDirection.WSD_TORIGHT;
					else
						wstbm.mShootDirection = eWSDirection.WSD_TOLEFT;


					// Shoot term and duration are in milliseconds and are turned into seconds.
					wstbm.mfShootInterval = mMonsterActionData.SHOOT_TERM * 0.001f;
					wstbm.mfShootDuration = mMonsterActionData.SHOOT_DURATION * 0.001f;

					wstbm.ReStart();
				}
				else
				{
					wstbm.enabled = false;
					wstbm.mShootData = null;
				}
			}
				
		}
		else if(mMonsterData.TYPE == (int) eR2MobMovePatternType.GROUND)
		{
			GameObject bat = PoolManager.Spawn("object01");
			if(null == bat)
				return false;

			bat.transform.parent = mTransform;
			bat.name = "object" + mUniqID.ToString() + "-" + mMonsterData.ID.ToString("d2") + mCreatedCount.ToString("d2");
			spawnPos.z = 0f;
			bat.transform.localPosition = spawnPos;
			bat.transform.localRotation = Quaternion.identity;
			bat.transform.localScale = Vector3.one;

			
			// Sprite frames for this type are set by WSObjectMonsterBehaviour.ReStart, not here.
			WSObjectMonsterBehaviour wsb = bat.GetComponent<WSObjectMonsterBehaviour>();                    
			if(wsb)
			{
				wsb.Reset();

				wsb.mMonsterActionData = mMonsterActionData;
				wsb.mMonsterData = mMonsterData;
				wsb.mMonsterCreateData = mMonsterCreateData;
				wsb._onPreDestroy = OnDestroyMonster;

				wsb.ReStart();
            }
			
			WSCollidee wse0 = bat.GetComponent<WSCollidee>();
			if(wse0)
			{
				wse0.Reset();
				
				wse0.mMaxHP = mMonsterData.HP;
				wse0.HP = mMonsterData.HP;
				wse0.mSize.Set(mMonsterData.SIZE_X, mMonsterData.SIZE_Y);
				wse0.onHPZeroProc = wsb.OnHPZero;
				wse0.onLoseHPProc = wsb.OnLoseHP;
			}
			
			WSCollider wsc0 = bat.GetComponent<WSCollider>();
			if(wsc0)
			{
				wsc0.Reset();
				
				wsc0.mTargetRoot = WSGameManager.Instance.mPlayerRoot;
				wsc0.DamagePower = mMonsterData.POWER;
				wsc0.mSize.Set(mMonsterData.SIZE_X, mMonsterData.SIZE_Y);
				wsc0.onColliderDetectProc = wsb.OnColliderCrashed;
				// Ground objects hit through targets without losing power.
				wsc0.mPiercing = true;
				wsc0.mbDecreasePowerOnPiercing = false;
			}
			
			if(wsc0 && wse0)
			{
				wsc0.onDisableProc = wse0.OnDisable;
				wse0.onDisableProc = wsc0.OnDisable;
			}
		}
		else
			return false;
		return true;
	}

    /// <summary>
    /// Called for each monster that ends. Returns true only after creation is complete, every
    /// created monster is gone, and each was killed by the player. Example: created 5, destroyed 5
    /// and killed 5 gives true; killed 4 gives false with mbComplete set. A failed spawn raises the
    /// destroyed count but not the kill count, so a wave with any failed spawn cannot return true.
    /// </summary>
    public bool OnDestroyMonster(bool destroyedbyPlayer)
    {
        mDestryedCount++;
        if (destroyedbyPlayer)
            mKillCount++;

        if (!mbCreateComplete)
            return false;

        // More ends than spawns is logged as kill/destroyed/created and returns false without
        // changing mbComplete.
        if (mCreatedCount < mDestryedCount)
        {
            Debug.LogError("error : " + mKillCount.ToString() + "/" +
                mDestryedCount.ToString() + "/" +
                mCreatedCount.ToString());
            return false;
        }

        if (mCreatedCount <= mDestryedCount)
        {
            mbComplete = true;

            if (mKillCount >= mDestryedCount)
                return true;
            return false;
        }

        // Some monsters of the wave are still out.
        mbComplete = false;
        return false;
    }
    #endregion
}
