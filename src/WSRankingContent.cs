/*
 * Shows one row of the buddy ranking: rank, name, score, stage sprite and picture, plus hat
 * controls. Init fills it and starts two Facebook requests whose replies share OnFriendResponse.
 * The player's own row shows a hat on/off checkbox; other rows show a send-hat button and a friend
 * character button. Update enables the send-hat button again once the day of the last send,
 * counted from 6 o'clock, has passed. Sending goes through a yes/no popup and a server call, and
 * on success sets a new SendDate.
 */
using UnityEngine;
using System.Collections.Generic;


public class WSRankingContent : MonoBehaviour
{
    public UILabel mRankOutLabel;
    public UILabel mFriendNameLabel;
    public UILabel mFriendPointLabel;
    public UILabel mButtonFriendLabel;
	public UITexture mFriendIcon;
	UICheckbox mSendOnOffCheck = null;

    public UISprite mStageSprite;

    public GameObject mFriendWitch;
	public GameObject mSendHat;
	public GameObject mSendOnOff;

	// 보낼 수 있는지...
	bool mbSendhat = false;

	// 유저 정보
	WSNetGetUserBuddyScoreListData mData = null;

	// 장착아이템 리스트 담을것들... - ...?
	List<GetUserItemWitchListByIDData> mDataList = new List<GetUserItemWitchListByIDData>();

	// 모자 on/off
	bool mbMyHatOn = true;

	int temp = 0;
	/// <summary>
	/// Hour at which a new day starts for hat sending.
	/// </summary>
	readonly int nStandardTime = 6;

	void Awake()
	{
		if (null != mButtonFriendLabel)
		{
			mButtonFriendLabel.text = DataManager.GetStringNameTable( 55 );
		}
	}

	void Start ()
	{
		mSendOnOffCheck = mSendOnOff.GetComponent< UICheckbox >();
		if (mSendOnOffCheck)
		{
			// Checked means hats are allowed, which is stored as NotHat 0.
			if (0 == UserData.Instance.mUserInfoData.NotHat)
			{
				mSendOnOffCheck.isChecked = true;
			}
			else
			{
				mSendOnOffCheck.isChecked = false;
			}

		}
	}

	void Update()
	{
		System.DateTime time_today = System.DateTime.Now;
		System.DateTime time_last = mData.SendDate;
		// Times before 6 o'clock count as the previous day. Example: a send at 23:00 on the 9th
		// and now 05:30 on the 10th both count as the 9th, so the button stays disabled; from
		// 06:00 on the 10th it is enabled again.
		if(time_today.Hour < nStandardTime)
			time_today = time_today.AddDays(-1);
		// Dates in 1900 or earlier, such as DateTime.MinValue, are not shifted; moving MinValue
		// back a day would throw.
		if(time_last.Hour < nStandardTime && 1900 < time_last.Year)
			time_last = time_last.AddDays(-1);

		// The whole date is compared, so only a send on this same day disables the button.
		if(time_last.Date == time_today.Date && !mbSendhat)
		{
			mbSendhat = true;
			mSendHat.GetComponentInChildren<UIButton>().isEnabled = false;
		}
		else if( time_last.Date != time_today.Date && mbSendhat )
		{
			mbSendhat = false;
			mSendHat.GetComponentInChildren<UIButton>().isEnabled = true;
		}
	}

	// 삭제처리
	void OnDestroy ()
	{
		Destroy( this.gameObject );
	}

	/// <summary>
	/// 초기화 처리
	/// </summary>
	/// <param name="rank">Rank.</param>
	/// <param name="data">Data.</param>
	public void Init ( int rank, WSNetGetUserBuddyScoreListData data )
	{
		if (null != mRankOutLabel)
		{
			mRankOutLabel.text = rank.ToString();
		}

		mData = data;

		if (null != mFriendNameLabel)
		{
			// Placeholder name until the Facebook name reply replaces it.
			mFriendNameLabel.text = "Witch"+rank.ToString();
		}

		if (null != mFriendPointLabel)
		{
			mFriendPointLabel.text = data.Score.ToString();
		}

		// 스테이지 처리
		string stageSpriteName = "Worldmap_st0" + (((data.StageID - 1) % WSConstantsTable.sMaxStagePerLevel) + 1).ToString();
		if (null != mStageSprite)
		{
			mStageSprite.GetComponent< UISprite >().spriteName = stageSpriteName;
		}

		// 나이면 send Off
		if (mData.UserID == WSNetworkManager.Instance.UserID)
		{
			mSendHat.SetActive( false );
			mSendOnOff.SetActive( true );

			mFriendWitch.SetActive( false );
		}
		else
		{
			mSendHat.SetActive( true );
			mSendOnOff.SetActive( false );

			mFriendWitch.SetActive( true );
		}
		
		// Both replies come to OnFriendResponse, in either order.
		FB.API( "/"+data.AuthID+"/picture", Facebook.HttpMethod.GET, OnFriendResponse );
		FB.API( "/"+data.AuthID+"?fields=name", Facebook.HttpMethod.GET, OnFriendResponse );
		UnityEngine.Debug.Log( "priteriaLog//////////////////////data.AuthID = "+data.AuthID );
	}

