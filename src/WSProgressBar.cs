/*
 * Shows a value from 0 to 1 by tweening toward a scale whose x is mOriginalSize.x times the
 * progress, while y and z stay at mOriginalSize.
 */
using UnityEngine;

public class WSProgressBar : MonoBehaviour {
    public TweenScale mTargetTweenScale;
    public Vector3 mOriginalSize = Vector3.one;
    private float mProgress = 1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public float Progress
    {
        get {
            return mProgress;
        }
        set
        {
            mProgress = value;
            mProgress = Mathf.Clamp01(mProgress);

            Vector3 val = mOriginalSize;
            // Width is held to the range 1 to 1000, so a progress of 0 still gives width 1; an
            // original width of 200 at 0.5 gives 100.
            val.x = Mathf.Clamp(mOriginalSize.x * mProgress,1,1000);

            // The tween starts from this object's current scale and is reset before it plays
            // forward.
            mTargetTweenScale.from = transform.localScale;
            mTargetTweenScale.to = val;
            mTargetTweenScale.Reset();
            mTargetTweenScale.Play(true);
        }
    }
}
