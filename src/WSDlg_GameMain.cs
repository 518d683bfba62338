/*
 * Drives the in-game HUD: labels and scale tweens for combo, coin, HP and boss gauges, the boss
 * countdown, battle-item buttons, a target-score panel that chases the next friend's score, and an
 * item pickup effect. Awake zeroes the labels and hides the boss widgets, and Start builds item
 * buttons from the user's equipped slots. Game code pushes values in through the public Set
 * methods, while pause requests and item use go out through the onPausePub and onUseItemPub
 * delegates. When the player passes the current target, SetRankScore moves on to the next friend's
 * score and Facebook picture through SetNextTargetScore.
 */
using UnityEngine;

/**
 * @brief 게임중에 사용하는 메인 다이얼로그.
 */
public class WSDlg_GameMain : MonoBehaviour 
{
	public WSDelegate onPausePub;
	public WSDelegate onUseItemPub;

	public UILabel mComboLabel;
	public UILabel mCoinLabel;
	public UILabel mHPLabel;
	public UILabel mBossLabel;
	public UILabel mBossCountDownLabel;

	public TweenScale mComboTS;
	public TweenScale mCoinTS;
	public TweenScale mHpPointTS;
	public TweenScale mBossTS;
	public TweenScale mBossHpTS;
	public TweenScale mHPScale;
	public TweenScale mBossPointTS;


	public GameObject mBossHpGO;
	public GameObject mBossCDGO;
	public GameObject mBossPointGO;
	public GameObject mBossPointGaugeGO;
	public GameObject mBattleItemPrefab;

	public GameObject[] mBattleItemSlot = new GameObject[ 3 ];

	/// <summary>
	/// The score the player is chasing; SetRankScore compares against it and SetNextTargetScore
	/// replaces it.
	/// </summary>
	private int mCurrTargetScore = 0;
	public GameObject mTargetScoreRoot;
	public TweenPosition mTargetScoreTP;
	public UILabel mLabelTargetScore;
	public UILabel mLabelTargetRank;
	public UILabel mLabelMyScore;


	public Transform mGotItemEffRoot;
	public TweenScale mGiftBoxTS;

	void Awake()
	{
		mComboLabel.text = "0";
		mCoinLabel.text = "0";
		mHPLabel.text = "0";

		mBossLabel.text = "0";

		// Starts in normal mode: the boss HP and countdown are hidden and the boss point gauge is
		// shown.
		SetBossMode(false);
	}

