/*
 * Builds basic bullets from one SHOOT table row and fires one pooled WSBullet per shoot direction
 * each time the base factory calls MakeOne. The constructor copies the row into fields, converting
 * the shot interval from milliseconds to seconds. MakeOne positions the bullet, picks its sprite
 * and animation, copies the settings onto WSBullet and WSCollider, and links the collider's
 * callbacks to the bullet. It calls ReStart last, after the collider is set up.
 */
using UnityEngine;

public class WSBulletFactory : WSTinyBulletFactory {

	protected WSBullet.eBulletType mBulletType; 
	protected string mExplotionEffect = string.Empty;

	public float mfInstantDamage;
	private float mAdditionalBulletDamage = 0;
	protected float mfShootInterval;
	protected float mfBulletSpeed;
	protected int miBulletDamage;
	protected float mfBulletRotate;
	protected bool mPiercing;
	protected bool mStepBack;
	protected bool mHoming;
	protected float mExplotionRadius;
	protected string mBulletResource = string.Empty;
	protected string mHitEffect = string.Empty;
	protected string mHitSound = string.Empty;
	protected bool mIsAnimation = false;

	public WSBulletFactory(int ID, eWSDirection eDir) : base(ID, eDir)
	{
		this.mfShootInterval = mShootData.SHOOT_TERM * 0.001f;
		this.mfBulletSpeed = mShootData.SHOOT_SPEED;
		this.miBulletDamage = mShootData.POWER;
		this.mfBulletRotate = mShootData.ROLL;
		this.mExplotionRadius = mShootData.EXPLOTION_RADIUS;
		this.mExplotionEffect = mShootData.RESOURCE_EXPLOTION;
		this.mPiercing = (mShootData.PIERCING > 0);
		this.mStepBack = (mShootData.step_back > 0);
		this.mHoming = (mShootData.HOMING > 0);
		this.mBulletType = (WSBullet.eBulletType)mShootData.TTYPE;
		this.mHitSound = mShootData.SOUND_HIT;
		this.mBulletResource = mShootData.RESOURCE;
		// A sprite count above 1 marks the bullet as animated. Its frames are then expected under
		// the resource name plus "_01", "_02" and so on.
		this.mIsAnimation = mShootData.SPRITECOUNT > 1;
		this.mHitEffect = mShootData.EFF_HIT;
	}

	/// <summary>
	/// The spawn point is owner position plus offset plus camera position, flattened to z 0. All
	/// directions share this one point. If the pool returns nothing, the remaining directions are
	/// skipped for this shot.
	/// </summary>
	protected override void MakeOne() {

		Vector3 v1 = this.mOwnerTransform.localPosition + mOffset;
		v1 += WSGameManager.Instance.mCameraTransform.localPosition;
		v1.z = 0;

		foreach(Vector3 v in mShootDirs) {

			GameObject go = PoolManager.Spawn("ball_luna22");
			
			if (null == go) {
				Debug.Log("nmkLog/////////////// go is null fadsfd");
				return ;
			}

			go.transform.parent = this.mParentTransform;
			go.transform.localPosition = v1;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			
			UISprite spr = go.GetComponentInChildren<UISprite>();
			if (spr) {
				if (!mIsAnimation) {
					spr.spriteName = mBulletResource;
				} else {
					spr.spriteName = mBulletResource + "_01";
				}
			} else {
				Debug.Log("nmkLog/////////////// UISprite is null fadsfd");
			}
			
			UISpriteAnimation ani = go.GetComponentInChildren<UISpriteAnimation>();
			if (ani) {
				if (!mIsAnimation) {
					ani.enabled = false;
				} else {
					ani.enabled = true;
					ani.namePrefix = mBulletResource + "_";
				}
			} else {
				Debug.Log("nmkLog/////////////// UISpriteAnimation is null fadsfd");
			}

			WSBullet bu = go.GetComponent<WSBullet>();
			if (bu) {
				bu.Reset();
				bu.mForwordVec = v;
				bu.mMoveSpeed = this.mfBulletSpeed;
				bu.mRotate = this.mfBulletRotate;
				bu.mHoming = this.mHoming;
				bu.mBulletType = this.mBulletType;
				bu.mHitSound = this.mHitSound;
				// mbFreezable and mColSize come from the base factory and are copied as they
				// stand.
				bu.mbFreezable = mbFreezable;
				bu.mSize = mColSize;
				bu.mExplotionRadius = mExplotionRadius;
				bu.mExplotionEffect = mExplotionEffect;
				bu.mHitEffect = mHitEffect;

				if ( mBulletType == WSBullet.eBulletType.BT_WITCH_NORMAL ||
					mBulletType == WSBullet.eBulletType.BT_WITCH_SPECIAL ) 
				{
					// Witch bullets are spawned at double size in x and y. Monster bullets keep
					// scale 1.
					go.transform.localScale = new Vector3(2, 2, 1);
				}
			} else {
				Debug.Log("nmkLog/////////////// bullet is null fadsfd");
			}

			WSCollider cd = go.GetComponent<WSCollider>();
			if (cd) {
				cd.Reset();
				cd.mTargetRoot = this.mTargetRoot;
				// Damage is (base + instant) raised by the additional amount times 0.0101, then
				// truncated. Example: base 100, instant 0, additional 10 gives 100 + 100 × 10 ×
				// 0.0101 = 110.1, which becomes 110.
				float power = miBulletDamage + mfInstantDamage;
				cd.DamagePower = (int)(power + power * mAdditionalBulletDamage * 0.0101f);
				cd.mSize = this.mColSize;
				cd.mPiercing = this.mPiercing;
				cd.mStepBack = this.mStepBack;
				cd.mExplotionRadius = this.mExplotionRadius;
				// The collider reports crashes and hits through these delegates. They are replaced
				// on every spawn, so a pooled collider never calls back into a previous bullet.
				cd.onColliderDetectProc = new WSCollider.OnColliderDetect(bu.OnColliderCrashed);
				cd.onHitPub = new WSCollider.OnColliderDetect(bu.OnHitSubsc);
			}

			if (bu) {
				// Runs last because witch homing reads the target root and collide position that
				// were just set on the collider.
				bu.ReStart();
			}
		}
	}
	
	/// <summary>
	/// Write-only. WSBulletManager pushes its value here when this factory becomes current or when
	/// the bonus changes.
	/// </summary>
	public float AdditionalBulletDamage {
		set { mAdditionalBulletDamage = value; }
	}
}
