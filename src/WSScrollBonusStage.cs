using UnityEngine;

/// <summary>
///  설명    :   보너스 스테이지 전용 Tweener 스피로 lerp 기능으로 한 칸 부드럽게 이동하기 위해서 사용함.
/// </summary>
public class WSScrollBonusStage : MonoBehaviour
{
    public enum eSTAGEMODE
    {
        STAGE_BATTLE,
        STAGE_BONUS
    }

    public eSTAGEMODE mStageMode;

    private bool mbChanging = false;
    private float mfChageProgress;
    private float mfStartPosY;
    private float mfFinishPosY = -480.0f;               /// UI 루트 기준으로 y 값을 고정시켜줌.

    void Start()
    {
    }
    void Update()
    {
        if (mbChanging)
        {
            // 0.333 per second makes the transition last about three seconds before progress
            // clamps at 1.
            mfChageProgress += Time.deltaTime * 0.333f;

            if (mfChageProgress >= 1.0f)
            {
                mfChageProgress = 1.0f;

                mbChanging = false;
            }

            Vector3 vPos = this.transform.localPosition;
            // Progress is passed as the lerp's time argument, so the easing follows the progress
            // curve rather than real frame time; at the end the slide lands on the target.
            vPos.y = mbChanging ? NGUIMath.SpringLerp(mfStartPosY, mfFinishPosY, 5.0f, mfChageProgress) : mfFinishPosY;
            this.transform.localPosition = vPos;
        }
    }

    /** 배경을 지정한 스테이지 모드의 위치로 전환함. **/
    public void ChangeStageMode(eSTAGEMODE mode)
    {
        // Asking for the current mode does nothing, so no slide restarts from a fixed start
        // height.
        if (mode == mStageMode)
            return;

        // A request during a slide is dropped, not queued, so the caller must ask again once the
        // slide ends.
        if (mbChanging == true)
            return;

        mbChanging = true;
        mStageMode = mode;

        mfChageProgress = 0.0f;

        if (mode == eSTAGEMODE.STAGE_BATTLE)
        {
            // Start heights are fixed, not read from the transform, so a slide always begins from
            // the set position of the mode it leaves.
            mfStartPosY = -480.0f;
            mfFinishPosY = 0f;
        }
        else
        {
            mfStartPosY = 0.0f;
            mfFinishPosY = -480.0f;
        }
    }
}
