/*
 * Damage receiver that WSCollider and WSBullet test against. It has a rectangle for direct hits, a
 * point test against explosion circles, HP and a one-point shield. Damage flows through
 * OnBeDamaged. Collision is turned off at most once when HP runs out, and then onDisableProc and
 * onHPZeroProc run. Otherwise onLoseHPProc runs. Reset clears HP, shield and every callback so the
 * object can be reused.
 */
using UnityEngine;

public class WSCollidee : MonoBehaviour {
	public delegate void CollideeEventProc(WSCollidee ce, WSCollider cd);
    public delegate void OnDestroyedShield();

	[HideInInspector]
	public OnDestroyedShield onDestroyedShieldProc;
    [HideInInspector]
    public CollideeEventProc onLoseHPProc;
    [HideInInspector]
    public CollideeEventProc onHPZeroProc;
    [HideInInspector]
    public OnDisabledCollideProc onDisableProc;

    [HideInInspector]
	public WSCollider.CollisionType mCollisionType = WSCollider.CollisionType.CTRect;
	[HideInInspector]
	public Vector2 mSize = new Vector2(60.0f, 60.0f);
	[HideInInspector]
	public float mRadius = 0.0f;
    [HideInInspector]
    public int mMaxHP = 1;
    [HideInInspector]
    public int mAddHP = 0;

    protected int mHP = 0;
    protected int mShield = 0;

	[HideInInspector]
    public bool mbEnableCollide = true;

	public void Reset() {
		this.mHP = 0;
		this.mShield = 0;
		this.mbEnableCollide = true;
		onDestroyedShieldProc = null;
		this.onLoseHPProc = null;
		this.onHPZeroProc = null;
		this.onDisableProc = null;
	}

	void Awake() {
		mbEnableCollide = true;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public virtual bool CollisionTest(WSCollider cd) {

		if (!enabled || !mbEnableCollide)
        {
            return false;
        }

        // Direct hits compare this object's size-based rectangle with the collider's rectangle at
        // its collide position.
        return WSCollisionHelper.Rect2Rect(this.transform.localPosition, mSize, cd.CollidePosition, cd.mSize);
	}
	
	/// <summary>
	/// hp receives the HP from before this hit is applied.
	/// </summary>
	public virtual void OnCollisionProc(WSCollider cd, out int hp) {
		hp = mHP;
		this.OnBeDamaged(cd.DamagePower, cd);
	}

	public virtual bool OnExlotionTest(Vector3 pos, float radius, int power, WSCollider cd) {

		if (!enabled || !mbEnableCollide)
        {
            return false;
        }

        // The collidee counts as a point, with radius 0. It is hit when its position lies inside
        // the explosion circle.
        bool bRet = WSCollisionHelper.Circle2Circle(this.transform.localPosition, 0, 
													pos, radius);
		if (bRet) {
			this.OnBeDamaged(power, cd);
		}
        return bRet;
	}

	protected virtual void OnDetectedCollision(WSCollider cd) {
        if (onLoseHPProc != null)
        {
            onLoseHPProc(this, cd);
        }
	}

	protected virtual void OnEmptyHP(WSCollider cd) {

		// Guards against firing the zero-HP callbacks twice, for example when damage and the HP
		// setter both reach zero.
		if (!mbEnableCollide) return ;

        mbEnableCollide = false;
        if (onDisableProc != null)
        {
            onDisableProc();
        }
        
        if (onHPZeroProc != null)
        {
            onHPZeroProc(this, cd);
        }
	}

	public virtual void OnBeDamaged(int power, WSCollider cd = null) {

		if (!enabled || !mbEnableCollide) return ;

		// A shield point absorbs a whole hit of any power, and HP stays unchanged.
		if (mShield > 0) {
			mShield--;

			if (onDestroyedShieldProc != null) {
				onDestroyedShieldProc();
			}
		} else {
			mHP -= power;
		}
       
        if (mHP <= 0)
        {
			mHP = 0;
            OnEmptyHP(cd);
        }
        else
        {
            OnDetectedCollision(cd);
        }
	}

	public int HP {
		get { return mHP; }
		set { 
			if (!mbEnableCollide) return ;

			// Values above mMaxHP + mAddHP are capped. Values of zero or below trigger the
			// empty-HP path with no collider. Example: with max 10 and add 5, setting 20 stores
			// 15.
			mHP = value; 
			if (mHP > (mMaxHP + mAddHP))  mHP = (mMaxHP + mAddHP);
			else if (0 >= mHP) OnEmptyHP(null);
		}
	}

	public int Shield {
		get { return mShield; }
		set { 
			mShield = value; 
			// The shield is held to 0 or 1, so stacking shields still blocks only one hit.
			if (mShield > 1) mShield = 1; 
			else if (0 > mShield) mShield = 0;
		}
	}

    /// <summary>
    /// Unity calls this when the component is disabled. Collision stays off until Reset sets it
    /// back on.
    /// </summary>
    public void OnDisable()
    {
        mbEnableCollide = false;
    }

	void OnDrawGizmos() {
		
		// Draws the rectangle in blue in the scene view, with corners scaled by the fixed factor
		// into world units and placed at z -1.
		if (WSConstantsTable.sbDrawBoundBox) {
			Vector3 v = this.transform.localPosition;
			Vector3 LB = new Vector3(v.x - mSize.x * 0.5f, v.y - mSize.y * 0.5f, -1) * 0.004166667f;
			Vector3 RB = new Vector3(v.x + mSize.x * 0.5f, v.y - mSize.y * 0.5f, -1) * 0.004166667f;
			Vector3 RT = new Vector3(v.x + mSize.x * 0.5f, v.y + mSize.y * 0.5f, -1) * 0.004166667f;
			Vector3 LT = new Vector3(v.x - mSize.x * 0.5f, v.y + mSize.y * 0.5f, -1) * 0.004166667f;

			Debug.DrawLine(LB, RB, Color.blue);
			Debug.DrawLine(RB, RT, Color.blue);
			Debug.DrawLine(RT, LT, Color.blue);
			Debug.DrawLine(LT, LB, Color.blue);
		}
	}
}
