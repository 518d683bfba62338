/*
 * Moves a pet relative to the player and switches its bullets on and off with the player's life.
 * mMoveType chooses the motion: 0 keeps a fixed offset, 1 circles the player at the offset, and
 * any other value trails the player with a lag and a vertical bob. OnPlayerHPZero and
 * OnPlayerCreated set StopBullet on the pet's own WSBulletManager when there is one.
 */
using UnityEngine;
using DownloadHelpers;

public class WSPetBehaviour : MonoBehaviour
{
    public Vector3 mOffset = Vector3.zero;
    public Transform mPlayerTransform;
    public int mMoveType;

    public float mSkillHPUp;
    public float mSkillPowerUp;
    
    private float mProgress = 0f;
    private bool mDir = true;
    private float mMoveY = 0f;

    private Vector3 mPetPos = Vector3.zero;
    private Quaternion mPetRot = Quaternion.identity;
    private float mRotValue;

    private WSBulletManager mBulletManager;
	
	private void Start()
    {
        mProgress = 0f;

        // Seeds the trailing position at the player so the lagged follow does not start from the
        // origin.
        if (null != mPlayerTransform)
            mPetPos = mPlayerTransform.localPosition;

        mBulletManager = GetComponent<WSBulletManager>();
	}

    private void Update()
    {
        if (null == WSGameManager.Instance.mPlayerBehaviour)
            return;

        if (null == mPlayerTransform)
            return;

        switch (mMoveType)
        {
            case 0:
                transform.localPosition = mPlayerTransform.localPosition + mOffset;
                break;

            case 1:
                // Turns at 200 degrees per second. Wrapping keeps the angle between -360 and 0.
                mRotValue -= Time.deltaTime * 200f;
                if (mRotValue < -360f)
                    mRotValue += 360f;

                mPetRot = Quaternion.AngleAxis(mRotValue, Vector3.forward);
                mPetPos = mPetRot * mOffset;
                transform.localPosition = mPlayerTransform.localPosition + mPetPos;
                break;

            default:
                mProgress += Time.deltaTime;

                // mProgress runs from 0 to 1 each second and then flips mDir, so y sweeps from -10
                // to 10 and back.
                if (mProgress > 1f)
                {
                    mDir = !mDir;
                    mProgress = 0f;
                }

                if (mDir)
                    mMoveY = Mathf.Lerp(-10f, 10f, mProgress);
                else
                    mMoveY = Mathf.Lerp(10f, -10f, mProgress);


                // Each frame closes deltaTime of the remaining gap, about 1/60 of it at 60 fps.
                Vector3 petdir = mPlayerTransform.localPosition - mPetPos;
                mPetPos += petdir * Time.deltaTime; // 항상 편차를 두고 따라가는 펫의 움직임. 속도차를 주는거지 머

                Vector3 finalPosNow = mPetPos + mOffset;
                finalPosNow.y += mMoveY;
                transform.localPosition = finalPosNow;
                break;
        }
    }
    
    public void OnPlayerHPZero()
    {
        if (null != mBulletManager)
            mBulletManager.StopBullet = true;
    }

    public void OnPlayerCreated()
    {
        if (null != mBulletManager)
            mBulletManager.StopBullet = false;
    }
}
