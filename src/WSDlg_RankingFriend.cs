/*
 * Runs a dialog with two modes, a buddy score ranking and a Facebook invite list with invite
 * rewards, switched by OnRankingList and OnFriendList. Each mode method returns at once when
 * already active, so a second click sends no new request. Replies fill mBuddyScoreList,
 * mInviteFriendList and mRewardList with keys 0 to n-1, each shown through a UIDraggablePanelEx
 * whose setup callback reads the entry for an index. The hat on/off choice made in ranking rows is
 * compared on exit with its value at Awake.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 랭킹과 친구Dlg 스크립트
/// </summary>
public class WSDlg_RankingFriend : MonoBehaviour
{
	// 모드버튼
	public UIButton mRankingButton, mFriendButton;


	// 타이틀 프레임 라벨
	public UILabel mTitleLabel;
	public UILabel mButtonRankintLabel, mButtonFriendLabel;
	public UILabel mHatCountLabel;
	public UILabel mInviteFriendLabel;  // Label_InviteCountLabel

	// 라인
	public GameObject mRankinRootGo, mFriendRootGo, mLineGo;


	// 그리드 셋
	// #1 랭킹
	public UIGrid mRankingGrid;
	public GameObject mRankinContent;
    public UIPanel mRankingDraggablePanel;
	
	// #2 친구들
	public UIGrid mFriendGrid;
	public GameObject mFriendContent;
	public UIPanel mFriendDraggablePanel;

	// #3 보상목록
	public UIGrid mFriendItemGrid;
	public GameObject mFriendItemContent;
	public UIPanel mFriendItemDraggablePanel;

	// 모드
	private int mMode = 0;

	// 구글 리스트 처음으로 가져오는지
	private bool mbFirstRequestScore = false;

	// 리퀘스트 시간
	private System.DateTime mRequestRankingTime = System.DateTime.MinValue;

	// 초대 횟수
	private int mInviteCount = 0;

	public struct sFriendInfo
	{
		public string name;
		public string authId;
		public bool invited;
	}

	/// <summary>
	/// Keys run 0 to n-1 with no gaps, because SetupFriendContents looks entries up by panel index.
	/// </summary>
	public Dictionary<int, sFriendInfo> mInviteFriendList = new Dictionary<int, sFriendInfo>();
	/// <summary>
	/// Replaced as a whole by MakeRewardItemList and read by index in SetupRewardContents.
	/// </summary>
	public Dictionary<int, Table.REWARD_ITEM> mRewardList = new Dictionary<int, Table.REWARD_ITEM>();


	// 처음에 비활성화 상태
	bool mbBeginNotHat = false;

	// Use this for initialization
	void Awake ()
	{
		if (mTitleLabel)
		{
			mTitleLabel.text = DataManager.GetStringNameTable( 54 );
		}
		if (null != mButtonRankintLabel)
		{
			mButtonRankintLabel.text = DataManager.GetStringNameTable( 53 );
		}
		if (null != mButtonFriendLabel)
		{
			mButtonFriendLabel.text = DataManager.GetStringDescTable( 13 );
		}
		if (null != mHatCountLabel)
		{
			mHatCountLabel.text = UserData.Instance.HatCount.ToString();
		}
		if (null != mInviteFriendLabel)
		{
			// Init has not run yet, so this shows 0 until Update or a friend reply refreshes it.
			mInviteFriendLabel.text = DataManager.GetStringNameTable( 81 )+" "+mInviteCount.ToString();
		}

		if (0 == UserData.Instance.mUserInfoData.NotHat)
		{
			mbBeginNotHat = false;
		}
		else
		{
			mbBeginNotHat = true;
		}
	}

	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Compares the text first so the label is written only when the hat count has changed.
		if (!mHatCountLabel.text.Equals( UserData.Instance.HatCount.ToString() ))
		{
			mHatCountLabel.text = UserData.Instance.HatCount.ToString();
		}

		// Follows the invite list, so an invite recorded by a friend row reaches this label on the
		// next frame.
		if (mInviteCount != UserData.Instance.mInviteList.Count)
		{
			mInviteCount = UserData.Instance.mInviteList.Count;

			if (null != mInviteFriendLabel)
			{
				mInviteFriendLabel.text = DataManager.GetStringNameTable( 81 )+" "+mInviteCount.ToString();
			}
		}
	}
	
	// 삭제
	void OnDestroy()
	{
		Destroy( this.gameObject );
	}

	/// <summary>
	/// 닫기
	/// </summary>
	void OnExitDlg ()
	{
		// 메인으로
		bool end = false;
		if (0 == UserData.Instance.mUserInfoData.NotHat)
		{
			end = false;
		}
		else
		{
			end = true;
		}
		Debug.Log( "priteriaLog//////////OnExitDlg : " + UserData.Instance.mUserInfoData.NotHat +", "+ end );
		// The server is told only when the setting differs from the Awake snapshot, with bool
		// ToString giving "True" or "False". Example: NotHat 0 at open and the checkbox later sets
		// 1, so end is true and SetHat is sent with "True".
		if (mbBeginNotHat != end)
		{
			Debug.Log( "priteriaLog//////////SetHat Called" );
			WSNetworkManager.Instance.UpdateUserInfo( "SetHat", end.ToString(), string.Empty, new OnReceiveNetResult( WSNetworkManager.Instance.OnSetHat ) );
		}

        Dialog.MainMenu(UserData.Instance.mSelectedRoomName, UserData.Instance.mSelectedPotName);

	}



    /// <summary>
	/// 초기화 함수.
	/// </summary>
	public void Init ()
	{
		// Resetting to 0 keeps OnRankingList below from returning early.
		mMode = 0;

		// Update overwrites this with the invite list size as soon as the two differ.
		mInviteCount = UserData.Instance.mUserInfoData.InviteCount;

		// 리퀘스트 해오기!
		OnRankingList();
	}

	/// <summary>
	/// 친구     모드.
	/// </summary>
	void OnFriendList ()
	{
		if (2 == mMode)
		{
			return;
		}

		if (mRankingButton)
		{
			mRankingButton.isEnabled = true;
		}
		if (mFriendButton)
		{
			mFriendButton.isEnabled = false;
		}

		if (mLineGo)
		{
			mLineGo.SetActive( true );
		}

		if (mTitleLabel)
		{
			mTitleLabel.text = DataManager.GetStringNameTable( 54 );
		}

		if (null != mRankinRootGo)
		{
			mRankinRootGo.SetActive( false );
		}

		if (null != mFriendRootGo)
		{
			mFriendRootGo.SetActive( true );
		}

		//------------------------------------------
		// 대상
		//------------------------------------------
		if (mFriendGrid && mFriendContent)
		{
			if (null != mFriendDraggablePanel)
			{
				// NGUI clipRange is centre x, centre y, width, height, so this shows a 260 by 360
				// window centred 144 below the panel origin.
				mFriendDraggablePanel.transform.localPosition = new Vector3( -145.0f, 102.0f, -1.0f );
				mFriendDraggablePanel.clipRange = new Vector4( 0.0f, -144.0f, 260.0f, 360.0f );
			}

			// The query goes out only for a logged-in, non-guest user; otherwise the friend grid
			// keeps its rows. The wait dialog opened here is closed in FriendListResponse.
			if (FB.IsLoggedIn && FB.UserId.Length > 0 && !UserData.Instance.mbGuestMode)
			{
				FB.API( "/me/friends?fields=installed,name,id", Facebook.HttpMethod.GET, FriendListResponse );

				Dialog.dlg_Wait( true );
			}
		}

		//------------------------------------------
		// 보상목록
		//------------------------------------------
		if (mFriendItemGrid && mFriendItemContent)
		{
			if (null != mFriendItemDraggablePanel)
			{
				mFriendItemDraggablePanel.transform.localPosition = new Vector3( 130.0f, 82.0f, -1.0f );
				mFriendItemDraggablePanel.clipRange = new Vector4( 0.0f, -144.0f, 260.0f, 320.0f );
			}

			MakeRewardItemList();
		}

		// Sizes the reward panel by mRewardList's count, so it shows whatever MakeRewardItemList
		// last produced.
		UIDraggablePanelEx panelEx = mFriendItemDraggablePanel.GetComponent< UIDraggablePanelEx >();
		panelEx.Initialize( mRewardList.Count, SetupRewardContents );
		mFriendItemGrid.Reposition();

		mMode = 2;
	}

	/// <summary>
	/// 리워드 목록 만들기
	/// </summary>
	void MakeRewardItemList ()
	{
		// Replaces mRewardList with the dictionary DataManager returns through out.
		DataManager.GetRewardItemList( out mRewardList );
	}

	/// <summary>
	/// 친구 목록 쿼리 결과값
	/// </summary>
	/// <param name="result">Result.</param>
	void FriendListResponse(FBResult result)
	{
		Dialog.dlg_Wait( false );

		if (result.Error != null)
		{
			Debug.Log ("Error Response:\n" + result.Error);
		}
		else
		{
			Debug.Log( result.Text );
		}

		// 잠시 클리어 처리
		mInviteFriendList.Clear();

		// After an error nothing is parsed; the loop runs zero times and the grid is cleared.
		SimpleJSON.JSONNode userinfo = (null == result.Error) ? SimpleJSON.JSON.Parse( result.Text ) : null;

		// Counts only friends kept, so keys stay contiguous: of three friends where the second has
		// installed the app, the other two get keys 0 and 1.
		int friendcount = 0;
		for (int i = 0; null != userinfo && i < userinfo["data"].Count; ++i)
		{
			// true면 앱에 설치한 사람이므로 그냥 넘기자
			if (userinfo["data"][i]["installed"].Value == "true")
			{
				continue;
			}

			sFriendInfo finfo;
			finfo.name = userinfo["data"][i]["name"].Value;
			finfo.authId = userinfo["data"][i]["id"].Value;

			// A friend counts as invited when UserData's invite list already holds their Facebook
			// id.
			if (UserData.Instance.mInviteList.ContainsKey( finfo.authId ))
			{
				finfo.invited = true;
			}
			else
			{
				finfo.invited = false;
			}

			mInviteFriendList.Add( friendcount, finfo );

			friendcount++;
		}

		// Rebuilds the friend panel with the new count, zero after an error, and
		// SetupFriendContents fills each row.
		UIDraggablePanelEx panelEx = mFriendDraggablePanel.GetComponent< UIDraggablePanelEx >();
		panelEx.Initialize( mInviteFriendList.Count, SetupFriendContents );
		mFriendGrid.Reposition();

		if (null != mInviteFriendLabel)
		{
			mInviteFriendLabel.text = DataManager.GetStringNameTable( 81 )+" "+mInviteCount.ToString();
		}
	}

	/// <summary>
	/// 랭킹	모드.
	/// </summary>
	void OnRankingList ()
	{
		if (1 == mMode)
		{
			return;
		}

		if (mLineGo)
		{
			mLineGo.SetActive( false );
		}

		if (mRankingButton)
		{
			mRankingButton.isEnabled = false;
		}
		if (mFriendButton)
		{
			mFriendButton.isEnabled = true;
		}
		if (mTitleLabel)
		{
			mTitleLabel.text = DataManager.GetStringNameTable( 53 );
		}

		if (null != mRankinRootGo)
		{
			mRankinRootGo.SetActive( true );
		}

		if (null != mFriendRootGo)
		{
			mFriendRootGo.SetActive( false );
		}
		
		//------------------------------------------
		// 대상
		//------------------------------------------
		if (mRankingGrid && mRankinContent)
		{
			if (null != mRankingDraggablePanel)
			{
				mRankingDraggablePanel.transform.localPosition = new Vector3( 0.0f, 102.0f, -1.0f );
				mRankingDraggablePanel.clipRange = new Vector4( 0.0f, -144.0f, 550.0f, 360.0f );
			}

			if (!UserData.Instance.mbGuestMode)
			{
				WSNetworkManager.Instance.GetUserBuddyScoreListByID( new OnReceiveNetResult( OnResultGetBuddyScoreListByID ) );
			}
		}

		mMode = 1;
	}

	/// <summary>
	/// 랭킹 리스트 가져오기 결과처리
	/// </summary>
	/// <param name="method">Method.</param>
	/// <param name="param">Parameter.</param>
	/// <param name="err">Error.</param>
	void OnResultGetBuddyScoreListByID( string method, object param, eWSNETERROR err )
	{
		Dialog.dlg_Wait( false );

		// The method name is checked so that only the buddy score reply is handled here.
		if ("GetUserBuddyScoreListByID" == method)
		{
			// Cleared before the error check, so after a failed request the list is empty but the
			// panel is not rebuilt.
			UserData.Instance.mBuddyScoreList.Clear();

			if (eWSNETERROR.WSNETERROR_OK == err)
			{
				Debug.Log( "priteriaLog////// : WSNE_OK - " );

				WSNetGetUserBuddyScoreListData[] ranker = param as WSNetGetUserBuddyScoreListData[];

                int nRankerCount = 0;

                foreach ( WSNetGetUserBuddyScoreListData rankinfo in ranker )
                {
                    // null 값이면 넘어간다.
					if (rankinfo.AuthID == null || rankinfo.AuthID.Length <= 0)
					{
						continue;
					}

                    UserData.Instance.mBuddyScoreList.Add(nRankerCount, rankinfo);
                    
                    ++nRankerCount;
                }

				// 자...여기서 인스턴스를 생성해주자.
				UIDraggablePanelEx panelEx = mRankingDraggablePanel.GetComponent< UIDraggablePanelEx >();
				// SetupRankingContents gives each row rank index+1, so the first kept entry shows
				// as rank 1.
				panelEx.Initialize( UserData.Instance.mBuddyScoreList.Count, SetupRankingContents );
				mRankingGrid.Reposition();

			}
			else
			{
				Debug.Log( "priteriaLog//// : NetworkError - "+err );
			}
		}
	}

	/// <summary>
	/// 보상 목록 항목 수정 delegate
	/// </summary>
	void UpdateRewardGrid ()
	{
		// 그리드 내부를 수정
		UIDraggablePanelEx panelEx = mFriendItemDraggablePanel.GetComponent< UIDraggablePanelEx >();
		// Handed to every friend row as its invite callback; rerunning the setup lets reward rows
		// recheck InviteCount after a successful invite.
		panelEx.Initialize( mRewardList.Count, SetupRewardContents );
		mFriendItemGrid.Reposition();
	}

	/// <summary>
	/// 랭킹 리스트 컨탠츠 생성
	/// </summary>
	/// <param name="contents">Conents.</param>
	/// <param name="index">Index.</param>
	void SetupRankingContents( UIDraggablePanelEx.GridContents contents, int index )
	{
		// Indexes outside 0..Count-1 leave the row as it was.
		if (index < 0)
		{
			return;
		}
		if (UserData.Instance.mBuddyScoreList.Count <= index)
		{
			return;
		}

		contents.index = index;
		contents.obj.GetComponent< WSRankingContent >().Init( index + 1, UserData.Instance.mBuddyScoreList[index] );
	}

	/// <summary>
	///  친구 목록 프리팹 생성
	/// </summary>
	/// <param name="contents">Conents.</param>
	/// <param name="index">Index.</param>
	void SetupFriendContents( UIDraggablePanelEx.GridContents contents, int index )
	{
		if (index < 0)
		{
			return;
		}
		if (mInviteFriendList.Count <= index)
		{
			return;
		}

		contents.index = index;
		// The point argument is always 0 here, and UpdateRewardGrid is passed so that a successful
		// invite refreshes the reward list.
		contents.obj.GetComponent< WSFriendContent >().Init( mInviteFriendList[index].name, 0, mInviteFriendList[index].authId, mInviteFriendList[index].invited, UpdateRewardGrid );
	}

	/// <summary>
	/// 보상 리스트 프리팹 생성
	/// </summary>
	/// <param name="contents">Conents.</param>
	/// <param name="index">Index.</param>
	void SetupRewardContents( UIDraggablePanelEx.GridContents contents, int index )
	{
		if (index < 0)
		{
			return;
		}
		if (mRewardList.Count <= index)
		{
			return;
		}

		contents.index = index;
		contents.obj.GetComponent< WSRewardItemContents >().Init( mRewardList[index] );
	}
}