	/// <summary>
	/// 그림 로드 처리 함수
	/// </summary>
	/// <param name="result">Result.</param>
	void OnFriendResponse( FBResult result )
	{
		if (result.Error != null)
		{
			Debug.Log ("Error Response:\n" + result.Error);
		}
		else
		{
			// Replies whose text contains "name" are taken as the name query; any other reply is
			// used as the picture.
			if (result.Text.Contains( "name" ))
			{
				SimpleJSON.JSONNode userinfo = SimpleJSON.JSON.Parse( result.Text );

				if (null != mFriendNameLabel)
				{
					mFriendNameLabel.text = userinfo["name"].Value;
				}

				Debug.Log( "priteriaLog//////////////////////result.Text = "+result.Text );
			}
			else
			{
				if (mFriendIcon)
				{
					mFriendIcon.mainTexture = result.Texture;
				}
			}

			
		}
	}

	/// <summary>
	/// 모자 상태 on / off
	/// </summary>
	void OnActivate( bool isActive )
	{
		// Called with the checkbox state; the new NotHat reaches the server only when the ranking
		// dialog closes and sees a change.
		if (isActive)
		{
			UserData.Instance.mUserInfoData.NotHat = 0;
		}
		else
		{
			UserData.Instance.mUserInfoData.NotHat = 1;
		}

		Debug.Log( "priteriaLog///////// OnActive : " + UserData.Instance.mUserInfoData.NotHat );
	}

	/// <summary>
	/// 모자 보내기!! 시작
	/// </summary>
	void OnClickSendHat ()
	{
		Dialog.dlg_Popup( eMsgBoxType.YES_NO, DataManager.GetStringNameTable( 96 ), OnSendHat, null, 1.5f );
	}

	/// <summary>
	/// 모자 보내기!! > 보내
	/// </summary>
	void OnSendHat ()
	{
		// Reached only through the yes button of the popup.
		WSNetworkManager.Instance.SendHatToBuddy( mData.UserID, new OnReceiveNetResult( OnResultSendHatToBuddy ) );
	}

	/// <summary>
	/// 모자 보내기 결과처리
	/// </summary>
	/// <param name="method">Method.</param>
	/// <param name="param">Parameter.</param>
	/// <param name="err">Error.</param>
	void OnResultSendHatToBuddy(string method, object param, eWSNETERROR err)
	{
		Dialog.dlg_Wait( false );

		if ("SendHatToBuddy" == method)
		{
			

			if (eWSNETERROR.WSNETERROR_OK == err)
			{
				WSNetResultInfo m_result = param as WSNetResultInfo;
			    if (m_result == null)
			        return;
			    
				/// Result Code 새로 설정
				/// 1	친구의 10% 스코어에 최초 1회
				/// 2	모자 발송 시간이 충족되지 않았음.
				/// 3	상대편이(받는)이 SendHat On/Off를 Off나 Push가 설치되어있지 않을 경우
				if (0 == m_result.ResultCode)
				{
					// The hat count is raised locally, then fresh user info is requested.
					UserData.Instance.mUserInfoData.HatCount++;

					Dialog.dlg_Popup( eMsgBoxType.OK, DataManager.GetStringNameTable( 97 ), null, null, 1.5f );
					WSNetworkManager.Instance.GetUserInfo( new OnReceiveNetResult( WSNetworkManager.Instance.OnResultGetUserInfo ) );

					// The new SendDate makes the next Update disable the send-hat button until the
					// next day starts at 6 o'clock.
					mData.SendDate = System.DateTime.Now;
				}
				else
				{
					// Result codes 1 to 3 all show this same popup.
					Dialog.dlg_Popup( eMsgBoxType.OK, DataManager.GetStringNameTable( 95 ), null, null, 1.5f );
				}
			}
			else
			{
				WSNetworkManager.Instance.PrintError( err );
			}
		}
	}

	/// <summary>
	/// 상점으로 넘어가지는!! 확인 메세지
	/// </summary>
	void OnUseFriendWitch ()
	{
		Debug.Log( "priteriaLog//////// OnUseFriendWitch : UserID : " + mData.UserID );

		// Buddy characters are looked up by user id; without an entry only a log line is written.
		if (UserData.Instance.mBuddyWitchList.ContainsKey( mData.UserID ))
		{
			Dialog.dlg_FriendConfirm( UserData.Instance.mBuddyWitchList[ mData.UserID ] );
		}
		else
		{
			Debug.Log( "없엉!" );
		}
	}
}
