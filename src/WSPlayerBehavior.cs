/*
 * Runs the player character through a short life cycle: it fades in and slides in from the left,
 * follows the input object's position while playing, and after HP reaches zero it arcs upward and
 * falls off screen, where it destroys itself. Other components call OnLoseHP, OnHPZero and
 * TakeDropItem. These play sounds, spawn effect prefabs from the resource manager's dictionary and
 * report HP to the game manager. Timed pickups register named WSEventTimer timers whose finish
 * callbacks undo the mode they switched on. mAdditionalLevelUp counts power-ups and is added to
 * the character's base attack level wherever a level row is looked up. Start caches the components
 * that all later handlers use.
 */
using UnityEngine;

public class WSPlayerBehavior : MonoBehaviour
{
    /// <summary>
    /// Update moves START to LOAD to PLAY by itself, OnHPZero sets DIE, and NONE is set just before
    /// the object is destroyed. Update has no branch for NONE, so that state does nothing.
    /// </summary>
    private enum eWSPLAYERSTATE
    {
        PLAYERSTATE_NONE,
        PLAYERSTATE_START,
        PLAYERSTATE_LOAD,
        PLAYERSTATE_PLAY,
        PLAYERSTATE_DIE,
    }

    /// <summary>
    /// Assigned from outside through SetAnimStateManchine. Update checks it for null, but OnHPZero,
    /// AddTransItem and OnFinishTransItem call it directly, so it must be set before any of those
    /// run.
    /// </summary>
    WSStateMachine mAnimStateMachine = null;

    /// <summary>
    /// Starting in START makes the first Update begin the fade-in and switch to LOAD.
    /// </summary>
    private WSPlayerBehavior.eWSPLAYERSTATE mPlayerState = eWSPLAYERSTATE.PLAYERSTATE_START;

    WSCollidee mCollidee = null;
    WSCollider mCollider = null;
    WSBulletManager mBulletManager = null;
    WSPlayerInput mPlayerInput = null;

	// Use this for initialization
	void Start () 
    {
        // Collision stays off until the fade tween started in Update finishes and
        // OnFinishTweenTimeAlpha turns it back on.
        mCollidee = this.GetComponent<WSCollidee>();
        if(mCollidee)
        {
            mCollidee.mbEnableCollide = false;
        }
        mCollider = this.GetComponent<WSCollider>();
        
        mBulletManager = this.GetComponent<WSBulletManager>();
        mPlayerInput = WSPlayerInput.Instance;

        BoxCollider boxcollider = GetComponent<BoxCollider>();
        if (boxcollider)
        {
            boxcollider.enabled = false;
        }

        // mHitEffect is only filled when this key exists, and OnLoseHP instantiates whatever it
        // holds.
        if (WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey("eff_hit_luna"))
        {
            mHitEffect = WSResourceManager.Instance.mEffectItemPrefabs["eff_hit_luna"];
        }

        // Passing false spawns the normal move trail; SetMoveEffect(true) swaps in the bonus
        // trail.
        this.SetMoveEffect(false);

        // This runs last so that mCollidee and mBulletManager are already cached when pet bonuses
        // are applied to them.
        CalcPetSkillPlus();
    }

