using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  설   명  :   미니 총알 제작 전용 클래스.
///               동일한 설정으로 여러개의 총알 오브젝트를 만들 수 있다.
/// </summary>
public class WSTinyBulletFactory
{
    /** 상속을 받아서 만든 총알은 이곳을 이용해서 public 으로 선언해 줄것. **/
    public Transform     mParentTransform = null;            /// 볼 파츠를 담을 부모 오브젝트 위치
    public Transform     mOwnerTransform = null;             /// 샷을 가지고 있는 소유 오브젝트 위치 ( 적을 쏘는 샷은 적의 transform )
    public Transform     mTargetRoot = null;                 /// 충돌 체크 대상 캐릭터들을 가지고 있는 <Root> 위치
    public bool          mbFreezable = false;

    public Vector3       mOffset = Vector3.zero;             /// 샷을 가지고 있는 소유 오브젝트의 위치 하고 얼마 나 떨어져 나오게 되는지

    protected Table.SHOOT mShootData = null;                 /// 로드 된 샷 데이터.
    protected float              mfShootTime = 0.0f;         /// 생성 주기 시간.

    protected Vector2 mColSize = Vector2.zero;                          /// 총알의 콜라이더 사이즈 값( 단일 개체 )

    protected List<Vector3> mShootDirs = new List<Vector3>();           /// 샷 발사 방향.

    /// <summary>
    /// 팩토리의 ctor
    ///  - 실제 총알을 컨트롤하는 팩토리의 생성자 부분 2가지.
    ///   - 매개 변수, 총알의 ID 값
    ///              총알이 날아가는 방향
    /// </summary>
    public WSTinyBulletFactory()
    { }
    public WSTinyBulletFactory(int shootID, eWSDirection eDir )
    {
        Init(shootID , eDir); /** 팩토리의 생성하고 바로 초기화 **/
    }

    /// <summary>
    /// 팩토리 클래스 에서 사용하는 Init 부분
    ///     totblDB 에서 탭 파일 정보를 불러 들이는 부분이기 때문에...
    ///     DB를 잘 설정 할 경우 자동으로 자신 객체 수정 가능.
    ///     이곳을 통해서 DB의 값만 조절해주면 shoot json에서 미리 설정 된 값을 여러게 만들 수 있음.
    ///     팩토리를 완전히 초기화 해주는 용도로 한번 사용 할 것.
    ///     ( bullet 의 값이 변경 될 때 팩토리 초기화 루틴을 이용하여 팩토리의 값에 맞게 총알을 세팅
    ///       하기 때문에 타겟 타입이 변경 되거나 스프라이트의 정보가 변경 될 때
    ///      동적으로 다시 한번 셋팅 해줘야한다. )
    /// </summary>
    public void Init(int shootID, eWSDirection eDir)
    {
        // Clearing first lets Init be called again to rebuild the fan when the shot data or
        // direction changes.
        mShootDirs.Clear();

        // The shot id must exist in the data table; its fields are read with no null check.
        mShootData = DataManager.GetSHOOT(shootID);                    /// 모든 Bullet 들이 다 사용하는 값.
        mColSize.Set((float)mShootData.SIZE_X, (float)mShootData.SIZE_Y);


        Vector3     vDir   = Vector3.zero;
        for (int i = 0; i < mShootData.SHOOT_WAY; i++)
        {
            vDir = Vector3.zero;
            switch (eDir)
            {
                case eWSDirection.WSD_TOLEFT:
                    vDir.x = -1;
                    // Spreads rays alternately to either side: i = 0,1,2,3 gives offsets 0, 1, 1,
                    // 2 times ANGLE_WAY, with odd i mirrored. With 15 degrees and 3 ways this
                    // yields 0, -15 and +15 degrees.
                    vDir.y = Mathf.Tan(Mathf.Deg2Rad * mShootData.ANGLE_WAY * ((i / 2) + (i % 2)));
                    if ( (i % 2) > 0)
                        vDir.y *= -1f;
                    break;

                case eWSDirection.WSD_TODOWN:
                    vDir.y = -1;
                    // Same alternating fan as the horizontal cases, applied to the x axis for
                    // vertical shots.
                    vDir.x = Mathf.Tan(Mathf.Deg2Rad * mShootData.ANGLE_WAY * ((i / 2) + (i % 2)));
                    if ((i % 2) > 0)
                        vDir.x *= -1f;
                    break;

                case eWSDirection.WSD_TOUP:
                    vDir.y = 1;
                    vDir.x = Mathf.Tan(Mathf.Deg2Rad * mShootData.ANGLE_WAY * ((i / 2) + (i % 2)));
                    if ((i % 2) > 0)
                        vDir.x *= -1f;
                    break;

                case eWSDirection.WSD_TORIGHT:
                    vDir.x = 1;
                    vDir.y = Mathf.Tan(Mathf.Deg2Rad * mShootData.ANGLE_WAY * ((i / 2) + (i % 2)));
                    if ((i % 2) > 0)
                        vDir.y *= -1f;
                    break;
            }

            // Normalizing makes each tilted ray keep the same speed as the centre ray, since tan
            // raises the side component.
            vDir.Normalize();
            mShootDirs.Add(vDir);
        }

        // Zero time means the first volley fires on the very next update.
        mfShootTime = 0.0f;
    }

