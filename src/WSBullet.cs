/*
 * Pooled projectile that flies in a straight line, spins, can bend toward a target, and leaves the
 * screen or blows up on contact. WSBulletFactory sets it up in a fixed order: Reset, then the
 * public fields, then ReStart once the WSCollider is wired. After that, Update moves the bullet
 * each frame, and WSCollider calls OnColliderCrashed and OnHitSubsc. A crash only sets mbDestroy.
 * The next unpaused Update sees the flag and returns the object to PoolManager.
 */
using UnityEngine;

public class WSBullet : MonoBehaviour {
	public enum eBulletType {
		BT_WITCH_NORMAL = 0,
		BT_WITCH_SPECIAL,

		BT_MON_NORMAL = 10,
		BT_MON_SPECIAL,
	};

	[HideInInspector]
	public bool mbFreezable;
	[HideInInspector]
	public float mMoveSpeed = 640.0f;
	[HideInInspector]
	public Vector3 mForwordVec = Vector3.zero;
	[HideInInspector]
	public eBulletType mBulletType;
	[HideInInspector]
	public float mRotate;
	[HideInInspector]
	public bool mHoming;
	private Transform mHomingTarget;
	[HideInInspector]
	public Vector2 mSize = Vector2.one;
	[HideInInspector]
	public string mHitSound = string.Empty;
	[HideInInspector]
	public float mExplotionRadius = 0.0f;
	[HideInInspector]
	public string mExplotionEffect = string.Empty;
	[HideInInspector]
	public string mHitEffect = string.Empty;
	private bool mbDestroy;

	/// <summary>
	/// Clears only the per-shot state that the factory does not always overwrite. This matters
	/// because pooled instances keep old values: a stale homing target or hit effect would carry
	/// over into the next shot.
	/// </summary>
	public void Reset() {
		mHomingTarget = null;
		mExplotionRadius = 0.0f;
		mHitEffect = string.Empty;
		mbDestroy = false;
	}

