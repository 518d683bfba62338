/*
 * Top bar showing cash, gold, user level, an experience gauge and the Facebook picture and name.
 * Start fills the labels once. Update polls UserData every frame, rewriting a label only when its
 * text differs and resizing the gauge only when ScoreTotal changes. Init slides the bar in and,
 * when a Facebook auth entry exists, sends two Graph API requests whose replies both go to
 * OnFriendResponse.
 */
using UnityEngine;
using SimpleJSON;

public class WSDlg_TopMenu : MonoBehaviour
{
	public UILabel mCoinLabel; 
	public UILabel mGoldLabel; 
	public TweenPosition mTweenPos;
	public GameObject mGauge;
	public UILabel mLevelLabel;
	public UILabel mNameLabel;
	public UITexture mUserImg;
	
	/// <summary>
	/// Last ScoreTotal drawn on the gauge; because it starts at 0, the gauge is first sized once
	/// the score is nonzero.
	/// </summary>
	int mTotalExp = 0;
	// Use this for initialization
	void Start ()
	{
		if(null != mCoinLabel)
		{
			mCoinLabel.text = UserData.Instance.GetCash().ToString();
		}
		
		if(null != mGoldLabel)
		{
			mGoldLabel.text = UserData.Instance.GetGold().ToString();
		}
		
		if(null != mLevelLabel && null != UserData.Instance.mUserInfoData)
		{
			mLevelLabel.text = UserData.Instance.mUserInfoData.ULevel.ToString();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(null != mCoinLabel)
		{
			if(false == mCoinLabel.text.Equals(UserData.Instance.GetCash().ToString()))
			{
				mCoinLabel.text = UserData.Instance.GetCash().ToString();
			}
		}
		
		if(null != mGoldLabel)
		{
			if(false == mGoldLabel.text.Equals(UserData.Instance.GetGold().ToString()))
			{
				mGoldLabel.text = UserData.Instance.GetGold().ToString();
			}
		}
		
		// Cash and gold keep updating while user info is missing, but level and gauge wait for it.
		if(null == UserData.Instance.mUserInfoData)
		{
			return;
		}
		
		if(null != mLevelLabel)
		{
			if(false == mLevelLabel.text.Equals(UserData.Instance.mUserInfoData.ULevel.ToString()))
			{
				mLevelLabel.text = UserData.Instance.mUserInfoData.ULevel.ToString();
			}
		}
		
		if(mTotalExp != UserData.Instance.mUserInfoData.ScoreTotal)
		{
			mTotalExp = UserData.Instance.mUserInfoData.ScoreTotal;
			
			WSExp exp = UserData.Instance.GetExp(UserData.Instance.mUserInfoData.ULevel);
			
			// Example: ScoreTotal 250 with totalExp 1000 gives 0.26, so the bar is 26% of the
			// exp_bar sprite's width.
			float width = ((float)mTotalExp / (float)(exp.totalExp)) + 0.01f;
			UISprite sprite = mGauge.GetComponent<UISprite>();
			if(sprite)
			{
				UIAtlas.Sprite sp = sprite.atlas.GetSprite("exp_bar");
				if(null != sp)
				{
					sprite.transform.localScale = new Vector3(width * sp.outer.width, sp.outer.height, 1.0f);
				}
			}
		}
	}
	
	void OnDestroy()
	{
		Destroy(this.gameObject);
	}

	public void Init()
	{
		if(mTweenPos)
        {
            // Starts from the bar's own current position.
            mTweenPos.from = this.transform.localPosition;
			mTweenPos.to = new Vector3(0, 0, 0);
            mTweenPos.Reset();
			mTweenPos.Play(true);
        }

		if( UserData.Instance.GetAuthInfo((int)WSNetworkManager.eAuthType.AT_FACEBOOK) != null)
		{
			// Both replies share one handler, which tells the picture reply apart by the absence
			// of "name" in its text.
			FB.API("/" + UserData.Instance.GetAuthInfo((int)WSNetworkManager.eAuthType.AT_FACEBOOK).AuthID + "/picture", Facebook.HttpMethod.GET, OnFriendResponse, null);
			FB.API("/" + UserData.Instance.GetAuthInfo((int)WSNetworkManager.eAuthType.AT_FACEBOOK).AuthID + "?fields=name", Facebook.HttpMethod.GET, OnFriendResponse, null);
		}
	}
	
	private void OnFriendResponse(FBResult result)
	{
		if( result.Error != null )
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if(!result.Text.Contains("name"))
		{
			// Treated as the picture reply, so its texture is used.
			if(mUserImg)
			{
				mUserImg.mainTexture = result.Texture;
			}
		}
		else
		{
			// The name reply is parsed as JSON and its "name" field is shown.
			JSONNode node = JSON.Parse(result.Text);
			if(null != mNameLabel)
			{
				mNameLabel.text = node["name"].Value;
			}
		}
	}
	
	public void MoveToOutOfScreen()
	{
        if(mTweenPos)
        {
            // Always starts from the origin, not from the current position.
            mTweenPos.from = new Vector3(0, 0, 0);
			mTweenPos.to = new Vector3(0, 200, 0);
            mTweenPos.Reset();
			mTweenPos.Play(true);
        }
	}
	
	void OnAddGold()
	{
		Dialog.dlg_Gold_Shop();
	}
	
	void OnAddCash()
	{
		Dialog.dlg_Cash_Shop();
	}
}
