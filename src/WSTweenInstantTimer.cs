using UnityEngine;

/// <summary>
/// A tween that changes nothing: a timer whose onFinished fires after duration seconds. With
/// finishProc DestroyComponent it removes itself once finished.
/// </summary>
public class WSTweenInstantTimer : UITweener
{
	public FinishProc finishProc = FinishProc.None;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Destroy takes effect at the end of the frame, after onFinished has run.
		if( isFinished && finishProc == FinishProc.DestroyComponent )
			Destroy(this);
	}

	public static WSTweenInstantTimer Begin(GameObject go, float duration)
	{
		WSTweenInstantTimer comp = UITweener.Begin<WSTweenInstantTimer>(go, duration);
		comp.finishProc = FinishProc.None;
		return comp;
	}
}
