/*
 * Runs a bonus stage as a timed list of spawn entries. InitBonusStage resets all state and loads
 * the list for a stage, so it has to be called before the first Update. While in mode 0, each
 * entry's TERM delays the next one. Each entry becomes a WSBonusCreater that is stepped every
 * frame. Once the list is used up, the stage waits for every creator to finish and then ends the
 * bonus stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WSBonusStageManager : MonoBehaviour {
	
	[HideInInspector] public int		mStageID		= 1;
	
	List<Table.STAGE_BONUS> 	mStageData		= null;
	/// <summary>
	/// Starts at -1, so the first expiry of the timer moves it to entry 0.
	/// </summary>
	int 						mStageDataIndex	= -1;
	/// <summary>
	/// Starts at 0, so entry 0 is added on the first active frame. TERM is in milliseconds: a TERM
	/// of 1500 adds the next entry 1.5 s later.
	/// </summary>
	float						mMonCreateTime	= 0f;
	/// <summary>
	/// While this is true, the timer is frozen and mode stays 0, so the stage cannot move on to
	/// mode 1.
	/// </summary>
	bool						mStopCreateMonster = false;
	
	List<WSBonusCreater>		mBonusCreaters = new List<WSBonusCreater>();
	/// <summary>
	/// 0 adds entries, 1 waits for the creators to drain, and 2 means the bonus stage has been
	/// ended.
	/// </summary>
	int							mBonusStageMode = 0; 
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(WSGameManager.Instance.FreezeMode)
			return ;
		
		if(null == WSGameManager.Instance.mPlayerBehaviour )
			return ;
		
		if( 0 == mBonusStageMode )
		{
			if( !mStopCreateMonster  )
			{
				mMonCreateTime -= Time.deltaTime;
				if( mMonCreateTime <= 0.0f )
				{
					mStageDataIndex++;
					if( mStageDataIndex < 0 )
						mStageDataIndex = 0;
					
					if( mStageData.Count > mStageDataIndex )
					{
						Table.STAGE_BONUS info = mStageData[mStageDataIndex];
						
						mMonCreateTime = info.TERM / 1000.0f;
						AddMonsterCreater(info);
					}
					else
					{
						mBonusStageMode = 1;
					}
				}
			}		
		}
		else if( 1 == mBonusStageMode )
		{
			if( mBonusCreaters.Count <= 0 )
			{
				mBonusStageMode = 2;
				WSGameManager.Instance.SetBonusStage( false );
			}
		}

		
		UpdateMonsterCreater();
	}
	
	
	public void InitBonusStage( int stage )
	{
		mStageID = stage;
		
		if( null != mStageData )
		{
			mStageData.Clear();
			mStageData = null;
		}
		
		mStageDataIndex		= -1;
		mMonCreateTime		= 0.0f;
		mStopCreateMonster	= false;
				
		mBonusCreaters.Clear();
		mBonusStageMode = 0;
		
		LoadMonsterSpawnList( mStageID );
	}
	
		
	void LoadMonsterSpawnList( int stage )
	{
		DataManager.GetStageBonusList( stage, out mStageData );
	}
	
	
	public bool StopCreateMonster
	{
		set { mStopCreateMonster = value;}
	}
	
	//--------------------------------------------------------------------
	//몹 생성 루틴
	void AddMonsterCreater( Table.STAGE_BONUS stageData )
	{
		WSBonusCreater creater = new WSBonusCreater(stageData, this.transform);
		mBonusCreaters.Add(creater);
	}
	 
	void UpdateMonsterCreater()
	{
        // Removal happens after the loop because the list cannot change while foreach is running.
        // Only the last finished creator is removed per frame; any others are removed on later
        // frames.
        WSBonusCreater deleteCreater = null;
		foreach(WSBonusCreater creater in mBonusCreaters)
		{
			creater.FrameMove();
            if (creater.mbComplete == true)
				deleteCreater = creater;
		}
		
        if (deleteCreater != null)
		{
			mBonusCreaters.Remove(deleteCreater);
		}
	}
}
