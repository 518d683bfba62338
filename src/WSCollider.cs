using UnityEngine;

public class WSCollider : MonoBehaviour 
{
	public WSCollider()
	{
		
	}

	public enum CollisionType
	{
		CTCircle,
		CTRect,
	}
	
	[HideInInspector]
	public CollisionType 	mCollisionType = CollisionType.CTRect;
	[HideInInspector]
	public float 		mRadius;
	[HideInInspector]
	public Vector2 		mSize = Vector2.one * 60.0f;	// x(width), y(height)
	[HideInInspector]
	public Transform 	mTargetRoot;
	[HideInInspector]
	public bool			mPiercing = false;				// True means it is not destroyed after collide with a collidee.
	[HideInInspector]
	public bool			mStepBack = false; // 피격시 한칸 이전 타일로
	protected int		mCollideeHp;
	[HideInInspector]
	public OnDisabledCollideProc onDisableProc = null;
	[HideInInspector]
	public OnColliderDetect	onColliderDetectProc = null;
	[HideInInspector]
	public OnColliderDetect onHitPub = null; // 피격시 스킬 연발등 특수 효과가 있는 경우, 피격 시점에 메세지를 보낸다.

	protected int mDamagePower = 10;

	protected bool mbEnableCollide = true; // dead 대신에 사용.
	[HideInInspector]
	public bool mbDecreasePowerOnPiercing = true;
	[HideInInspector]
	public float mExplotionRadius = 0;

	
	public delegate void OnColliderDetect();

	public void Reset()
	{
		mbEnableCollide = true;
		mTargetRoot = null;
		onDisableProc = null;
		onColliderDetectProc = null;
		mbDecreasePowerOnPiercing = true;
		mExplotionRadius = 0;
		mCollideeHp = 0;
	}
	
	// Use this for initialization
	void Awake () 
	{
		mbEnableCollide = true;
	}

	void Start()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Nothing is tested while disabled, after the hit box has been used up, or with no target
		// root set.
		if( !enabled || !mbEnableCollide || null == mTargetRoot )
			return;

		// Collidees are gathered again every frame, so targets added or removed under the root are
		// picked up without registering them.
		WSCollidee[] cdes = mTargetRoot.GetComponentsInChildren<WSCollidee>();
		foreach( WSCollidee cde in cdes )
		{
			// Do not chance order of two lines.
			if(cde.CollisionTest( this )) 
			{
				// An explosion radius above 1 consumes the hit box on its first contact: the
				// callbacks fire and the loop ends without calling the collidee's hit handling.
				if( mExplotionRadius > 1.0f )
				{ // by me~ 폭발 타입의 적들에게 충돌한 경우, 사라지고 주변에 효과를 내는 형태.
					mbEnableCollide = false;
					if( null != onDisableProc )
						onDisableProc();
					if( null != onColliderDetectProc )
						onColliderDetectProc();
					if(cde.HP > 0 && onHitPub != null)
						onHitPub ();
					return;
				}
				else
				{
					// The collidee handles the hit first and reports a value through mCollideeHp,
					// which OnCollisonTestOK then uses as damage.
					cde.OnCollisionProc( this, out mCollideeHp );
					OnCollisonTestOK(cde, mCollideeHp);

					// I thnik continuing processing is not required.
					// We don't care when it had made other collisions before.
					// Anyway, check is early, better performance expected.
					if( !mPiercing )
						break;
					else if( !mbEnableCollide ) 
						break;
				}
			}
		}
	}
		
	/// <summary>
	/// Hook for derived hit boxes, called after each successful hit; it fires onHitPub only while
	/// the collidee's HP is above zero.
	/// </summary>
	protected virtual void OnCollisonTestOK(WSCollidee cdee, int damage)
	{
		if(cdee.HP > 0 && onHitPub != null)
			onHitPub ();
		
		// A piercing shot loses the reported value from its power, floored at 0. For example,
		// power 10 through reported values of 4 and then 7 gives 6 and then 0, and the shot is
		// disabled.
		if (mPiercing && mbDecreasePowerOnPiercing)
		{
			mDamagePower -= damage;
			if (mDamagePower < 0)
				mDamagePower = 0;
		}

		// 관통인 경우, 공격력이 소진되야 없어진다. 관통이 아닌 경우, 일단 충돌한 경우, 총알은 없어짐.
		if( mPiercing )
		{
			if( mDamagePower <= 0 )
			{
				mbEnableCollide = false;
				if( null != onDisableProc )
					onDisableProc();
				if( null != onColliderDetectProc )
					onColliderDetectProc();
			}
		}
		else
		{
			mbEnableCollide = false;
			if( null != onDisableProc )
				onDisableProc();
			
			if( null != onColliderDetectProc )
				onColliderDetectProc();
		}
	}

	public bool EnableCollode
	{
		get {
			return mbEnableCollide;
		}
		
		set {
			mbEnableCollide = value;
		}
	}
	
	public virtual Vector3 CollidePosition
	{
		get { 
			return transform.localPosition;
		}
	}

	public int DamagePower
	{
		get { 
			return mDamagePower;
		}
		
		set {
			mDamagePower = value;
		}
	}
	
	/// <summary>
	/// Disabling the component also ends collisions, so re-enabling it needs Reset or EnableCollode
	/// set to true.
	/// </summary>
	public void OnDisable()
	{
		mbEnableCollide = false;
	}
	
	void OnDrawGizmos()
	{
		if( WSConstantsTable.sbDrawBoundBox )
		{
			Vector3 pos = transform.localPosition;
			
			Vector3 lt = new Vector3( pos.x - mSize.x * 0.5f, pos.y - mSize.y * 0.5f, -1 );
			// Scales from local units to world units, with 0.004166667 equal to 1/240, so the
			// lines are drawn in world space.
			lt = lt * 0.004166667f;
			Vector3 rt = new Vector3( pos.x + mSize.x * 0.5f, pos.y - mSize.y * 0.5f, -1 );
			rt = rt * 0.004166667f;
			Vector3 rb = new Vector3( pos.x + mSize.x * 0.5f, pos.y + mSize.y * 0.5f, -1 );
			rb = rb * 0.004166667f;
			Vector3 lb = new Vector3( pos.x - mSize.x * 0.5f, pos.y + mSize.y * 0.5f, -1 );
			lb = lb * 0.004166667f;
			
			Debug.DrawLine( lt, rt, Color.red );
			Debug.DrawLine( rt, rb, Color.red );
			Debug.DrawLine( rb, lb, Color.red );
			Debug.DrawLine( lb, lt, Color.red );
		}
	}
}
