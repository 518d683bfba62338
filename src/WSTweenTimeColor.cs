using UnityEngine;

/// <summary>
/// Switches the color of the object's widgets between a and b every interval seconds (starting
/// with a) for the tween's duration, and leaves them at a. Their alpha is kept.
/// </summary>
public class WSTweenTimeColor : UITweener
{
	public float interval = 0.1f;
	public Color a = Color.white;
	public Color b = Color.white;

	private UIWidget[] mWidgets;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if( null == mWidgets )
			mWidgets = GetComponentsInChildren<UIWidget>();

		int step = (interval > 0.0f) ? (int)(factor * duration / interval) : 0;
		Color c = (isFinished || step % 2 == 0) ? a : b;
		foreach( UIWidget w in mWidgets )
			if( w ) w.color = new Color(c.r, c.g, c.b, w.alpha);
	}

	public static WSTweenTimeColor Begin(GameObject go, float interval, Color a, Color b, float duration)
	{
		WSTweenTimeColor comp = UITweener.Begin<WSTweenTimeColor>(go, duration);
		comp.interval = interval;
		comp.a = a;
		comp.b = b;
		comp.mWidgets = null;
		return comp;
	}
}
