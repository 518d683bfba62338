/*
 * Owns the bullet factories of one shooter, keyed by SHOOT ID, and runs only the currently
 * selected factory each frame. Init must come before AddBulletFactory, because each factory copies
 * the transforms, offset and direction when it is created. Switching the current bullet clears the
 * old factory's instant damage and resets the new one's shot timer. The additional damage bonus is
 * pushed only to the current factory, and any factory receives it again whenever it is selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class WSBulletManager : MonoBehaviour {
	
	private Transform mBulletRoot;
	private Transform mOwnerTransform;
	
	private Vector3 mSpawnOffset = WSConstantsTable.sBulletSpawnOffet;
	private Transform mTargetRoot;

	private eWSDirection mShootDirection = eWSDirection.WSD_TORIGHT;
	private Dictionary<int, WSBulletFactory> mBulletFactories = new Dictionary<int, WSBulletFactory>();

	private float mAdditionalBulletDamage = 0.0f;

	private bool mbStopBullet;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		// Firing also pauses while the game has no player behaviour.
		if (mbStopBullet) return;

		if (null == WSGameManager.Instance.mPlayerBehaviour) {
			return ;
		}

		if (mBulletFactories.ContainsKey(mCurrBulletIdx)) {
			mBulletFactories[mCurrBulletIdx].OnUpdate();
		}
	}

	int mCurrBulletIdx = 0;
	/// <summary>
	/// Selecting an ID that has no factory is allowed. Nothing fires until a registered ID is
	/// chosen.
	/// </summary>
	public int CurrBullet { 
		set { 
			if (mBulletFactories.ContainsKey(mCurrBulletIdx)) {
				mBulletFactories[mCurrBulletIdx].mfInstantDamage = 0;
			}

			mCurrBulletIdx = value; 
			if (mBulletFactories.ContainsKey(mCurrBulletIdx)) {
				mBulletFactories[mCurrBulletIdx].ResetShootTime();
				mBulletFactories[mCurrBulletIdx].AdditionalBulletDamage = mAdditionalBulletDamage;
			}
		}
	}

	public WSBulletFactory GetBulletFactory(int idx) {
		if (mBulletFactories.ContainsKey(idx)) {
			return mBulletFactories[idx];
		}
		return null;
	}

	/// <summary>
	/// Setting either value resets the current factory's shot timer, so the timing restarts from
	/// zero when firing resumes.
	/// </summary>
	public bool StopBullet {
		get { return mbStopBullet; }
		set { 
			mbStopBullet = value; 
			if (mBulletFactories.ContainsKey(mCurrBulletIdx)) {
				mBulletFactories[mCurrBulletIdx].ResetShootTime();
			}
		}
	}

	public float AdditionalBulletDamage { 
		get { return mAdditionalBulletDamage; }
		set {
			mAdditionalBulletDamage = value; 
			// Negative bonuses are clamped to 0.
			if (mAdditionalBulletDamage < 0) mAdditionalBulletDamage = 0;
			if (mBulletFactories.ContainsKey(mCurrBulletIdx)) {
				mBulletFactories[mCurrBulletIdx].AdditionalBulletDamage = mAdditionalBulletDamage;
			}
		}
	}

	public void Init(Transform bulletRoot, 
					 Transform owner,
					 Vector3 offset,
					 Transform targetRoot,
                     eWSDirection eDir)
	{
		mBulletRoot = bulletRoot;
		mOwnerTransform = owner;
		mSpawnOffset = offset;	
		mTargetRoot = targetRoot;
        mShootDirection = eDir;	
	}



	/// <summary>
	/// Each SHOOT ID is added only once, so repeat calls are ignored. Witch normal and monster
	/// normal rows get a basic factory, and monster special rows get an effect factory. Witch
	/// special rows and any other type add nothing.
	/// </summary>
	public void AddBulletFactory(int bulletID, bool freezable = false) {

		Table.SHOOT so = DataManager.GetSHOOT(bulletID);

		if (mBulletFactories.ContainsKey(so.ID)) {
			return ;
		}

		if (so.TTYPE == (int)(WSBullet.eBulletType.BT_WITCH_NORMAL) ||
			so.TTYPE == (int)(WSBullet.eBulletType.BT_MON_NORMAL)) {
			WSBulletFactory bf = new WSBulletFactory(so.ID, mShootDirection);
            bf.mParentTransform = mBulletRoot;
            bf.mOffset = mSpawnOffset;
            bf.mOwnerTransform = mOwnerTransform;
            bf.mTargetRoot = mTargetRoot;
			bf.mbFreezable = freezable;
            mBulletFactories.Add(so.ID, bf);
		} else if (so.TTYPE == (int)(WSBullet.eBulletType.BT_MON_SPECIAL)) {
			WSBulletFactoryEffectType bf
				= new WSBulletFactoryEffectType(so.ID, mShootDirection);
			bf.mParentTransform = mBulletRoot;
			bf.mOffset = mSpawnOffset;
			bf.mOwnerTransform = mOwnerTransform;
			bf.mTargetRoot = mTargetRoot;
			bf.mbFreezable = freezable;
			mBulletFactories.Add(so.ID, bf);
		}
	}
}
