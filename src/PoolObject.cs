using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Marks a prefab as poolable; PoolManager keys its pool by PrefabName.
/// </summary>
public class PoolObject : MonoBehaviour
{
	// Copied with the object, so a spawned copy keeps its pool key after it is renamed.
	[HideInInspector]
	public string mPrefabName;

	public string PrefabName
	{
		get {
			if( string.IsNullOrEmpty(mPrefabName) )
				mPrefabName = gameObject.name.Replace("(Clone)", "");
			return mPrefabName;
		}
	}
}

/// <summary>
/// One pool per prefab: despawned copies are kept inactive and handed out again by Spawn.
/// </summary>
[System.Serializable]
public class PrefabPool
{
	public PoolObject Prefab;

	private List<GameObject> mFree = new List<GameObject>();

	// Called by PoolManager when the pool table is built.
	public void Awake()
	{
		mFree.Clear();
	}

	/// <summary>
	/// Drops kept copies that were destroyed with a parent while inactive.
	/// </summary>
	public void Poll()
	{
		mFree.RemoveAll(go => go == null);
	}

	public GameObject Spawn()
	{
		Poll();
		GameObject go;
		if( mFree.Count > 0 )
		{
			go = mFree[mFree.Count - 1];
			mFree.RemoveAt(mFree.Count - 1);
		}
		else
		{
			go = Object.Instantiate(Prefab.gameObject) as GameObject;
			go.GetComponent<PoolObject>().mPrefabName = Prefab.PrefabName;
		}
		go.SetActive(true);
		return go;
	}

	public void Despawn(GameObject go)
	{
		go.SetActive(false);
		if( !mFree.Contains(go) )
			mFree.Add(go);
	}
}
