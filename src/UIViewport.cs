using UnityEngine;

/// <summary>
/// Rotation-independent pixel-perfect viewports.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera that will be used to determine the source rectangle.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Optional top-left anchor for the viewport. If set, the viewport's top-left corner will be attached to it.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Optional bottom-right anchor for the viewport. If set, the viewport's bottom-right corner will be attached to it.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Viewport's orthoraphic size when taking up the entire screen.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Ensure that we stay within the bounds.
	/// </summary>

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 corner0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 corner1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the bottom-right corner sets the rect's bottom edge and
			// corner0.y - corner1.y is its height. Example: corners at y 600 and 200 on an
			// 800-pixel screen give y 0.25 and height 0.5.
			Rect rect = new Rect(corner0.x / Screen.width, corner1.y / Screen.height,
				(corner1.x - corner0.x) / Screen.width, (corner0.y - corner1.y) / Screen.height);

			// The ortho size follows the covered share of screen height, so half the screen with
			// fullSize 1 gives 0.5.
			float height = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != height) mCam.orthographicSize = height;
		}
	}
}
