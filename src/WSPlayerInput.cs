/*
 * Drags the player character by NGUI touch events. OnPress starts or ends a drag and clears speed
 * tracking. OnDrag projects the touch onto a plane facing the UI camera, moves the target by the
 * change since the last hit, and clamps it to the play area. While pressed, LateUpdate sums
 * vertical movement over fixed real-time windows and publishes it as mMeanSpeedY, which other code
 * reads through the static Instance. Reset builds that plane, so it has to run before dragging;
 * the bonus-stage events switch movement to scaled raw screen deltas.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの操作を行うモジュールクラス
/// </summary>
public class WSPlayerInput : IgnoreTimeScale
{
    /// <summary>
    /// Set to this transform in Start and in Reset; OnPress and OnDrag do nothing while it is null.
    /// </summary>
    private Transform target;
    [HideInInspector]
    public float mMeanSpeedY = 0.0f; // 下記変数の平均値

    [HideInInspector]
    public Vector3 scale = Vector3.one;
	
	private Plane mPlane;
	private Vector3 mLastPos;
    private UIPanel mPanel;
    private bool mPressed = false;
    /// <summary>
    /// Real seconds left in the current summing window; LateUpdate counts it down.
    /// </summary>
    private float mMeanSpeedInterval = WSConstantsTable.sThresholdInterval;
    /// <summary>
    /// Running sum of offset.y since the current window started.
    /// </summary>
    private float mAmoutSpeedY = 0.0f;

    /// <summary>
    /// Assigned in Awake, so Instance is null before any Awake runs, and the last instance to wake
    /// replaces earlier ones.
    /// </summary>
    private static WSPlayerInput mInst = null;
    public static WSPlayerInput Instance
    {
        get 
        {
            return mInst;
        }
    }

    /// <summary>
    /// 制御対象のキャラ位置の初期化
    /// </summary>
    public void Reset()
    {
        enabled = true;
        transform.localPosition = WSConstantsTable.sWitchStartPos;
        this.target = this.transform;

        Transform trans = UICamera.currentCamera.transform;
        // Plane through the world origin whose normal is the camera's back direction, so it faces
        // the camera; OnDrag raycasts touch rays onto it.
        mPlane = new Plane(trans.rotation * Vector3.back, Vector3.zero);
    }

	// Use this for initialization
	void Awake () {
        // 変数初期化
        mInst = this;
	}
	
	// Use this for initialization
	void Start () {
        this.target = this.transform;
	}

    void OnPress(bool pressed)
    {
        // IsGamePause
        if (WSGameManager.Instance.mPauseGame)
        {
            return;
        }

        if (enabled && NGUITools.GetActive(gameObject) && target != null)
        {
            mPressed = pressed;
            if (pressed)
            {
                mAmoutSpeedY = 0.0f;
                mMeanSpeedY = 0.0f;
                mMeanSpeedInterval = WSConstantsTable.sThresholdInterval;
                // Sets the start point for the first drag offset; without it the first move would
                // be measured from wherever the previous drag ended.
                mLastPos = UICamera.lastHit.point;
            }
            if (!pressed)
            {
                mAmoutSpeedY = 0.0f;
                mMeanSpeedY = 0.0f;
                mMeanSpeedInterval = WSConstantsTable.sThresholdInterval;
            }
        }
    }
	
    void OnDrag(Vector2 delta)
    {
        // IsGamePause
        if (WSGameManager.Instance.mPauseGame)
        {
            return;
        }

        if (enabled && NGUITools.GetActive(gameObject) && target != null)
        {
			// Tells NGUI to judge whether this touch still counts as a click by how far it has
			// moved.
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			
			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			float dist = 0f;
			
			// If the ray misses the plane, this event moves nothing.
			if (mPlane.Raycast(ray, out dist))
			{
				Vector3 currentPos = ray.GetPoint(dist);
				Vector3 offset = currentPos - mLastPos;
				if (mBonusMoveMode)
				{
					// In bonus mode the plane offset is replaced by the raw screen delta times
					// 0.005, so a 20-pixel drag moves 0.1 units; mLastPos still follows the touch,
					// so switching back does not jump.
					offset.x = delta.x * 0.005f;
					offset.y = delta.y * 0.005f;
				}
				mLastPos = currentPos;
				
				if (offset.x != 0f || offset.y != 0f)
				{
					// Converting into the target's local axes before scaling makes scale act along
					// its own axes rather than world axes.
					offset = target.InverseTransformDirection(offset);
					offset.Scale(scale);
					offset = target.TransformDirection(offset);
					mAmoutSpeedY += offset.y;
				}
				
				target.position += offset;

                // 縦
                Vector3 localPos = target.localPosition;
				
				// Local z is forced to 0 whatever depth the plane projection produced.
				localPos.z = 0.0f;        // Reset z position

                // Clamping happens in local space after the world move; for example, if the
                // minimum y were -300, a result of -320 would become -300.
                if (localPos.y < WSConstantsTable.sPlayerMinPos.y)
                {
                    localPos.y = WSConstantsTable.sPlayerMinPos.y;
                }
                else if (localPos.y > WSConstantsTable.sPlayerMaxPos.y)
                {
                    localPos.y = WSConstantsTable.sPlayerMaxPos.y;
                }

                // 横
                if (localPos.x < WSConstantsTable.sPlayerMinPos.x)
                {
                    localPos.x = WSConstantsTable.sPlayerMinPos.x;
                }
                else if (localPos.x > WSConstantsTable.sPlayerMaxPos.x)
                {
                    localPos.x = WSConstantsTable.sPlayerMaxPos.x;
                }
                //　ローカルポジション設定
                target.localPosition = localPos;
			}
        }
    }

    void LateUpdate()
    {
        // Time comes from the real-time delta, so the window keeps counting even when timeScale is
        // slowed or zero.
        float fTimeSlice = UpdateRealTimeDelta();

        if (mPressed)
        {
            // mMeanSpeedY keeps its value between windows and is cleared only by OnPress.
            mMeanSpeedInterval -= fTimeSlice;
            if (mMeanSpeedInterval <= 0.0f)
            {
                // mMeanSpeedY holds the sum of offset.y over the window, the movement in it; the
                // window then restarts.
                mMeanSpeedY = mAmoutSpeedY;
                mAmoutSpeedY = 0.0f;
                mMeanSpeedInterval = WSConstantsTable.sThresholdInterval;
            }
        }
    }

    // ボーナスステージ開始イベント
    public void OnStartMoveBonusStage()
    {
        // OnPress(false) clears mPressed and the speed values, unless the game is paused or this
        // is inactive, so a drag does not carry across the mode switch.
        OnPress(false);
		mBonusMoveMode = true;
    }
    // ボーナスステージ終了イベント
    public void OnEndMoveBonusStage()
    {
        OnPress(false);
		mBonusMoveMode = false;
    }
	
	// ボーナスステージでは、高速で指追従させたいので、その対応
	bool mBonusMoveMode = false;
}
