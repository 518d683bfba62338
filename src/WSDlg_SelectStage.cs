/*
 * Builds the stage-select dialog. Awake creates one grid entry per stage from the content
 * template, unlocked up to one past the player's recorded stage, shows the equipped item and pet
 * icons, then asks the server for the player's stage scores. A selection, made in Awake or by a
 * WSStageContent callback, sets mSelectedStage and the stage name and description labels. Update
 * keeps the score, rank and best-record labels in step with the score list for that stage. Start
 * scrolls to the selected stage, and the page buttons scroll by four entries. OnStartGame starts a
 * play on the server, then fetches the friends' ranking for the stage before scene 2 loads.
 */
using UnityEngine;

public class WSDlg_SelectStage : MonoBehaviour
{
	public UIGrid mGrid;
	public UIPanel mPanel;
	public GameObject mContent;
	
	public UILabel mLabelTitle;
	public UILabel mLabelStart;
	public UILabel mLabelStage;
	public UILabel mLabelScore;
	
	public UILabel mLabelRank;
	public UILabel mLabelBestRecord;
	public UILabel mLabelMapName;
	public UILabel mLabelMapExplain;
	
	/// <summary>
	/// 1-based stage number, still 0 until Awake selects the furthest playable stage.
	/// </summary>
	int mSelectedStage = 0;
	
	public UISprite[] mSpriteItems = new UISprite[3];
	public UISprite[] mSpritePets = new UISprite[2];
	
	/// <summary>
	/// Width of one stage entry in panel units; every scroll offset is a multiple of it.
	/// </summary>
	readonly int miContentSize = 160;
	/// <summary>
	/// Entries visible in one page of the clipped panel, which is also how far a page button
	/// scrolls.
	/// </summary>
	readonly int miMaxContentPerPage = 4;
	/// <summary>
	/// Read only by OnNextPage to find the last page, independently of
	/// WSConstantsTable.sTotalStage.
	/// </summary>
	readonly int miTotalContentCnt = 30;
	
	void Awake()
	{
		if( null != mLabelTitle )
			mLabelTitle.text = DataManager.GetStringNameTable(20);		 
		
		if( null != mLabelStart )
			mLabelStart.text = DataManager.GetStringNameTable(43);
		
		int playableMaxStage = -1;
		{
			// The stage after ActStage is the furthest playable one, clamped to 1..sTotalStage.
			// For example, ActStage 4 gives 5, and a player already on the last stage stays at
			// sTotalStage.
			playableMaxStage = UserData.Instance.mUserInfoData.ActStage + 1;
			playableMaxStage = Mathf.Clamp(playableMaxStage, 1, WSConstantsTable.sTotalStage);
			
		}
		
		if( null != mGrid )
		{
			for( int i=1; i<=WSConstantsTable.sTotalStage; i++ )
			{
				GameObject go = NGUITools.AddChild( mGrid.gameObject, mContent );
				// Names are zero-padded to two digits, e.g. stage 7 becomes WSStageContent07.
				go.name = "WSStageContent" + i.ToString( "d2" );
				
				{
					WSStageContent wsStageContent = go.GetComponent< WSStageContent >();
					if( null != wsStageContent )
					{
						bool okClear = false;
						// Stages up to the playable maximum count as cleared, which is what lets
						// their entry be picked.
						if( i <= playableMaxStage ) 
							okClear = true;
						
						wsStageContent.Init( i, okClear, OnStageSelectedSubsc);
					}
					
					// The furthest playable stage starts checked and is selected here, so the
					// stage labels are filled before the first frame.
					if( playableMaxStage == i )
					{
						UICheckbox uiCheckbox = go.GetComponent< UICheckbox >();
						if( null != uiCheckbox )
						{
							uiCheckbox.startsChecked = true;
						}
						
						mSelectedStage = i;
						OnStageSelectedSubsc( mSelectedStage );
					}
				}
			}
		}
		
		// Item icons stay hidden unless their slot holds an item ID above zero.
		mSpriteItems[ 0 ].enabled = false;
		mSpriteItems[ 1 ].enabled = false;
		mSpriteItems[ 2 ].enabled = false;
		
		for( int i=0; i<3; i++ )
		{
			int itemID = UserData.Instance.GetUsingBattleItemIDBySlot( i );
			if( itemID <= 0 )
				continue;
			
			Table.ITEM itemData = DataManager.GetITEMData( itemID );
			mSpriteItems[ i ].enabled = true;
			mSpriteItems[ i ].spriteName = itemData.RESOURCE;
			
			mSpriteItems[ i ].MakePixelPerfect();
		}
		
		// Each pet icon is hidden first and shown only when its slot has a pet, with the table
		// resource name prefixed by Pet_.
		for( int i=0; i<2; i++ )
		{
			mSpritePets[ i ].enabled = false;
			
			WSPetInfo usingPet = UserData.Instance.GetUsingPetInfoBySlot( i );
			if( null == usingPet )
				continue;
			
			Table.PET petData = DataManager.GetPETData( usingPet.petData.PetID );
			
			mSpritePets[ i ].enabled = true;
			mSpritePets[ i ].spriteName = "Pet_" + petData.RESOURCE;
			
			mSpritePets[ i ].MakePixelPerfect();
		}
		
		if( null != mPanel )
		{
			// Fixed panel position and clip area. Start and the page buttons keep the same y of
			// 108 and z of -1 when they scroll.
			mPanel.transform.localPosition = new Vector3( 0f, 108f, -1f );
			mPanel.clipRange = new Vector4( 0, 0, 640, 196 );
		}
		
		// Update reads UserData.mMyScoreStageList every frame, so scores appear as soon as that
		// list holds the selected stage; until then the labels show a dash.
		WSNetworkManager.Instance.GetUserScoreStageListByID();
	}
	
