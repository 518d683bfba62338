/*
 * Fires prefab-based effect bullets, such as area effects tied to the shooter, instead of pooled
 * sprites. Lifetime and hit delay come from the SHOOT row in milliseconds and are converted to
 * seconds. Each shot instantiates the prefab per direction and gives it a fresh WSCollider that
 * starts with collision off, no explosion and no damage loss on piercing.
 */
using UnityEngine;

public class WSBulletFactoryEffectType : WSBulletFactory {

	private float mfDuration;
	private float mfDelay;
	
	
	protected GameObject mBulletPrefab;

	public WSBulletFactoryEffectType(int ID, eWSDirection eDir) : base(ID, eDir)
	{
		this.mfDuration = mShootData.SHOOT_SPEED * 0.001f;
		this.mfDelay = mShootData.HIT_DELAY * 0.001f;

		// If the resource has no registered prefab, mBulletPrefab stays null and MakeOne produces
		// nothing.
		if (WSResourceManager.Instance.mBulletPrefabs.ContainsKey(mShootData.RESOURCE)) {
			mBulletPrefab = WSResourceManager.Instance.mBulletPrefabs[mShootData.RESOURCE];
		}
	}	

	protected override void MakeOne() {

		foreach(Vector3 v in mShootDirs) {

			if (null == mBulletPrefab) {
				continue;
			}

			GameObject go = (GameObject)Object.Instantiate(mBulletPrefab);
			go.transform.parent = mParentTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = mBulletPrefab.transform.localScale;

			WSEffectBullet eb = go.GetComponent<WSEffectBullet>();
			if (null != eb) {
				eb.mLifeTime = mfDuration;
				eb.mDelayTime = mfDelay;
				eb.mOwnerTransform = mOwnerTransform;
				eb.mHitEffect = mHitEffect;

				// The position follows the owner plus the effect bullet's own offset, while z
				// keeps the prefab's depth.
				Vector3 vb = this.mOwnerTransform.localPosition + eb.mOffset;
				vb.z = mBulletPrefab.transform.localPosition.z;
				go.transform.localPosition = vb;
			}

			WSCollider cd = go.AddComponent<WSCollider>();
			cd.mTargetRoot = this.mTargetRoot;
			cd.DamagePower = miBulletDamage;
			cd.mSize = this.mColSize;
			cd.mPiercing = this.mPiercing;
			cd.mStepBack = this.mStepBack;
			cd.mExplotionRadius = 0.0f;
			cd.mbDecreasePowerOnPiercing = false;
			cd.EnableCollode = false;
			cd.onHitPub = new WSCollider.OnColliderDetect(eb.OnHitSubsc);
		}
	}
}
