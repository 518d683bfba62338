/*
 * Scene-wide singleton that feeds stage rows to monster creaters on a timer and runs those
 * creaters each frame. ResetStage loads the STAGE rows for a stage and rewinds the index and
 * timer. Once StopCreateMonster is set false, Update walks the rows in a cycle and adds one
 * WSMonsterCreater per row, with each row's TERM setting the delay before the next. Update then
 * calls FrameMove on every creater and drops a finished one. Spawn commands and the boss path add
 * creaters outside the cycle.
 */
using UnityEngine;
using System.Collections.Generic;
using DownloadHelpers;

public class WSMonsterManager : MonoBehaviour
{
    #region singleton
    /// <summary>
    /// Set in Awake; Instance is null before any manager has woken.
    /// </summary>
    static WSMonsterManager mInst = null;
    public static WSMonsterManager Instance
    {
        get
        {
            return mInst;
        }
    }
    #endregion

    #region member variables

    [HideInInspector]
    public List<Table.STAGE> mStageData;

    private float mMonCreateTime;
    private int mStageID = 1;

    /// <summary>
    /// Starts at -1 so the first timer expiry uses row 0.
    /// </summary>
    private int mStageDataIndex = -1;
        
    #endregion

    #region member functions

    private void Awake() {mInst = this;}
	
	private void Start() {}
	
	private void Update()
    {
        // Nothing runs while frozen or without a player, not even the creaters' FrameMove, so
        // their timers pause as well.
        if (WSGameManager.Instance.FreezeMode)
            return;

        if (null == WSGameManager.Instance.mPlayerBehaviour)
            return;

        if (!mStopCreateMonster)
        {
            mMonCreateTime -= Time.deltaTime;
            if (0f >= mMonCreateTime)
            {
                // Rows repeat in a cycle: with 3 rows the order is 0, 1, 2, 0. With no rows,
                // nothing is added and the check repeats every frame.
                mStageDataIndex++;
                if (mStageData.Count <= mStageDataIndex)
                {
                    mStageDataIndex = 0;
                }
                if (0 > mStageDataIndex)
                    mStageDataIndex = 0;

                if (mStageData.Count > mStageDataIndex)
                {
                    Table.STAGE stageData = mStageData[mStageDataIndex];
                    // TERM is the number of milliseconds until the next row; InvincibleMode cuts
                    // it to a quarter.
                    mMonCreateTime = stageData.TERM * 0.001f;

                    if (WSGameManager.Instance.InvincibleMode)
                        mMonCreateTime *= 0.25f;

                    AddMonsterCreater(stageData);
                }
            }
        }

        UpdateMonsterCreater();
	}
	
	public void DestroyMonsterCreater(WSMonsterCreater ctr)
    {
		mMonsterCreaters.Remove(ctr);
	}

    private void LoadMonsterSpawnList(int stage)
    {
        DataManager.GetSTAGE(stage, out mStageData);
    }

    #endregion

    #region monster-creater
    public List<WSMonsterCreater> mMonsterCreaters = new List<WSMonsterCreater>();

    private void AddMonsterCreater(Table.STAGE stageData)
    {
        WSMonsterCreater creater = new WSMonsterCreater(stageData, this.transform);
        mMonsterCreaters.Add(creater);
    }

    public void AddMiddleBossCreater(int idx, Table.BOSS_CREATE bossData)
    {
        WSMonsterCreater creater = new WSMonsterCreater(idx, bossData, this.transform);
        mMonsterCreaters.Add(creater);
    }

    private void UpdateMonsterCreater()
    {

        WSMonsterCreater removeCreater = null;

        foreach (WSMonsterCreater creater in mMonsterCreaters)
        {
            creater.FrameMove();
            
            if (creater.mbComplete)
                removeCreater = creater;
        }

        // Removal waits until after the loop because a List cannot change during foreach. Only the
        // last finished creater found is removed; any others go on later frames.
        if (null != removeCreater)
            mMonsterCreaters.Remove(removeCreater);
    }
    #endregion

    #region freeze

    private bool mStopCreateMonster = true; // 보스 나오면 자동으로 신경쓰지 않아도 되도록 하자
    public bool StopCreateMonster {set {mStopCreateMonster = value;} }

    #endregion

    #region spawn-command

    /// <summary>
    /// Needs a non-empty mStageData. int Range excludes the top value, so any row index can be
    /// picked.
    /// </summary>
    public void SpawnRandomMonster()
    {
        int i = Random.Range(0, mStageData.Count);
        AddMonsterCreater(mStageData[i]);
    }

    public void SpawnSpecifyMonster(int stageInfoID)
    {
        Table.STAGE stageData = DataManager.GetSTAGEInfo(stageInfoID);
        AddMonsterCreater(stageData);
    }

    public void ResetStage(int stage)
    {
        mStageDataIndex = -1;
        mMonCreateTime = 0f;
        mStageID = stage;
        LoadMonsterSpawnList(mStageID);
        StopCreateMonster = true;// 보스 나오면 자동으로 신경쓰지 않아도 되도록 하자
    }

    /// <summary>
    /// Drops only the creaters; monsters already spawned are left in the scene.
    /// </summary>
    public void ClearMonsterCreaterList()
    {
        mMonsterCreaters.Clear();
    }

    #endregion
}
