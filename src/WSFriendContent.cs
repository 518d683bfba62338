/*
 * Shows one Facebook friend who has not installed the app, with name, picture and an invite
 * button. Init stores the friend's id, disables the button if already invited and requests the
 * picture. Pressing invite sends a Facebook app request, and only an uncancelled one is recorded
 * on the server. A server ResultCode of 0 then records the invite in UserData, raises the invite
 * and hat counts, disables the button and calls the callback given to Init.
 */
using UnityEngine;

public class WSFriendContent : MonoBehaviour
{
	private string mAuthID = string.Empty;
	vDelegate mInviteSubsc = null;

	public UILabel mFriendNameLabel;
	public UILabel mFriendPointLabel;

	public UIButton mButton;

	public UITexture mFriendIcon;
	bool mbInvited = false;

	void Start ()
	{

	}

	void Update ()
	{

	}

	public void Init ( string name, int point, string id, bool invited, vDelegate Invitesubsc )
	{
		if (null != mFriendNameLabel)
		{
			mFriendNameLabel.text = name;
		}

		mAuthID = id;
		mbInvited = invited;
		mInviteSubsc = Invitesubsc;

		SetInvited( invited );

		// reset...
		mFriendIcon.mainTexture = null;

		// The picture arrives later in OnFriendResponse; the icon was cleared just before, so the
		// row shows no earlier picture meanwhile.
		FB.API( "/"+id+"/picture", Facebook.HttpMethod.GET, OnFriendResponse );
	}

	public void SetInvited ( bool invited )
	{
		// The button is enabled only while the friend is not yet invited.
		mButton.isEnabled = !invited;
	}

	/// <summary>
	/// 그림 로드 처리 함수
	/// </summary>
	/// <param name="result">Result.</param>
	void OnFriendResponse( FBResult result )
	{
		Debug.Log( "priteriaLog : OnFriendResponse Call!" );

		if (result.Error != null)
		{
			Debug.Log ("Error Response:\n" + result.Error);
		}
		else
		{
			if (mFriendIcon)
			{
				mFriendIcon.mainTexture = result.Texture;
			}

			Debug.Log( "Success Response:" + result.Texture.name );
		}
	}

	/// <summary>
	/// 선물하기
	/// </summary>
	void OnInviteFriend ()
	{
		string[] fbId = { mAuthID };

		// Invite 텍스트
		string inviteText = DataManager.GetStringNameTable( 99 );
		// Sends the request to this one friend's id, with the description-table text as the
		// message and the name-table text as the title.
		FB.AppRequest( DataManager.GetStringDescTable( 99 ), fbId, string.Empty, null, null, string.Empty, inviteText, OnInviteResult );
	}

	/// <summary>
	/// 선물하기.(실패할 경우.)
	/// </summary>
	void OnInviteFriendFail ()
	{
		Dialog.dlg_Popup( eMsgBoxType.OK, DataManager.GetStringDescTable( 98 ), null ,null, 1.5f );
	}

	/// <summary>
	/// 선물하기 결과가.
	/// </summary>
	void OnInviteResult( FBResult result )
	{
		Debug.Log( "priteriaLog : OnFriendResponse Call!" );

		if (result.Error != null)
		{
			Debug.Log ("Error Response:\n" + result.Error);
		}
		else
		{
			// A reply containing "cancelled" is taken as the user backing out, so nothing is sent
			// to the server.
			if (!result.Text.Contains( "cancelled" ))
			{
				WSNetworkManager.Instance.InsertUserInvite( (int)WSNetworkManager.eAuthType.AT_FACEBOOK, mAuthID, new OnReceiveNetResult( OnInsertUserInvite ) );
			
				Debug.Log( "Success Response:" + result.Text );
			}
		}
	}

	/// <summary>
	/// 선물주기 DB처리 결과
	/// </summary>
	/// <param name="method">Method.</param>
	/// <param name="param">Parameter.</param>
	/// <param name="err">Error.</param>
	void OnInsertUserInvite( string method, object param, eWSNETERROR err )
	{
		Dialog.dlg_Wait( false );

		if ("InsertUserInvite" == method)
		{
			if (eWSNETERROR.WSNETERROR_OK == err)
			{
				WSNetResultInfo m_result = param as WSNetResultInfo;
			    if (m_result == null)
			        return;
			    
				// Any non-zero ResultCode shows the failure popup; a network error shows nothing.
				if (0 == m_result.ResultCode)
				{
					Debug.Log( "priteriaLog////////// InsertUserInvite Called" );
					// 목록에 끼워넣는다.
					WSNetGetUserInviteListData invite = new WSNetGetUserInviteListData();

					invite.AuthID = mAuthID;
					invite.AuthType = (int)WSNetworkManager.eAuthType.AT_FACEBOOK;
					invite.InviteResult = 0;
					invite.InviteRegist = System.DateTime.Now;
					invite.UserID =  WSNetworkManager.Instance.UserID;

					// Set by key, so a second success for the same friend replaces the entry.
					UserData.Instance.mInviteList[ invite.AuthID ] = invite;


					mbInvited = true;
					SetInvited( mbInvited );

					// Raised locally before the callback runs, so reward rows rebuilt by it
					// already see the new InviteCount.
					UserData.Instance.mUserInfoData.InviteCount++;
					UserData.Instance.mUserInfoData.HatCount++;

					if (null != mInviteSubsc)
					{
						mInviteSubsc();
					}

					WSNetworkManager.Instance.UpdateUserInfosFromServer( true, false, true, false, false, false, null );

					Dialog.dlg_Popup( eMsgBoxType.OK, DataManager.GetStringDescTable( 91 ), null, null, 1.5f );
				}
				else				
				{
					Dialog.dlg_Popup( eMsgBoxType.OK, DataManager.GetStringDescTable( 97 ), null, null, 1.5f );
				}
			}
		}
	}
}
