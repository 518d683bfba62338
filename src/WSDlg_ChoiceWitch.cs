/*
 * Builds the witch-choice dialog. Start walks the user's play-witch list, places a selectable slot
 * for each purchased witch, and remembers one witch owned by another user as the friend entry. For
 * that friend it asks the game server for the friend's linked accounts, then asks the Facebook
 * Graph API for the friend's name and picture. Picking a slot runs OnChoiceWitchSubsc, which hands
 * the choice to the game manager, plays a voice clip and closes the dialog.
 */
using System;
using UnityEngine;

public class WSDlg_ChoiceWitch : MonoBehaviour {
	
	public UILabel mTitle;
	public GameObject mWitchSlotPrefab;

	public UITexture mFriendTexture;
	public UILabel mFriendLabel;

	/// <summary>
	/// Parent objects for the spawned slots; the array length also caps how many list entries Start
	/// reads.
	/// </summary>
	public GameObject[] mWitchSlots = new GameObject[4];

	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
		// Counts every list entry, purchased or not, so entry N always lands in slot N and an
		// unpurchased entry leaves its slot empty.
		int iIndex = 0;
		WSPlayWitchInfos friend = null;
		foreach( var item in UserData.Instance.mPlayWitchInfos )
		{
			if( null != item.charInfo && item.charInfo.bPurchase == true )
			{


				Debug.Log("witchInfo.UserID : " +item.charInfo.witchInfo.UserID+ ", WSNetworkManager.Instance.GetUserID()" + WSNetworkManager.Instance.UserID);


				GameObject obj = NGUITools.AddChild(mWitchSlots[iIndex], mWitchSlotPrefab);
				WSChoiceWitchSlot slot = obj.GetComponent<WSChoiceWitchSlot>();
				if( slot )
				{
					slot.Init(item, OnChoiceWitchSubsc);
				}
			}


			// This is overwritten on each match, so the last witch whose owner differs from the
			// local user becomes the friend.
			if(null != item.charInfo && null != item.charInfo.witchInfo && item.charInfo.witchInfo.UserID != WSNetworkManager.Instance.UserID)
			{

				Debug.Log("witchInfo.UserID : " +item.charInfo.witchInfo.UserID+ ", WSNetworkManager.Instance.GetUserID()" + WSNetworkManager.Instance.UserID);

				friend = item;
			}

			iIndex++;
			if( mWitchSlots.Length <= iIndex )
				break;
		}

		if(mTitle != null)
		{
			mTitle.text = DataManager.GetStringNameTable(40);
		}


		if( mFriendLabel)
		{
			mFriendLabel.text = string.Empty;
		}


		// 친구요청.
		if( null != friend )
		{

			WSNetworkManager.Instance.GetUserAuthListByID(friend.charInfo.witchInfo.UserID, OnRecieveAuthList);

		}


	}

	private void OnRecieveAuthList(string method, object param, eWSNETERROR err)
	{
		if("GetUserAuthListByID" == method)
		{
			if(err ==  eWSNETERROR.WSNE_SUCCESS)
			{
				
			WSNetGetUserAuthListData[] data = param as WSNetGetUserAuthListData[];
				foreach(WSNetGetUserAuthListData ele in data)
				{
					if(ele.AuthType == (int)WSNetworkManager.eAuthType.AT_FACEBOOK) // FacebookID
					{
						// Both requests share one callback, which tells them apart by whether the
						// reply text contains "name".
						FB.API("/"+ele.AuthID + "?fields=name", Facebook.HttpMethod.GET, OnFriendResponse);

						FB.API("/"+ele.AuthID + "/picture", Facebook.HttpMethod.GET, OnFriendResponse);
					}
				}
			}
			else if(eWSNETERROR.WSNE_COUNTZERO ==err)
			{
				Debug.Log("priteriaLog : NetworkError - " + err);
			}
			else
			{

				Debug.Log("priteriaLog : NetworkError - " + err);
			}

		}
	}

	private void  OnFriendResponse(FBResult result)
	{
		// A reply without "name" is treated as the picture and its texture is shown; otherwise the
		// JSON "name" field fills the label.
		if(result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if (!result.Text.Contains("name"))
		{
			if( null != mFriendTexture )
			{
				mFriendTexture.mainTexture = result.Texture;
			}
		}
		else
		{
			SimpleJSON.JSONNode dict = SimpleJSON.JSON.Parse(result.Text);
			if(null != mFriendLabel)
				mFriendLabel.text = dict["name"].Value;
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnDestroy()
	{
		Destroy(gameObject);
	}

	void OnChoiceWitchSubsc(object param)
	{
		WSPlayWitchInfos info = param as WSPlayWitchInfos;
		if( null != info )
		{
			info.played = true;
			WSGameManager.Instance.OnSelectedWitch(info);
		}


		string tid = string.Empty;
		// Character IDs 1 and 2 each pick their own clip; any other ID falls through to the third
		// clip.
		if(info.charInfo.characterID == 1)
		{
			tid = "PC_SND_LUNA_CHARACTER";
		}
		else if(info.charInfo.characterID == 2)
		{
			tid = "PC_SND_ROSE_CHARACTER";
		}
		else
		{
			tid = "PC_SND_MIKA_CHARACTER";
		}


		WSSoundManager.Instance.PlayClipFromResourceManager(tid, false);

		// Calling OnDestroy directly destroys this dialog's GameObject once the choice has been
		// made.
		OnDestroy();
	}
}
