/*
 * Slides a target picture straight across the view at constant velocity and destroys it once it
 * passes the opposite side. Init must run first to set the start position, end position and
 * velocity for the chosen direction, after which Update moves it every frame. SetUserPicture
 * separately asks Facebook for a profile picture, and OnFriendResponse puts the returned texture
 * on the UITexture when one is assigned.
 */
using UnityEngine;

public class WSTargetPlayer : MonoBehaviour
{
    public UITexture texture;

    public enum eTargetMoveDirection
    {
        TMD_GOTORIGHT = 0,
        TMD_GOTOLEFT,
        TMD_GOTODOWN,
        TMD_GOTOUP,
    }

    private eTargetMoveDirection    mDirection;
    private Vector3 mEndPos;
    private Vector3 mSpeed;

    /// <summary>
    /// Each direction starts on one side, at 500 on x or 300 on y, and ends at the mirrored
    /// coordinate; the direction vectors are scaled to 500 going right, 170 going left and 200
    /// vertically.
    /// </summary>
    public void Init(eTargetMoveDirection dir)
    {
        mDirection = dir;

        if (mDirection == eTargetMoveDirection.TMD_GOTORIGHT)
        {
            mSpeed = WSConstantsTable.sDirGo2Right * 500f;
            this.transform.localPosition = new Vector3(-500, 0, 0);
            mEndPos = new Vector3(500, 0, 0);
        }
        else if (mDirection == eTargetMoveDirection.TMD_GOTOLEFT)
        {
            mSpeed = WSConstantsTable.sDirGo2Left * 170f;
            this.transform.localPosition = new Vector3(500, 0, 0);
            mEndPos = new Vector3(-500, 0, 0);
        }
        else if (mDirection == eTargetMoveDirection.TMD_GOTODOWN)
        {
            mSpeed = WSConstantsTable.sDirGo2Down * 200f;
            this.transform.localPosition = new Vector3(0, 300, 0);
            mEndPos = new Vector3(0, -300, 0);
        }
        else
        {
            mSpeed = WSConstantsTable.sDirGo2Up * 200f;
            this.transform.localPosition = new Vector3(0, -300, 0);
            mEndPos = new Vector3(0, 300, 0);
        }
    }

    // 사용자 사진 갱신
    public void SetUserPicture(string AuthID)
    {
        // The reply arrives later through OnFriendResponse, so the texture does not change within
        // this call.
        FB.API("/" + AuthID + "/picture", Facebook.HttpMethod.GET, OnFriendResponse);
    }

    //ㅡ 사용자 사진 갱신하기 위한 내장 함수
    private void OnFriendResponse(FBResult result)
    {
        Debug.Log("nmkLog : OnFriendResponse Call!");
        if (result.Error != null)
        {
            Debug.Log("Error Response:\n" + result.Error);

        }
        else
        {
            if (texture != null)
            {
                texture.mainTexture = result.Texture;
                Debug.Log("Success Response:" + result.Texture.name);
            }

        }
    }
    

	void Start ()
    {
	
	}
	
	void Update ()
    {
        Vector3 vPos = this.transform.localPosition;

        vPos += mSpeed * Time.deltaTime;

        this.transform.localPosition = vPos;

        // Only the axis of travel is compared with the end point, and the position is written
        // before the check, so the object is drawn once past the edge before it is destroyed.
        if (mDirection == eTargetMoveDirection.TMD_GOTORIGHT)
        {
            if (vPos.x > mEndPos.x)
                Destroy(this.gameObject);
        }

        else if (mDirection == eTargetMoveDirection.TMD_GOTOLEFT)
        {
            if (vPos.x < mEndPos.x)
                Destroy(this.gameObject);
        }

        else if (mDirection == eTargetMoveDirection.TMD_GOTODOWN)
        {
            if (vPos.y < mEndPos.y)
                Destroy(this.gameObject);
        }

        else
        {
            if ( vPos.y > mEndPos.y )
                Destroy(this.gameObject);
        }
	}
}