	// Use this for initialization
	void Start () 
	{
		if(null != WSGameManager.Instance.mPlayerBehaviour)
		{
			WSGameManager.Instance.mPlayerBehaviour.CalcPetSkillPlus();
		}

		if( mBossPointTS )
		{
			// Sets the gauge's starting width to half, and SetBossPoint then tweens it from there
			// toward 0/100 + 0.01 = 0.01.
			mBossPointTS.transform.localScale = new Vector3(0.5f, 1.0f, 1.0f);
			SetBossPoint( 0, 100 );
		}



		// 아이템.
		for( int i = 0; i < 3; ++i )
		{
			// Only slots 0 to 2 are read, and a slot whose item ID is zero or below gets no
			// button.
			int iItemID = UserData.Instance.GetUsingBattleItemIDBySlot( i );
			if( iItemID <= 0 )
			{
				continue;
			}

			GameObject obj = NGUITools.AddChild(mBattleItemSlot[i], mBattleItemPrefab);

			WSBattleItemContent content = obj.GetComponent<WSBattleItemContent>();
			if( content )
			{
				content.Init( UserData.Instance.GetUserItemUnitByItemID(iItemID) , OnUseBattleItemSubsc);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// This value is refreshed every frame from the game manager rather than pushed in by a
		// setter.
		if(mLabelMyScore)
		{
			mLabelMyScore.text = WSGameManager.Instance.RankPoint.ToString();
		}
	}

	void OnPause()
	{
		if( null != WSGameManager.Instance.mPlayerBehaviour )
		{
			if( onPausePub != null )
			{
				// Pause is published only while a player exists, a handler is attached and the
				// game is not already paused.
				if( false == WSGameManager.Instance.mPauseGame )
				{
					onPausePub(null);
				}
			}
		}
	}


	/**
	 * @brief 사용중인 무기(아이템) 버튼을 클릭후 실제 아이템 타입을 체크해서 다른 함수를 호출해 준다.
	 */
	void OnUseBattleItemSubsc(object param)
	{
		WSBattleItemContent battleItem = param as WSBattleItemContent;

		Debug.Log("priteriaLog/////////// OnUseBattleItemSubsc");

		if( null == battleItem )
		{
			return;
		}
		
		if( null == WSGameManager.Instance.mPlayerBehaviour )
		{
			Debug.Log("priteriaLog/////////// mPlayerBehavior null ");

			return;
		}

		if(WSGameManager.Instance.mPauseGame)
		{
			Debug.Log("priteriaLog/////////// WSGameManager.Instance.mPauseGame ");

			return;
		}


		WSHaveItem itemInfo = battleItem.GetItemContentInfo();
		// The item ID is published before the local count drops, and then the button redraws with
		// the new count.
		onUseItemPub(itemInfo.itemID);
		itemInfo.count--;
		
		battleItem.UpdateContent();
	}


	public void SetBossMode(bool state)
	{
		if(mBossHpGO)
		{
			mBossHpGO.SetActive(state);
		}
		
		if(mBossCDGO)
		{
			mBossCDGO.SetActive(state);
		}

		if(mBossPointGO)
		{
			mBossPointGO.SetActive(!state);
		}
	}
	
	public void SetComboPoint(int point)
	{
		if(mComboLabel)
		{
			mComboLabel.text = point.ToString();
		}

		if(mComboTS)
		{
			mComboTS.Reset();
			mComboTS.Play(true);
		}
	}

	public void SetCoinPoint(int point)
	{
		if(mCoinLabel)
		{
			mCoinLabel.text = point.ToString();
		}

		if(mCoinTS)
		{
			mCoinTS.Reset();
			mCoinTS.Play(true);
		}
	}

	public void SetHPPoint(int point, int max)
	{
		if(mHPLabel)
		{
			mHPLabel.text = point.ToString();
		}
		
		if(mHpPointTS)
		{
			mHpPointTS.Reset();
			mHpPointTS.Play(true);
		}

		if( mHPScale )
		{
			// Each call tweens from the current scale, so a new value continues from wherever the
			// last tween stopped.
			mHPScale.from = mHPScale.transform.localScale;
			// Width and height follow the HP ratio plus 0.1, so HP 50 of 100 gives 0.6.
			mHPScale.to.x = (float)point / (float)max + 0.1f;
			mHPScale.to.y = (float)point / (float)max + 0.1f;
			mHPScale.to.z = 1.0f;

			mHPScale.Reset();
			mHPScale.Play(true);
		}
	}

	public void SetBossPoint( int point, int max )
	{
		// A point above max is ignored, and the gauge keeps its last target.
		if( point > max )
		{
			return;
		}

		if(mBossPointTS)
		{
			mBossPointTS.from = mBossPointTS.transform.localScale;
			// The added 0.01 keeps a sliver visible at zero; 25 of 100 gives 0.26.
			mBossPointTS.to.x = (float)point / (float)max + 0.01f;
			mBossPointTS.to.y = 1.0f;
			mBossPointTS.to.z = 1.0f;

			mBossPointTS.Reset();
			mBossPointTS.Play(true);
		}
	}

	public void SetBossTime(float remain)
	{
		if(mBossCountDownLabel)
			mBossCountDownLabel.text = remain.ToString("f2");
	}

	public void SetBossHPPoint(int point, int max)
	{
		if(mBossHpTS)
		{
			mBossHpTS.from = mBossHpTS.transform.localScale;
			mBossHpTS.to.x = (float)point / (float)max + 0.01f;
			mBossHpTS.to.y = 1.0f;
			mBossHpTS.to.z = 1.0f;
			
			mBossHpTS.Reset();
			mBossHpTS.Play(true);
		}
	}

	public void HideTargetScore()
	{
		if( null != mTargetScoreRoot )
		{
			mTargetScoreRoot.SetActive(false);
		}
	}

	public void InitTargetScore()
	{
		SetNextTargetScore(0);
	}

	public void SetRankScore(int score)
	{
		// This is negative only once the score has passed the current target. The next target is
		// then loaded; otherwise the label is rewritten with the same target.
		int iCompare = mCurrTargetScore - score;
		if( 0 > iCompare )
		{
			SetNextTargetScore(score);
		}
		else
		{
			mLabelTargetScore.text = mCurrTargetScore.ToString();
		}
	}

	public void SetNextTargetScore(int rankScore)
	{
		// In guest mode no target is shown and mCurrTargetScore stays unchanged.
		if(UserData.Instance.mbGuestMode == true)
		{
			return;
		}


		// While a target is being chased, a TargetPlayer figure with that friend's picture is
		// spawned under the drop-item root and sent moving left.
		WSNetGetUserBuddyScoreByIDAndStageData currTargetScore = UserData.Instance.GetCurrTargetScore();

		if(null != currTargetScore)
		{
			GameObject resObj = Resources.Load("Prefabs/UI/dlg_GameMain/TargetPlayer") as GameObject;
			
			if( resObj )
			{
				GameObject Obj = NGUITools.AddChild(WSGameManager.Instance.mDropItemRoot.gameObject, resObj);
				if( Obj )
				{
					WSTargetPlayer slot = Obj.GetComponent<WSTargetPlayer>();
					if( slot )
					{
						
						slot.Init(WSTargetPlayer.eTargetMoveDirection.TMD_GOTOLEFT);
						slot.SetUserPicture(currTargetScore.AuthID);
					}
				}
			}
		}

		// The next target is looked up from the score just reached; InitTargetScore passes 0.
		WSNetGetUserBuddyScoreByIDAndStageData obj = UserData.Instance.GetNextTargetScore(rankScore);
		if(null != obj)
		{
			if( null != mTargetScoreRoot )
			{
				mTargetScoreRoot.SetActive(true);
			}

			if( null != mTargetScoreTP )
			{

				mTargetScoreTP.Reset();
				mTargetScoreTP.Play(true);

				// The shown rank is one less than the current ranking, with an English suffix: 2
				// gives "2nd" and 4 gives "4th".
				int rnk = UserData.Instance.GetCurrRanking() - 1;
				if(rnk == 1)
				{
					mLabelTargetRank.text = rnk.ToString()+"st";
				}
				else if(rnk == 2)
				{
					mLabelTargetRank.text = rnk.ToString()+"nd";
					
				}
				else if(rnk == 3)
				{
					mLabelTargetRank.text = rnk.ToString()+"rd";
				}
				else
				{
					mLabelTargetRank.text = rnk.ToString()+"th";
				}

				// The picture reply arrives in OnFriendResponse, which puts it on the first
				// UITexture under the target panel.
				FB.API("/"+obj.AuthID + "/picture", Facebook.HttpMethod.GET, OnFriendResponse);

				Debug.Log("priteriaLog/////////0214 rankinfo222222 authID = " + obj.AuthID);
			}

			mCurrTargetScore = obj.PlayScore;
			
			if( null != mLabelTargetScore )
			{
				mLabelTargetScore.text = mCurrTargetScore.ToString();
			}
		}
		else
		{
			// With no further target, the panel is hidden.
			if( null != mTargetScoreRoot )
			{
				mTargetScoreRoot.SetActive(false);
			}
		}
	}

	private void  OnFriendResponse(FBResult result)
	{		
		Debug.Log("priteriaLog : OnFriendResponse Call!");
		if(result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else
		{
			Debug.Log("priteriaLog/////////////0214 Textcomming!!");

			if(mTargetScoreRoot != null)
			{
				UITexture utex = mTargetScoreRoot.GetComponentInChildren<UITexture>();
				
				if( null != utex )
				{
					utex.mainTexture = result.Texture;
				}
				
				Debug.Log("Success Response:" + result.Texture.name);
			}
		}
	}



	// 보물상자 효과.
	public void OnGetMaterialItem(int id)
	{
		Table.ITEM material = DataManager.GetITEMData(id);

		// The effect object comes from a pool, so after parenting its transform is reset for
		// reuse.
		GameObject effObj = PoolManager.Spawn("EffectGotItem");
		if( null == effObj )
		{
			return;
		}
		
		effObj.transform.parent = mGotItemEffRoot;
		effObj.transform.localPosition = Vector3.zero;
		effObj.transform.localRotation = Quaternion.identity;
		effObj.transform.localScale = Vector3.one;
		
		UISprite spr = effObj.GetComponentInChildren<UISprite>();
		// The sprite name is the item's RESOURCE field from the item table.
		spr.spriteName = material.RESOURCE;
		spr.MakePixelPerfect();

		// Every tween in the effect restarts, so a reused instance replays from the beginning.
		UITweener [] ts = effObj.GetComponentsInChildren<UITweener>();
		foreach( UITweener t in ts )
		{
			t.Reset();
			t.Play(true);
		}
		
		if( mGiftBoxTS )
		{
			mGiftBoxTS.Reset();
			mGiftBoxTS.Play(true);
		}
	}

}
