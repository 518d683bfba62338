/*
 * Drives one play session through a single state machine in Update: load stage resources, let the
 * player pick a witch, show the stage title, play until the boss point threshold, fight the boss,
 * run a bonus stage, then report the stage result to the server and either load the next stage or
 * end the game. Dialog callbacks, tween and timer completions and network result handlers advance
 * the state by assigning mGamePlayState; the Request* states send one request from Update and park
 * in a Waiting* state until the matching handler runs. The score properties (BossPoint, RankPoint,
 * GoldPoint, BonusPoint) push each change to the main UI when it exists, and BossPoint also
 * triggers middle-boss and boss spawning. Spawn methods build the background, player, pets and
 * boss by attaching behaviours, colliders, bullet managers and animation state machines to prefabs
 * from the resource manager, parented under the layer roots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WSGameManager : MonoBehaviour
{
	/// <summary>
	/// Gameplay phases. Each Request* state sends its request once from Update and immediately
	/// moves to its Waiting* partner. Update does nothing in a Waiting* state, so only the network
	/// result handler can leave it. FadeIn, FadeOut, ShowClearStage and ShowGameOver also idle
	/// until a fade, dialog or callback changes the state.
	/// </summary>
	public enum eGAMEPLAYSTATE
	{
		GPS_None = 0,
		GPS_LoadingStage,
		GPS_LoadingWitch,
		GPS_ShowTitle,
		GPS_Playing,
		GPS_FadeOut,
		GPS_FadeIn,
		GPS_TitleBoss,
		GPS_LoadingBoss,
		GPS_Boss,
		GPS_TitleBonus,
		GPS_LoadingBonus,
		GPS_Bonus,
		GPS_RequestEndUserPlayStage,
		GPS_WaitingResultEndUserPlayStage,
		GPS_RequestGetPlayStageRankingListOfID,
		GPS_WaitingResultGetPlayStageRankingListOfID,
		GPS_ShowClearStage,
		GPS_RequestStartUserPlayStage,
		GPS_WaitingResultStartUserPlayStage,
		GPS_RequestGetNextPlayStageRankingListOfID,
		GPS_WaitingResultGetNextPlayStageRankingListOfID,
		GPS_RequestEndUserPlay,
		GPS_WaitingResultEndUserPlay,
		GPS_RequestEndUserPlayLastStage,
		GPS_ShowGameOver
	}
	
	/// <summary>
	/// Current phase. Update switches on it every frame, and most callbacks check it before acting,
	/// so a callback that arrives in an unexpected phase is ignored or shows a state-error popup.
	/// </summary>
	private eGAMEPLAYSTATE mGamePlayState;

	/// <summary>
	/// Layer parents. Spawned objects are parented under these, and the sweep methods
	/// (OnKillMonstersAndBullets, OnUseTNTItem, BGScrollSpeedUp) find their targets by searching
	/// the children of mMobRoot, mMonBulletRoot and mBGRoot.
	/// </summary>
	[SerializeField]
	public Transform mBGRoot;//1-3
	[SerializeField]
	public Transform mBackEffectRoot;//1-4
	[SerializeField]
	public Transform mDropItemRoot;//1-5
	[SerializeField]
	public Transform mMonBulletRoot;//1-6
	[SerializeField]
	public Transform mBulletRoot;//1-7
	[SerializeField]
	public Transform mMobRoot;//1-8
	[SerializeField]
	public Transform mPlayerRoot;//1-9
	[SerializeField]
	public Transform mFrontEffectRoot;//1-10
	[SerializeField]
	public Transform mTopEffectRoot;//2-1
	[SerializeField]
	public Transform mBossEffectRoot;//2-2
	[SerializeField]
	public Transform mAnchorRoot;//2-3
	[SerializeField]
	public Transform mMainUIRoot;//2-8

	[SerializeField]
	public Transform mCameraTransform; //카메라

	[SerializeField]
	public GameObject mRankPointPrefab;//1점짜리 별
	[SerializeField]
	public GameObject mRankPointBossPrefab;//10점짜리 별
	[SerializeField]
	public GameObject mMonHPBarPrefab;//몬스터 체력바
	[SerializeField]
	public GameObject mComboPrefab;//콤보
	[SerializeField]
	public GameObject mGotItemEffPrefab;
	
	/// <summary>
	/// Combo reward table keyed by combo level. CalcBonusPoint only ever looks up the key one above
	/// mCurrComboLevel, so levels are reached in order starting at 1.
	/// </summary>
	private Dictionary<int, Table.BONUS_CREATE> mBonusCreate;
	/// <summary>
	/// Highest combo level already rewarded in the current combo. It is reset to 0 together with
	/// mBonusPoint when a combo breaks outside the bonus phases.
	/// </summary>
	private int mCurrComboLevel;

	[HideInInspector]
	public Table.BOSS_CREATE mBossCreate;
	[HideInInspector]
	public Table.BOSS_CREATE mMiddleBossCreate;
	/// <summary>
	/// True from the moment the boss is spawned until OnBossPlayResult. While it is true, the
	/// BossPoint setter cannot trigger another boss.
	/// </summary>
	private bool mBossMonsterCreated;
	private bool mSubBossMonsterCreated;
	// From the boss threshold to the boss title; a witch chosen meanwhile goes back to awaiting the boss.
	private bool mbBossAwaited;
	
	/// <summary>
	/// Singleton reference. It is assigned in both Awake and Start, and it is not cleared anywhere
	/// in this class.
	/// </summary>
	private static WSGameManager mInst = null;
	public static WSGameManager Instance
	{
		get{return mInst;}
	}
	
	private WSMonsterManager mMonsterManager;
	private WSBonusStageManager mBonusManager;
	
	private GameObject mBonusStageScroll;
	
	[HideInInspector]
	public WSPlayerBehavior mPlayerBehaviour;
	private GameObject mBGGameObject;
	
	private bool mFreezeMode;
	private bool mMagnetMode;
	private bool mInvincibleMode;
	/// <summary>
	/// Set to true once a witch owned by another user is selected. Nothing here resets it, and it
	/// is sent with every end-of-stage and end-of-play request.
	/// </summary>
	private bool mbRentUse;

	[HideInInspector]
	public WSCharacterInfo mCurrCharacterInfo;
	
	/// <summary>
	/// One-shot loading flags read by the LoadingStage case. The next-stage flow clears
	/// mbLoadStageData and mbLoadedBGM so the background and music load again, while the pool
	/// manager and pets are created only once per scene.
	/// </summary>
	private bool mInitPoolManager;
	private bool mbLoadStageData;
	private bool mbLoadedPetData;
	private bool mbLoadedBGM;
	private bool mbShowTitle;
	
	/// <summary>
	/// Two pet slots indexed by the slot number passed to SpawnPetProc. An empty slot stays null,
	/// and every use checks for null first.
	/// </summary>
	[HideInInspector]
	public WSPetBehaviour[] mPetBehaviours = new WSPetBehaviour[2];
	
	[HideInInspector]
	public bool mPauseGame;
	[HideInInspector]
	public WSDlg_GameMain mUIGameMain;
	
	/// <summary>
	/// Gold total at the start of the current stage. Requests report GoldPoint - mCoinStage as the
	/// stage's gold; for example, 1500 - 1200 reports 300.
	/// </summary>
	private int mCoinStage;
	/// <summary>
	/// Sum of 0.0101 * SkillGold over the spawned pets that have SkillGold &gt; 0. On game over the
	/// gold is multiplied by this fraction and the result added.
	/// </summary>
	private float mGoldPlus;
	/// <summary>
	/// User level captured at scene start and again before each stage request. The stage-clear
	/// handler compares it with the current level.
	/// </summary>
	private int mUserLevel;
	/// <summary>
	/// Battle item ID -&gt; number of uses this stage. It is serialized into the end-of-stage and
	/// end-of-play requests and cleared after a successful result or when the next stage loads.
	/// </summary>
	private Dictionary<int, int> mSpentBattleItem = new Dictionary<int, int>();
	
	private int mBossPoint;
	public int BossPoint
	{
		get{ return mBossPoint;}
		set
		{
			mBossPoint = value;
			// Clamped to 0..999999 before the UI update and the threshold checks, so a negative
			// value arrives as 0.
			mBossPoint = Mathf.Clamp(mBossPoint, 0, 999999);
			if(mUIGameMain)
			{
				mUIGameMain.SetBossPoint(mBossPoint, mBossCreate.CODITION_POINT);
			}

			// Thresholds are checked only while Playing. Assigning BossPoint = 0 in the
			// boss-result and countdown handlers therefore cannot start another boss.
			if(mGamePlayState == eGAMEPLAYSTATE.GPS_Playing)
			{
				// When the current middle-boss entry's point threshold is reached, its creator is
				// handed to the monster manager and the next entry is fetched using the current
				// points. At most one middle boss is added per assignment; if the next entry is
				// also already reached, it waits for the next BossPoint change.
				if(null != mMiddleBossCreate 
				&& (mMiddleBossCreate.CODITION_POINT <= mBossPoint))
				{
					if(mMonsterManager)
					{
						mMonsterManager.AddMiddleBossCreater(mMiddleBossCreate.BOSS, mMiddleBossCreate);
						mMiddleBossCreate = DataManager.GetNextMiddleBossCreate(BossPoint, UserData.Instance.sStageID);
						Debug.Log("nmkLog///////////////MiddleBoss Createeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeee");
					}
				}	
					           
				// The stage boss is triggered once per fight: monster creation stops, the state
				// moves to LoadingBoss (which waits for the remaining creators to drain), and
				// mbBossAwaited lets a witch selected in the meantime return to LoadingBoss
				// instead of Playing.
				if(!mBossMonsterCreated 
				&& (mBossCreate.CODITION_POINT <= mBossPoint))
				{
					Debug.Log("nmkLog///////////////BossMonster Createeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeee");
					if(mMonsterManager)
					{
						mMonsterManager.StopCreateMonster = true;
					}
					mGamePlayState = eGAMEPLAYSTATE.GPS_LoadingBoss;
					mbBossAwaited = true;
					WSSoundManager.Instance.StopBGM(2.0f);
				}
			}
		}
	}
	
	
	private int mRankPoint;
	public int RankPoint
	{
		get{ return mRankPoint;}
		set
		{
			mRankPoint = value;
			if(mUIGameMain)
			{
				mUIGameMain.SetRankScore(mRankPoint);
			}
		}
	}
	
	private int mGoldPoint;
	public int GoldPoint
	{
		get{ return mGoldPoint;}
		set
		{
			mGoldPoint = value;
			if(mUIGameMain)
			{
				mUIGameMain.SetCoinPoint(mGoldPoint);
			}
		}
	}
	
	private int mBonusPoint;
	public int BonusPoint
	{
		get{ return mBonusPoint;}
		set
		{
			mBonusPoint = value;
			if(mUIGameMain)
			{
				mUIGameMain.SetComboPoint(mBonusPoint);
			}
		}
	}

	/// <summary>
	/// A kill (dead = true) adds one to the combo and grants at most one combo level per call. For
	/// example, at level 0 with key 1 requiring 10, the tenth kill adds that entry's rank points
	/// and gold and moves to level 1. A call with false breaks the combo, but not during the bonus
	/// title, bonus loading or bonus phases.
	/// </summary>
	public void CalcBonusPoint(bool dead)
	{
		if(dead)
		{
			mBonusPoint ++;
			// ContainsKey stops the rewards once the table has no next level; the combo count
			// keeps rising but earns nothing more.
			if(mBonusCreate.ContainsKey(mCurrComboLevel+1)
			&& (mBonusPoint >= mBonusCreate[mCurrComboLevel+1].CODITION_COMBO))
			{
				RankPoint = RankPoint + mBonusCreate[mCurrComboLevel+1].POINT_RANK;
				GoldPoint = GoldPoint + mBonusCreate[mCurrComboLevel+1].REWARD_GOLD;
				mCurrComboLevel ++;
			}
		}
		else
		{
			// Combo breaks are ignored during the three bonus phases, so the combo carries through
			// the bonus stage.
			if((mGamePlayState != eGAMEPLAYSTATE.GPS_Bonus)
			&& (mGamePlayState != eGAMEPLAYSTATE.GPS_LoadingBonus)
			&& (mGamePlayState != eGAMEPLAYSTATE.GPS_TitleBonus))
			{
				mBonusPoint = 0;
				mCurrComboLevel = 0;
			}
		}
		
		if(mUIGameMain)
		{
			mUIGameMain.SetComboPoint(mBonusPoint);
		}
	}
	
	#region 아이템사용
	
	public bool FreezeMode
	{
		get{
			return mFreezeMode;
		}
		set{
			mFreezeMode = value;
		}
	}
	
	public bool MagnetMode
	{
		get{
			return mMagnetMode;
		}
		set{
			mMagnetMode = value;
		}
	}
	
	public bool InvincibleMode
	{
		get{
			return mInvincibleMode;
		}
		set{
			mInvincibleMode = value;
			
			// Any assignment, including a repeated one, updates the background scroll speed, shows
			// or starts fading out the bonus scroll effect, and sets the invincible flag on the
			// player's collidee if a player exists.
			BGScrollSpeedUp(mInvincibleMode);
			
			if(mInvincibleMode)
			{
				ShowBonusEffectScroll();
				
				if(null != mPlayerBehaviour)
				{
					WSPlayerCollidee playerCollider = mPlayerBehaviour.gameObject.GetComponent<WSPlayerCollidee>();
					if(playerCollider)
					{
						playerCollider.mbInvincibleMode = true;
					}
					mPlayerBehaviour.SetMoveEffect(mInvincibleMode);
				}
			}			
			else
			{
				HideBonusEffectScroll();
				if(null != mPlayerBehaviour)
				{
					WSPlayerCollidee playerCollider = mPlayerBehaviour.gameObject.GetComponent<WSPlayerCollidee>();
					if(playerCollider)
					{
						playerCollider.mbInvincibleMode = false;
					}
					mPlayerBehaviour.SetMoveEffect(mInvincibleMode);
				}
			}
				
			
		}
	}

	#endregion
	
	/// <summary>
	/// Awake runs before Start, so the singleton is available to other components' Start methods,
	/// and the screen begins a short fade-out.
	/// </summary>
	private void Awake()
	{
		mInst = this;
		// Baseline for the level-up comparison made after a stage clear.
		mUserLevel = UserData.Instance.mUserInfoData.ULevel;
		
		Dialog.dlg_FadeOut(null, 0.1f);
	}
	
	// Use this for initialization
	void Start ()
	{
		mInst = this;
		
		mGamePlayState = eGAMEPLAYSTATE.GPS_None;
		
		//World 초기화
		World.Instance.Init();
		
		//리소스매니저 로드
		WSResourceManager.Instance.Load();
		
		// Boss and middle-boss thresholds for the stage, and the combo reward table, are read
		// before any points can be scored. The middle-boss lookup uses the current BossPoint,
		// which is 0 here.
		mBossCreate = DataManager.GetBOSSCREATE(UserData.Instance.sStageID);
		mMiddleBossCreate = DataManager.GetNextMiddleBossCreate(BossPoint, UserData.Instance.sStageID);
		DataManager.GetBonusCreateList(out mBonusCreate);
		mCurrComboLevel = 0;
		
		mInitPoolManager = false;
		mbLoadStageData = false;
		mbLoadedPetData = false;
		mbLoadedBGM = false;

		// Loading starts with the next Update, once the resource manager reports IsLoaded.
		mGamePlayState = eGAMEPLAYSTATE.GPS_LoadingStage;
	}

	void OnClearGuestMode()
	{
		Dialog.dlg_Popup(eMsgBoxType.OK, DataManager.GetStringDescTable(93), new vDelegate(StartGuestModeFade), null, 1.5f);
	}

	void OnFinishGuestMode(UITweener tween)
	{
		Application.LoadLevel(0);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each case either waits on a condition or performs its one-time work and changes
		// mGamePlayState, so one-shot cases run for a single frame.
		switch(mGamePlayState)
		{
		case eGAMEPLAYSTATE.GPS_LoadingStage:
			{
				// Nothing happens until the resource manager has finished loading, so this case is
				// polled every frame until then.
				if(WSResourceManager.Instance.IsLoaded)
				{
					// create pool manager
					if(!mInitPoolManager)
					{
						// The pool manager is created once per scene on a new GameObject; later
						// stages skip it.
						GameObject obj = new GameObject("06_PoolManager");
						obj.AddComponent<PoolManager>();
						
						mInitPoolManager = true;
					}
					
					// create player stage object.
					if(!mbLoadStageData)
					{
						// A new stage's background is spawned and the screen fades in.
						// OnFinishFadeIn then decides between witch selection (no player yet) and
						// the stage title (player carried over from the previous stage).
						SpawnBG();
						
						// fade in
						mGamePlayState = eGAMEPLAYSTATE.GPS_FadeIn;
						Dialog.dlg_FadeIn(OnFinishFadeIn, 2.0f);
						
						mbLoadStageData = true;
					}
					else
					{
						// When stage data is already loaded, the state goes straight to Playing
						// with no fade or title.
						mGamePlayState = eGAMEPLAYSTATE.GPS_Playing;
					}
					
					if(!mbLoadedPetData)
					{
						// Pets spawn here, before any witch is chosen, so their player transform
						// is set later by SpawnPlayerCharacter.
						SpawnPets();
						mbLoadedPetData = true;
					}
					
					if(!mbLoadedBGM)
					{
						WSSoundManager.Instance.PlayBGM(true);
						mbLoadedBGM = true;
					}
					
					// The middle-boss entry is refetched for the current BossPoint on every frame
					// spent in this case that has resources loaded. This restores the entry that
					// the stage-clear handler set to null.
					mMiddleBossCreate = DataManager.GetNextMiddleBossCreate(BossPoint, UserData.Instance.sStageID);
				}
			}break;
		case eGAMEPLAYSTATE.GPS_LoadingWitch:
			{
				// Polls until the selected witch's resources (requested in OnSelectedWitch) finish
				// loading. The player is spawned after the next state is chosen, in the same
				// frame.
				if(WSResourceManager.Instance.IsLoaded)
				{
					// The stage title is shown only once. Witches selected after a death go
					// back to playing, or to waiting for the boss.
					if(!mbShowTitle)
					{
						mGamePlayState = eGAMEPLAYSTATE.GPS_ShowTitle;
					}
					else
					{
						// A replacement witch resumes the fight: back to LoadingBoss if the boss
						// threshold was crossed but the boss title has not appeared yet, otherwise
						// back to Playing.
						mGamePlayState = mbBossAwaited ? eGAMEPLAYSTATE.GPS_LoadingBoss : eGAMEPLAYSTATE.GPS_Playing;
					}
                    SpawnPlayerCharacter(mCurrCharacterInfo.witchInfo.CharacterID,
                                         mCurrCharacterInfo.witchInfo.AttackLevel,
								         mCurrCharacterInfo.witchInfo.HPLevel);
				}
			}break;
		case eGAMEPLAYSTATE.GPS_ShowTitle:
			{
				// Runs for one frame: the help tip and stage title appear, and the state is
				// already Playing while the two-second timer runs.
				Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_FIRST_PLAY, true);
				
				mGamePlayState = eGAMEPLAYSTATE.GPS_Playing;
				
				// Stage Title
                Dialog.dlg_StageTitle((UserData.Instance.sStageID - 1) / WSConstantsTable.sMaxStagePerLevel + 1, UserData.Instance.sStageID);
				// The title dialog above receives the level number (sStageID - 1) /
				// sMaxStagePerLevel + 1 using integer division; with 5 stages per level, stage 7
				// gives 6 / 5 + 1 = 2. After two seconds OnFinishShowTitle opens the main UI and
				// starts monster spawning.
				WSEventTimer.Instance.AddTimer("showtitle", 2.0f, OnFinishShowTitle, 0, WSEventTimer.eAddStyle.AddNew);
				
				mbShowTitle = true;
			}break;
		case eGAMEPLAYSTATE.GPS_FadeOut:
			{
			}break;
		case eGAMEPLAYSTATE.GPS_FadeIn:
			{
			}break;
		case eGAMEPLAYSTATE.GPS_LoadingBonus:
			{
				//show Loading Bonus
				Dialog.dlg_BonusTitle(OnFinishBonusTitle);
								
				mGamePlayState = eGAMEPLAYSTATE.GPS_TitleBonus;
				
				WSSoundManager.Instance.PlayBGMFromResourceManager("BGM_BONUS01", false);
			}break;
		case eGAMEPLAYSTATE.GPS_LoadingBoss:
			{
				// The boss title waits until every queued monster creator has finished, since
				// creation was stopped when the threshold was crossed. The mMonsterManager
				// reference is used without a null check here.
				if(mMonsterManager.mMonsterCreaters.Count <= 0)
				{
					Dialog.dlg_BossTitle(UserData.Instance.sStageID);
					Dialog.dlg_DarkSquare(true);
					
					// A four-second timer tween on this object calls OnFinishBossTitle, which
					// spawns the boss; the tween component removes itself when finished.
					WSTweenInstantTimer tween = WSTweenInstantTimer.Begin(gameObject, 4.0f);
					tween.finishProc = FinishProc.DestroyComponent;
					tween.onFinished = OnFinishBossTitle;
					
					mGamePlayState = eGAMEPLAYSTATE.GPS_TitleBoss;
					mbBossAwaited = false;
					
					WSSoundManager.Instance.PlayBGMFromResourceManager("BGM_BOSS01", true);
				}
			}break;
		case eGAMEPLAYSTATE.GPS_RequestEndUserPlayStage:
			{
				// Each Request case sends its request exactly once because the state is changed in
				// the same frame.
				RequestEndUserPlayStage();
				mGamePlayState = eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlayStage;
			}break;
		case eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlayStage:
			{
			}break;
		case eGAMEPLAYSTATE.GPS_RequestGetPlayStageRankingListOfID:
			{
				RequestGetPlayStageRankingListOfID(OnNetResultGetPlayStageRankingListOfID);
				mGamePlayState = eGAMEPLAYSTATE.GPS_WaitingResultGetPlayStageRankingListOfID;
			}break;
		case eGAMEPLAYSTATE.GPS_WaitingResultGetPlayStageRankingListOfID:
			{
			}break;
		case eGAMEPLAYSTATE.GPS_ShowClearStage:
			{
			}break;
		case eGAMEPLAYSTATE.GPS_RequestStartUserPlayStage:
			{
				RequestStartUserPlayStage();
				mGamePlayState = eGAMEPLAYSTATE.GPS_WaitingResultStartUserPlayStage;
			}break;
		case eGAMEPLAYSTATE.GPS_WaitingResultStartUserPlayStage:
			{
			}break;
		case eGAMEPLAYSTATE.GPS_RequestGetNextPlayStageRankingListOfID:
			{
				// The same ranking request as the stage-clear step, but the Next waiting state
				// routes OnNetResultGetPlayStageRankingListOfID to its stage-loading branch
				// instead of the stage-clear dialog.
				RequestGetPlayStageRankingListOfID(OnNetResultGetPlayStageRankingListOfID);
				mGamePlayState = eGAMEPLAYSTATE.GPS_WaitingResultGetNextPlayStageRankingListOfID;
			}break;
		case eGAMEPLAYSTATE.GPS_WaitingResultGetNextPlayStageRankingListOfID:
			{
			}break;
		case eGAMEPLAYSTATE.GPS_RequestEndUserPlay:
			{
				// Normal end of play; OnResultEndUserPlay handles the reply.
				RequestEndUserPlay();
				mGamePlayState = eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlay;
				
				WSSoundManager.Instance.StopBGM(0.5f);
			}break;
		case eGAMEPLAYSTATE.GPS_RequestEndUserPlayLastStage:
			{
				// After the last stage, the request goes through OnClearAllStage, which ends the
				// game without a game-over fade.
				RequestEndUserPlay(true);
				mGamePlayState = eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlay;
				WSSoundManager.Instance.StopBGM(0.5f);
			}break;
		case eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlay:
			{
			}break;
		case eGAMEPLAYSTATE.GPS_ShowGameOver:
			{
			}break;
		}
	}
	
	public void SetContinue()
	{
		// Continue after game over: every witch whose owner is the local user becomes selectable
		// again, while borrowed witches stay marked as played, and the witch-choice dialog reopens
		// with the music restarted.
		Debug.Log("nmkLog///// UserData.Instance.mPlayWitchInfos.Count " + UserData.Instance.mPlayWitchInfos.Count);
		
		foreach(WSPlayWitchInfos witchInfo in UserData.Instance.mPlayWitchInfos)
		{
			if(witchInfo.charInfo.witchInfo != null)
			{
				Debug.Log("nmkLog///// WitchInfo.UserID " + witchInfo.charInfo.witchInfo.UserID + ", myID : " + WSNetworkManager.Instance.UserID);
				
				if(witchInfo.charInfo.witchInfo.UserID == WSNetworkManager.Instance.UserID)
				{
					Debug.Log("nmkLog//////// witchInfo.played = false : " + witchInfo.played);
					
					witchInfo.played = false;
				}
			}
			else
			{
				Debug.Log("nmkLog///// WitchInfo.charinfo null ");
			}
		}
		
		Debug.Log("nmkLog//////// Dialog.dlg_ChoiceWitch1 : ");
		
		Dialog.dlg_ChoiceWitch();

		Debug.Log("nmkLog//////// Dialog.dlg_ChoiceWitch2 : ");
		
		WSSoundManager.Instance.PlayBGM(true);
	}
	
	private void SpawnPlayerCharacter(int charIdx, int _attackLevel, int _hpLevel)
	{
		// The character, attack-level and HP-level rows are fetched before the prefab check, so a
		// missing prefab returns without spawning anything and leaves mPlayerBehaviour unchanged.
		Table.CHARACTER		chrData		= DataManager.GetCHARACTER(charIdx);
		Table.CHARACTER_LEVEL attackData = DataManager.GetCHARACTERLEVEL (charIdx, _attackLevel);
		
		Table.CHARACTER_HP  hpData		= DataManager.GetCHARACTERHP(charIdx, _hpLevel);
		
		if(!WSResourceManager.Instance.mCharacterPrefabs.ContainsKey(charIdx))
			return;
		
		GameObject mResource = WSResourceManager.Instance.mCharacterPrefabs[charIdx];

		// create player character
		GameObject obj = GameObject.Instantiate(mResource) as GameObject;
		obj.transform.parent = mPlayerRoot;
		Vector3 initPos = WSConstantsTable.sWitchInitPos;
		// The table's start position is used, but z is kept from the prefab so the witch stays on
		// its prefab's depth layer.
		initPos.z = mResource.transform.localPosition.z;
		obj.transform.localPosition = initPos;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		
		WSPlayerInput.Instance.Reset();
		// Input is reset for the new witch, and its movement scale is set from the user's control
		// sensitivity.
		WSPlayerInput.Instance.scale = Vector3.one * UserData.Instance.GetControlSense();
		
		WSBulletManager mBulletManager = obj.AddComponent<WSBulletManager>();
		mBulletManager.Init(mBulletRoot, obj.transform, WSConstantsTable.sBulletSpawnOffet, mMobRoot, eWSDirection.WSD_TORIGHT);
		// The bullet manager is given the witch's own shot plus the weapon of every type-1
		// character, so any recall state can fire that character's bullet; CurrBullet then selects
		// the witch's own shot.
		mBulletManager.AddBulletFactory(attackData.SHOOTID, false);
	
		Dictionary<int, Table.CHARACTER> characterList = null;
		DataManager.GetAllCharactersByType(1, out characterList);
		foreach(Table.CHARACTER data in characterList.Values)
		{
			mBulletManager.AddBulletFactory(data.weapon, false);
		}
		
		mBulletManager.CurrBullet = attackData.SHOOTID;
		
		// add behaviour, state
		WSPlayerBehavior mPlayerBehavior = obj.AddComponent<WSPlayerBehavior>();
		// Each spawn gets its own animation state machine. Idle is registered and made initial
		// first, then up and down reuse the same stand sprite prefix with their own input
		// triggers.
		WSStateMachine mState = new WSStateMachine();
		mPlayerBehavior.SetAnimStateManchine(mState);
		
		string resname = chrData.RESOURCE;
		UISprite sprite = obj.GetComponentInChildren<UISprite>();
		UISpriteAnimation animation = obj.GetComponentInChildren<UISpriteAnimation>();
		string stateName = string.Empty;
		
		stateName = "aniidle";
		WSCharacterAnimState idleState = new WSCharacterAnimState(sprite, animation, resname+"_stand_");
		idleState.mbLoop = true;
		idleState.mTransitionStyle = WSCharacterAnimState.eTransitionStyle.None;
		WSPlayerInputTrigger idleTrigger = new WSPlayerInputTrigger(mState, stateName, WSPlayerInput.Instance);
		mState.AddState(stateName, idleState, idleTrigger);
		mState.InitializeState(idleState, idleTrigger);
		
		stateName = "aniup";
		WSCharacterAnimState upState = new WSCharacterAnimState(sprite, animation, resname+"_stand_");
		upState.mbLoop = true;
		upState.mTransitionStyle = WSCharacterAnimState.eTransitionStyle.None;
		WSPlayerInputTrigger upTrigger = new WSPlayerInputTrigger(mState, stateName, WSPlayerInput.Instance);
		mState.AddState(stateName, upState, upTrigger);
		
		stateName = "anidown";
		WSCharacterAnimState downState = new WSCharacterAnimState(sprite, animation, resname+"_stand_");
		downState.mbLoop = true;
		downState.mTransitionStyle = WSCharacterAnimState.eTransitionStyle.None;
		WSPlayerInputTrigger downTrigger = new WSPlayerInputTrigger(mState, stateName, WSPlayerInput.Instance);
		mState.AddState(stateName, downState, downTrigger);
		
		stateName = "anidie";
		// The die state has no trigger, so input cannot enter it; it can only be entered by name.
		WSCharacterAnimState deadState = new WSCharacterAnimState(sprite, animation, resname+"_die_");
		deadState.mbLoop = true;
		deadState.mTransitionStyle = WSCharacterAnimState.eTransitionStyle.None;
		mState.AddState(stateName, deadState, null);
		
		foreach(Table.CHARACTER data in characterList.Values)
		{
			string reName = data.RESOURCE;
			stateName = "anirecall" + reName;
			// One recall state is added per type-1 character, named "anirecall" + that character's
			// RESOURCE. Its sprite prefix combines both resource names, and the MultiFrameIn
			// transition plays the "_Change_" frames first.
			WSCharacterAnimState recallState = new WSCharacterAnimState(sprite, animation, reName + "_" + resname + "_stand_");
			recallState.mbLoop = true;
			recallState.mTransitionStyle = WSCharacterAnimState.eTransitionStyle.MultiFrameIn;
			recallState.mTansitionSpriteName = reName + "_" + resname + "_Change_";
			
			mState.AddState(stateName, recallState, null);
		}
		
		mPlayerBehavior.mSoundHit = chrData.SOUND_HIT;
		mPlayerBehavior.mSoundDead = chrData.SOUND_DEAD;
		
		// Voice key chosen by character index: 1 and 2 have their own keys, and every other index
		// uses the third.
		if(charIdx == 1)
		{
			mPlayerBehavior.mSoundFileKey = "LUNA";
		}
		else if(charIdx == 2)
		{
			mPlayerBehavior.mSoundFileKey = "ROSE";
		}
		else
		{
			mPlayerBehavior.mSoundFileKey = "MIKA";
		}
		
		WSPlayerCollidee mPlayerCollidee = obj.AddComponent<WSPlayerCollidee>();
		mPlayerCollidee.mMaxHP = hpData.HP;
		mPlayerCollidee.mAddHP = 0;
		mPlayerCollidee.HP = hpData.HP;
		mPlayerCollidee.mCollisionType = WSCollider.CollisionType.CTRect;
		mPlayerCollidee.mSize.Set(chrData.SIZE_X, chrData.SIZE_Y);
		// Collision starts disabled on the spawned witch's collidee; nothing here enables it.
		mPlayerCollidee.mbEnableCollide = false;
		mPlayerCollidee.onHPZeroProc = mPlayerBehavior.OnHPZero;
		mPlayerCollidee.onLoseHPProc = mPlayerBehavior.OnLoseHP;
		
		WSPlayerCollider mPlayerCollider = obj.AddComponent<WSPlayerCollider>();
		// The player's collider targets the drop-item layer with piercing and a fixed damage of
		// 10000, so touching dropped items registers a hit without its power being reduced.
		mPlayerCollider.mTargetRoot = mDropItemRoot;
		mPlayerCollider.DamagePower = 10000;
		mPlayerCollider.mSize.Set(chrData.SIZE_X, chrData.SIZE_Y);
		mPlayerCollider.mPiercing = true;
		mPlayerCollider.mbDecreasePowerOnPiercing = false;
		
		mPlayerBehaviour = mPlayerBehavior;
		
		// Pets spawned earlier get the new player's transform, and OnPlayerCreated is called on
		// each occupied slot.
		if(null != mPetBehaviours[0])
		{
			mPetBehaviours[0].mPlayerTransform = mPlayerBehaviour.transform;
			mPetBehaviours[0].OnPlayerCreated();
		}
		
		if(null != mPetBehaviours[1])
		{
			mPetBehaviours[1].mPlayerTransform = mPlayerBehaviour.transform;
			mPetBehaviours[1].OnPlayerCreated();
		}
		
		if(mUIGameMain)
		{
			// The next target score is refreshed against the current rank points for the new
			// witch.
			mUIGameMain.SetNextTargetScore(mRankPoint);
		}
	}
	
	private void SpawnPets()
	{
		// Slots 0 and 1 are filled from the user's equipped pets; empty slots are skipped and stay
		// null.
		for (int cnt = 0; cnt < 2; cnt++)
		{
			WSPetInfo petInfo = UserData.Instance.GetUsingPetInfoBySlot(cnt);
			if(null != petInfo)
			{
				SpawnPetProc(petInfo, cnt);
			}
		}
		
		// Pet skill bonuses are applied to the player only if one already exists; on the first
		// load none does.
		if(null != mPlayerBehaviour)
			mPlayerBehaviour.CalcPetSkillPlus();
	}
	
	private void SpawnPetProc(WSPetInfo petInfo, int cnt)
	{
		// A pet whose prefab is not loaded is skipped, leaving its slot empty, and its gold skill
		// is not added to mGoldPlus.
		if(!WSResourceManager.Instance.mPetPrefabs.ContainsKey(petInfo.petData.PetID))
				return;
		
		GameObject mResource = WSResourceManager.Instance.mPetPrefabs[petInfo.petData.PetID];
		Table.PET petData = DataManager.GetPETData(petInfo.petData.PetID);
		
		GameObject obj = GameObject.Instantiate(mResource) as GameObject;
		obj.transform.parent = mPlayerRoot;
		
		Vector3 initPos = WSConstantsTable.sWitchStartPos;
		initPos.z = mResource.transform.localPosition.z;
		
		obj.transform.localPosition = initPos;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = mResource.transform.localScale;
		
		WSPetBehaviour mPetBehaviour = obj.AddComponent<WSPetBehaviour>();
		// ActionType 2 pets sit 50 units directly above or below the player; other pets sit 40
		// units ahead and 40 above or below. Slot 0 takes the negative y offset and slot 1 the
		// positive.
		if (petInfo.petData.ActionType == 2)
		{
			if (cnt == 0)
			{
				mPetBehaviour.mOffset = new Vector3(0.0f, -50.0f, initPos.z);
			}
			else
			{
				mPetBehaviour.mOffset = new Vector3(0.0f, 50.0f, initPos.z);
			}
		}
		else
		{
			if (cnt == 0)
			{
				mPetBehaviour.mOffset = new Vector3(40.0f, -40.0f, initPos.z);
			}
			else
			{
				mPetBehaviour.mOffset = new Vector3(40.0f, 40.0f, initPos.z);
			}
		}
		
		// The player transform is null on the first load, when no witch has been chosen yet.
		if(mPlayerBehaviour)
		{
			mPetBehaviour.mPlayerTransform = mPlayerBehaviour.transform;
		}
		else
		{
			mPetBehaviour.mPlayerTransform = null;
		}
		mPetBehaviour.mMoveType = petInfo.petData.ActionType;
		// A SkillHP of 10 gives 0.101. The gold skill uses the same 0.0101 scale, and the power
		// skill is passed through unscaled.
		mPetBehaviour.mSkillHPUp = 0.0101f * petInfo.petData.SkillHP;
		mPetBehaviour.mSkillPowerUp = petInfo.petData.SkillPower;
		
		mPetBehaviours[cnt] = mPetBehaviour;
		
		WSBulletManager mBulletManager = obj.AddComponent<WSBulletManager>();
		mBulletManager.Init(mBulletRoot, obj.transform, WSConstantsTable.sBulletSpawnOffet, mMobRoot, eWSDirection.WSD_TORIGHT);
		mBulletManager.AddBulletFactory(petData.WEAPON, false);
		mBulletManager.CurrBullet = petData.WEAPON;
		mBulletManager.AdditionalBulletDamage = petInfo.petData.PetPower;
		
		if(petInfo.petData.SkillGold > 0)
		{
			// Accumulated across pets and never reset here. It is used once in OnPlayerDead when
			// the game is over.
			mGoldPlus += 0.0101f * petInfo.petData.SkillGold;
		}
	}
	
	private void SpawnBG()
	{
		// The stage background is instantiated under mBGRoot and kept so OnFinishFadeOut can
		// destroy it before the next stage.
		GameObject obj = GameObject.Instantiate(WSResourceManager.Instance.mBGPrefab) as GameObject;
		obj.transform.parent = mBGRoot;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		mBGGameObject = obj;
	}
	
	private void SpawnMonsterManager()
	{
		// The monster manager is added to the mob root once and reused, and ResetStage is called
		// for the current stage on every title finish.
		if(null == mMonsterManager)
		{
			mMonsterManager = mMobRoot.gameObject.AddComponent<WSMonsterManager>();
		}
		
		mMonsterManager.ResetStage(UserData.Instance.sStageID);
	}
	
	private void SpawnBossMonster(int idx)
	{
		// The boss uses one shared prefab. It spawns one boss-width past the right edge of the
		// screen, and its appearance comes entirely from sprite prefixes built from the boss's
		// RESOURCE.
		Table.BOSS bossData = DataManager.GetBOSS(idx);
		
		GameObject mResource = WSResourceManager.Instance.mBossPrefabs;
		GameObject obj = GameObject.Instantiate(mResource) as GameObject;
		obj.transform.parent = mMobRoot;
		obj.transform.localPosition = new Vector3(WSConstantsTable.sScreenMaxPos.x + bossData.SIZE_X, 0.0f, mResource.transform.localPosition.z);
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		
		// add behaviour, state
		WSBossMonBehaviour mBossMonBehaviour = obj.AddComponent<WSBossMonBehaviour>();
		WSStateMachine mState = new WSStateMachine();
		mBossMonBehaviour.SetAnimStateManchine(mState);
		
		UISprite sprite = obj.GetComponentInChildren<UISprite>();
		UISpriteAnimation animation = obj.GetComponentInChildren<UISpriteAnimation>();
		string stateName = string.Empty;
		
		stateName = "aniidle";
		WSCharacterAnimState idleState = new WSCharacterAnimState(sprite, animation, "Boss_"+bossData.RESOURCE+"_Forward_");
		idleState.mbLoop = true;
		mState.AddState(stateName, idleState, null);
		mState.InitializeState(idleState, null);
		
		stateName = "aniattack01";
		WSCharacterAnimState attackState1 = new WSCharacterAnimState(sprite, animation, "Boss_"+bossData.RESOURCE+"_Attack_");
		attackState1.mbLoop = false;
		mState.AddState(stateName, attackState1, null);
		
		// The second and third attack states are registered only if the atlas contains a sprite
		// whose name starts with their prefix. Code that plays "aniattack02" or "aniattack03" must
		// allow for those states being absent.
		List<UIAtlas.Sprite> spriteList = sprite.atlas.spriteList;
		string name = "Boss_"+bossData.RESOURCE+"_Attack02_";
		bool bFound = false;
		for (int cnt = 0, max = spriteList.Count; cnt < max; cnt ++)
		{
			UIAtlas.Sprite curSprite = spriteList[cnt];
			if(curSprite.name.StartsWith(name))
			{
				bFound = true;
				break;
			}
		}
		
		if(bFound)
		{
			stateName = "aniattack02";
			WSCharacterAnimState attackState2 = new WSCharacterAnimState(sprite, animation, "Boss_"+bossData.RESOURCE+"_Attack02_");
			attackState2.mbLoop = false;
			mState.AddState(stateName, attackState2, null);
		}
		
		name = "Boss_"+bossData.RESOURCE+"_Attack03_";
		bFound = false;
		for (int cnt = 0, max = spriteList.Count; cnt < max; cnt ++)
		{
			UIAtlas.Sprite curSprite = spriteList[cnt];
			if(curSprite.name.StartsWith(name))
			{
				bFound = true;
				break;
			}
		}
		
		if(bFound)
		{
			stateName = "aniattack03";
			WSCharacterAnimState attackState3 = new WSCharacterAnimState(sprite, animation, "Boss_"+bossData.RESOURCE+"_Attack03_");
			// The third attack loops, unlike the other two attack states.
			attackState3.mbLoop = true;
			mState.AddState(stateName, attackState3, null);
		}
		
		stateName = "anidamage";
		WSCharacterAnimState demagedState = new WSCharacterAnimState(sprite, animation, "Boss_"+bossData.RESOURCE+"_Hit_");
		demagedState.mbLoop = false;
		mState.AddState(stateName, demagedState, null);
		
		mBossMonBehaviour.mBossData = bossData;
		// The countdown is scaled by 0.001, so a table value of 90000 becomes 90.0.
		mBossMonBehaviour.mTimeCountdown = mBossCreate.time_countdown * 0.001f;
		mBossMonBehaviour.mTimeBonus = mBossCreate.TIME_BONUS;
		
		WSCollidee mCollidee = obj.AddComponent<WSCollidee>();
		mCollidee.mMaxHP = bossData.HP;
		mCollidee.HP = bossData.HP;
		mCollidee.mCollisionType = WSCollider.CollisionType.CTRect;
		mCollidee.mSize.Set(bossData.SIZE_X, bossData.SIZE_Y);
		mCollidee.onHPZeroProc = mBossMonBehaviour.OnHPZero;
		mCollidee.onLoseHPProc = mBossMonBehaviour.OnLoseHP;
		// Collision starts disabled on the boss's collidee, and when the collidee is disabled it
		// disables the collider too.
		mCollidee.mbEnableCollide = false;
		
		WSCollider mCollider = obj.AddComponent<WSCollider>();
		mCollider.mTargetRoot = Instance.mPlayerRoot;
		mCollider.DamagePower = bossData.POWER;
		mCollider.mSize.Set(bossData.SIZE_X, bossData.SIZE_Y);
		mCollider.mPiercing = true;
		mCollider.mbDecreasePowerOnPiercing = false;
		
		mCollidee.onDisableProc = mCollider.OnDisable;
		
		WSBulletManager mBulletManager = obj.AddComponent<WSBulletManager>();
		Vector3 bulletOffset = WSConstantsTable.sBulletSpawnOffet * -1.0f;
		// Bullets spawn from the boss's left edge: the spawn offset is negated and its x is
		// replaced by -SIZE_X / 2, firing toward the player root.
		bulletOffset.x = bossData.SIZE_X * -0.5f;
		mBulletManager.Init(mMonBulletRoot, obj.transform, bulletOffset, mPlayerRoot, eWSDirection.WSD_TOLEFT);
		// Bullets start stopped after the first weapon factory is registered.
		mBulletManager.StopBullet = true;
		mBulletManager.AddBulletFactory(bossData.weapon01, true);
	}
	
	/// <summary>
	/// Called once when the first background finishes moving. Entering the bonus phase starts the
	/// bonus stage manager; returning to Playing means the bonus stage has ended, so the stage
	/// result is sent.
	/// </summary>
	private void OnCompleteChangeBonusStage()
	{
		//초기화 및 시작.
		if(mGamePlayState == eGAMEPLAYSTATE.GPS_Bonus)
		{
			if(null == mBonusManager)
			{
				mBonusManager = mMobRoot.gameObject.AddComponent<WSBonusStageManager>();
			}
			mBonusManager.mStageID = UserData.Instance.sStageID;
			mBonusManager.InitBonusStage(mBonusManager.mStageID);
			
			if(mPlayerBehaviour)
			{
				mPlayerBehaviour.SetMoveEffect(true);
			}
			
			ShowBonusEffectScroll();
		}
		else if(mGamePlayState == eGAMEPLAYSTATE.GPS_Playing)
		{
			// This is how a cleared stage reaches the server: SetBonusStage(false) sets Playing,
			// the background moves back down, and this callback switches to
			// RequestEndUserPlayStage.
			mGamePlayState = eGAMEPLAYSTATE.GPS_RequestEndUserPlayStage;
		}

		if(mPlayerBehaviour)
		{
			mPlayerBehaviour.OnEndMoveBonusStage();
		}
	}
	
	private void BGPosUpNScrollSpeedUp(bool up)
	{
		if(mBGRoot)
		{
			// Only the first background behaviour receives the completion callback, so
			// OnCompleteChangeBonusStage runs once per move. With no background behaviours under
			// mBGRoot it never runs.
			bool bFirst = false;
			WSBGBehaviour[] scripts = mBGRoot.gameObject.GetComponentsInChildren<WSBGBehaviour>();
			foreach(WSBGBehaviour bg in scripts)
			{
				bg.SetScrollSpeedUp(up);
				if(!bFirst)
				{
					bg.SetPositonUp(up, OnCompleteChangeBonusStage);
					bFirst = true;
				}
				else
				{
					bg.SetPositonUp(up, null);
				}
			}
		}
	}
	
	/// <summary>
	/// The state is set after the background tween starts, so the completion callback sees Bonus or
	/// Playing.
	/// </summary>
	public void SetBonusStage(bool state)
	{
		BGPosUpNScrollSpeedUp(state);
		
		if(state)
		{
			mGamePlayState = eGAMEPLAYSTATE.GPS_Bonus;
		}
		else
		{
			mGamePlayState = eGAMEPLAYSTATE.GPS_Playing;
			
			if(mPlayerBehaviour)
			{
				mPlayerBehaviour.SetMoveEffect(false);
			}
			
			// Bonus music fades out over two seconds when leaving the bonus stage.
			WSSoundManager.Instance.StopBGM(2.0f);
			
			HideBonusEffectScroll();
		}
		
		if(mPlayerBehaviour)
		{
			mPlayerBehaviour.OnStartMoveBonusStage();
		}
	}
	
	/// <summary>
	/// The player reference is dropped as soon as HP reaches zero, and occupied pet slots are told,
	/// before OnPlayerDead decides between another witch and game over.
	/// </summary>
	public void OnPlayerHPZero()
	{
		mPlayerBehaviour = null;
		
		if(null != mPetBehaviours[0])
		{
			mPetBehaviours[0].OnPlayerHPZero();
		}
		
		if(null != mPetBehaviours[1])
		{
			mPetBehaviours[1].OnPlayerHPZero();
		}
	}
	
	public void StopGame(int mMode)
	{
		// Mode 1 sets the stage-clear-exit flag on the request; every other value clears it.
		// Either way the reply goes to OnResultStopGamePlay.
		if(mMode == 1)
		{
			RequestEndUserPlay(false,true,true);
		}
		else
		{
			RequestEndUserPlay(false,true,false);
		}

		// The state jumps straight to the waiting state, since the request was sent directly
		// instead of through Update.
		mGamePlayState = eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlay;
		WSSoundManager.Instance.StopBGM(0.5f);
	}
	
	public void StartGuestModeFade ()
	{
		Dialog.dlg_FadeOut(OnFinishGuestMode, 1.5f);
	}
	
	public void OnPlayerDead()
	{
		mPlayerBehaviour = null;

		// The dead witch's resources are unloaded before the next witch is chosen.
		WSResourceManager.Instance.UnloadCharacterResource(mCurrCharacterInfo);
		
		// If it finishs, finish action
		bool bGameOver = true;
		// The game is over only when every entry in the play-witch list has been played. An empty
		// list therefore counts as game over.
		foreach (var info in UserData.Instance.mPlayWitchInfos)
		{
			if(info.played == false)
			{
				bGameOver = false;
				break;
			}
		}

		if(bGameOver)
		{
			if(mGoldPlus > 0.0f)
			{
				// Pet gold bonus is applied once, at game over, with the fraction truncated; 0.101
				// on 500 gold adds 50 for 550.
				GoldPoint = GoldPoint + (int)(mGoldPlus * GoldPoint);
			}

			Dialog.dlg_GameOver(OnCloseGameOverDlgSubsc, mRankPoint, mGoldPoint);
			
			WSSoundManager.Instance.PlayBGMFromResourceManager("BGM_STAGERESULT01", false);
			
			mGamePlayState = eGAMEPLAYSTATE.GPS_ShowGameOver;
		}
		else
		{
			// Another witch is still available, so the witch-choice dialog opens; OnSelectedWitch
			// continues from there.
			Dialog.dlg_ChoiceWitch();
		}
	}
	
	public void OnPlayerHPChanged(int hp, int max)
	{
		if(mUIGameMain)
		{
			mUIGameMain.SetHPPoint(hp, max);
		}
	}
	
	public void OnBossDead()
	{
		// Pending creators are dropped, and the remaining monsters and enemy bullets are removed.
		// OnBossPlayResult then chooses the next phase.
		mMonsterManager.ClearMonsterCreaterList();
		OnKillMonstersAndBullets();
		
		Dialog.dlg_DarkSquare(false);
		
		// Stop bgm
		WSSoundManager.Instance.StopBGM(2.0f);
	}
	
	public void OnBossCountZero()
	{
		Dialog.dlg_DarkSquare(false);
		WSSoundManager.Instance.StopBGM(0.5f);
		
		// BossPoint is reset and monster creation stays stopped when the boss timer runs out; the
		// phase change comes from OnBossPlayResult.
		BossPoint = 0;
		
		if(mMonsterManager)
		{
			mMonsterManager.StopCreateMonster = true;
		}
	}
	
	public void OnBossPlayResult(bool bKill)
	{
		// Clears the spawned flag so a later stage can trigger its boss again. A kill continues to
		// the bonus stage; otherwise the game ends through RequestEndUserPlay.
		mBossMonsterCreated = false;
		
		if(bKill)
		{
			mGamePlayState = eGAMEPLAYSTATE.GPS_LoadingBonus;
		}
		else
		{
			mGamePlayState = eGAMEPLAYSTATE.GPS_RequestEndUserPlay;
		}
		
		if(mUIGameMain)
		{
			mUIGameMain.SetBossMode(false);
		}
		
		// The state was just moved out of Playing, so this reset updates the UI without triggering
		// either threshold.
		BossPoint = 0;
	}
	
	public void OnKillMonstersAndBullets()
	{
		// Every collidee under the mob root gets HP set to 0, and every bullet and effect bullet
		// under the monster bullet root is force-destroyed. Player bullets are untouched.
		WSCollidee[] collides = mMobRoot.GetComponentsInChildren<WSCollidee>();
		foreach(WSCollidee enemy in collides)
		{
			enemy.HP = 0;
		}
		
		WSBullet[] monBullets = mMonBulletRoot.GetComponentsInChildren<WSBullet>();
		foreach(WSBullet bullet in monBullets)
		{
			bullet.OnForceDestroy();
		}
		
		WSEffectBullet[] monEffBullets = mMonBulletRoot.GetComponentsInChildren<WSEffectBullet>();
		foreach(WSEffectBullet bullet in monEffBullets)
		{
			bullet.OnForceDestroy();
		}
	}
	
	/// <summary>
	/// The TNT damage value is applied once to every collidee under the mob root, including a boss,
	/// with no source.
	/// </summary>
	public void OnUseTNTItem(int damage)
	{
		WSCollidee[] collides = mMobRoot.GetComponentsInChildren<WSCollidee>();
		foreach(WSCollidee enemy in collides)
		{
			enemy.OnBeDamaged(damage, null);
		}
	}
	
	private void OnFinishGame(UITweener tween)
	{
		// Final gold and rank are handed to UserData before OnFinishPlayGame. Pause is undone
		// before scene 1 loads so the next scene does not start with timeScale 0.
		UserData.Instance.mObtainCoin = mGoldPoint;
		UserData.Instance.mObtainPoint = mRankPoint;
		
		UserData.Instance.OnFinishPlayGame();
		
		if(mPauseGame)
		{
			mFreezeMode = false;
			mPauseGame = false;
			Time.timeScale = 1.0f;
		}
		
		Application.LoadLevel(1);
	}

	public void PauseGame(bool state, bool showDlg = true)
	{
		// Repeated calls with the current state are ignored, so the pause dialog is not opened
		// twice.
		if(mPauseGame == state)
		{
			return;
		}
		
		mPauseGame = state;
		
		if(mPauseGame)
		{
			if(showDlg)
			{
				Dialog.dlg_PauseGame(OnClosePauseGameSubsc, mRankPoint, mGoldPoint);
			}
			
			// Time.timeScale 0 freezes scaled time while paused, and unpausing restores it to 1.
			Time.timeScale = 0.0f;
		}
		else
		{
			Time.timeScale = 1.0f;
		}
	}
	
	public void SetBossHP(int hp, int max)
	{
		if(mUIGameMain)
		{
			mUIGameMain.SetBossHPPoint(hp, max);
		}
	}
	
	public void SetBossCountDown(float remain)
	{
		if(mUIGameMain)
		{
			mUIGameMain.SetBossTime(remain);
		}
	}

	private void OnFinishBonusScrollFadeInOut(UITweener tween)
	{
		DestroyonusEffectScroll();
	}
	
	private void ShowBonusEffectScroll()
	{
		// The bonus scroll effect is loaded from Resources and added under the player root only if
		// none exists, so repeated calls keep a single instance.
		if(null == mBonusStageScroll)
		{
			GameObject prefab = Resources.Load("Prefabs/UI/dlg_GameMain/BonusStageScroll") as GameObject;
			mBonusStageScroll = NGUITools.AddChild(mPlayerRoot.gameObject, prefab);
		}
	}
	
	private void HideBonusEffectScroll()
	{
		if(mBonusStageScroll)
		{
			// Hiding plays the effect's alpha tween in reverse and destroys it when that finishes.
			// Without a TweenAlpha component the effect stays.
			TweenAlpha alpha = mBonusStageScroll.GetComponent<TweenAlpha>();
			if(alpha)
			{
				alpha.onFinished = OnFinishBonusScrollFadeInOut;
				alpha.Play(false);
			}
		}
	}
	
	private void DestroyonusEffectScroll()
	{
		if(mBonusStageScroll)
		{
			GameObject.Destroy(mBonusStageScroll);
			mBonusStageScroll = null;
		}
	}

	private void BGScrollSpeedUp(bool up)
	{
		if(mBGRoot)
		{
			WSBGBehaviour[] scripts = mBGRoot.gameObject.GetComponentsInChildren<WSBGBehaviour>();
			foreach(WSBGBehaviour bg in scripts)
			{
				bg.SetScrollSpeedUp(up);
			}
		}
	}
	
	private void OnFinishBonusTitle(UITweener o)
	{
		// Bonus title finished: the background moves up and the bonus phase begins.
		SetBonusStage(true);
	}
	
	private void OnFinishBossTitle(UITweener o)
	{
		// Spawns the boss row selected by this stage's boss-create entry and shows the boss UI.
		SpawnBossMonster(mBossCreate.BOSS);
		
		mBossMonsterCreated = true;
		mGamePlayState = eGAMEPLAYSTATE.GPS_Boss;
		
		if(mUIGameMain)
		{
			mUIGameMain.SetBossMode(true);
		}
	}
	
	private void OnFinishFadeOut(UITweener tween)
	{
		// DestroyImmediate removes the old background right away, before the next stage spawns its
		// own in LoadingStage.
		if(null != mBGGameObject)
		{
			GameObject.DestroyImmediate(mBGGameObject);
			mBGGameObject = null;
		}
		
		// Unloads use sStageID, which the end-of-stage handler has already incremented.
		WSResourceManager.Instance.UnloadBGResource(UserData.Instance.sStageID);
		WSResourceManager.Instance.UnloadBossResource(UserData.Instance.sStageID);
		WSResourceManager.Instance.UnloadMiddleBossResource(UserData.Instance.sStageID);
		WSResourceManager.Instance.UnloadBGMSound(UserData.Instance.sStageID);
		
		Debug.Log("nmkLog/////////// OnFinishFadeOut : stage - " + UserData.Instance.sStageID);
		
		// sStageID has already moved past the cleared stage, so a value above sTotalStage means
		// the last stage was cleared and the whole play ends.
		if(UserData.Instance.sStageID > WSConstantsTable.sTotalStage)
		{
			Debug.Log("nmkLog/////////// EndUserStage : stage - " + UserData.Instance.sStageID);

			mGamePlayState = eGAMEPLAYSTATE.GPS_RequestEndUserPlayLastStage;
		}
		else
		{
			Debug.Log("nmkLog/////////// go to next stage : stage - " + UserData.Instance.sStageID);

			mGamePlayState = eGAMEPLAYSTATE.GPS_RequestStartUserPlayStage;
		}
	}
	
	private void OnFinishFadeIn(UITweener tween)
	{
		// No player on the first stage, so the witch-choice dialog opens; a surviving player on
		// later stages goes straight to the title.
		if(null == mPlayerBehaviour)
		{
			Dialog.dlg_ChoiceWitch();
		}
		else
		{
			mGamePlayState = eGAMEPLAYSTATE.GPS_ShowTitle;
		}
	}

	private void OnPauseSubsc(object param)
	{
		PauseGame(!mPauseGame);
	}

	private void OnUseItemSubsc(object param)
	{
		// The parameter must be a boxed int item ID. The item is used and counted only while a
		// player exists.
		int itemID = (int)param;

		if(null != mPlayerBehaviour)
		{
			//하드코딩
			Table.ITEM itemData = DataManager.GetITEMData(itemID); 		
			mPlayerBehaviour.TakeDropItem(ref itemData);
			
			Debug.Log("nmkLog//////// PlayerBehavior in : itemID : " + itemID);
			
			// Totalize spent battle item
			if(mSpentBattleItem.ContainsKey(itemID))
			{
				mSpentBattleItem[itemID] += 1;
			}
			else
			{
				mSpentBattleItem.Add(itemID, 1);
			}
		}
		else
		{
			Debug.Log("nmkLog//////// PlayerBehavior null");
		}
	}
	
	public void OnSelectedWitch(WSPlayWitchInfos witchInfo)
	{
		// Marks the witch as used before loading, so OnPlayerDead's check counts it. Update then
		// waits in LoadingWitch until the resource manager reports loaded.
		witchInfo.played = true;
		mCurrCharacterInfo = witchInfo.charInfo;
		
		// A witch whose owner ID differs from the local user's makes the rest of the play a rental
		// play.
		if(witchInfo.charInfo.witchInfo.UserID != WSNetworkManager.Instance.UserID)
		{
			mbRentUse = true;
		}
		
		WSResourceManager.Instance.LoadCharacterResource(mCurrCharacterInfo);
		mGamePlayState = eGAMEPLAYSTATE.GPS_LoadingWitch;
	}
	
	#region GamePlay status
	
	private void OnFinishShowTitle(object param)
	{
		// Runs when the two-second title timer fires. Before touching mUIGameMain it opens the
		// main UI dialog and creates or resets the monster manager, then re-enables monster
		// creation.
		mGamePlayState = eGAMEPLAYSTATE.GPS_Playing;
		
		Dialog.dlg_GameMain(OnPauseSubsc, OnUseItemSubsc);
		mUIGameMain.InitTargetScore();
		
		//모든 리소스 로드 완료되면 몬스터 매니저 생성.
		SpawnMonsterManager();

		if(mMonsterManager)
		{
			mMonsterManager.StopCreateMonster = false;
		}
	}
	
	private void OnFinishShowStageClear(object param)
	{
		// The stage-clear dialog was closed; fading out leads to OnFinishFadeOut, which unloads
		// the stage and picks the next request.
		mGamePlayState = eGAMEPLAYSTATE.GPS_FadeOut;
		Dialog.dlg_FadeOut(OnFinishFadeOut, 2.0f);
	}

	private void OnFinishShowGameOver(object param)
	{
		mGamePlayState = eGAMEPLAYSTATE.GPS_FadeOut;
		Dialog.dlg_FadeOut(OnFinishGame, 2.0f);
	}
	#endregion
	
	//g_event
	private void OnCloseStageClearDlgSubsc()
	{
		// The close is handled only while the stage-clear result is showing.
		if(mGamePlayState == eGAMEPLAYSTATE.GPS_ShowClearStage)
		{
			OnFinishShowStageClear(null);
		}
	}
	
	private void OnCloseGameOverDlgSubsc()
	{
		// Closing the game-over dialog, or any error popup wired to it, sends the final
		// end-of-play request on the next Update.
		mGamePlayState = eGAMEPLAYSTATE.GPS_RequestEndUserPlay;
	}
	
	private void OnClosePauseGameSubsc()
	{
		OnPauseSubsc(null);
	}
	
	//g_stage
	private void OnResultEndUserPlayStage(string method, object param, eWSNETERROR err)
	{
		// A successful reply is acted on only while waiting for it. Result codes 0 and 2004 both
		// count as success, advancing sStageID and starting the ranking fetch for the stage-clear
		// screen.
		if(eWSNETERROR.WSNE_NONE == err)
		{
			WSNetResultInfo res = param as WSNetResultInfo;
			if(null == res)
			{
				return;
			}
			
			if(eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlayStage == mGamePlayState)
			{
				if((0 == res.ResultCode)
				|| (2004 == res.ResultCode))
				{
					UserData.Instance.sStageID++;
					mGamePlayState = eGAMEPLAYSTATE.GPS_RequestGetPlayStageRankingListOfID;

					// Split activation get from stage end
					string[] splitStr = res.ResultReference.Split(',');
					// ResultReference is comma-separated. When it has at least three fields, the
					// third is parsed as the new ActLevel; for example, "x,y,42" sets 42.
					// Otherwise ActLevel keeps its value.
					if(splitStr.Length > 2)
					{
						int ActPoint = int.Parse(splitStr[2]);
						UserData.Instance.mUserInfoData.ActLevel = ActPoint;
					}
				}
				else
				{
					// Any other code shows the unknown-error popup with the code in Korean or
					// English; closing it ends the play through OnCloseGameOverDlgSubsc.
					Dialog.dlg_Wait(false);
					Debug.LogWarning("EndUserPlayStage error code : " + res.ResultCode.ToString());	
					
					if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_kr + "(" + res.ResultCode.ToString() + ")", 
                            new vDelegate(OnCloseGameOverDlgSubsc), null, 1.5f);
					}
					else
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_en + "(" + res.ResultCode.ToString() + ")", 
                            new vDelegate(OnCloseGameOverDlgSubsc), null, 1.5f);
					}
				}
			}
		}
		else if(eWSNETERROR.WSNE_EXCEPTION == err)
		{
			// Exception and connection errors only hide the wait dialog and show a popup with no
			// callback, so the state stays WaitingResultEndUserPlayStage.
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
			}
		}
		else if(eWSNETERROR.WSNE_WWWERROR == err)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "("+method+","+param+")", null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_PopupGameExit(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "("+method+","+param+")", null, null, 1.5f);
			}
		}
	}

	private void OnResultStartUserPlayStage(string method, object param, eWSNETERROR err)
	{
		if(eWSNETERROR.WSNE_NONE == err)
		{
			WSNetResultInfo res = param as WSNetResultInfo;
			if(null == res)
			{
				Dialog.dlg_Wait(false);
				Dialog.dlg_Popup(eMsgBoxType.OK, "res == null, OnResultStartUserPlayStage", null, null, 1.5f);
				return;
			}
			
			if(eGAMEPLAYSTATE.GPS_WaitingResultStartUserPlayStage == mGamePlayState)
			{
				if((0 == res.ResultCode)
				|| (2004 == res.ResultCode))
				{
					// ResultReference holds the new stage play ID as an integer, used by the next
					// EndUserPlayStage request.
					UserData.Instance.mUserPlayStageID = int.Parse(res.ResultReference);
					mGamePlayState = eGAMEPLAYSTATE.GPS_RequestGetNextPlayStageRankingListOfID;
				}
				else
				{
					Debug.LogWarning("StartUserPlayStage error code : " + res.ResultCode.ToString());
					
					// The screen was faded out for the stage change, so it is faded back in before
					// an error popup.
					Dialog.dlg_FadeIn(null, 0.1f);
					
					if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_kr + "(" + res.ResultCode.ToString() + ")", 
                            new vDelegate(OnCloseGameOverDlgSubsc), null, 1.5f);
					}
					else
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_en + "(" + res.ResultCode.ToString() + ")", 
                            new vDelegate(OnCloseGameOverDlgSubsc), null, 1.5f);
					}
				}
			}
			else
			{
				Dialog.dlg_Wait(false);
				Dialog.dlg_Popup(eMsgBoxType.OK, "state error, OnResultStartUserPlayStage : " + mGamePlayState.ToString(), null, null, 1.5f);
			}
		}
		else if(eWSNETERROR.WSNE_EXCEPTION == err)
		{
			Dialog.dlg_FadeIn(null, 0.1f);
			
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
			}
		}
		else if(eWSNETERROR.WSNE_WWWERROR == err)
		{
			Dialog.dlg_FadeIn(null, 0.1f);
			
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "("+method+","+param+")", null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "("+method+","+param+")", null, null, 1.5f);
			}
		}
	}
	
	private void OnResultStopGamePlay(string method, object param, eWSNETERROR err)
	{
		// Reply to StopGame. Unlike the normal game end, it sets ShowGameOver before starting the
		// fade-out, and it refreshes user info from the server whatever the result code.
		Dialog.dlg_Wait(false);
		
		if(eWSNETERROR.WSNE_NONE == err)
		{
			WSNetResultInfo res = param as WSNetResultInfo;
			if(null == res)
			{
				Dialog.dlg_Wait(false);
				Dialog.dlg_Popup(eMsgBoxType.OK, "res == null, OnResultEndUserPlay", null, null, 1.5f);
				return;
			}
			
			if(eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlay == mGamePlayState)
			{
				WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, true, false, OnCompleteUpdateUserdata);
				
				if(mUIGameMain)
				{
					mUIGameMain.HideTargetScore();
				}
				
				if((0 == res.ResultCode)
				|| (2004 == res.ResultCode))
				{
					mGamePlayState = eGAMEPLAYSTATE.GPS_ShowGameOver;
					
					// Clear total battle item
					mSpentBattleItem.Clear();
					
					OnFinishShowGameOver(null);
				}
				else
				{
					Debug.LogWarning("EndUserPlay error code : " + res.ResultCode.ToString());
					
					Dialog.dlg_Wait(false);
					
					if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_kr + "(" + res.ResultCode.ToString() + ")", 
                            new vDelegate(OnCloseGameOverDlgSubsc), null, 1.5f);
					}
					else
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_en + "(" + res.ResultCode.ToString() + ")", 
                            new vDelegate(OnCloseGameOverDlgSubsc), null, 1.5f);
					}
				}
			}
			else
			{
				Dialog.dlg_Wait(false);
				Dialog.dlg_Popup(eMsgBoxType.OK, "state error, OnResultEndUserPlay : " + mGamePlayState.ToString(), null, null, 1.5f);
			}
		}
		else if(eWSNETERROR.WSNE_EXCEPTION == err)
		{
			Dialog.dlg_Wait(false);
			
			// Last time userinfos updated.
			WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, true, false, null);
			
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
			}
		}
		else if(eWSNETERROR.WSNE_WWWERROR == err)
		{
			Dialog.dlg_Wait(false);
			
			// Last time userinfos updated.
			WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, true, false, null);
			
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "("+method+","+param+")", null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "("+method+","+param+")", null, null, 1.5f);
			}
		}
	}
	
	private void OnResultEndUserPlay(string method, object param, eWSNETERROR err)
	{
		// Normal end-of-play reply. Success clears the battle-item tally and fades out to
		// OnFinishGame; other codes show an error popup whose close sends the request again.
		if(eWSNETERROR.WSNE_NONE == err)
		{
			Dialog.dlg_Wait(false);
			
			WSNetResultInfo res = param as WSNetResultInfo;
			if(null == res)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, "res == null, OnResultEndUserPlay", null, null, 1.5f);
				return;
			}
			
			if(eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlay == mGamePlayState)
			{
				// User info is refreshed from the server before the result code is checked, so it
				// is refreshed on both success and failure.
				WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, true, false, OnCompleteUpdateUserdata);
				
				if(mUIGameMain)
				{
					mUIGameMain.HideTargetScore();
				}
				
				if((0 == res.ResultCode)
				|| (2004 == res.ResultCode))
				{
					// Clear total battle item
					mSpentBattleItem.Clear();
					
					OnFinishShowGameOver(null);
				}
				else
				{
					Debug.LogWarning("EndUserPlay error code : " + res.ResultCode.ToString());
					
					Dialog.dlg_Wait(false);
					
					if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_kr + "(" + res.ResultCode.ToString() + ")", 
                            new vDelegate(OnCloseGameOverDlgSubsc), null, 1.5f);
					}
					else
					{
						Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_en + "(" + res.ResultCode.ToString() + ")", 
                            new vDelegate(OnCloseGameOverDlgSubsc), null, 1.5f);
					}
				}
			}
			else
			{
				Dialog.dlg_Wait(false);
				Dialog.dlg_Popup(eMsgBoxType.OK, "state error, OnResultEndUserPlay : " + mGamePlayState.ToString(), null, null, 1.5f);
			}
		}
		else if(eWSNETERROR.WSNE_EXCEPTION == err)
		{
			Dialog.dlg_Wait(false);
			
			// Last time userinfos updated.
			WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, true, false, null);
			
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
			}
		}
		else if(eWSNETERROR.WSNE_WWWERROR == err)
		{
			Dialog.dlg_Wait(false);
			
			// Last time userinfos updated.
			WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, true, false, null);
			
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "("+method+","+param+")", null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "("+method+","+param+")", null, null, 1.5f);
			}
		}
	}
	
	private void OnClearAllStage(string method, object param, eWSNETERROR err)
	{
		// Last-stage reply. Any result code ends the game, with unexpected codes only logged, and
		// OnFinishGame is called directly with no fade.
		if(eWSNETERROR.WSNE_NONE == err)
		{
			WSNetResultInfo res = param as WSNetResultInfo;
			if(null == res)
			{
				return;
			}
			
			if(eGAMEPLAYSTATE.GPS_WaitingResultEndUserPlay == mGamePlayState)
			{
				//userinfo update서버에서 받은 coin, gold
				WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, true, false, OnCompleteUpdateUserdata);
				
				if((0 != res.ResultCode)
				&& (2004 != res.ResultCode))
				{
					Debug.LogWarning("EndUserPlay error code : " + res.ResultCode.ToString());
				}
				
				// Setting None stops Update from acting while the scene changes.
				mGamePlayState = eGAMEPLAYSTATE.GPS_None;
				
				OnFinishGame(null);
			}
		}
		else if(eWSNETERROR.WSNE_EXCEPTION == err)
		{
			Dialog.dlg_Wait(false);
			
			// Last time userinfos updated.
			WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, true, false, null);
			
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
			}
		}
		else if(eWSNETERROR.WSNE_WWWERROR == err)
		{
			Dialog.dlg_Wait(false);
			
			// Last time userinfos updated.
			WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, true, false, null);
			
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "("+method+","+param+")", null, null, 1.5f);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "("+method+","+param+")", null, null, 1.5f);
			}
		}
	}
	
	private void OnNetResultGetPlayStageRankingListOfID(string method, object param, eWSNETERROR err)
	{
		// The state distinguishes the two uses of the ranking request: after a stage end it shows
		// the stage-clear dialog, and before a new stage it loads that stage's resources.
		if(eGAMEPLAYSTATE.GPS_WaitingResultGetPlayStageRankingListOfID == mGamePlayState)
		{
			if(eWSNETERROR.WSNE_NONE == err)
			{
				UserData.Instance.mBuddyStageRanking.Clear();
				WSNetGetUserBuddyScoreByIDAndStageData[] results = param as WSNetGetUserBuddyScoreByIDAndStageData[];
				UserData.Instance.SetBuddyStageRankingList(results);
			}
			else if(eWSNETERROR.WSNE_COUNTZERO == err)
			{
				// With no rankings returned, the list data is set to null instead of being filled.
				UserData.Instance.mGetPlayStageRankingListData = null;
			}
			
			Dialog.dlg_Wait(false);
			
			if(mUIGameMain)
			{
				mUIGameMain.HideTargetScore();
			}
			
			// A level gained during the stage is only logged here.
			if(mUserLevel != UserData.Instance.mUserInfoData.ULevel)
			{
				Debug.Log("nmkLog//////////////////// UserLevelUp!!!!!!");
			}

            Dialog.dlg_StageClear(OnCloseStageClearDlgSubsc, mRankPoint, mGoldPoint);
			
			WSSoundManager.Instance.PlayBGMFromResourceManager("BGM_STAGERESULT01", false);
			
			mGamePlayState = eGAMEPLAYSTATE.GPS_ShowClearStage;
			
			// Rank points restart at 0 for the next stage, and the current gold becomes the
			// baseline for the next stage's gold gain.
			RankPoint = 0;
			mCoinStage = GoldPoint;
			
			// Cleared here; the LoadingStage case fetches the next stage's middle-boss entry.
			mMiddleBossCreate = null;
			
			UserData.Instance.OnStartStage();
		}
		else if(mGamePlayState == eGAMEPLAYSTATE.GPS_WaitingResultGetNextPlayStageRankingListOfID)
		{
			// The resources must be requested right after the ranking list arrives. The cleared
			// loading flags make LoadingStage spawn a new background and fade in once IsLoaded
			// turns true.
			UserData.Instance.ResetTargetScores();
			
			if(eWSNETERROR.WSNE_NONE == err)
			{
				UserData.Instance.mBuddyStageRanking.Clear();
				WSNetGetUserBuddyScoreByIDAndStageData[] results = param as WSNetGetUserBuddyScoreByIDAndStageData[];
				UserData.Instance.SetBuddyStageRankingList(results);
			}
			
			//resource manager를 이용해서 필요한 리소스 로드. List가 로드된 직후 실행해야 함.
			WSResourceManager.Instance.LoadBGResource(UserData.Instance.sStageID);
			WSResourceManager.Instance.LoadBossResource(UserData.Instance.sStageID);
			WSResourceManager.Instance.LoadMiddleBossResource(UserData.Instance.sStageID);
			WSResourceManager.Instance.LoadBGMSound(UserData.Instance.sStageID);
			
			mBossCreate = DataManager.GetBOSSCREATE(UserData.Instance.sStageID);
			
			mbLoadStageData = false;
			mbLoadedBGM = false;
			
			mGamePlayState = eGAMEPLAYSTATE.GPS_LoadingStage;
			
			mSpentBattleItem.Clear();
		}
		else
		{
			Dialog.dlg_Wait(false);
			Dialog.dlg_Popup(eMsgBoxType.OK, "state error, OnNetResultGetPlayStageRankingListOfID : " + mGamePlayState.ToString(), null, null, 1.5f);
		}
	}
	
	private void OnCompleteUpdateUserdata()
	{
		Dialog.dlg_Wait(false);
	}
	
	public void RequestEndUserPlayStage()
	{
		// Builds "id/count" pairs joined by ";" for items obtained and battle items spent this
		// stage; for example, {3:2, 7:1} becomes "3/2;7/1". An empty dictionary sends an empty
		// string.
		string itemIDs = string.Empty;
		foreach(var haveitem in UserData.Instance.mObtainItemsStage.Values)
		{
			if(!string.IsNullOrEmpty(itemIDs))
			{
				itemIDs += ";";
			}
			itemIDs += haveitem.itemID.ToString() + "/" + haveitem.count.ToString();
		}
		
		// Totalize battle item.
		string totalizeItems = string.Empty;
		foreach(KeyValuePair<int, int> itemData in mSpentBattleItem)
		{
			if(!string.IsNullOrEmpty(totalizeItems))
			{
				totalizeItems += ";";
			}
			totalizeItems += itemData.Key.ToString() + "/" + itemData.Value.ToString();
		}
		
		// Sends this stage's rank points and its gold gain (GoldPoint - mCoinStage), and shows the
		// wait dialog until OnResultEndUserPlayStage hides it.
		WSNetworkManager.Instance.EndUserPlayStage(UserData.Instance.mUserPlayStageID, RankPoint, GoldPoint - mCoinStage, itemIDs, totalizeItems, true, mbRentUse, OnResultEndUserPlayStage);
		Dialog.dlg_Wait(true);
	}
	
	public void RequestEndUserPlay(bool lastStage = false, bool bStopGame = false, bool bStageClearExit = false)
	{
		if(lastStage)
		{
			// The last-stage request sends zero score and gold with single-space item strings,
			// because the stage results were already sent by EndUserPlayStage.
			WSNetworkManager.Instance.EndUserPlay(UserData.Instance.mUserPlayID, UserData.Instance.sStageID, 0, 0, " ", " ", mbRentUse, false, OnClearAllStage);
		}
		else
		{
			string itemIDs = string.Empty;
			foreach(var haveitem in UserData.Instance.mObtainItemsStage.Values)
			{
				if(!string.IsNullOrEmpty(itemIDs))
				{
					itemIDs += ";";
				}
				itemIDs += haveitem.itemID.ToString() + "/" + haveitem.count.ToString();
			}
			
			// Totalize battle item.
			string totalizeItems = string.Empty;
			foreach(KeyValuePair<int, int> itemData in mSpentBattleItem)
			{
				if(!string.IsNullOrEmpty(totalizeItems))
				{
					totalizeItems += ";";
				}
				totalizeItems += itemData.Key.ToString() + "/" + itemData.Value.ToString();
			}
			
			// The stop-game path passes bStageClearExit and routes the reply to
			// OnResultStopGamePlay. The normal path always sends false and routes to
			// OnResultEndUserPlay.
			if(!bStopGame)
				WSNetworkManager.Instance.EndUserPlay(UserData.Instance.mUserPlayID, UserData.Instance.sStageID, RankPoint, GoldPoint - mCoinStage, 
				                                      itemIDs, totalizeItems, mbRentUse, false, OnResultEndUserPlay);
			else
				WSNetworkManager.Instance.EndUserPlay(UserData.Instance.mUserPlayID, UserData.Instance.sStageID, RankPoint, GoldPoint - mCoinStage, 
				                                      itemIDs, totalizeItems, mbRentUse, bStageClearExit, OnResultStopGamePlay);
		}
		Dialog.dlg_Wait(true);
		// Every end-of-play variant also requests the buddy score list, with the network manager
		// handling its result.
		WSNetworkManager.Instance.GetUserBuddyScoreListByID(WSNetworkManager.Instance.OnResultGetBuddyScoreListByID);
	}

	public void RequestStartUserPlayStage()
	{
		UserData.Instance.mGetPlayStageRankingListData = null;
		
		// The level baseline is refreshed at each stage start, so the stage-clear comparison only
		// sees levels gained during the stage.
		mUserLevel = UserData.Instance.mUserInfoData.ULevel; 
		WSNetworkManager.Instance.StartUserPlayStage(
			UserData.Instance.mUserPlayID, 
			UserData.Instance.mPlayLevel,
			UserData.Instance.sStageID,
			OnResultStartUserPlayStage);
	}
	
	public void RequestGetPlayStageRankingListOfID(OnReceiveNetResult subsc)
	{
		Debug.Log("nmkLog///////UserData.Instance.sStageID = " + UserData.Instance.sStageID);
		
		// Requests the buddy scores for the current sStageID. The callback passed in sees the
		// reply, and it tells the two uses apart by mGamePlayState.
		WSNetworkManager.Instance.GetUserBuddyScoreListByIDAndStage(UserData.Instance.sStageID, subsc);
	}
}
