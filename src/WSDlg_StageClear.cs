/*
 * Shows the result dialog in one of three modes chosen by Init: 0 when opened from pause, 1 on
 * stage clear, and any other value as a failure message. Init fills the obtained-item grid from
 * the user's collected items and sets the title sprite, rank, score, coin and visible buttons for
 * the mode. It keeps the mode in mMode, so the button handlers know whether to unfreeze the game
 * or ask before leaving. The two paging handlers spring the item panel by 700 units, which is
 * seven 100-unit cells. Closing through OnDestroy also sets Time.timeScale back to 1.
 */
using UnityEngine;


/**
 * @brief 스테이지 클리어 메시지 띄우는 쪽.
 */
public class WSDlg_StageClear : MonoBehaviour  
{
	public vDelegate onCloseDlgPub;

	public UILabel mTitleGetItemLabel;
	public UILabel mGetRankLabel;
	public UILabel mGetPointLabel;
	public UILabel mGetCoinLabel;

	public UILabel mSettingLabel;
	public UILabel mCloseLabel;
	public UILabel mContinueLabel;
	public UILabel mLobbyLabel;
	public UILabel mNextLabel;
	public UISprite mTitleSprite;

	public GameObject mRankRoot;
	public GameObject mCoinRoot;
	public GameObject mScoreRoot;

	public GameObject mContinueBtn;
	public GameObject mLobbyBtn;
	public GameObject mNextBtn;
	public GameObject mExitBtn;

	public UIGrid mGrid;
	public UIPanel mPanel;


	public GameObject mItemContent;

	/// <summary>
	/// Holds -1 until Init runs; the exit and lobby handlers compare it with 0 and 1.
	/// </summary>
	private int mMode = -1;

