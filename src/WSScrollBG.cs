using UnityEngine;

/// <summary>
///  설명    :   배경을 스크롤 시키기 위해서 동작함.. UV 가 아니고 실제 핸들러를 사용해서 하는 스크롤 
///              move 에서 위치 좌표를 조금씩 옮기면서 스크롤 연출
/// </summary>

public class WSScrollBG : MonoBehaviour
{
    public Vector2 mSize = Vector2.zero;                                /// 스크롤 간격.  
    public Vector2 mScrollSpeed = Vector2.zero;                         /// 초당 스크롤 값. 
    public bool mbFreezable = true;
    [HideInInspector]
    public float mBonusSpeed = 1.0f;

    void Start()
    {

    }

    void Update()
    {
        // Skips the whole move while frozen, so the background resumes from the same spot
        // afterwards.
        if ( mbFreezable && WSGameManager.Instance.FreezeMode)
        {
            return;
        }

        Vector3 vPos = this.transform.localPosition;

        vPos.x      +=      mScrollSpeed.x * Time.deltaTime * mBonusSpeed;

        /** 가로 스크롤 인 경우 **/
        if (mScrollSpeed.x < 0)
        {
            // Wraps by one tile width so the loop never drifts. With mSize.x 800 and speed -100, x
            // stepping from -799 to -801 becomes -1.
            if (vPos.x + mSize.x < 0)
                vPos.x += mSize.x;
        }

        else
        {
            // A zero speed takes this branch too; x stays put and never wraps.
            if (vPos.x > mSize.x)
                vPos.x -= mSize.x;
        }
        
        this.transform.localPosition = vPos;
    }
}
