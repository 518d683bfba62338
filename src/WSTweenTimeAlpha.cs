using UnityEngine;

/// <summary>
/// Blinks the alpha of the object's widgets between from and to every interval seconds (starting
/// with from) for the tween's duration, and leaves them at from.
/// </summary>
public class WSTweenTimeAlpha : UITweener
{
	public float interval = 0.1f;
	public float from = 1.0f;
	public float to = 0.0f;

	private UIWidget[] mWidgets;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if( null == mWidgets )
			mWidgets = GetComponentsInChildren<UIWidget>();

		int step = (interval > 0.0f) ? (int)(factor * duration / interval) : 0;
		float alpha = (isFinished || step % 2 == 0) ? from : to;
		foreach( UIWidget w in mWidgets )
			if( w ) w.alpha = alpha;
	}

	public static WSTweenTimeAlpha Begin(GameObject go, float interval, float from, float to, float duration)
	{
		WSTweenTimeAlpha comp = UITweener.Begin<WSTweenTimeAlpha>(go, duration);
		comp.interval = interval;
		comp.from = from;
		comp.to = to;
		comp.mWidgets = null;
		return comp;
	}
}