	/// <summary>
	/// Must run after the WSCollider has its target root, because witch homing reads cd.mTargetRoot
	/// and cd.CollidePosition. Witch bullets lock onto the nearest collidee that can still collide,
	/// comparing squared distances. If no collidee can collide, the target stays null and the
	/// bullet flies straight. Monster normal bullets instead aim once at the player's position and
	/// never steer afterwards.
	/// </summary>
	public void ReStart() {
		UISprite s = this.GetComponentInChildren<UISprite>();
		s.MakePixelPerfect();

		if (mHoming) {
			if ( mBulletType == eBulletType.BT_WITCH_NORMAL || 
				 mBulletType == eBulletType.BT_WITCH_SPECIAL ) 
			{
				WSCollider cd = this.GetComponent<WSCollider>();
				WSCollidee[] cs = cd.mTargetRoot.GetComponentsInChildren<WSCollidee>();
				Vector3 v1 = cd.CollidePosition;

				float fMin = 9999999.0f;
				Transform trMin = null;
				foreach(WSCollidee c in cs)  {
					if (!c.mbEnableCollide) continue;

					Vector3 v2 = c.transform.localPosition;
					float d = (v1 - v2).sqrMagnitude;
					if (fMin > d) {
						fMin = d;
						trMin = c.transform;
					}
				}
				mHomingTarget = trMin;

			} else if (  mBulletType == eBulletType.BT_MON_NORMAL ) {

				if (null != WSGameManager.Instance.mPlayerBehaviour) {
					mForwordVec = WSGameManager.Instance.mPlayerBehaviour.GetGlobalPosition() - this.transform.localPosition;
					mForwordVec.Normalize();
				}
				mHomingTarget = null;
			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// While paused, a bullet flagged for destruction also waits here, so it is despawned only
		// after the game resumes.
		if (WSGameManager.Instance.mPauseGame) return;

		if (mbDestroy) {
			this.gameObject.SetActive(false);
			PoolManager.Despawn(this.gameObject);
			return ;
		}

		// Frozen bullets keep their position and rotation but still despawn if already flagged.
		if (mbFreezable && WSGameManager.Instance.FreezeMode) {
			return ;
		}

		Vector3 v1 = this.transform.localEulerAngles;
		v1.z += Time.deltaTime * mRotate;
		this.transform.localEulerAngles = v1;

		Vector3 v2 = this.transform.localPosition;
		v2 += mForwordVec * (Time.deltaTime * mMoveSpeed);
	
		// Homing moves y toward the target by the y gap divided by the x gap, with the x gap
		// clamped to 1..25. Example: a y gap of 20 and an x gap of 50 move the bullet 20/25 = 0.8
		// per frame. With an x gap of 0.5, the bullet moves the full 20 and snaps onto the
		// target's row.
		if (mHoming && null != mHomingTarget) {
			Vector3 v = mHomingTarget.localPosition;
			float sz = (v.y - v2.y) / Mathf.Clamp(Mathf.Abs(v.x - v2.x), 1.0f, 25);
			v2.y += sz;
		}

		this.transform.localPosition = v2;

		// Explosive monster bullets detonate when their x distance to the player falls under the
		// constant threshold, whatever the y distance. They damage every collidee under the target
		// root within the radius.
		if ( mBulletType == eBulletType.BT_MON_NORMAL && mExplotionRadius > 1 &&
			 null != WSGameManager.Instance.mPlayerBehaviour ) 
		{
			Vector3 vp = WSGameManager.Instance.mPlayerBehaviour.GetGlobalPosition();
			float dx = vp.x - v2.x;
			if ( (dx * dx) < WSConstantsTable.sMonsterExplotionBulletSqrLength ) {

				WSCollider cd = this.GetComponent<WSCollider>();
				if (cd) {
					WSCollidee[] cs = cd.mTargetRoot.GetComponentsInChildren<WSCollidee>();
					foreach(WSCollidee c in cs)  {
						c.OnExlotionTest(v2, mExplotionRadius, cd.DamagePower, null);
					}
				}

				ShowExplotionEffect();
				this.gameObject.SetActive(false);
				PoolManager.Despawn(this.gameObject);
				mbDestroy = true;
				return ;
			}
		}

		bool bOut = false;
		if (v2.x > mSize.x + WSConstantsTable.sOutScreenMaxPos.x) bOut = true;
		else if (v2.x < -mSize.x + WSConstantsTable.sOutScreenMinPos.x) bOut = true;

		// Witch bullets are only culled horizontally, so they can travel above or below the screen
		// edge and stay alive.
		if (mBulletType != eBulletType.BT_WITCH_NORMAL && 
			mBulletType != eBulletType.BT_WITCH_SPECIAL) {
			if (v2.y > mSize.y + WSConstantsTable.sOutScreenMaxPos.y) bOut = true;
			else if (v2.y < -mSize.y + WSConstantsTable.sOutScreenMinPos.y) bOut = true;
		}
		
		if (bOut) {
			this.gameObject.SetActive(false);
			PoolManager.Despawn(this.gameObject);
			mbDestroy = true;
			return ;
		}
	}

	// call WSCollider
	public void OnColliderCrashed() {

		WSSoundManager.Instance.PlayClipFromResourceManager(mHitSound, false);

		if (mExplotionRadius > 1) {
			if (mBulletType == eBulletType.BT_WITCH_NORMAL) {
				WSCollider cd = this.GetComponent<WSCollider>();
				if (cd) {
					int cnt = 0;
					WSCollidee[] cs = cd.mTargetRoot.GetComponentsInChildren<WSCollidee>();
					foreach(WSCollidee c in cs)  {
						if (c.OnExlotionTest(cd.CollidePosition, mExplotionRadius, cd.DamagePower, null)) {
							++cnt;
						}
					}

					if (cnt > 1) {
						Debug.Log("cnt : " + cnt.ToString());
					}
				}
			}

			ShowExplotionEffect();
		}

		// Destruction is deferred to Update, which despawns the bullet on its next frame.
		mbDestroy = true;
	}

	// call PlayerBehaviour
	public void OnForceDestroy() {
		this.gameObject.SetActive(false);
		PoolManager.Despawn(this.gameObject);
		mbDestroy = true;
	}

	// call WSCollider
	public void OnHitSubsc() {
		
		// An effect name of three characters or fewer, including the empty default, means no hit
		// effect. The effect is placed at the bullet's position with z set to 0 under the front
		// effect root. Its tween and sprite animation are restarted because pooled objects keep
		// their old playback state.
		if (mHitEffect.Length > 3) {
			GameObject eff = PoolManager.Spawn(mHitEffect);
			if (null == eff)  {
				return ;
			}

			Vector3 v = this.transform.localPosition;
			v.z = 0;
			eff.transform.parent = WSGameManager.Instance.mFrontEffectRoot;
			eff.transform.localPosition = v;
			eff.transform.localRotation = Quaternion.identity;
			eff.transform.localScale = Vector3.one;

			UITweener ut = eff.GetComponent<UITweener>();
			if (ut) {
				ut.Reset();
				ut.Play(true);
			}
			
			UISpriteAnimation sa = eff.GetComponentInChildren<UISpriteAnimation>();
			if (sa) {
				sa.Reset();
			}
		}
	}

	/// <summary>
	/// Same placement and restart steps as OnHitSubsc, but uses the explosion effect name.
	/// </summary>
	private void ShowExplotionEffect() {

		if (mExplotionEffect.Length > 3) {
			GameObject eff = PoolManager.Spawn(mExplotionEffect);
			if (null == eff)  {
				return ;
			}
			
			Vector3 v = this.transform.localPosition;
			v.z = 0;
			eff.transform.parent = WSGameManager.Instance.mFrontEffectRoot;
			eff.transform.localPosition = v;
			eff.transform.localRotation = Quaternion.identity;
			eff.transform.localScale = Vector3.one;
			
			UITweener ut = eff.GetComponent<UITweener>();
			if (ut) {
				ut.Reset();
				ut.Play(true);
			}
			
			UISpriteAnimation sa = eff.GetComponentInChildren<UISpriteAnimation>();
			if (sa) {
				sa.Reset();
			}
		}
	}
}