	// Update is called once per frame
	void Update ()
    {
        // The animation machine advances every frame, whatever the player state is.
        if(mAnimStateMachine != null)
        {
            mAnimStateMachine.FrameMove();
        }
        // This branch runs once. It starts the fade tween, whose finish handler re-enables
        // collision, and leaves START straight away so the tween is not restarted every frame.
        if (mPlayerState == eWSPLAYERSTATE.PLAYERSTATE_START)
        {
            mCollidee.mbEnableCollide = false;
            
            WSTweenTimeAlpha wstta = WSTweenTimeAlpha.Begin(this.gameObject, 0.1f, 1.0f, 0.0f, 2.0f);
            wstta.onFinished = OnFinishTweenTimeAlpha;

            mPlayerState = eWSPLAYERSTATE.PLAYERSTATE_LOAD;
        }
        else if (mPlayerState == eWSPLAYERSTATE.PLAYERSTATE_LOAD)
        {
            // Slides right at 300 units per second, which is about 5 units per frame at 60 fps. It
            // clamps exactly to the start x and then hands control to PLAY.
            Vector3 pos = this.transform.localPosition;
            pos.x += Time.deltaTime * 300.0f;
            if (pos.x >= WSConstantsTable.sWitchStartPos.x)
            {
                pos.x = WSConstantsTable.sWitchStartPos.x;
                mPlayerState = eWSPLAYERSTATE.PLAYERSTATE_PLAY;
            }
            this.transform.localPosition = pos;
        }
        else if (mPlayerState == eWSPLAYERSTATE.PLAYERSTATE_DIE)
        {
            // mForce acts as the vertical speed and starts at 500 from OnHPZero. At 60 fps the
            // first frame raises y by about 8.3. mGrivity then grows by about 1.67, and mForce
            // drops to about 498.3. mForce loses the whole accumulated mGrivity every frame, not
            // an amount scaled by deltaTime, so the rise slows and turns into a fall.
            Vector3 pos = this.transform.localPosition;
            pos.y += Time.deltaTime * mForce;            
            this.transform.localPosition = pos;

            mGrivity += 100.0f * Time.deltaTime;
            mForce -= mGrivity;

            // The state is set to NONE before the object is destroyed. The game manager is told
            // about the death after DestroyImmediate, and the rest of this method still runs.
            if(pos.y < WSConstantsTable.sOutScreenMinPos.y)
            {
                mPlayerState = eWSPLAYERSTATE.PLAYERSTATE_NONE;
                GameObject.DestroyImmediate(this.gameObject);

                WSGameManager.Instance.OnPlayerDead();
            }           
        }
        else if (mPlayerState == eWSPLAYERSTATE.PLAYERSTATE_PLAY)
        {
            // While playing, the character copies the input object's local position with z forced
            // to 0, so it moves only when the input object moves.
            Vector3 pos = mPlayerInput.gameObject.transform.localPosition;
            pos.z = 0;
            this.transform.localPosition = pos;
        }
	}

    //상태 머신 홀더 입력
    public void SetAnimStateManchine(WSStateMachine sm)
    {
        // Sets the machine that Update advances and that the death and transform handlers switch
        // between states.
        mAnimStateMachine = sm;
    }

    //펫 스킬에 의한 HP, 파워 증가량을 계산한다.    
    public void CalcPetSkillPlus()
    {
        // Adds up the bonuses of the two pet slots, indexes 0 and 1. An empty slot adds nothing.
        float plus_hp = 0.0f;
        float plus_power = 0.0f;

        if (null != WSGameManager.Instance.mPetBehaviours[0])
        {
            plus_hp += WSGameManager.Instance.mPetBehaviours[0].mSkillHPUp;
            plus_power += WSGameManager.Instance.mPetBehaviours[0].mSkillPowerUp;
        }

        if (null != WSGameManager.Instance.mPetBehaviours[1])
        {
            plus_hp += WSGameManager.Instance.mPetBehaviours[1].mSkillHPUp;
            plus_power += WSGameManager.Instance.mPetBehaviours[1].mSkillPowerUp;
        }

        //계산된 결과물을 타겟 객체에 적용시킨다.        
        if (mCollidee)
        {        
            // The HP bonus is a fraction of max HP. For example, with plus_hp 0.2 and mMaxHP 100,
            // mAddHP becomes 20 and HP is refilled to 120; the int cast truncates any fraction.
            // With no bonus, HP is left alone but is still reported to the game manager.
            if (plus_hp > 0.0f)
            {                
                mCollidee.mAddHP = (int)(plus_hp * mCollidee.mMaxHP);
                mCollidee.HP = mCollidee.mMaxHP + mCollidee.mAddHP;                
            }

            WSGameManager.Instance.OnPlayerHPChanged(mCollidee.HP, mCollidee.mMaxHP + mCollidee.mAddHP);
        }

        // The extra bullet damage is only written when a pet actually gives power, so a zero bonus
        // leaves the manager's value untouched.
        if (mBulletManager && plus_power > 0.0f)
        {
            mBulletManager.AdditionalBulletDamage = plus_power;
        }
    }

    /// <summary>
    /// Called when the player takes a hit. Collision is switched off until the blink tween
    /// finishes, which gives a short window in which further hits are not taken.
    /// </summary>
    public void OnLoseHP(WSCollidee ce, WSCollider cd)
    {
        if(null != mCollidee)
            mCollidee.mbEnableCollide = false;

        WSTweenTimeAlpha wstta = WSTweenTimeAlpha.Begin(this.gameObject, 0.1f, 1f, 0.0f, 1.5f);
        wstta.onFinished = OnFinishTweenTimeAlpha;        

        // Spawns the hit effect under the front effect root at the player's x and y, using the
        // prefab's own z and scale.
        GameObject eff = Object.Instantiate(mHitEffect) as GameObject;
        Vector3 pos = this.transform.localPosition;
        pos.z = mHitEffect.transform.localPosition.z;
        eff.transform.parent = WSGameManager.Instance.mFrontEffectRoot;
        eff.transform.localPosition = pos;
        eff.transform.localRotation = Quaternion.identity;
        eff.transform.localScale = mHitEffect.transform.localScale;

        // Reports the HP of the collidee that was passed in, measured against max HP plus this
        // player's pet HP bonus.
        if(null != ce)
            WSGameManager.Instance.OnPlayerHPChanged(ce.HP, ce.mMaxHP + mCollidee.mAddHP);

        WSSoundManager.Instance.PlayClipFromResourceManager(mSoundHit, false);

        // A damage number is shown only when a collider was supplied, using that collider's
        // DamagePower.
        if (cd)
        {
            ShowDamagePoint(cd.DamagePower);
        }
    }

