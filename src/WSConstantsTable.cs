using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif
public static class WSConstantsTable {
	public static readonly string sExportAssetBundlePath = "Media/";
	
	public static readonly string sBGAssetBundleName = "WSBG_Stage";
	public static readonly string sMonsterAssetBundleName = "WSMonster_Common.unity3d";
	public static readonly string sPetAssetBundleName = "WSPet_Common.unity3d";
	public static readonly string sBulletAssetBundleName = "WSBullet_Common.unity3d";
	public static readonly string sETCAssetBundleName = "WSETC_Common.unity3d";
	public static readonly string sEffectAssetBundleName = "WSEffect_Common.unity3d";
	public static readonly string sSoundAssetBundleName = "WSSound_Common.unity3d";
	public static readonly string sBGMAssetBundleName = "WSBGM_Stage";
	public static readonly string sTableDataAssetBundleName = "WSTableData.unity3d";

	private static readonly string sAssetBundleURLBase = "https://assets.game.example/";
	
	public static readonly bool bCheckVersionEnable = true;
	
	public static readonly string sServerUrlBase = "https://api.game.example/";
	
#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator00() { }	
#endif
	public static readonly Vector2 sScreenResolution = new Vector2(800.0f,480.0f);
	public static readonly Vector3 sBulletSpawnOffet = new Vector3(60.0f, 0.0f, 0.0f);
	public static readonly Vector2 sScreenMinPos = new Vector2(-400.0f, -240.0f);
	public static readonly Vector2 sScreenMaxPos = new Vector2(400.0f, 240.0f);
	
	public static readonly Vector2 sOutScreenMinPos = new Vector2(-440.0f, -320.0f);
	public static readonly Vector2 sOutScreenMaxPos = new Vector2(440.0f, 320.0f);
	
	public static readonly float sThresholdInterval = 0.3f; // 0.3 sec
	public static readonly float sThresholdSpeed = 0.003f;

#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator01() { }	
#endif
	public static readonly Vector2 sPlayerMinPos = new Vector2(-350.0f, -200.0f);
	public static readonly Vector2 sPlayerMaxPos = new Vector2(350.0f, 200.0f);
	
	public static readonly Vector3 sWitchInitPos = new Vector3(-460.0f, 0.0f, -1.0f);
	public static readonly Vector3 sWitchStartPos = new Vector3(-340.0f, 0.0f, 0.0f);
	
	public static readonly float sMonsterFollowCheckInterval = 0.2f;//0.2 secound;
#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator02() { }	
#endif
	public static readonly Color sDamageColor = new Color(1, 0, 0, 1);

#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator03() { }	
#endif
	public static readonly Vector3 sDirGo2Left = new Vector3(-1.0f, 0.0f, 0.0f);
	public static readonly Vector3 sDirGo2Right = new Vector3(1.0f, 0.0f, 0.0f);
	public static readonly Vector3 sDirGo2Down = new Vector3(0.0f, -1.0f, 0.0f);
	public static readonly Vector3 sDirGo2Up = new Vector3(0.0f, 1.0f, 0.0f);
	
#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator04() { }	
#endif
	public static readonly float sWitchMoveMaxSpeedFactor = 150.0f;
	public static readonly float sWitchMoveSencetiveFactor = 15.0f;

#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator05() { }	
#endif
	public static readonly Vector3 sGamePauseRootPos = new Vector3(360.0f, -216.0f, 0.0f);
	public static readonly float sMonsterExplotionBulletSqrLength = 100.0f;

#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator06() { }	
#endif
	public static readonly int sMaxStagePerLevel = 6;
	public static readonly int sTotalStage = 18;
	public static readonly int sMaxWitchLevel = 30;
	
	public static readonly int sTNTPowerFacter = 10;
#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator07() { }	
#endif
    public static readonly string sStrPrlogueCheckingVersion_en = "Checking for version";
    public static readonly string sStrPrlogueCheckingVersion_kr = "버전을 확인하고 있어요.";
	
	public static readonly string sStrPrlogueNeedUpdate_en = "Need Update Application\nGo to Store";
	public static readonly string sStrPrlogueNeedUpdate_kr = "업데이트가 필요합니다.\n스토어로 이동합니다.";
	
    public static readonly string sStrPrlogueCheckingUpdate_en = "Checking for update";
    public static readonly string sStrPrlogueCheckingUpdate_kr = "업데이트 확인 중";
	
    public static readonly string sStrPrlogueUpdatingResurce_en = "Updating resources";
    public static readonly string sStrPrlogueUpdatingResurce_kr = "업데이트 중";
	
    public static readonly string sStrPrlogueLoadingData_en = "Loading data";
    public static readonly string sStrPrlogueLoadingData_kr = "데이터 로딩 중";
	
    public static readonly string sStrPrlogueConnectServer_en = "Connecting to server";
    public static readonly string sStrPrlogueConnectServer_kr = "서버에 접속 중";
	
    public static readonly string sStrPrlogueLoadingComplete_en = "Complete";
    public static readonly string sStrPrlogueLoadingComplete_kr = "접속 완료!";

