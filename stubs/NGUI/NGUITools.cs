// Small working replacement of the NGUI toolkit (2.x) members the code calls: NGUIMath.SpringLerp
// and the NGUITools helpers (AddChild, SetActive, GetActive).
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Moves 'from' towards 'to' as a spring does over deltaTime seconds (at most 1): each millisecond
	/// closes 0.1% x strength of the remaining gap.
	/// </summary>
	public static float SpringLerp(float from, float to, float strength, float deltaTime)
	{
		float ms = (float)System.Math.Round(Mathf.Clamp(deltaTime, 0f, 1f) * 1000f);
		float keep = (float)System.Math.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
		return to + (from - to) * keep;
	}
}

public static class NGUITools
{
	/// <summary>A new empty object under parent, at its local origin.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	/// <summary>A copy of prefab (named "prefab(Clone)") under parent, at its local origin with unit scale.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	/// <summary>True when go exists and it and all its parents are active.</summary>
	public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }
}
