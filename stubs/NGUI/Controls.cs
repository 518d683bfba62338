// Small working replacement of the NGUI toolkit (2.x) members the code calls: button, checkbox,
// panel, grid, draggable panel, sprite animation, typewriter effect and the UICamera statics.
// Nothing is drawn; each keeps its state so that a test or the host can read it back.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>A disabled button is shown greyed and does not react (the stand-in only keeps the flag).</summary>
	public bool isEnabled { get; set; } = true;
}

/// <summary>On a change it sends OnActivate(bool) to its event receiver (its own object unless set); with a radio root, checking it unchecks the others below that root.</summary>
public class UICheckbox : MonoBehaviour
{
	// Unchecked unless the code says otherwise: the prefabs that would set it are not here.
	public bool startsChecked = false;
	// A property, not a serialized field: a blank prefab has no radio group.
	public Transform radioButtonRoot { get; set; }
	// A property too: a blank prefab names no receiver; code standing in for the prefab may set one.
	public GameObject eventReceiver { get; set; }

	bool mChecked = false;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set { if (mStarted) Set(value, false); else startsChecked = mChecked = value; }
	}

	void Start()
	{
		mStarted = true;
		Set(startsChecked, true);
	}

	/// <summary>A click toggles it; a checked radio button stays checked.</summary>
	void OnClick()
	{
		if (enabled && !(mChecked && radioButtonRoot != null)) isChecked = !mChecked;
	}

	void Set(bool state, bool force)
	{
		if (!force && state == mChecked) return;
		mChecked = state;
		if (state && radioButtonRoot != null)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>())
				if (cb != this && cb.mStarted && cb.mChecked) cb.Set(false, false);
		}
		(eventReceiver != null ? eventReceiver : gameObject).SendMessage("OnActivate", state, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPanel : MonoBehaviour
{
	/// <summary>Clip area: centre x, y and size z (width), w (height), in the panel's local space.</summary>
	public Vector4 clipRange { get; set; }
	public float alpha { get; set; } = 1f;
	public Transform cachedTransform { get { return transform; } }
}

public class UIDraggablePanel : IgnoreTimeScale
{
	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
}

/// <summary>Lays out its active children in cells, left to right, maxPerLine (0 = no limit) to a row.</summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;

	void Start() { Reposition(); }

	public void Reposition()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (c.gameObject.activeSelf) list.Add(c);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int x = 0, y = 0;
		foreach (Transform c in list)
		{
			c.localPosition = new Vector3(cellWidth * x, -cellHeight * y, c.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

/// <summary>Plays the atlas sprites whose names start with namePrefix (in name order) on the object's sprite.</summary>
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	[SerializeField] bool mLoop = true;

	UISprite mSprite;
	List<string> mNames = new List<string>();
	int mIndex = 0;
	float mDelta = 0f;
	bool mActive = true;

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; Rebuild(); } } }
	public bool loop { get { return mLoop; } set { mLoop = value; } }
	public bool isPlaying { get { return mActive; } }

	void Start() { Rebuild(); }

	void Update()
	{
		if (!mActive || mFPS <= 0) return;
		if (mNames.Count == 0) { mActive = mLoop; return; }
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mNames.Count)
			{
				if (!mLoop) { mIndex = mNames.Count - 1; mActive = false; return; }
				mIndex = 0;
			}
			mSprite.spriteName = mNames[mIndex];
		}
	}

	/// <summary>Plays again from the first frame.</summary>
	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mNames.Count > 0) mSprite.spriteName = mNames[0];
	}

	void Rebuild()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
			foreach (UIAtlas.Sprite s in mSprite.atlas.spriteList)
				if (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix)) mNames.Add(s.name);
		mNames.Sort(string.CompareOrdinal);
		Reset();
	}
}

/// <summary>Reveals the text of the object's label a few characters at a time.</summary>
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 40;

	UILabel mLabel;
	string mText;
	float mTime = 0f;

	void Update()
	{
		if (mLabel == null) mLabel = GetComponent<UILabel>();
		if (mLabel == null) return;
		if (mText == null) { mText = mLabel.text; mTime = 0f; }
		mTime += Time.deltaTime;
		int count = (int)(mTime * Mathf.Clamp(charsPerSecond, 1, 200));
		if (count >= mText.Length) { mLabel.text = mText; enabled = false; return; }
		mLabel.text = mText.Substring(0, count);
	}

	/// <summary>Types the label's current text again from the start.</summary>
	public void Reset()
	{
		mText = null;
		enabled = true;
	}
}

/// <summary>The event camera. Only the statics of the current event are used; the host sets them when it feeds a touch.
/// With no event camera set, currentCamera is the first live camera (Camera.main).</summary>
public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	static Camera sCamera;
	public static Camera currentCamera { get { return sCamera ? sCamera : Camera.main; } set { sCamera = value; } }
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static RaycastHit lastHit;
}