	void Start()
	{
		if( null != mPanel )
		{
			UIDraggablePanel panel = mPanel.gameObject.GetComponent< UIDraggablePanel >();
			if( panel != null )
			{
				// Scrolls so the selected stage is the first visible entry; stage 5 gives
				// (5-1)*-160 = -640.
				float offsetX = (( mSelectedStage - 1 ) * -miContentSize);
				
				SpringPanel.Begin( panel.gameObject, new Vector3( offsetX, 108f, -1f ), 8f ).onFinished = null;
			}
		}
		Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_FIRST_OPENWORLDMAP, false);
	}
	
	void Update()
	{
		// The score list is keyed by stage minus one, so stage 3 reads key 2. Each label is
		// written only when its text differs, which avoids reassigning text every frame.
		if( UserData.Instance.mMyScoreStageList.ContainsKey( mSelectedStage-1 ) )
		{
			WSNetGetUserScoreStageListData data = UserData.Instance.mMyScoreStageList[ mSelectedStage-1 ];
			
			if( null != mLabelScore )
			{
				if( false == mLabelScore.text.Equals( data.PlayScore.ToString() ) )
				{
					mLabelScore.text = data.PlayScore.ToString();
				}
			}
			
			if( null != mLabelRank )
			{
				if( false == mLabelRank.text.Equals( data.PlayRank.ToString() ) )
				{
					mLabelRank.text = data.PlayRank.ToString();
				}
			}
			
			if( null != mLabelBestRecord )
			{
				if( false == mLabelBestRecord.text.Equals( data.BestSCore.ToString() ) )
				{
					mLabelBestRecord.text = data.BestSCore.ToString();
				}
			}
		}
		else
		{
			if( null != mLabelScore )
			{
				if( false == mLabelScore.text.Equals( "-" ) )
				{
					mLabelScore.text = "-";
				}
			}
			
			if( null != mLabelRank )
			{
				if( false == mLabelRank.text.Equals( "-" ) )
				{
					mLabelRank.text = "-";
				}
			}
			
			if( null != mLabelBestRecord )
			{
				if( false == mLabelBestRecord.text.Equals( "-" ) )
				{
					mLabelBestRecord.text = "-";
				}
			}
		}
	}
	
	void OnDestroy()
	{
		Destroy(gameObject);
	}
	
	void OnExitDlg()
	{
		Dialog.MainMenu( UserData.Instance.mSelectedRoomName, UserData.Instance.mSelectedPotName);
		
	}
	
	/// <summary>
	/// The stage arrives as a boxed int. Name and description come from string table entry 20 plus
	/// the stage's position within its level group. For example, with sMaxStagePerLevel of 10,
	/// stage 13 gives index 3 and entry 23.
	/// </summary>
	void OnStageSelectedSubsc( object param )
	{
		mSelectedStage = (int)param;
		
		if( null != mLabelStage )
		{
			mLabelStage.text = mSelectedStage.ToString();
		}
		
		int index = ((mSelectedStage-1) % WSConstantsTable.sMaxStagePerLevel) + 1;
		
		if( null != mLabelMapName )
		{
			mLabelMapName.text = DataManager.GetStringNameTable(20+index);
		}
		
		if( null != mLabelMapExplain )
		{
			mLabelMapExplain.text = DataManager.GetStringDescTable(20+index);
		}
	}
	
	/// <summary>
	/// Records the play locally, then sends the start request with the equipped pets' string. The
	/// wait dialog stays up until OnResultStartUserPlay answers.
	/// </summary>
	void OnStartGame()
	{
		UserData.Instance.OnStartPlayGame( 1, mSelectedStage );
		
		string petinfo = string.Empty;
		UserData.Instance.GetUsingPetString( out petinfo );
		Debug.Log("nmkLog///////UserData.Instance.sStageID = "+ mSelectedStage);
		WSNetworkManager.Instance.StartUserPlay( 1, mSelectedStage, petinfo, OnResultStartUserPlay );
		
		Dialog.dlg_Wait( true );
	}
	
	/// <summary>
	/// On success, ResultReference must hold at least two comma-separated integers, play ID then
	/// play stage ID, e.g. "81,5". The friends' ranking is then requested and the wait dialog stays
	/// up. A nonzero result code or a malformed reference closes the wait dialog and shows the
	/// server error popup in Korean or English. WSNE_WWWERROR shows the internet-problem text
	/// instead. Other error values, and a result that is not a WSNetResultInfo, change nothing on
	/// screen.
	/// </summary>
	void OnResultStartUserPlay( string method, object param, eWSNETERROR err )
	{
		if( err == eWSNETERROR.WSNE_OK )
		{
			WSNetResultInfo res = param as WSNetResultInfo;
			if( null == res )
				return;
			
			if( 0 == res.ResultCode )
			{
				string[] strs = res.ResultReference.Split( ',' );
				if( strs.Length >= 2 )
				{
					// int.Parse throws on a non-numeric part, and the catch treats that like a
					// reference with too few parts.
					try
					{
						UserData.Instance.mUserPlayID = int.Parse( strs[ 0 ] );
						UserData.Instance.mUserPlayStageID = int.Parse( strs[ 1 ] );
						
						WSNetworkManager.Instance.GetUserBuddyScoreListByIDAndStage( mSelectedStage, OnResultGetUserBuddyScoreListByIDAndStage );
					}
					catch
					{
						Dialog.dlg_Wait( false );
						Debug.Log( "StartUserPlay error ResultReference : " + res.ResultReference );
						if( UserData.GetFontLanguage() == SystemLanguage.Korean )
						{
							Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f );
						}
						else
						{
							Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f );
						}
					}
				}
				else
				{
					Dialog.dlg_Wait( false );
					Debug.Log( "StartUserPlay error ResultReference : " + res.ResultReference );
					if( UserData.GetFontLanguage() == SystemLanguage.Korean )
					{
						Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f );
					}
					else
					{
						Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f );
					}
				}
			}
			else
			{
				Dialog.dlg_Wait( false );
				Debug.Log( "StartUserPlay error code : " + res.ResultCode.ToString() );
				if( UserData.GetFontLanguage() == SystemLanguage.Korean )
				{
					Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f );
				}
				else
				{
					Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f );
				}
			}
		}
		else if( err == eWSNETERROR.WSNE_EXCEPTION )
		{
			Dialog.dlg_Wait( false );
			
			if( UserData.GetFontLanguage() == SystemLanguage.Korean )
			{
				Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f );
			}
			else
			{
				Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f );
			}
		}
		else if( err == eWSNETERROR.WSNE_WWWERROR )
		{
			Dialog.dlg_Wait( false );
			
			if( UserData.GetFontLanguage() == SystemLanguage.Korean )
			{
				Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr, null, null, 1.5f );
			}
			else
			{
				Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en, null, null, 1.5f );
			}
		}
	}
	
	void OnResultGetUserBuddyScoreListByIDAndStage( string method, object param, eWSNETERROR err )
	{		
		Dialog.dlg_Wait( false );
		// Scene 2 is loaded only when the friends' ranking arrives without error; it may be empty.
		if( "GetUserBuddyScoreListByIDAndStage" == method )
		{
			if( err == eWSNETERROR.WSNE_OK || err == eWSNETERROR.WSNE_COUNTZERO )
			{
				// Clearing first keeps ranking entries and target scores from an earlier stage out
				// of the new list.
				UserData.Instance.mBuddyStageRanking.Clear();
				UserData.Instance.ResetTargetScores();
				
				WSNetGetUserBuddyScoreByIDAndStageData[] buddyList = param as WSNetGetUserBuddyScoreByIDAndStageData[];
				
				UserData.Instance.SetBuddyStageRankingList( buddyList );
				Application.LoadLevel(2);
			}
			else
			{
				Debug.Log( "nmkLog : NetworkError - " + err );
			}
		}
	}
	
	/// <summary>
	/// Loads scene 2 on every outcome. Only a successful result adds target scores, and it skips
	/// the player's own entry.
	/// </summary>
	void OnNetResultGetPlayStageRankingListOfID( string method, object param, eWSNETERROR err )
	{
		if( err == eWSNETERROR.WSNE_OK )
		{
			Dialog.dlg_Wait( false );
			UserData.Instance.ResetTargetScores();

			GetPlayStageRankingListData[] scorelist = param as GetPlayStageRankingListData[];
			foreach( GetPlayStageRankingListData data in scorelist )
			{
				if( data.UserID != UserData.Instance.mUserInfoData.ID )
				{
					UserData.Instance.AddTargetScores( data );
				}
			}
			Application.LoadLevel(2);
		}
		else if( err == eWSNETERROR.WSNE_COUNTZERO )
		{
			Dialog.dlg_Wait( false );
			
			UserData.Instance.ResetTargetScores();
			Application.LoadLevel(2);
		}
		else
		{
			Dialog.dlg_Wait( false );
			
			UserData.Instance.ResetTargetScores();
			
			Application.LoadLevel(2);
		}
	}
	
	void OnPrevPage()
	{
		if( null != mPanel )
		{
			UIDraggablePanel panel = mPanel.gameObject.GetComponent< UIDraggablePanel >();
			if( panel != null )
			{
				UIPanel pn = panel.panel;
				Transform pnTrans = pn.cachedTransform;
				
				Vector3 localPosi = pnTrans.localPosition;
				// Derives the first visible entry from the panel's x, with the int cast truncating
				// toward zero. For example, x = -640 gives -640 / -160 = 4, minus one is 3.
				int startIndex = (int)( localPosi.x / (float)-miContentSize );
				
				startIndex -= 1;
				
				// The remainder keeps the sign of x, so it runs from 0 down past -160. Its value
				// adds one back once the panel sits at least half an entry, 80 units, past a
				// boundary. For example, x = -730 leaves -90 and counts as the next entry.
				if( -(miContentSize/2) >= (int)localPosi.x % -miContentSize )
				{
					startIndex++;
				}
				
				// At the first page there is nothing earlier, so no scroll starts.
				if( startIndex <= 0 )
					return;
				
				// Moves back one page of four: from x = -640, startIndex 3 gives (3+1)*-160 + 640
				// = 0.
				float offsetX = ( (startIndex + 1) * -miContentSize ) + (float)( miContentSize * miMaxContentPerPage );
				
				SpringPanel.Begin( panel.gameObject, new Vector3( offsetX, 108f, -1f ), 8f ).onFinished = null;
			}
		}
	}
	
	void OnNextPage()
	{
		if( null != mPanel )
		{
			UIDraggablePanel panel = mPanel.gameObject.GetComponent< UIDraggablePanel >();
			if( panel != null )
			{
				UIPanel pn = panel.panel;
				Transform pnTrans = pn.cachedTransform;
				
				Vector3 localPosi = pnTrans.localPosition;
				int startIndex = (int)( localPosi.x / (float)-miContentSize );
				
				startIndex -= 1;
				
				// Same rounding as OnPrevPage, except that exactly half an entry (remainder -80)
				// does not count here.
				if( -(miContentSize/2) > (int)localPosi.x % -miContentSize )
				{
					startIndex++;
				}
				
				// Stops once startIndex reaches 26 (30 minus 4), the start of the last page.
				if( startIndex >= (miTotalContentCnt-miMaxContentPerPage) )
					return;
				
				// Moves forward one page: from x = 0, startIndex -1 gives 0*-160 - 640 = -640.
				float offsetX = ( (startIndex + 1) * -miContentSize ) - (float)( miContentSize * miMaxContentPerPage );
				
				SpringPanel.Begin( panel.gameObject, new Vector3( offsetX, 108f, -1f ), 8f ).onFinished = null;
			}
		}
	}
   
}