    /// <summary>
    /// Spawns a pooled damage label by the rank point prefab's name under the top effect root. The
    /// label takes the prefab's z and is given the damage in red.
    /// </summary>
    private void ShowDamagePoint(int point)
    {
        GameObject go = PoolManager.Spawn(WSGameManager.Instance.mRankPointPrefab.name);
        go.transform.parent = WSGameManager.Instance.mTopEffectRoot;
        Vector3 pos = this.transform.localPosition;
        pos.z = WSGameManager.Instance.mRankPointPrefab.transform.localPosition.z;
        go.transform.localPosition = pos;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        WSRankPoint wsrp = go.GetComponentInChildren<WSRankPoint>();
        if(wsrp)
        {
            wsrp.Init(point, Color.red, false);
        }
    }

    /// <summary>
    /// Shared finish handler for both the entry fade and the hit blink; it ends the no-collision
    /// window.
    /// </summary>
    private void OnFinishTweenTimeAlpha(UITweener o)
    {
        if (null != mCollidee)
            mCollidee.mbEnableCollide = true;
    }

    /// <summary>
    /// Called when HP reaches zero. It switches to the death animation only if that is not already
    /// playing, stops input and shooting, and puts Update into DIE with an upward force of 500 and
    /// no gravity yet.
    /// </summary>
    public void OnHPZero(WSCollidee ce, WSCollider cd)
    {
        string cur_key = "anidie";
        if (mAnimStateMachine.CurrKey != cur_key)
        {
            mAnimStateMachine.ChangeState(cur_key);
        }

        mPlayerInput.enabled = false;
        mBulletManager.StopBullet = true;

        mPlayerState = eWSPLAYERSTATE.PLAYERSTATE_DIE;

        mGrivity = 0;
        mForce = 500;

        if (null != ce)
            WSGameManager.Instance.OnPlayerHPChanged(ce.HP, ce.mMaxHP + mCollidee.mAddHP);

        WSSoundManager.Instance.PlayClipFromResourceManager(mSoundDead, false);

        //이동 이펙트가 남아 있다면 강제로 없앤다.
        if(null != mMoveEffectInstance)
        {
            GameObject.Destroy(mMoveEffectInstance);
            mMoveEffectInstance = null;
        }

        WSGameManager.Instance.OnPlayerHPZero();

        // Collision is switched off so that nothing else hits the player while the death arc
        // plays.
        if(mCollidee)
        {                        
            mCollidee.mbEnableCollide = false;
        }

        if(mCollider)
        {
            mCollidee.mbEnableCollide = false;
        }

        // Ends the freeze, magnet and transform timers that item pickups may have started.
        WSEventTimer.Instance.TerminateTimer("stoptime", true);
        WSEventTimer.Instance.TerminateTimer("addmagnet", true);
        WSEventTimer.Instance.TerminateTimer("addtrans", false);
    }