	void Awake()
	{
		if( mTitleGetItemLabel )
		{
			mTitleGetItemLabel.text = DataManager.GetStringNameTable(42);
		}

		if( mSettingLabel )
		{
			mSettingLabel.text = DataManager.GetStringNameTable(5);
		}

		if(mCloseLabel)
		{
			mCloseLabel.text = DataManager.GetStringDescTable(4);
		}

		if(mContinueLabel)
		{
			mContinueLabel.text = DataManager.GetStringDescTable(5);
		}

		if(mLobbyLabel)
		{
			mLobbyLabel.text = DataManager.GetStringDescTable(3);
		}

		if(mNextLabel)
		{
			mNextLabel.text = DataManager.GetStringDescTable(2);
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public virtual void Init(int point, int coin, int mode)
	{
		// 획득 아이템...
		foreach( WSHaveItem item in UserData.Instance.mObtainItems.Values )
		{
			// One entry is added for each collected item; when there is no grid, none are made.
			if( null != mGrid )
			{
				GameObject obj = NGUITools.AddChild(mGrid.gameObject, mItemContent);
				if( null != obj )
				{
					obj.name = "ObtainItem_" + item.itemID.ToString();

					WSObtainItemContents con = obj.GetComponent<WSObtainItemContents>();
					if( null != con )
					{
						con.Init(item);
					}
				}
			}
		}




		mMode = mode;
		if( 0 == mode )	//포즈창에서 열었을 경우.
		{
			// Only pause mode freezes the game, so OnExitDlg unfreezes it only in pause mode.
			WSGameManager.Instance.FreezeMode = true;

			if(mTitleSprite)
			{
				mTitleSprite.spriteName = "img_pause";
				mTitleSprite.MakePixelPerfect();
			}

			if( null != mRankRoot )
			{
				mRankRoot.SetActive(false);
			}

			if( null != mGetRankLabel )
			{
				mGetRankLabel.text = "-";
			}
			
			if(null != mGetPointLabel)
			{
				mGetPointLabel.text = point.ToString();
			}

			if(mCoinRoot)
			{
				// Pause mode and failure mode both hide the rank row and move the coin and score
				// rows to the same positions.
				mCoinRoot.transform.localPosition = new Vector3(30.0f, 50.0f, 0.0f);
			}

			if(mScoreRoot)
			{
				mScoreRoot.transform.localPosition = new Vector3(30.0f, 120.0f, 0.0f);
			}

			if( null != mGetCoinLabel )
			{
				mGetCoinLabel.text = coin.ToString();
			}
		}
		else if(1 == mode)	//스테이지 클리어 했을 경우.
		{
			if(mTitleSprite)
			{
				mTitleSprite.spriteName = "img_clear";
				mTitleSprite.MakePixelPerfect();
			}

			if( null != mRankRoot )
			{
				mRankRoot.SetActive(true);
			}

			if( null != mGetRankLabel )
			{
				mGetRankLabel.text = UserData.Instance.GetCurrRanking().ToString();
			}

			if( null != mGetPointLabel )
			{
				mGetPointLabel.text = point.ToString();
			}



			if( null != mGetCoinLabel )
			{
				mGetCoinLabel.text = coin.ToString();
			}

			if(mExitBtn)
			{
				mExitBtn.SetActive(false);
			}

			if(mNextBtn)
			{
				mNextBtn.SetActive(true);
			}
		}
		else	//메시지 창.
		{
			if(mTitleSprite)
			{
				mTitleSprite.spriteName = "img_failed";
				mTitleSprite.MakePixelPerfect();
			}

			if( null != mRankRoot )
			{
				mRankRoot.SetActive(false);
			}

			if(mCoinRoot)
			{
				mCoinRoot.transform.localPosition = new Vector3(30.0f, 50.0f, 0.0f);
			}
			
			if(mScoreRoot)
			{
				mScoreRoot.transform.localPosition = new Vector3(30.0f, 120.0f, 0.0f);
			}

			if(mContinueBtn)
			{
				mContinueBtn.SetActive(true);
			}

			if(mLobbyBtn)
			{
				mLobbyBtn.SetActive(false);
			}

			if(mGetRankLabel)
			{
				mGetRankLabel.text = string.Empty;
			}
			
			if(null != mGetPointLabel)
			{
				mGetPointLabel.text = point.ToString();
			}

			if(null != mGetCoinLabel)
			{
				mGetCoinLabel.text = coin.ToString();
			}
		}
	}

	void OnDestroy()
	{
		Destroy(gameObject);
		// The time scale goes back to 1 on every close path that calls OnDestroy, including
		// ContinueDestroy and OnExitDlg.
		Time.timeScale = 1;
	}

	public void ContinueDestroy()
	{
		OnDestroy();
	}

	/// <summary>
	/// 닫기 눌렀을 때.
	/// </summary>
	void OnExitDlg()
	{
		if(onCloseDlgPub != null)
		{
			onCloseDlgPub();
		}

		if( 0 == mMode )
		{
			WSGameManager.Instance.FreezeMode = false;
		}

		OnDestroy();
	}
	
	/// <summary>
	/// 게임 로비로 버튼 눌렀을 때.
	/// </summary>
	void OnGameLobby()
	{
		if( 0 == mMode ||
			1 == mMode )
		{
			// Pause and clear modes ask for confirmation first; a yes runs OnStopGame, which
			// passes mMode to StopGame.
			Dialog.dlg_Popup(eMsgBoxType.YES_NO,DataManager.GetStringNameTable(93), OnStopGame, null, 1.5f);
		}
		else
		{
			if(onCloseDlgPub != null)
			{
				onCloseDlgPub();
			}

			OnDestroy();
		}
	}

	void OnFinishGuestMode()
	{
		Destroy(gameObject);
		WSGameManager.Instance.StartGuestModeFade();
	}

	void OnStopGame()
	{
		WSGameManager.Instance.StopGame(mMode);
		Destroy(gameObject);
	}

	/// <summary>
	/// 계속하기 버튼 눌렀을 때.
	/// </summary>
	void OnGameContinue()
	{
		Dialog.dlg_ContinuePopup();
	}

	void OnGameSetting()
	{
		Dialog.dlg_Game_Setting(true);
	}

	void OnPrevPage()
	{
		if( null != mPanel )
		{
			UIDraggablePanel dpanel = mPanel.gameObject.GetComponent<UIDraggablePanel>();
			if( dpanel )
			{
				Transform trans = dpanel.panel.cachedTransform;
				Vector3 vec = trans.localPosition;
				// The panel's x position is split into 100-unit cells; with x = -1000, (int)-1000
				// / -100 = 10, so start = 7.
				int start = ((int)vec.x/-100) - 3;
				
				// A remainder of -50 or lower rounds start up by one; OnNextPage uses a strict
				// test, so the two differ at exactly half a cell.
				if( -50 >= (int)vec.x%-100 )
				{
					++start;
				}
				
				if( 0 >= start )
				{
					return;
				}
				
				// Moves 700 units to the right; for start = 7 the target is 10 * -100 + 700 =
				// -300.
				float xs = (start+3) * -100 + 700;
				SpringPanel.Begin(dpanel.gameObject, new Vector3(xs, -180.0f, -1.0f), 8.0f).onFinished = null;
			}
		}
	}

	void OnNextPage()
	{
		if( null != mPanel )
		{
			UIDraggablePanel dpanel = mPanel.gameObject.GetComponent<UIDraggablePanel>();
			if( dpanel )
			{
				Transform trans = dpanel.panel.cachedTransform;
				Vector3 vec = trans.localPosition;
				int start = ((int)vec.x/-100) - 3;
				
				if( -50 > (int)vec.x%-100 )
				{
					++start;
				}
				
				int count = UserData.Instance.mObtainItems.Count;
				// Stops once start reaches the item count minus 7; with 20 items and start 7 it
				// still scrolls, to 10 * -100 - 700 = -1700.
				if( start >= (count-7) )
				{
					return;
				}
				
				float xs = (start+3) * -100 - 700;
				SpringPanel.Begin(dpanel.gameObject, new Vector3(xs, -180.0f, -1.0f), 8.0f).onFinished = null;
			}
		}
	}
}