    /// <summary>
    /// totalBullet 이 가지고 있는 ShootTime 기준으로 Bullet 정보를 만들어 냄.
    /// </summary>
    public void OnUpdate()
    {
        if ( mbFreezable && WSGameManager.Instance.FreezeMode )
        {
            return;
        }

        mfShootTime -= Time.deltaTime;

        // Adds the period instead of resetting it, so a long frame carries its overshoot forward.
        // At most one volley fires per update, even if several periods have passed.
        if ( mfShootTime <= 0.0f )
        {
            MakeOne();
            // SHOOT_TERM is in milliseconds; 250 gives a volley every 0.25 seconds.
            mfShootTime += ( mShootData.SHOOT_TERM * 0.001f );
        }
    }
     
    /// <summary>
    /// Bullet을 1개 생성하는 로직.
    /// </summary>
    protected virtual void MakeOne()
    {
        // All bullets of one volley share the same spawn point; only the direction differs.
        Vector3 vPos = mOwnerTransform.localPosition + mOffset;      

        /* z 축은 0 */
        vPos.z = 0.0f;

        foreach (Vector3 vDir in mShootDirs)
        {
            GameObject tObj = PoolManager.Spawn("ball_luna22");

            // Stops the whole volley once the pool runs out, so a partial spread can fire.
            if (null == tObj)
                return;

            tObj.transform.parent           = mParentTransform;
            tObj.transform.localPosition    = vPos;
            tObj.transform.localRotation    = Quaternion.identity;
            tObj.transform.localScale       = Vector3.one;
            
            UISprite    tSprite       =   tObj.GetComponentInChildren<UISprite>();

            if ( tSprite )
            {
                /** AnimationCount 가 1 보다 작으면 단일 스프라이트로 인식하고 이미지 출력. **/
                if ( mShootData.SPRITECOUNT <= 1 )
                    tSprite.spriteName = mShootData.RESOURCE;

                else
                    tSprite.spriteName = mShootData.RESOURCE + "_01";
            }

            UISpriteAnimation tSpriteAni = tObj.GetComponentInChildren<UISpriteAnimation>();

            if ( tSpriteAni )
            {
                if ( mShootData.SPRITECOUNT <= 1 )
                    tSpriteAni.enabled = false;

                else
                {
                    tSpriteAni.enabled = true;
                    /** 프리픽스 명칭 + _숫자 **/
                    tSpriteAni.namePrefix = mShootData.RESOURCE + "_";
                }
            }

            WSBullet    wsBullet   =   tObj.GetComponent<WSBullet>();
            if ( wsBullet )
            {
                wsBullet.Reset();
                
                wsBullet.mForwordVec = vDir;
                wsBullet.mMoveSpeed = mShootData.SHOOT_SPEED;

                wsBullet.mRotate = mShootData.ROLL;
                wsBullet.mHoming = ( mShootData.HOMING > 0 );
                wsBullet.mBulletType = (WSBullet.eBulletType)mShootData.TTYPE;
                wsBullet.mHitSound = "";                                                
                wsBullet.mbFreezable = mbFreezable;
                wsBullet.mSize = mColSize;
                
                wsBullet.mExplotionRadius = mShootData.EXPLOTION_RADIUS;
                wsBullet.mExplotionEffect = mShootData.RESOURCE_EXPLOTION;
                wsBullet.mHitEffect = "";                       // 이펙트 사용하려면 이곳에서 설정만 해주면 된다.
            }

            // 총알 공격력 설정 ( 내용 수정 펑션
            WSCollider wsCol = tObj.GetComponent<WSCollider>();

            if ( wsCol )
            {
                wsCol.Reset();
                
                wsCol.mTargetRoot = mTargetRoot;
                wsCol.DamagePower = mShootData.POWER;
                wsCol.mSize = mColSize;
                wsCol.mPiercing = false;
                wsCol.mStepBack = false;
                
                wsCol.mExplotionRadius = mShootData.EXPLOTION_RADIUS;
                
                // wsBullet is used without a check here, so the pooled prefab must carry a
                // WSBullet whenever it carries a WSCollider.
                wsCol.onColliderDetectProc = wsBullet.OnColliderCrashed;
                wsCol.onHitPub = wsBullet.OnHitSubsc;
            }

            // Restarted only after the collider is set up, so the bullet starts moving with its
            // hit settings in place.
            if ( wsBullet )
                wsBullet.ReStart();
        }
    }

    /// <summary>
    /// Bullet 의 shootTime 값을 초기화 시켜줌.
    /// </summary>
    public void ResetShootTime()
    {
        mfShootTime = 0.0f;
    }
}
