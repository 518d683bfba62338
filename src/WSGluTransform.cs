using UnityEngine;

/// <summary>
/// Keeps this object on the target's local position along the chosen axes, plus a fixed offset.
/// </summary>
public class WSGluTransform : MonoBehaviour {

	public enum eGluAxis
	{
		GluAxis_X,
		GluAxis_Y,
		GluAxis_XY,
	};

	public Transform	mTargetTransform;
	public eGluAxis		mAxis = eGluAxis.GluAxis_XY;
	public Vector3		mOffset = Vector3.zero;

	// Use this for initialization
	void Start () {
		if( null != mTargetTransform )
		{
			// Shares the target's parent so both localPositions are in the same space and can be
			// copied directly.
			transform.parent = mTargetTransform.parent;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( eGluAxis.GluAxis_XY == mAxis )
		{
			if( null != mTargetTransform )
			{
				transform.localPosition = mTargetTransform.localPosition + mOffset;
			}
		}
		else if( eGluAxis.GluAxis_Y == mAxis )
		{
			if( null != mTargetTransform )
			{
				// Only Y follows the target, with the offset's y; X and Z keep their own values.
				Vector3 thisPosition = transform.localPosition;
				thisPosition.y = mTargetTransform.localPosition.y + mOffset.y;
				transform.localPosition = thisPosition;
			}
		}
		else
		{
			if( null != mTargetTransform )
			{
				Vector3 thisPosition = transform.localPosition;
				thisPosition.x = mTargetTransform.localPosition.x + mOffset.x;
				transform.localPosition = thisPosition;
			}
		}
	}

	public void OnExternalDestroyProc()
	{
		DestroyImmediate(gameObject);
	}
}