    /// <summary>
    /// Does nothing while dying. For TYPE 0 or 2, the else-if chain applies only the first function
    /// field that is above zero, so one pickup triggers one effect. APPLY_TIME is scaled by 0.001,
    /// so a value of 5000 is passed on as 5.0.
    /// </summary>
    public void TakeDropItem(ref Table.ITEM item)
    {
        if(mPlayerState == eWSPLAYERSTATE.PLAYERSTATE_DIE)
        {
            return;
        }

        if (item.TYPE == 2 || item.TYPE == 0)
        {
            if(item.FUNCTION_GOLD > 0)
            {
                string sndKey = "PC_SND_COMMON_GETCOIN";                
                WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

                // Gold takes priority over every other function in the chain.
                WSGameManager.Instance.GoldPoint += item.FUNCTION_GOLD;
            }
            else if (item.FUNCTION_HP > 0)
            {                              
                this.AddHPItem(item.FUNCTION_HP, item.EFF_RESOURCE);
            }
            else if (item.FUNCTION_LEVEL > 0)
            {
                this.AddPowerItem(item.FUNCTION_LEVEL, item.APPLY_TIME * 0.001f, item.EFF_RESOURCE);
            }
            else if (item.FUNCTION_STOP > 0)
            {
                this.AddStopItem(item.APPLY_TIME * 0.001f, item.EFF_RESOURCE);
            }
            else if (item.FUNCTION_ALLKILL > 0)
            {
                this.AddTNTItem(item.EFF_RESOURCE);
            }
            else if (item.FUNCTION_SHIELD > 0)
            {
                this.AddShieldItem(item.FUNCTION_SHIELD, item.EFF_RESOURCE);
            }
            else if (item.FUNCTION_MAGNET > 0)
            {
                this.AddMagnetItem(item.APPLY_TIME * 0.001f, item.EFF_RESOURCE);
            }
            else if (item.FUNCTION_TRANS > 0)
            {
                this.AddTransItem(item.FUNCTION_TRANS, item.APPLY_TIME * 0.001f, item.EFF_RESOURCE);
            }
            else if(item.FUNCTION_INVINCIBLE > 0)
            {
                this.AddInvincibleItem(item.APPLY_TIME * 0.001f, item.EFF_RESOURCE);
            }
        }
        else if (item.TYPE == 1)
        {
            // TYPE 1 items go into the user's inventory and show a "got item" effect at the
            // player's global position.
            UserData.Instance.ObtainAItem(item.ID);

            string sndKey = "PC_SND_COMMON_GETITEM";            
            WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

            if (WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey("eff_GotItem"))
            {
                GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs["eff_GotItem"];
                GameObject gob = Object.Instantiate(orgObj) as GameObject;

                WSEventGotItem wsegi = gob.GetComponent<WSEventGotItem>();
                if (wsegi)
                {
                    wsegi.Init(item.ID, GetGlobalPosition());
                }
            }
        }

        // TYPE 1 and TYPE 2 pickups also get a flash, but only when the pickup resource name is
        // longer than three characters. If the pool returns nothing, the method returns, because
        // this is its last step.
        if (item.TYPE == 2 || item.TYPE == 1)
        {            
            if (item.EFF_ITEMGET_RESOURCE.Length > 3)
            {
                GameObject go = PoolManager.Spawn("dead01");
                if (null == go)
                {
                    return;
                }

                Vector3 pos = this.transform.localPosition;
                pos.z = 0;
                go.transform.parent = this.transform.parent;
                go.transform.localPosition = pos;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;

                UITweener[] comps = go.GetComponents<UITweener>();
                foreach (UITweener comp in comps)
                {
                    // Each tween on the pooled object is shortened to 0.2 and restarted from the
                    // beginning, because a reused object may still hold the previous run's state.
                    comp.duration = 0.2f;
                    comp.Reset();
                    comp.Play(true);
                }

                UISpriteAnimation gobImageAni = go.GetComponentInChildren<UISpriteAnimation>();
                if (gobImageAni)
                {
                    // The sprite animation plays the frames named after the pickup resource
                    // followed by an underscore.
                    gobImageAni.namePrefix = item.EFF_ITEMGET_RESOURCE + "_";
                    gobImageAni.Reset();
                }
            }
        }
    }

    /// <summary>
    /// Also refuses heals during DIE, because it can be reached by other paths besides
    /// TakeDropItem.
    /// </summary>
    private void AddHPItem(int hp, string eff)
    {
        if (mPlayerState == eWSPLAYERSTATE.PLAYERSTATE_DIE)
        {
            return;
        }

        // Chooses the heal sound by amount. For example, 5 gives _REBIRTH1, 15 gives _REBIRTH2 and
        // 25 gives _REBIRTH3.
        string heal_index = "_REBIRTH1";
        if (hp >= 10)
        {
            heal_index = "_REBIRTH2";
        }
        if (hp >= 20)
        {
            heal_index = "_REBIRTH3";
        }
        
        Debug.Log("devLog///////////////////AddHPItem + heal : " + heal_index + ", HP : " + hp);

        string sndKey = "PC_SND_" + mSoundFileKey + heal_index;

        WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

        // Effects are spawned only for names longer than three characters that exist in the prefab
        // dictionary. WSGluTransform then keeps the effect on the player.
        if (eff.Length > 3 && WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey(eff))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs[eff];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            gob.transform.parent = this.transform.parent;

            Vector3 pos = this.transform.localPosition;
            pos.z = orgObj.transform.localPosition.z;
            gob.transform.localPosition = pos;
            gob.transform.localRotation = Quaternion.identity;
            gob.transform.localScale = orgObj.transform.localScale;

            //가젯을 타겟에 고정시킨다.
            WSGluTransform wsgt = gob.GetComponent<WSGluTransform>();
            if (null != wsgt)
            {
                wsgt.mTargetTransform = this.transform;
            }
        }

