/*
 * Downloads Unity asset bundles through the WWW versioned cache, opens each one at most once, and
 * copies prefabs, audio clips and a table text asset out of them into public dictionaries and
 * fields that other code reads. Load starts one coroutine per resource group for the current
 * stage. Each coroutine reuses a bundle already recorded in mLoadedAssetBundles under its full
 * URL, or else waits for Caching.ready, downloads it and records it, then extracts its assets and
 * sets its own loaded flag. IsLoaded ANDs those flags, so callers poll it after Load. Each Unload
 * method rebuilds the same URL as its matching Load, unloads that bundle together with its assets
 * and drops it from the map. Versions come from sAssetBundleInfos, which AddAssetBundleFile fills
 * and DownloadAllResourcesProc walks to prefetch every listed bundle into the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Table;

public class WSResourceManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; it stays null until the first Instance access creates the
    /// component.
    /// </summary>
    private static WSResourceManager sInst;

	class WWWAssetbundle
	{
		public WWW        _www;
		public AssetBundle _ab;
		public WWWAssetbundle(WWW _w, AssetBundle _b)
		{
			_www = _w;
			_ab = _b;
		}
	}

    /// <summary>
    /// Keyed by the character ID that DataManager.GetCHARACTERIDbyName returns for the prefab name,
    /// not by the ID that was passed to LoadCharacterResource.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, GameObject>  mCharacterPrefabs   = new Dictionary<int, GameObject>();

    
    /// <summary>
    /// Keyed by prefab name. The player bullet loader adds one fixed name, and the boss and
    /// middle-boss loaders add each boss's weapon01 shot resource.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, GameObject> mBulletPrefabs    = new Dictionary<string, GameObject>();
	
    /// <summary>
    /// Keyed by prefab name; only the three names listed in LoadMonsterAssetBundle are ever added.
    /// </summary>
    [HideInInspector]
	public Dictionary<string, GameObject>  mMonsterPrefabs  = new Dictionary<string, GameObject>();

	/// <summary>
	/// Keyed by PetID, for the pets in the user's two slots when the pet bundle was loaded.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, GameObject>  mPetPrefabs  = new Dictionary<int, GameObject>();

	/// <summary>
	/// Keyed by the fixed numbers 1 and 2 that LoadETCAssetBundle assigns to its two item prefabs.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, GameObject>  mDropItemPrefabs  = new Dictionary<int, GameObject>();

    /// <summary>
    /// Keyed by object name. It holds every GameObject in the effect bundle whose name does not
    /// contain "Atlas".
    /// </summary>
    [HideInInspector]
    public Dictionary<string, GameObject>  mEffectItemPrefabs  = new Dictionary<string, GameObject>();

    /// <summary>
    /// Keyed by clip name; when two clips share a name, the first one loaded is kept.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, AudioClip>  mAudioClipLists = new Dictionary<string, AudioClip>();

    /// <summary>
    /// DownloadAllResourcesProc calls this once per listed bundle, with WSNE_OK or WSNE_WWWERROR
    /// depending on that bundle's result.
    /// </summary>
    [HideInInspector]
	public OnReceiveNetResult   onDownloadResurcePub   = null;

    /// <summary>
    /// The last AudioClip that LoadAll returned from the stage BGM bundle.
    /// </summary>
    [HideInInspector]
    public AudioClip   mBGMClip   = null;

    /// <summary>
    /// The single boss prefab for the current stage; it is null until LoadBossNBossBullet finishes.
    /// </summary>
    [HideInInspector]
    public GameObject   mBossPrefabs   = null; 

	/// <summary>
	/// The BG bundle's mainAsset cast to GameObject, so it is null if the main asset is of another
	/// type.
	/// </summary>
	[HideInInspector]
	public GameObject   mBGPrefab   = null; 

    /// <summary>
    /// The table bundle's mainAsset cast to TextAsset; LoadTableData sets it to null while a load
    /// is running.
    /// </summary>
    [HideInInspector]
    public TextAsset   mTableDataAsset   = null; 

    /// <summary>
    /// LoadMiddleBossResource replaces this with DataManager's list for the stage. IsLoadMiddleBoss
    /// and UnloadMiddleBossResource walk the same list, so it has to stay unchanged between load
    /// and unload.
    /// </summary>
    [HideInInspector]
    public List<Table.BOSS_CREATE>  middleBossCreateList = null; 

    //  All resource related variables
    private Dictionary<string, WSAssetBundleInfo>   sAssetBundleInfos = new Dictionary<string, WSAssetBundleInfo>();

	/// <summary>
	/// Keyed by full URL (AssetBundleURL plus bundle name). A key that is present means the bundle
	/// is open. Every loader checks this map first, so a bundle is opened only once however many
	/// loaders ask for it.
	/// </summary>
	private Dictionary<string, WWWAssetbundle> mLoadedAssetBundles    = new Dictionary<string, WWWAssetbundle>();    
	/// <summary>
	/// Guards Init so that its body runs only once.
	/// </summary>
	private bool    mbInitialized           = false;

	/// <summary>
	/// Makes Load a no-op after the first call until UnloadAll clears it.
	/// </summary>
	private bool    mbLoaded                = false;
	/// <summary>
	/// The per-group flags below start false, are set by their coroutines on success, and are
	/// cleared by the matching Load and Unload calls.
	/// </summary>
	private bool    mbCharacterLoaded       = false;
	private bool    mbBulletLoaded          = false;
	private bool    mbBGLoaded              = false;
	private bool    mbMobLoaded             = false;
	private bool    mbETCLoaded             = false;
	private bool    mbEffectLoaded          = false;

    /// <summary>
    /// Set only after the boss prefab and its bullet have been looked up.
    /// </summary>
    private bool    mbBossNBulletLoaded     = false;
    /// <summary>
    /// Not part of IsLoaded. IsLoadMiddleBoss sets it once every middle-boss bundle is open.
    /// </summary>
    private bool    mbMiddleBossLoaded      = false;

	private bool    mbPetLoaded             = false;
	private bool    mbSoundLoaded           = false;
    private bool    mbBGMLoaded             = false;
    /// <summary>
    /// Not part of IsLoaded; callers read it through IsTableDataLoaded after LoadTableData.
    /// </summary>
    private bool    mbTableDataLoaded       = false;

	/// <summary>
	/// True only after one DownloadAllResourcesProc pass in which every listed bundle downloaded
	/// without error.
	/// </summary>
	private bool    mbDownloadedResource    = false;

	/// <summary>
	/// The first access creates a new GameObject with this component, marks it to survive scene
	/// loads and calls Init. Every later access returns the same instance.
	/// </summary>
	public static WSResourceManager Instance {
		get {
			if( sInst == null ) {
				sInst = new GameObject("02_ResourceManager").AddComponent<WSResourceManager>();
				DontDestroyOnLoad(sInst);
				sInst.Init();
			}
			return sInst;
		}
	}

	public bool IsDownloaded {
		get{ return mbDownloadedResource; }
	}

	/// <summary>
	/// Leaves out mbMiddleBossLoaded and mbTableDataLoaded, so middle bosses and table data have to
	/// be polled separately.
	/// </summary>
	public bool IsLoaded {
        get { return ( mbCharacterLoaded && mbBulletLoaded && mbBGLoaded &&
                       mbMobLoaded && mbETCLoaded && mbEffectLoaded && mbBossNBulletLoaded &&
                       mbPetLoaded && mbSoundLoaded && mbBGMLoaded ); }
	}

    public bool IsTableDataLoaded
    {
        get { return mbTableDataLoaded ; }
    }

	/// <summary>
	/// Only records that it ran; a second call returns at once, and the download check below
	/// returns either way.
	/// </summary>
	public void Init() {
		if( mbInitialized ) {
			return;
		}
		
		mbInitialized = true;
	
		if( mbDownloadedResource ) {
			return;
		}
	}

	/// <summary>
	/// Resets the stage load state so that Load can run again. mbInitialized, mbDownloadedResource
	/// and the version list are left untouched, so the download state survives.
	/// </summary>
	public void UnloadAll() {
		mbLoaded                = false;
		mbCharacterLoaded       = false;
		mbBulletLoaded          = false;
		mbBGLoaded              = false;
		mbMobLoaded             = false;
		mbETCLoaded             = false;
		mbEffectLoaded          = false;
        mbBossNBulletLoaded     = false;

		mbPetLoaded             = false;
		mbSoundLoaded           = false;
        mbBGMLoaded             = false;
        mbMiddleBossLoaded      = false;

		mCharacterPrefabs.Clear();
		mBulletPrefabs.Clear();
		mMonsterPrefabs.Clear();
		mPetPrefabs.Clear();
		mDropItemPrefabs.Clear();
        mEffectItemPrefabs.Clear();
        mAudioClipLists.Clear();
        if (middleBossCreateList != null)
            middleBossCreateList.Clear();
					
		mBossPrefabs      = null;
		mBGPrefab      = null;
		mBGMClip      = null;
		mbTableDataLoaded = false;
		mTableDataAsset   = null;
		// Unload(true) also destroys the assets loaded from each bundle, so prefab references held
		// elsewhere become invalid. The map is cleared after the loop because removing entries
		// during the foreach would throw.
		foreach (WWWAssetbundle ab in mLoadedAssetBundles.Values)
		{
			ab._ab.Unload(true);
			ab._ab = null;
			ab._www.Dispose();
			ab._www = null;
		}
		mLoadedAssetBundles.Clear();
	}

	/// <summary>
	/// Every coroutine is started in the same frame and they run concurrently; completion is seen
	/// only through IsLoaded. The stage for BG, boss, middle boss and BGM comes from
	/// UserData.Instance.sStageID.
	/// </summary>
	public void Load() {
		if( mbLoaded ) {
			return;
		}
		
		mbLoaded = true;

        // Load never starts the character loader, so the flag is preset here to keep IsLoaded from
        // waiting on it. LoadCharacterResource clears it again until its own coroutine finishes.
        mbCharacterLoaded = true;

        LoadBGResource(UserData.Instance.sStageID);
		string  strName = WSConstantsTable.sBulletAssetBundleName;
		// The URL is the base plus the bundle name, but the version is looked up by the bare name.
		// A name that AddAssetBundleFile never registered gets version 1.
		string  strURL  = WSConstantsTable.AssetBundleURL + strName;
		StartCoroutine( LoadPlayerBulletAssetBundle( strURL, GetAssetBundleVersion(strName) ) );

		strName = WSConstantsTable.sMonsterAssetBundleName;
		strURL  = WSConstantsTable.AssetBundleURL + strName;
		StartCoroutine( LoadMonsterAssetBundle( strURL, GetAssetBundleVersion(strName) ) );

		strName = WSConstantsTable.sETCAssetBundleName;
		strURL  = WSConstantsTable.AssetBundleURL + strName;
		StartCoroutine( LoadETCAssetBundle( strURL, GetAssetBundleVersion(strName) ) );

		strName = WSConstantsTable.sEffectAssetBundleName;
		strURL  = WSConstantsTable.AssetBundleURL + strName;
		StartCoroutine( LoadEffectAssetBundle( strURL, GetAssetBundleVersion(strName) ) );

        // The boss and the middle bosses can point at the same bundle URL; their loaders handle
        // that case after the download yields.
        LoadBossResource(UserData.Instance.sStageID);
        LoadMiddleBossResource(UserData.Instance.sStageID);

        strName = WSConstantsTable.sPetAssetBundleName;
        strURL  = WSConstantsTable.AssetBundleURL + strName;
        StartCoroutine( LoadPetAssetBundle( strURL, GetAssetBundleVersion(strName) ) );

		strName = WSConstantsTable.sSoundAssetBundleName;
		strURL  = WSConstantsTable.AssetBundleURL + strName;
		StartCoroutine( LoadSoundAssetBundle( strURL, GetAssetBundleVersion(strName) ) );

        LoadBGMSound(UserData.Instance.sStageID);
	}

    /// <summary>
    /// Clears the flag so IsLoaded reads false until the coroutine finishes. For example, a
    /// RESOURCE of "X" gives bundle "WSWitch_X.unity3d", and "X" is also passed as the prefab name
    /// to load from it.
    /// </summary>
    public void LoadCharacterResource(WSCharacterInfo ci)
    {
        mbCharacterLoaded = false;

        CHARACTER CharacterData = DataManager.GetCHARACTER(ci.characterID);

        string strName  = "WSWitch_" + CharacterData.RESOURCE + ".unity3d";
        string strURL   = WSConstantsTable.AssetBundleURL + strName;
        StartCoroutine( LoadCharacteAssetBundle( strURL, GetAssetBundleVersion(strName), CharacterData.RESOURCE ) );
    }

    /// <summary>
    /// Clears every character prefab, not only this character's. It then finds the bundle by
    /// rebuilding the same URL that LoadCharacterResource used.
    /// </summary>
    public void UnloadCharacterResource(WSCharacterInfo ci)
    {
        mbCharacterLoaded = false;
        mCharacterPrefabs.Clear();
        CHARACTER CharacterData = DataManager.GetCHARACTER(ci.characterID);

        string strName  = "WSWitch_" + CharacterData.RESOURCE + ".unity3d";
        string strURL   = WSConstantsTable.AssetBundleURL + strName;
        if (mLoadedAssetBundles.ContainsKey(strURL))
        {
            mLoadedAssetBundles[strURL]._ab.Unload(true);
            mLoadedAssetBundles[strURL]._ab = null;
            mLoadedAssetBundles[strURL]._www.Dispose();
            mLoadedAssetBundles[strURL]._www = null;
            mLoadedAssetBundles.Remove(strURL);
        }
    }

    public void LoadBGResource(int stage)
    {
        mbBGLoaded = false;

        // Folds the stage into a range of 1 to sMaxStagePerLevel. If that value were 5, stage 7
        // would give (6 % 5) + 1 = 2. Stage 0 gives -1 + 1 = 0, because C# % keeps the sign.
        int curStage = (stage - 1) % WSConstantsTable.sMaxStagePerLevel + 1;
        
        // "d2" pads to at least two digits, so 2 becomes "02" and 12 stays "12".
        string strName  = WSConstantsTable.sBGAssetBundleName + curStage.ToString("d2") + ".unity3d";
        string strURL   = WSConstantsTable.AssetBundleURL + strName;

        StartCoroutine( LoadBGAssetBundle( strURL, GetAssetBundleVersion(strName) ) );
    }

    /// <summary>
    /// Must receive a stage that folds to the same number as the one passed to LoadBGResource, or
    /// no map entry matches and nothing is unloaded.
    /// </summary>
    public void UnloadBGResource(int stage)
    {
        mbBGLoaded = false;
        mBGPrefab = null;
        int curStage = (stage - 1) % WSConstantsTable.sMaxStagePerLevel + 1;

        string strName  = WSConstantsTable.sBGAssetBundleName + curStage.ToString("d2") + ".unity3d";
        string strURL   = WSConstantsTable.AssetBundleURL + strName;
        if (mLoadedAssetBundles.ContainsKey(strURL))
        {
            mLoadedAssetBundles[strURL]._ab.Unload(true);
            mLoadedAssetBundles[strURL]._ab = null;
            mLoadedAssetBundles[strURL]._www.Dispose();
            mLoadedAssetBundles[strURL]._www = null;
            mLoadedAssetBundles.Remove(strURL);
        }
    }

    /// <summary>
    /// Goes from stage to BOSS_CREATE, then to BOSS, then to the bundle name. The boss ID is passed
    /// on so the coroutine can look up the prefab and weapon again.
    /// </summary>
    public void LoadBossResource(int stage)
    {
        mbBossNBulletLoaded = false;

        BOSS_CREATE bcData = DataManager.GetBOSSCREATE(stage);
        BOSS bossData = DataManager.GetBOSS(bcData.BOSS);
        string strName  = "WSBoss_" + bossData.RESOURCE + ".unity3d";
        string URL      = WSConstantsTable.AssetBundleURL + strName;
        StartCoroutine( LoadBossNBossBullet( URL, GetAssetBundleVersion(strName), bcData.BOSS ) );
    }

    /// <summary>
    /// Drops the boss prefab first, then rebuilds the URL from the same stage lookups to find and
    /// release the bundle.
    /// </summary>
    public void UnloadBossResource(int stage)
    {
        mbBossNBulletLoaded = false;
        mBossPrefabs = null;

        BOSS_CREATE bcData = DataManager.GetBOSSCREATE(stage);
        BOSS bossData = DataManager.GetBOSS(bcData.BOSS);
        string strName  = "WSBoss_" + bossData.RESOURCE + ".unity3d";
        string strURL   = WSConstantsTable.AssetBundleURL + strName;
        if (mLoadedAssetBundles.ContainsKey(strURL))
        {
            mLoadedAssetBundles[strURL]._ab.Unload(true);
            mLoadedAssetBundles[strURL]._ab = null;
            mLoadedAssetBundles[strURL]._www.Dispose();
            mLoadedAssetBundles[strURL]._www = null;
            mLoadedAssetBundles.Remove(strURL);
        }
    }

    /// <summary>
    /// urlkey must be the full URL key built the way the middle-boss loaders build it. The method
    /// returns null while that bundle is not open and loads the named prefab from the bundle on
    /// each call.
    /// </summary>
    public GameObject GetPrefabMiddleBoss(string urlkey, string RESOURCE)
    {
        if (mLoadedAssetBundles.ContainsKey(urlkey))
        {
            return mLoadedAssetBundles[urlkey]._ab.Load(RESOURCE, typeof(GameObject)) as GameObject;
        }

        return null;
    }

    /// <summary>
    /// When DataManager returns null, the method returns with mbMiddleBossLoaded still false, and
    /// nothing later sets it.
    /// </summary>
    public void LoadMiddleBossResource(int stage)
    {
        mbMiddleBossLoaded = false;
        middleBossCreateList = DataManager.GetMiddleBossList(stage);

        if (middleBossCreateList == null)
            return;

        // Used as a set of bundle names. For example, three entries with two sharing a bundle
        // start two coroutines, not three.
        Dictionary<string, string> checkList = new Dictionary<string, string>();

        foreach( BOSS_CREATE bcData in middleBossCreateList )
        {
            BOSS bossData   = DataManager.GetBOSS(bcData.BOSS);
            string strName  = "WSBoss_" + bossData.RESOURCE + ".unity3d";
            string URL      = WSConstantsTable.AssetBundleURL + strName;
            if (!checkList.ContainsKey(strName))
            {
                checkList.Add(strName, strName);
                StartCoroutine(LoadMiddleBossNBossBullet(URL, GetAssetBundleVersion(strName), bcData.BOSS));
            }
        }

        // Completion is tracked by this separate coroutine because the per-bundle loaders set no
        // flag.
        StartCoroutine( IsLoadMiddleBoss() );
    }

    /// <summary>
    /// Entries that share a bundle are harmless, because the first one removes it from the map.
    /// Since the map is keyed by URL, a bundle shared with the stage boss is released here too.
    /// </summary>
    public void UnloadMiddleBossResource(int stage)
    {
        mbMiddleBossLoaded = false;

        if (middleBossCreateList == null)
            return;
        
        foreach (BOSS_CREATE bcData in middleBossCreateList)
        {
            BOSS bossData = DataManager.GetBOSS(bcData.BOSS);
            string strName = "WSBoss_" + bossData.RESOURCE + ".unity3d";
            string strURL = WSConstantsTable.AssetBundleURL + strName;
            if (mLoadedAssetBundles.ContainsKey(strURL))
            {
                mLoadedAssetBundles[strURL]._ab.Unload(true);
                mLoadedAssetBundles[strURL]._ab = null;
                mLoadedAssetBundles[strURL]._www.Dispose();
                mLoadedAssetBundles[strURL]._www = null;
                mLoadedAssetBundles.Remove(strURL);
            }
        }
        middleBossCreateList.Clear();
    }

    /// <summary>
    /// Uses the same stage folding and "d2" naming as LoadBGResource, but with the BGM bundle
    /// prefix.
    /// </summary>
    public void LoadBGMSound(int stage)
    {
        mbBGMLoaded = false;
        int curStage = (stage - 1) % WSConstantsTable.sMaxStagePerLevel + 1;
        
        string strName  = WSConstantsTable.sBGMAssetBundleName + curStage.ToString("d2") + ".unity3d";
        string URL      = WSConstantsTable.AssetBundleURL + strName;

        StartCoroutine( LoadBGMAssetBundle( URL, GetAssetBundleVersion(strName) ) );
    }

    /// <summary>
    /// Clears the clip reference, then releases the bundle whose URL matches the folded stage.
    /// </summary>
    public void UnloadBGMSound(int stage)
    {
        mbBGMLoaded = false;
        mBGMClip = null;

        int curStage = (stage - 1) % WSConstantsTable.sMaxStagePerLevel + 1;
        
        string strName  = WSConstantsTable.sBGMAssetBundleName + curStage.ToString("d2") + ".unity3d";
        string strURL   = WSConstantsTable.AssetBundleURL + strName;
        if (mLoadedAssetBundles.ContainsKey(strURL))
        {
            mLoadedAssetBundles[strURL]._ab.Unload(true);
            mLoadedAssetBundles[strURL]._ab = null;
            mLoadedAssetBundles[strURL]._www.Dispose();
            mLoadedAssetBundles[strURL]._www = null;
            mLoadedAssetBundles.Remove(strURL);
        }
    }

    /// <summary>
    /// Runs separately from Load. The asset is cleared first so readers see null until the new one
    /// arrives.
    /// </summary>
    public void LoadTableData()
    {
        mbTableDataLoaded = false;
        mTableDataAsset = null;

        string strName  = WSConstantsTable.sTableDataAssetBundleName;
        string strURL   = WSConstantsTable.AssetBundleURL + strName;
        StartCoroutine( LoadTableDataProc( strURL, GetAssetBundleVersion(strName) ) );
    }

    /// <summary>
    /// Every loader coroutine below follows this pattern: reuse an open bundle, or wait for the
    /// cache, download, and record the result under its URL. When the download fails, the error is
    /// logged, the WWW is disposed and the group flag is left as it was.
    /// </summary>
    IEnumerator LoadCharacteAssetBundle( string url, int ver , string name)
    {
        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            // LoadFromCacheOrDownload needs the cache system to be ready, so the coroutine yields
            // one frame at a time until it is.
            while (!Caching.ready)
            {
                yield return null;
            }
            // Returns the cached copy when this URL and version are already cached; otherwise it
            // downloads and caches the bundle.
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                // Recording the pair under its URL lets later loaders reuse the bundle and lets
                // the unload methods release it.
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadCharacteAssetBundle : " + www.error + " / " + url);
                www.Dispose();
            }
        }

        if( !bError ) {
                GameObject obj = bundle.Load( name, typeof(GameObject)) as GameObject;

                if( obj ) {
                    // eliminate duplicate key issue
                    int key = DataManager.GetCHARACTERIDbyName(name);
                    // A repeated load of the same character keeps the first prefab, but the flag
                    // below is still set.
                    if( !mCharacterPrefabs.ContainsKey(key) ) {
                        mCharacterPrefabs.Add( key, obj );
                    }

                    mbCharacterLoaded = true;

                    Debug.Log("mbCharacterLoaded = true"); 
                }
                else {
                    // The bundle opened but holds no GameObject with that name, so IsLoaded stays
                    // false.
                    mbCharacterLoaded = false; 
                    Debug.LogError("mbCharacterLoaded = false"); 
                }
            }
    }

	/// <summary>
	/// Extracts only one fixed bullet prefab from the shared bullet bundle.
	/// </summary>
	IEnumerator LoadPlayerBulletAssetBundle( string url, int ver )
	{
        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadPlayerBulletAssetBundle : " + www.error + " / " + url);
                www.Dispose();
            }
		}
        if( !bError ) {
            string resource = "ball_luna22";
				if (!mBulletPrefabs.ContainsKey(resource))
				{
					GameObject obj = bundle.Load( resource, typeof(GameObject) ) as GameObject;
                    if (obj)
                    {
                        mBulletPrefabs.Add(resource, obj);
                    }
				}
			// Set even when the prefab was not found, so IsLoaded does not prove that the prefab
			// exists.
			mbBulletLoaded = true;

			Debug.Log("mbBulletLoaded = true"); 
		}
	}
	
	/// <summary>
	/// Pulls no named asset; the BG prefab is the bundle's main asset.
	/// </summary>
	IEnumerator LoadBGAssetBundle( string url, int ver )
	{
        Debug.Log("nmkIphoneLog//////// AssetBundle url : " + url + ", ver : " + ver);
        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadBGAssetBundle : " + www.error + " / " + url);
                www.Dispose();
            }
		}
        if( !bError ) {
			// On a reused bundle this reads the main asset of the one already open under this URL.
			mBGPrefab = bundle.mainAsset as GameObject;

            mbBGLoaded = true;

            Debug.Log("mbBGLoaded = true"); 
		}
	}
	
	/// <summary>
	/// Extracts three fixed monster prefabs. Names already present are not reloaded, and names
	/// missing from the bundle are skipped without an error.
	/// </summary>
	IEnumerator LoadMonsterAssetBundle( string url, int ver )
	{
		Debug.Log("nmkIphoneLog//////// AssetBundle url : " + url + ", ver : " + ver);
		AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadMonsterAssetBundle : " + www.error + " / " + url);
                www.Dispose();
            }
        }
        if( !bError ) {
            List<string> monNames = new List<string>();
            monNames.Add("box_01");
            monNames.Add("Mob_Bat1");
            monNames.Add("object01");
            foreach (string name in monNames )
            {
                if (!mMonsterPrefabs.ContainsKey(name))
                {
                    GameObject obj = bundle.Load(name, typeof(GameObject)) as GameObject;
                    if (obj)
                    {
                        mMonsterPrefabs.Add(name, obj);
                    }
                }
            }
			mbMobLoaded = true;
			Debug.Log("mbMobLoaded = true"); 
		}
	}

	/// <summary>
	/// Loads two fixed item prefabs into mDropItemPrefabs under keys 1 and 2.
	/// </summary>
	IEnumerator LoadETCAssetBundle( string url, int ver )
	{
        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadETCAssetBundle : " + www.error + " / " + url);
                www.Dispose();
            }
		}
        if( !bError ) {
            Dictionary<int, string> resourceNames = new Dictionary<int, string>();
            resourceNames.Add(1, "ETC_Item_GoldRotation");
            resourceNames.Add(2, "item_bomb");
            foreach (KeyValuePair<int, string> pair in resourceNames)
            {
                GameObject go = bundle.Load(pair.Value, typeof(GameObject)) as GameObject;
                if (null == go)
                {
                    // retry when resource loading failed
                    go = bundle.Load(pair.Value, typeof(GameObject)) as GameObject;
                }

                // A name that fails both attempts leaves its key absent, and the ETC flag is still
                // set.
                if (null != go)
                {
					mDropItemPrefabs.Add(pair.Key, go);
                }
            }
			mbETCLoaded = true;
			Debug.Log("mbETCLoaded = true"); 
		}
	}
	
	/// <summary>
	/// Takes every GameObject in the effect bundle rather than a fixed list.
	/// </summary>
	IEnumerator LoadEffectAssetBundle( string url, int ver )
	{
        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadEffectAssetBundle : " + www.error + " / " + url);
                www.Dispose();
            }
        }
        if( !bError ) {
			// LoadAll returns all objects of the requested type in the bundle, so adding effects
			// needs no code change here.
			UnityEngine.Object[] objs = bundle.LoadAll( typeof(GameObject) );
            foreach (UnityEngine.Object objc in objs)
			{
                GameObject obj = objc as GameObject;
                //eliminate atlas requests
                if (obj.name.Contains("Atlas"))
                {
                    continue;
                }
				mEffectItemPrefabs.Add( obj.name, obj );
			}

			mbEffectLoaded = true;
			Debug.Log("mbEffectLoaded = true"); 
		}
	}

    /// <summary>
    /// Walks the middle-boss list and waits until each bundle is present in
    /// mLoadedAssetBundles, then sets mbMiddleBossLoaded.
    /// </summary>
    IEnumerator IsLoadMiddleBoss()
    {
        // Rebuilds each URL the same way the loaders do and waits, one frame per check, until that
        // URL appears. Entries that share a bundle pass at once after the first one arrives.
        foreach(BOSS_CREATE bsData in middleBossCreateList)
        {
            BOSS bossData   = DataManager.GetBOSS(bsData.BOSS);
            string abBoss      = "WSBoss_" + bossData.RESOURCE + ".unity3d";
            string urlBoss      = WSConstantsTable.AssetBundleURL + abBoss;

            while (!mLoadedAssetBundles.ContainsKey(urlBoss))
            {
                yield return null;
            }
        }
        mbMiddleBossLoaded = true;
    }

    /// <summary>
    /// Loads only the boss's weapon01 bullet. The middle-boss prefab itself is fetched later
    /// through GetPrefabMiddleBoss, and completion is tracked by IsLoadMiddleBoss.
    /// </summary>
    IEnumerator LoadMiddleBossNBossBullet( string url, int ver, int nBoss )
    {
        Debug.Log("nmkLog///////////LoadMiddleBossNBossBulletLoadMiddleBossNBossBulletLoadMiddleBossNBossBulletLoadMiddleBossNBossBullet");

        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            // Both boss loaders can pass the first ContainsKey check before either download
            // finishes. Rechecking after the yield makes the later one adopt the recorded bundle,
            // because Dictionary.Add would throw on a duplicate URL key.
            if( mLoadedAssetBundles.ContainsKey(url) ) {
                // The boss and a middle boss may share a bundle: the other loader opened it meanwhile.
                bundle = mLoadedAssetBundles[url]._ab;
                www.Dispose();
            } else if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadMiddleBossNBossBullet : " + www.error + " / " + url);
                www.Dispose();
            }
        }

        if( !bError ) {

            // Goes from boss ID to weapon01 to the SHOOT resource name. A bullet that is already
            // present, for example one shared with the stage boss, is not loaded again.
            BOSS bossData = DataManager.GetBOSS(nBoss);
            SHOOT shootData = DataManager.GetSHOOT(bossData.weapon01);

            if (!mBulletPrefabs.ContainsKey(shootData.RESOURCE))
            {
                GameObject shootObj = bundle.Load(shootData.RESOURCE, typeof(GameObject)) as GameObject;
                if (null != shootObj)
                {
                    mBulletPrefabs.Add(shootData.RESOURCE, shootObj);
                }
            }
        }
    }

	/// <summary>
	/// Fills mBossPrefabs and the boss's bullet, then sets the flag that IsLoaded checks.
	/// </summary>
	IEnumerator LoadBossNBossBullet( string url, int ver, int nBoss )
	{
        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( mLoadedAssetBundles.ContainsKey(url) ) {
                // The boss and a middle boss may share a bundle: the other loader opened it meanwhile.
                bundle = mLoadedAssetBundles[url]._ab;
                www.Dispose();
            } else if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadBossNBossBullet : " + www.error + " / " + url);
                www.Dispose();
            }
        }
        if( !bError ) {
            BOSS bossData = DataManager.GetBOSS(nBoss);

			// This is null when the bundle has no GameObject with that name; the flag below is
			// still set.
			mBossPrefabs = bundle.Load(bossData.RESOURCE, typeof(GameObject)) as GameObject;

			SHOOT shootData = DataManager.GetSHOOT( bossData.weapon01 );
			if (!mBulletPrefabs.ContainsKey(shootData.RESOURCE))
			{
				GameObject shootObj = bundle.Load(shootData.RESOURCE, typeof(GameObject)) as GameObject;
				if (null != shootObj)
				{
					mBulletPrefabs.Add(shootData.RESOURCE, shootObj);
				}
			}

            mbBossNBulletLoaded = true;

            Debug.Log("mbBossNBulletLoaded = true"); 
		}
	}

	/// <summary>
	/// Loads prefabs only for the pets in the user's current slots when the coroutine runs.
	/// </summary>
	IEnumerator LoadPetAssetBundle( string url, int ver )
	{
        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadPetAssetBundle : " + www.error + " / " + url);
                www.Dispose();
            }
        }
        if( !bError ) {
			// Walks slots 0 and 1. Empty slots and PetIDs already loaded are skipped, so two slots
			// holding the same pet add one entry.
			for( int idx = 0; idx < 2; idx++ )
			{
				WSPetInfo petInfo = UserData.Instance.GetUsingPetInfoBySlot(idx);
				
				if( petInfo == null ) {
					continue;
				}

				if (mPetPrefabs.ContainsKey(petInfo.petData.PetID))
					continue;	

				PET petData = DataManager.GetPETData(petInfo.petData.PetID);
				
				GameObject petObj = bundle.Load(petData.RESOURCE, typeof(GameObject)) as GameObject;
				if( petObj )
				{
					mPetPrefabs.Add(petInfo.petData.PetID, petObj);
				}		
            }

			mbPetLoaded = true;

			Debug.Log("mbPetLoaded = true"); 
		}
	}

	
	/// <summary>
	/// Collects every AudioClip in the sound bundle by name.
	/// </summary>
	IEnumerator LoadSoundAssetBundle( string url, int ver )
	{
		Debug.Log("nmkIphoneLog//////// AssetBundle url : " + url + ", ver : " + ver);

        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
			Debug.Log("nmkIphoneLog//////// Already Loaded Bundle " + url + ", ver : " + ver);
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadSoundAssetBundle : " + www.error + " / " + url);
                www.Dispose();
            }
        }
        if( !bError ) {
			UnityEngine.Object[] objs = bundle.LoadAll( typeof(AudioClip) );
            foreach (UnityEngine.Object o in objs)
			{
                var audioClip = o as AudioClip;
                // LoadAll was asked for AudioClip, so the cast should succeed; the check keeps a
                // null from reaching the name lookup.
                if (null == audioClip)
                {
                    continue;
                }
				if (!mAudioClipLists.ContainsKey(audioClip.name))
				{
					mAudioClipLists.Add(audioClip.name, audioClip);
				}
			}

            mbSoundLoaded = true;

            Debug.Log("mbSoundLoaded = true"); 
		}
	}

    /// <summary>
    /// Takes its clip from the stage's BGM bundle rather than from a fixed name.
    /// </summary>
    IEnumerator LoadBGMAssetBundle(string url, int ver)
    {
        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadBGMAssetBundle : " + www.error + " / " + url);
                www.Dispose();
            }
        }
        if( !bError ) {
            UnityEngine.Object[] objs = bundle.LoadAll(typeof(AudioClip));
            
            foreach (UnityEngine.Object o in objs)
            {
                var audioClip = o as AudioClip;
                if (null == audioClip)
                {
                    continue;
                }

                // Overwritten for each clip, so the last one LoadAll returns wins. A bundle with
                // no clips leaves the previous value in place.
                mBGMClip = audioClip;
            }

            mbBGMLoaded = true;

            Debug.Log("mbBGMLoaded = true");
        }
    }

    /// <summary>
    /// Follows the shared loader pattern; the result is the bundle's main asset.
    /// </summary>
    IEnumerator LoadTableDataProc(string url, int ver)
    {
        AssetBundle bundle = null;
        bool bError = false;
        if (mLoadedAssetBundles.ContainsKey(url))
        {
            bundle = mLoadedAssetBundles[url]._ab;
        }
        else
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            WWW www = WWW.LoadFromCacheOrDownload(url, ver);
            yield return www;
            if( string.IsNullOrEmpty(www.error) ) {
                bundle = www.assetBundle;
                mLoadedAssetBundles.Add(url, new WWWAssetbundle(www, bundle));
            } else {
                bError = true;
                Debug.LogError("LoadTableData : " + www.error + " / " + url);
                www.Dispose();
            }
        }
        if( !bError )
        {
            mTableDataAsset = bundle.mainAsset as TextAsset;

            mbTableDataLoaded = true;

            Debug.Log("mbTableDataLoaded = true");
        }
    }

#region Functions to download All resources
	/// <summary>
	/// Each call starts a new coroutine. Calls made after a successful download return at once
	/// because mbDownloadedResource is already true.
	/// </summary>
	public void EnsureDownloadAllResources()
	{
		StartCoroutine(DownloadAllResourcesProc());
	}
	
	/// <summary>
	/// Fills the local cache with every registered bundle, one at a time and in dictionary order.
	/// Any failure leaves mbDownloadedResource false so that a later call retries the whole list.
	/// </summary>
	IEnumerator DownloadAllResourcesProc() 
	{
		bool res = true;

		if( !mbDownloadedResource ) {
			
            while (!Caching.ready)
            {
                yield return null;
            }

            bool    bCleanCache = false;
			// If any single version is not cached, the whole cache is cleaned and every bundle
			// downloads again. For example, with three entries where only the second is stale, all
			// three are fetched.
			foreach( WSAssetBundleInfo info in  sAssetBundleInfos.Values ) {
                string url = WSConstantsTable.AssetBundleURL + info.abName;
                if( !Caching.IsVersionCached( url, info.abVersion ) ) {
                    bCleanCache = true;
                    break;
                }
            }

            if(bCleanCache)
                Caching.CleanCache();

			foreach( WSAssetBundleInfo info in  sAssetBundleInfos.Values ) {
                string url = WSConstantsTable.AssetBundleURL + info.abName;

				WWW www = WWW.LoadFromCacheOrDownload( url, info.abVersion );
				yield return www;
			
				if( string.IsNullOrEmpty(www.error) ) {
				
					AssetBundle bundle = www.assetBundle;
					// The bundle is released right away because this pass only fills the cache.
					// The loaders later open it again from disk with the same URL and version.
					bundle.Unload(true);
					bundle = null;
					www.Dispose(); 
					www = null;
				
					if( onDownloadResurcePub != null ) {
						onDownloadResurcePub( "DownloadResources", null, eWSNETERROR.WSNE_OK );
					}
				}
				else {
					Debug.LogError("Download resource error. : " + url + "( " + www.error + " )");

					www.Dispose();
					www = null;

					if( onDownloadResurcePub != null ) {
						onDownloadResurcePub( "DownloadResources", null, eWSNETERROR.WSNE_WWWERROR );
					}
				
					// One failure does not stop the loop; the remaining bundles are still
					// attempted.
					res = false;
				}
			}

			mbDownloadedResource = res;

			if( !mbDownloadedResource ) {
				// Only the language of the error popup depends on the font language; the popup is
				// shown either way.
				if( UserData.GetFontLanguage() == SystemLanguage.Korean ) {
					Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorDownloadResource_kr, null, null, 1.5f );
				} else {
					Dialog.dlg_Popup( eMsgBoxType.OK, WSConstantsTable.sStrErrorDownloadResource_en, null, null, 1.5f );
				}
			}
		}	
	}
#endregion

	/// <summary>
	/// The first registration of a name wins, and later calls with a different version are ignored.
	/// The key is the bare bundle name that GetAssetBundleVersion looks up, so files must be
	/// registered before Load or the download pass to get their versions.
	/// </summary>
	public void AddAssetBundleFile( string name, int ver )
	{
		if( !sAssetBundleInfos.ContainsKey( name ) ) {
			WSAssetBundleInfo info = new WSAssetBundleInfo(name, ver);
			sAssetBundleInfos.Add( info.abName, info );

            Debug.Log("nmkLog/////// ResourceDown - " + name + ", " + ver);
		}
	}

    /// <summary>
    /// Falls back to version 1 for unregistered names, so the cache stores such bundles under
    /// version 1.
    /// </summary>
    private int GetAssetBundleVersion(string nm)
    {
        if (sAssetBundleInfos.ContainsKey(nm))
        {
            return sAssetBundleInfos[nm].abVersion;
        }
        else
        {
            return 1;
        }
    }
}
