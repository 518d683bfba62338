using UnityEngine;

/// <summary>
/// Shakes the object's local position a few units around where it stood, fading out over the
/// tween's duration, and puts it back when finished.
/// </summary>
public class WSTweenShaker : UITweener
{
	private const float SHAKE = 6.0f;

	private Vector3 mOrigin;
	private bool mbOrigin = false;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if( !mbOrigin ) {
			mOrigin = transform.localPosition;
			mbOrigin = true;
		}
		float s = isFinished ? 0.0f : SHAKE * (1.0f - factor);
		transform.localPosition = mOrigin + new Vector3(Mathf.Sin(factor * 60.0f) * s, Mathf.Sin(factor * 45.0f) * s, 0.0f);
	}
}
