/*
 * Keeps one live manager per scene, with a static name-to-pool table that all callers share. The
 * table is filled from the inspector list, or, when that list is empty, from every prefab carrying
 * a PoolObject in the WSResourceManager dictionaries and three WSGameManager prefabs. Awake builds
 * the list, and InitializePrefabPools turns it into the table keyed by PrefabName. The static
 * Spawn and Despawn calls then route objects through that table, and Update polls each listed pool
 * every frame. PoolExists must only be called once the table exists, because it reads it directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{
    private static PoolManager s_instance = null;
    public static PoolManager Instance { get { return s_instance; } private set { s_instance = value; } }

    public List<PrefabPool> PrefabPoolCollection;
    /// <summary>
    /// Static so the static Spawn, Despawn and PoolExists calls can reach it. It is rebuilt on each
    /// InitializePrefabPools and set to null when the live manager is destroyed.
    /// </summary>
    static Dictionary<string, PrefabPool> Pools;

    void Awake()
    {
        // A second manager destroys its own object and returns before touching the shared table,
        // so the first manager keeps its pools.
        if (PoolManager.Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
        }
				
        // A list set in the inspector takes precedence over gathering pools from the resource and
        // game managers.
        if (PrefabPoolCollection != null && PrefabPoolCollection.Count > 0)
        {
            InitializePrefabPools();
        }
        else
        {
						// Only prefabs with a PoolObject component get a pool. Anything else falls
						// through to plain instantiation in Spawn and to Destroy in Despawn.
						foreach (GameObject go in WSResourceManager.Instance.mEffectItemPrefabs.Values)
						{
								if( go.GetComponent<PoolObject>() )
								AddPool( go );
						}
						
						foreach( GameObject go in WSResourceManager.Instance.mDropItemPrefabs.Values )
						{
								if(go.GetComponent<PoolObject>())
								AddPool( go );
						}
						
						foreach( GameObject go in WSResourceManager.Instance.mBulletPrefabs.Values )
						{
								if(go.GetComponent<PoolObject>())
								AddPool( go );
						}
						
						foreach( GameObject go in WSResourceManager.Instance.mMonsterPrefabs.Values )
						{
								if(go.GetComponent<PoolObject>())
								AddPool( go );
						}

			if (null != WSGameManager.Instance.mMonHPBarPrefab ) {
					if( WSGameManager.Instance.mMonHPBarPrefab.GetComponent<PoolObject>() )
					AddPool( WSGameManager.Instance.mMonHPBarPrefab );
			}

			if (null != WSGameManager.Instance.mRankPointPrefab) {
					if (WSGameManager.Instance.mRankPointPrefab.GetComponent<PoolObject> ())
							AddPool (WSGameManager.Instance.mRankPointPrefab);
			}

			if (null != WSGameManager.Instance.mGotItemEffPrefab) {
					if (WSGameManager.Instance.mGotItemEffPrefab.GetComponent<PoolObject> ())
							AddPool (WSGameManager.Instance.mGotItemEffPrefab);
			}
			
			InitializePrefabPools();
        }				

    }
		
		/// <summary>
		/// When the live manager goes with its scene, the pool table and the instance are cleared, so
		/// the next manager can start fresh; a copy destroyed in Awake leaves them.
		/// </summary>
		void OnDestroy()
		{
				if( this != PoolManager.Instance )
						return;
				if( null != Pools )
				{
						Pools.Clear();
						Pools = null;
				}
				
				PoolManager.Instance = null;
		}
			
    /// <summary>
    /// Appends a pool unless one whose prefab object has the same GameObject name is already
    /// listed, so a prefab found in two dictionaries gets a single pool. The table itself is keyed
    /// by PrefabName instead.
    /// </summary>
    void AddPool(GameObject go)
    {
				PrefabPool poolElement = new PrefabPool();
				if(PrefabPoolCollection == null)
				{
						PrefabPoolCollection = new List<PrefabPool>();
				}
				if( PrefabPoolCollection != null )
				{
					foreach(PrefabPool pool in PrefabPoolCollection)
					{
						if( pool.Prefab.gameObject.name == go.name )
						{
							return;
						}
					}
				}

				poolElement.Prefab = go.GetComponent<PoolObject> ();
				PrefabPoolCollection.Add(poolElement);
		}

    /// <summary>
    /// Rebuilds the table from scratch. Entries with no pool or no prefab are skipped, and each
    /// remaining pool runs its Awake before it is registered. Dictionary.Add throws if two pools
    /// share a PrefabName.
    /// </summary>
    void InitializePrefabPools()
    {
        if (PrefabPoolCollection == null)
            return;

        if (Pools != null)
        {
            Pools.Clear();
            Pools = null;
        }

        Pools = new Dictionary<string, PrefabPool>();
        
        foreach (PrefabPool item in PrefabPoolCollection)
        {

						if( item == null || item.Prefab == null )
						{
								continue;
						}
						
						
						item.Awake();
            Pools.Add(item.Prefab.PrefabName, item);
        }
    }

    public static bool PoolExists(string name)
    {
        return Pools.ContainsKey(name);
    }

    public static bool PoolExists(GameObject go)
    {
        PoolObject po = go.GetComponent<PoolObject>();

        return    po != null
            && Pools.ContainsKey(po.PrefabName);
    }

    /// <summary>
    /// Returns null when there is no table or no pool for the name. Nothing is ever instantiated by
    /// name.
    /// </summary>
    public static GameObject Spawn(string name)
    {
        if (Pools == null)
            return null;

        PrefabPool pool;
        if (Pools.TryGetValue(name, out pool))
            return pool.Spawn();

        return null;
    }

    /// <summary>
    /// Unlike Spawn by name, a prefab without a registered pool is copied with Instantiate, but
    /// only once the table exists.
    /// </summary>
    public static GameObject Spawn(GameObject go)
    {
        if (Pools == null)
            return null;

        PoolObject po = go.GetComponent<PoolObject>();
        if (po != null && PoolExists(po.PrefabName))
            return Pools[po.PrefabName].Spawn();

        return Instantiate(go) as GameObject;
    }

    /// <summary>
    /// Objects without a registered pool are destroyed, and pooled ones go back to their pool.
    /// Before the table exists, or after it is cleared, the call does nothing and the object stays
    /// alive.
    /// </summary>
    public static void Despawn(GameObject go)
    {
        if (go == null)
            return;
        
        if (Pools == null)
            return;

        PoolObject po = go.GetComponent<PoolObject>();
        if (po == null || !PoolExists(po.PrefabName))
            Destroy(go);
        else
            Pools[po.PrefabName].Despawn(go);
    }

    /// <summary>
    /// Polls every pool in the list each frame, including those the table skipped.
    /// </summary>
    void Update()
    {
        if (PrefabPoolCollection == null)
            return;

        foreach (PrefabPool item in PrefabPoolCollection)
        {
            item.Poll();
        }
    }
}