        // Adds the heal straight onto the current HP and reports it against the total of max HP
        // plus the pet bonus.
        mCollidee.HP = mCollidee.HP + hp;
        WSGameManager.Instance.OnPlayerHPChanged(mCollidee.HP, mCollidee.mMaxHP + mCollidee.mAddHP);
    }

    private void AddPowerItem(int point, float time, string eff)
    {
        string sndKey = "PC_SND_" + mSoundFileKey + "_POWERUP";
        
        WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

        if (eff.Length > 3 && WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey(eff))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs[eff];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            gob.transform.parent = this.transform.parent;

            Vector3 pos = this.transform.localPosition;
            pos.z = orgObj.transform.localPosition.z;
            gob.transform.localPosition = pos;
            gob.transform.localRotation = Quaternion.identity;
            gob.transform.localScale = orgObj.transform.localScale;

            //가젯을 타겟에 고정시킨다.
            WSGluTransform wsgt = gob.GetComponent<WSGluTransform>();
            if (null != wsgt)
            {
                wsgt.mTargetTransform = this.transform;
            }

            UISprite[] comps = gob.GetComponentsInChildren<UISprite>();
            foreach(UISprite comp in comps)
            {
                comp.MakePixelPerfect();
            }
        }

        // The next level is the base attack level plus the power-ups collected so far plus one.
        // For example, a base of 3 with one earlier power-up looks up level 5.
        int nextAttackLevel = WSGameManager.Instance.mCurrCharacterInfo.witchInfo.AttackLevel + mAdditionalLevelUp + 1;

        Table.CHARACTER_LEVEL nextLevelTable = DataManager.GetCHARACTERLEVEL(WSGameManager.Instance.mCurrCharacterInfo.characterID, nextAttackLevel);
        // The level only goes up when the returned row's LEVEL matches the requested one.
        // Otherwise the counter and the bullets stay as they are.
        if (nextAttackLevel == nextLevelTable.LEVEL)
        {
            //레벨 1 증가
            mAdditionalLevelUp++;

            //다음 레벨의 공방 id로 설정
            mBulletManager.AddBulletFactory(nextLevelTable.SHOOTID, false);

            // While transformed, the new shot is only registered. OnFinishTransItem selects the
            // levelled shot later from mAdditionalLevelUp.
            if (!mUsingTransItem)
            {
                mBulletManager.CurrBullet = nextLevelTable.SHOOTID;
            }               
        }
    }

    /// <summary>
    /// A second stop item is ignored while a freeze is running; the "stoptime" timer clears
    /// FreezeMode when it ends.
    /// </summary>
    private void AddStopItem(float time, string eff)
    {
        if (WSGameManager.Instance.FreezeMode)
        {
            return;
        }

        WSGameManager.Instance.FreezeMode = true;
        WSEventTimer.Instance.AddTimer("stoptime", time, OnFinishStopItem, 0, WSEventTimer.eAddStyle.IgnoreIfExsit);

        string sndKey = "PC_SND_" + mSoundFileKey + "_TIMESTOP";
        
        WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

        if (eff.Length > 3 && WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey(eff))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs[eff];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            // The freeze effect is placed at the centre of the top effect root instead of at the
            // player.
            gob.transform.parent = WSGameManager.Instance.mTopEffectRoot;
            gob.transform.localPosition = Vector3.zero;
            gob.transform.localRotation = Quaternion.identity;
            gob.transform.localScale = orgObj.transform.localScale;
        }
    }

    void OnFinishStopItem(object param)
    {
        WSGameManager.Instance.FreezeMode = false;
    }

    /// <summary>
    /// Plays the bomb sound and effect, then has the game manager deal area damage scaled from the
    /// next level's shot power.
    /// </summary>
    private void AddTNTItem(string eff)
    {
        string sndKey = "PC_SND_" + mSoundFileKey + "_BOMB";
        
        WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

        if (eff.Length > 3 && WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey(eff))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs[eff];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            gob.transform.parent = this.transform.parent;

            Vector3 pos = this.transform.localPosition;
            pos.z = orgObj.transform.localPosition.z;
            gob.transform.localPosition = pos;
            gob.transform.localRotation = Quaternion.identity;
            gob.transform.localScale = orgObj.transform.localScale;

            //가젯을 타겟에 고정시킨다.
            WSGluTransform wsgt = gob.GetComponent<WSGluTransform>();
            if (null != wsgt)
            {
                wsgt.mTargetTransform = this.transform;
            }
        }

        // Uses the next level like a power-up would, but clamped to sMaxWitchLevel, so TNT still
        // works at the top level.
        int powerLevel = WSGameManager.Instance.mCurrCharacterInfo.witchInfo.AttackLevel + mAdditionalLevelUp + 1;
        if (powerLevel > WSConstantsTable.sMaxWitchLevel)
        {
            powerLevel = WSConstantsTable.sMaxWitchLevel;
        }

        Table.CHARACTER_LEVEL nextLevelTable = DataManager.GetCHARACTERLEVEL(WSGameManager.Instance.mCurrCharacterInfo.characterID, powerLevel);
        Table.SHOOT shoot = DataManager.GetSHOOT(nextLevelTable.SHOOTID);
        // The damage is the shot's POWER times sTNTPowerFacter. For example, a POWER of 40 with a
        // factor of 2.5 sends 100.
        WSGameManager.Instance.OnUseTNTItem(shoot.POWER * WSConstantsTable.sTNTPowerFacter);
    }

    private void AddShieldItem(int shield, string eff)
    {        
        // A new shield is refused while any shield points remain, so shields never stack.
        if (mCollidee.Shield > 0)
        {
            return;
        }

        string sndKey = "PC_SND_" + mSoundFileKey + "_SHIELD";        
        WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

        if (eff.Length > 3 && WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey(eff))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs[eff];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            gob.transform.parent = this.transform.parent;

            Vector3 pos = this.transform.localPosition;
            pos.z = orgObj.transform.localPosition.z;
            gob.transform.localPosition = pos;
            gob.transform.localRotation = Quaternion.identity;
            gob.transform.localScale = orgObj.transform.localScale;

            //가젯을 타겟에 고정시킨다.
            WSGluTransform wsgt = gob.GetComponent<WSGluTransform>();
            if (null != wsgt)
            {
                wsgt.mTargetTransform = this.transform;
                // The collidee is given the effect's destroy procedure so that it can remove the
                // shield visual when the shield runs out.
                mCollidee.onDestroyedShieldProc = wsgt.OnExternalDestroyProc;
            }

            UISprite UIsp = gob.GetComponent<UISprite>();
            if (null != UIsp)
            {
                UIsp.MakePixelPerfect();
            }
        }        

        // Set after the effect is spawned. The shield value is stored even if no effect prefab was
        // found.
        mCollidee.Shield = shield;
    }

    private void AddMagnetItem(float time, string eff)
    {
        // The timer and MagnetMode are set before the early return below. Picking up a second
        // magnet still goes through the timer call and sound without spawning a second effect.
        WSEventTimer.Instance.AddTimer("addmagnet", time, OnFinishMagnetItem, 0, WSEventTimer.eAddStyle.UseExist);
        WSGameManager.Instance.MagnetMode = true;

        string sndKey = "PC_SND_" + mSoundFileKey + "_GRAPSET";        
        WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

        if (null != mMagnetEffectInstance)
        {
            return;
        }

        //마그넷 이펙트를 보여준다.
        if (eff.Length > 3 && WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey(eff))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs[eff];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            gob.transform.parent = this.transform.parent;

            Vector3 pos = this.transform.localPosition;
            pos.z = orgObj.transform.localPosition.z;
            gob.transform.localPosition = pos;
            gob.transform.localRotation = Quaternion.identity;
            gob.transform.localScale = orgObj.transform.localScale;

            //가젯을 타겟에 고정시킨다.
            WSGluTransform wsgt = gob.GetComponent<WSGluTransform>();
            if (null != wsgt)
            {
                wsgt.mTargetTransform = this.transform;
            }

            mMagnetEffectInstance = gob;
        }
    }

    /// <summary>
    /// The field is not reset here. Unity's overloaded null comparison treats a destroyed object as
    /// null, so the check in AddMagnetItem lets the next magnet spawn a new effect.
    /// </summary>
    void OnFinishMagnetItem(object param)
    {
        WSGameManager.Instance.MagnetMode = false;

        if(null != mMagnetEffectInstance)
            GameObject.Destroy(mMagnetEffectInstance);
    }

    /// <summary>
    /// Adds the camera's local position to the player's local position to get the position that the
    /// got-item effect is given.
    /// </summary>
    public Vector3 GetGlobalPosition()
    {
        return this.transform.localPosition + WSGameManager.Instance.mCameraTransform.localPosition;
    }

    /// <summary>
    /// trans is a character ID. It is passed to the timer as its parameter and used to look up the
    /// weapon and the resource name for the summon animation.
    /// </summary>
    public void AddTransItem(int trans, float time, string eff)
    {
        WSEventTimer.Instance.AddTimer("addtrans", time, OnFinishTransItem, trans, WSEventTimer.eAddStyle.UseExist);
              
        Table.CHARACTER data = DataManager.GetCHARACTER(trans);

        int weapon_id = data.weapon;        
        string res_id = data.RESOURCE;

        //소환 애니메이션이 사라지고 갑작스럽게 변신하는 문제 해결
        string cur_key = "anirecall" + res_id;
        if (mAnimStateMachine.CurrKey != cur_key)
        {
           mAnimStateMachine.ChangeState(cur_key);
        }

        // Switches to the transformed weapon and sets its instant damage from the current level's
        // shot POWER, without the +1 used by power-ups.
        mBulletManager.CurrBullet = weapon_id;
        WSBulletFactory factory = mBulletManager.GetBulletFactory(weapon_id);
        if (null != factory)
        {
            Table.CHARACTER_LEVEL lvTable = DataManager.GetCHARACTERLEVEL(WSGameManager.Instance.mCurrCharacterInfo.characterID, WSGameManager.Instance.mCurrCharacterInfo.witchInfo.AttackLevel + mAdditionalLevelUp);
            Table.SHOOT shoot = DataManager.GetSHOOT(lvTable.SHOOTID);
            factory.mfInstantDamage = (float)shoot.POWER;
        }

        mUsingTransItem = true;
      
        string sndKey = string.Empty;

        // ID 101 picks the dragon sound, 102 picks the phoenix sound, and any other ID falls
        // through to the unicorn sound.
        if (trans == 101) //드래곤
        {
            sndKey = "PC_SND_" + mSoundFileKey + "_DRAGONSET";
        }
        else if (trans == 102) //피닉스
        {
            sndKey = "PC_SND_" + mSoundFileKey + "_PHOENIXSET";            
        }
        else //유니콘
        {
            sndKey = "PC_SND_" + mSoundFileKey + "_UNICORNSET";            
        }

        WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

        if (eff.Length > 3 && WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey(eff))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs[eff];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            // The transform effect goes under the front effect root and is not attached to the
            // player, so it stays where it was spawned.
            gob.transform.parent = WSGameManager.Instance.mFrontEffectRoot;

            Vector3 pos = this.transform.localPosition;
            pos.z = orgObj.transform.localPosition.z;
            gob.transform.localPosition = pos;
            gob.transform.localRotation = Quaternion.identity;
            gob.transform.localScale = orgObj.transform.localScale;            
        }
    }

    /// <summary>
    /// Undoes the transform: it returns to idle, restores the shot for the current level, clears
    /// mUsingTransItem so power-ups can switch shots again, and plays a summon burst.
    /// </summary>
    void OnFinishTransItem(object param)
    {
        mAnimStateMachine.ChangeState("aniidle");

        Table.CHARACTER_LEVEL lvTable = DataManager.GetCHARACTERLEVEL(WSGameManager.Instance.mCurrCharacterInfo.characterID, WSGameManager.Instance.mCurrCharacterInfo.witchInfo.AttackLevel + mAdditionalLevelUp);
        mBulletManager.CurrBullet = lvTable.SHOOTID;

        mUsingTransItem = false;

        string sndKey = string.Empty;
        
        sndKey = "PC_SND_" + mSoundFileKey + "_ITEMOUT";
        
        WSSoundManager.Instance.PlayClipFromResourceManager(sndKey, false);

        if (WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey("eff_hit_summon"))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs["eff_hit_summon"];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            Vector3 pos = this.transform.localPosition;
            pos.z = orgObj.transform.localPosition.z;
            gob.transform.parent = WSGameManager.Instance.mFrontEffectRoot;
            gob.transform.localPosition = pos;
            gob.transform.localRotation = Quaternion.identity;
            gob.transform.localScale = orgObj.transform.localScale;
        }
    }

    /// <summary>
    /// Invincibility is refused while already active. The "InvincibleTime" timer clears the flag
    /// when it ends.
    /// </summary>
    private void AddInvincibleItem(float time, string eff)
    {
        if (WSGameManager.Instance.InvincibleMode)
        {
            return;
        }
        WSGameManager.Instance.InvincibleMode = true;

        WSEventTimer.Instance.AddTimer("InvincibleTime", time, OnFinishInvincibleItem, 0, WSEventTimer.eAddStyle.IgnoreIfExsit);

        //무적 이펙트를 보여준다.
        if (eff.Length > 3 && WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey(eff))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs[eff];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            gob.transform.parent = this.transform.parent;

            Vector3 pos = this.transform.localPosition;
            pos.z = orgObj.transform.localPosition.z;
            gob.transform.localPosition = pos;         
            gob.transform.localRotation = Quaternion.identity;
            // The scale is forced to one rather than copied from the prefab, and the child sprites
            // are then made pixel-perfect.
            gob.transform.localScale = Vector3.one;

            WSGluTransform wsgt = gob.GetComponent<WSGluTransform>();
            if (null != wsgt)
            {
                wsgt.mTargetTransform = this.transform;
            }

            UISprite[] uiSprites = gob.GetComponentsInChildren<UISprite>();
            foreach(UISprite sprite in uiSprites)
            {
                sprite.MakePixelPerfect();
            }

           
        }

    }

    void OnFinishInvincibleItem(object param)
    {
        WSGameManager.Instance.InvincibleMode = false;   
    }

    /// <summary>
    /// Hands the bonus stage start to the input component, if one was found in Start.
    /// </summary>
    public void OnStartMoveBonusStage()
    {
        if (mPlayerInput)
        {
            mPlayerInput.OnStartMoveBonusStage();
        }
    }

    /// <summary>
    /// Hands the bonus stage end to the input component, if one was found in Start.
    /// </summary>
    public void OnEndMoveBonusStage()
    {
        if (mPlayerInput)
        {
            mPlayerInput.OnEndMoveBonusStage();
        }
    }

    /// <summary>
    /// Filled in Start from the "eff_hit_luna" entry and instantiated by OnLoseHP.
    /// </summary>
    [HideInInspector]
    public GameObject mHitEffect = null;
    [HideInInspector]
    public string mSoundHit = string.Empty;
    [HideInInspector]
    public string mSoundDead = string.Empty;

    /// <summary>
    /// Inserted after "PC_SND_" in every item sound key, so it selects the character's sound set.
    /// </summary>
    [HideInInspector]
    public string mSoundFileKey = string.Empty;

    /// <summary>
    /// Counts the levels gained from power-ups during this life. It is added to the base attack
    /// level in AddPowerItem, AddTNTItem, AddTransItem and OnFinishTransItem.
    /// </summary>
    int mAdditionalLevelUp = 0;

    /// <summary>
    /// Used only by the DIE branch of Update, after OnHPZero resets them.
    /// </summary>
    float mGrivity = 0;
    float mForce = 0;

    /// <summary>
    /// Set while a transform is active so that AddPowerItem does not replace the transformed
    /// weapon.
    /// </summary>
    bool mUsingTransItem = false;

    [HideInInspector]
    public GameObject mMagnetEffectInstance = null;

    [HideInInspector]
    public GameObject mMoveEffectInstance = null;
    /// <summary>
    /// Destroys any current trail first so that only one exists, then spawns the bonus or normal
    /// trail attached to the player. If the key is missing, the field stays null.
    /// </summary>
    public void SetMoveEffect(bool bonusMode)
    {
        //우선 기존에 있던 이펙트를 정리한다.
        if (null != mMoveEffectInstance)
        {
            GameObject.Destroy(mMoveEffectInstance);
            mMoveEffectInstance = null;
        }

        string key = string.Empty;
        if (bonusMode)
        {
            key = "eff_bonusmove";
        }
        else
        {
            key = "eff_move01";
        }

        if (WSResourceManager.Instance.mEffectItemPrefabs.ContainsKey(key))
        {
            GameObject orgObj = WSResourceManager.Instance.mEffectItemPrefabs[key];
            GameObject gob = Object.Instantiate(orgObj) as GameObject;

            gob.transform.parent = this.transform.parent;

            Vector3 pos = this.transform.localPosition;
            pos.z = orgObj.transform.localPosition.z;
            gob.transform.localPosition = pos;
            gob.transform.localRotation = Quaternion.identity;
            gob.transform.localScale = orgObj.transform.localScale;

            //가젯을 타겟에 고정시킨다.
            WSGluTransform wsgt = gob.GetComponent<WSGluTransform>();
            if (null != wsgt)
            {
                wsgt.mTargetTransform = this.transform;
            }

            mMoveEffectInstance = gob;
        }

    }
}
