// Small working replacement of the NGUI toolkit (2.x) members the code calls: real-time stepping
// (IgnoreTimeScale), the tweens (UITweener, TweenScale, TweenPosition, TweenAlpha) and SpringPanel.
// They advance with the real-time delta each frame and report their end as NGUI does.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mLastRealTime = -1f;
	float mRealTimeDelta = 0f;

	/// <summary>The real-time delta measured by the last UpdateRealTimeDelta call.</summary>
	public float realTimeDelta { get { return mRealTimeDelta; } }

	/// <summary>Re-enabled behaviours start measuring afresh, so the time spent disabled is not counted.</summary>
	protected virtual void OnEnable() { mLastRealTime = -1f; }

	/// <summary>Seconds of real time since the previous call (0 on the first call, at most 1).</summary>
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		mRealTimeDelta = (mLastRealTime < 0f) ? 0f : Mathf.Clamp(now - mLastRealTime, 0f, 1f);
		mLastRealTime = now;
		return mRealTimeDelta;
	}
}

public abstract class UITweener : IgnoreTimeScale
{
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished(UITweener tween);

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	// A property, not a serialized field: a blank prefab has no receiver.
	public GameObject eventReceiver { get; set; }
	public string callWhenFinished;
	public OnFinished onFinished;

	float mFactor = 0f;
	float mStartTime = 0f;
	float mDirection = 1f;
	bool mStarted = false;

	/// <summary>Progress of the tween, 0 (from) to 1 (to).</summary>
	public float tweenFactor { get { return mFactor; } }

	/// <summary>Plays towards 'to' (forward) or back towards 'from'.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction; the delay counts again.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = (mDirection < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	/// <summary>Applies the tweened value for factor (0..1).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	protected virtual void Start() { Update(); }

	protected virtual void Update()
	{
		float delta = UpdateRealTimeDelta();
		float now = Time.realtimeSinceStartup;
		if (!mStarted) { mStarted = true; mStartTime = now + delay; }
		if (now < mStartTime) return;

		mFactor += ((duration > 0f) ? delta / duration : 1f) * mDirection;
		bool finished = false;
		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= (float)System.Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
		}
		else finished = (mDirection > 0f) ? mFactor >= 1f : mFactor <= 0f;

		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor, finished);
		if (!finished) return;

		enabled = false;
		if (onFinished != null) onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Adds (or reuses) a T on go and plays it forward from the start over 'duration' seconds.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}

	/// <summary>A zero-length tween ends at once, as NGUI's Begin does.</summary>
	protected static T Finish<T>(T comp) where T : UITweener
	{
		if (comp.duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from + (to - from) * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return Finish(comp);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from + (to - from) * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return Finish(comp);
	}
}

/// <summary>Tweens the alpha of the object's widget, else of its panel, else of the first widget below it.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;
	UIPanel mPanel;

	public float alpha
	{
		get { Find(); return mWidget ? mWidget.alpha : (mPanel ? mPanel.alpha : 1f); }
		set { Find(); if (mWidget) mWidget.alpha = value; else if (mPanel) mPanel.alpha = value; }
	}

	void Find()
	{
		if (mWidget || mPanel) return;
		UIWidget[] w = gameObject.GetComponents<UIWidget>();
		UIPanel[] p = gameObject.GetComponents<UIPanel>();
		if (w.Length == 0 && p.Length == 0) w = gameObject.GetComponentsInChildren<UIWidget>();
		if (w.Length > 0) mWidget = w[0]; else if (p.Length > 0) mPanel = p[0];
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = from + (to - from) * factor; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return Finish(comp);
	}
}

/// <summary>Springs a (draggable panel's) object to a local position, keeping its panel's clip area in place.</summary>
public class SpringPanel : IgnoreTimeScale
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected virtual void Update()
	{
		float delta = UpdateRealTimeDelta();
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * NGUIMath.SpringLerp(0f, 1f, strength, delta);
		if ((target - after).sqrMagnitude < 1e-6f) { after = target; enabled = false; }
		transform.localPosition = after;

		UIPanel[] panels = gameObject.GetComponents<UIPanel>();
		if (panels.Length > 0)
		{
			Vector4 cr = panels[0].clipRange;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			panels[0].clipRange = cr;
		}
		if (!enabled && onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
