/*
 * Sets up one stage entry in the select grid when the dialog calls Init once. Init sets its icon,
 * whether it can be picked, a row of level stars, and up to three friend slots showing the highest
 * friend scores for that stage. The checkbox's radio-button root is the grid. Picking a cleared
 * entry calls the delegate passed to Init with the stage number. Each filled friend slot requests
 * its picture through FB.API, and the matching callback sets the image of the same slot index when
 * the reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class WSStageContent : MonoBehaviour
{
	WSDelegate onStageSelectPub;
	
	int mStage = 0;
	bool mCleared = false;
	
	public UISprite mIconSpr;
	public GameObject[] mBuddySlots = new GameObject[ 3 ];
	public UITexture[] mBuddyImages = new UITexture[ 3 ];
	
	public GameObject mBuddyRoot;
 
	public UISprite[] mLevelStar = new UISprite[ 5 ];
	
	Dictionary< int, WSNetGetUserBuddyScoreListData > mScoreList = new Dictionary< int, WSNetGetUserBuddyScoreListData >();
	
	void Start()
	{

	}
	
	void Update()
	{

	}
	
	public void Init( int stage, bool cleared, WSDelegate subsc )
	{
		mStage = stage;
		mCleared = cleared;
		onStageSelectPub = subsc;
		
		if( true == cleared )
		{
			// Cleared stages show the icon for their position within the level group; with 10
			// stages per level, stage 13 shows Worldmap_st03.
			int recentStage = ((mStage-1) % WSConstantsTable.sMaxStagePerLevel) + 1;
			if( null != mIconSpr )
			{
				mIconSpr.spriteName = "Worldmap_st" + recentStage.ToString( "d2" );
				mIconSpr.MakePixelPerfect();
			}
		}
		else
		{
			if( null != mIconSpr )
			{
				mIconSpr.spriteName = "Itemslot_nonclear";
				mIconSpr.MakePixelPerfect();
			}
		}
		
		UICheckbox cb = gameObject.GetComponent< UICheckbox >();
		if( null != cb )
		{
			cb.radioButtonRoot = transform.parent;
			// Locked entries keep their checkbox disabled, and OnItemSelected also checks
			// mCleared, so a locked stage is never forwarded.
			if( false == cleared )
				cb.enabled = false;
		}
		
		// Stars lit are the level group index plus one, at most five. For example, with 10 per
		// level, stage 25 gives levelDiff 2 and lights stars 0 to 2.
		int levelDiff = (mStage-1) / WSConstantsTable.sMaxStagePerLevel;
		for( int i=0; i<5; i++ )
		{
			mLevelStar[ i ].enabled = ( i <= levelDiff );
		}
		
		List< WSNetGetUserBuddyScoreListData > matchedScoreList = new List< WSNetGetUserBuddyScoreListData >();
		
		// Friend scores are gathered only for non-guest players who have any. Otherwise the whole
		// friend area is hidden.
		if (UserData.Instance.mBuddyScoreList.Count != 0 && !UserData.Instance.mbGuestMode) {
						foreach (KeyValuePair<int, WSNetGetUserBuddyScoreListData> item in UserData.Instance.mBuddyScoreList) {
								if (item.Value.StageID == stage) {
										matchedScoreList.Add (item.Value);
								}
						}
				} else if (null != mBuddyRoot) {
			mBuddyRoot.SetActive(false);
		}
		
		// Each pass takes the highest remaining score, keeping the first on ties, and removes it.
		// Keys 0 to 2 of mScoreList therefore hold the top three in descending order; scores 50,
		// 90 and 70 give 90, 70 and 50.
		for( int i=0; i<3; i++ )
		{
			int topIndex = 0;
			if( 0 >= matchedScoreList.Count )
				break;
			
			WSNetGetUserBuddyScoreListData topScore = matchedScoreList[0];
			for( int j=1; j<matchedScoreList.Count; j++ )
			{
				if( topScore.Score < matchedScoreList[j].Score )
				{
					topScore = matchedScoreList[j];
					topIndex = j;
				}
			}
			
			matchedScoreList.RemoveAt( topIndex );
			
			mScoreList.Add( i, topScore );
			 
		}	


		
		// Slots beyond the number of matched scores are hidden.
		for( int i=0; i<3; i++ )
		{
			if( i < mScoreList.Count )
			{
				mBuddySlots[ i ].SetActive( true );
				Debug.Log( "nmkLog////// " + i + "'s  score : " + mScoreList[ i ].Score );
			}
			else
			{
				mBuddySlots[ i ].SetActive( false );
			}
		}
		
		if( mScoreList.Count > 0 )
		{
			FB.API( "/" + mScoreList[ 0 ].AuthID + "/picture", Facebook.HttpMethod.GET, OnFriendResponse1);
		}
		
		if( mScoreList.Count > 1 )
		{
			FB.API( "/" + mScoreList[ 1 ].AuthID + "/picture", Facebook.HttpMethod.GET, OnFriendResponse2);
		}
		
		if( mScoreList.Count > 2 )
		{
			FB.API( "/" + mScoreList[ 2 ].AuthID + "/picture", Facebook.HttpMethod.GET, OnFriendResponse3);
		}
	}
	
	
	void OnFriendResponse1(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if( null != mBuddyImages[0] )
		{
			mBuddyImages[0].mainTexture = result.Texture;
		}
	}
	
	void OnFriendResponse2(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if( null != mBuddyImages[1] )
		{
			mBuddyImages[1].mainTexture = result.Texture;
		}
	}
	
	void OnFriendResponse3(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if( null != mBuddyImages[2] )
		{
			mBuddyImages[2].mainTexture = result.Texture;
		}
	}
	
	void OnDestory()
	{
		Destroy(gameObject); 
	}
	
	void OnItemSelected()
	{
		if( mCleared && null != onStageSelectPub )
			onStageSelectPub( mStage );
	}
	
	void OnActivate()
	{
		
	}
}