	public static readonly string sStrErrorCheckUpdate_en = "Fail to check update resource. Please restart game later!!";
	public static readonly string sStrErrorCheckUpdate_kr = "업데이트 확인에 실패했습니다. 게임을 다시 시작해 주세요!!";
	
	public static readonly string sStrErrorDownloadResource_en = "Fail to download resource. Please restart game later!!";
	public static readonly string sStrErrorDownloadResource_kr = "리소스 다운로드에 실패했습니다. 게임을 다시 시작해 주세요!!";
	
	public static readonly string sStrErrorInternetProblem_en = "Internet connection error. Please try again!!";
	public static readonly string sStrErrorInternetProblem_kr = "일시적 인터넷 연결 오류입니다. 인터넷 연결을 확인한 후 다시 시도해 주세요!!";
	
	public static readonly string sStrErrorCreateAccount_en = "Fail to Create Account. Please restart game later!!";
	public static readonly string sStrErrorCreateAccount_kr = "계정생성에 실패했습니다. 게임을 다시 시작해 주세요!!";
	
	public static readonly string sStrErrorUnknown_en = "Unknown error occured. Terminate game!!";
	public static readonly string sStrErrorUnknown_kr = "알수 없는 오류입니다. 게임을 종료합니다.!!";

	public static readonly string sStrErrorServer_en = "Unknown error occured. Terminate game!!";
	public static readonly string sStrErrorServer_kr = "일시적 서버 오류입니다. 잠시후 다시 시도해 주세요.!!";

	public static readonly string sStrErrorBlock_en = "This Account has been blocked.\nThe account will be released in ";
	public static readonly string sStrErrorBlock_kr = "이 계정은 차단되었습니다. \n남은 잔여일수 : ";
#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator08() { }	
#endif
	public static readonly bool sbDrawBoundBox = true;
#if UNITY_EDITOR
	[@MenuItem("Assets/=========================================", false, 0)]
	static void Seprator09() { }	
#endif
	public static readonly string UI_SND_COMMON_BUTTONPUSH = "Sound/effect/UI_SND_COMMON_BUTTONPUSH";
	public static readonly string UI_SND_COMMON_OPEN = "Sound/effect/UI_SND_COMMON_OPEN";
	public static readonly string UI_SND_COMMON_CLOSE = "Sound/effect/UI_SND_COMMON_CLOSE";
	public static readonly string UI_SND_COMMON_ICONSELECT = "Sound/effect/UI_SND_ICONSELECT";
	public static readonly string UI_SND_COMMON_ERROR = "Sound/effect/UI_SND_COMMON_ERROR";
	public static readonly string UI_SND_GAMEUI_CHANGE_BASE = "Sound/effect/UI_SND_GAMEUI_CHANGE_BASE";
	public static readonly string UI_SND_GAMEUI_POPUP_OPEN = "Sound/effect/UI_SND_GAMEUI_POPUP_OPEN";
	public static readonly string UI_SND_GAMEUI_POPUP_CLOSE = "Sound/effect/UI_SND_GAMEUI_POPUP_CLOSE";
	public static readonly string UI_SND_GAMEUI_CHANGE_PROFILE = "Sound/effect/UI_SND_GAMEUI_CHANGE_PROFILE";
	public static readonly string UI_SND_GAMEUI_CHANGE_SHOP = "Sound/effect/UI_SND_GAMEUI_CHANGE_SHOP";
	public static readonly string UI_SND_GAMEUI_RANKINGUP = "Sound/effect/UI_SND_GAMEUI_RANKINGUP";
	public static readonly string UI_SND_GAMEUI_RESULT = "Sound/effect/UI_SND_GAMEUI_RESULT";
	public static readonly string UI_SND_GAMEUI_CHANGE_PAUSE = "Sound/effect/UI_SND_GAMEUI_CHANGE_PAUSE";
	public static readonly string UI_SND_BUTTEN_BUY = "Sound/effect/UI_SND_BUTTEN_BUY";
	public static readonly string UI_SND_BUTTEN_GETPLAYCOIN = "Sound/effect/UI_SND_BUTTEN_GETPLAYCOIN";
	public static readonly string UI_SND_BUTTEN_MSGSEND = "Sound/effect/UI_SND_BUTTEN_MSGSEND";
	public static readonly string UI_SND_BUTTEN_ITEMUSE = "Sound/effect/UI_SND_BUTTEN_ITEMUSE";
	public static readonly string UI_SND_ETC_MSGINCOME = "Sound/effect/UI_SND_ETC_MSGINCOME";
	
	public static readonly string BGM_SND_LOBBY_COMMON = "Sound/music/BGM_SND_LOBBY_COMMON";
	public static readonly string BGM_SND_LOBBY_SHOP = "Sound/music/BGM_SND_LOBBY_SHOP";
	
    public static string AssetBundleURL
    {
        get
        {
            if( Application.platform == RuntimePlatform.IPhonePlayer )
                return sAssetBundleURLBase + "IOS_AS/";
            return sAssetBundleURLBase + "AND_GP/";
        }
    }
}
