using UnityEngine;

/// <summary>
/// Shooter of a pooled monster: after each mfShootInterval it fires its WSTinyBulletFactory for
/// mfShootDuration seconds (one volley when the duration is 0), then waits again.
/// </summary>
public class WSTinyBulletManager : MonoBehaviour
{
	[HideInInspector] public Table.SHOOT mShootData;
	[HideInInspector] public eWSDirection mShootDirection = eWSDirection.WSD_TOLEFT;
	[HideInInspector] public float mfShootInterval;
	[HideInInspector] public float mfShootDuration;

	private WSTinyBulletFactory mFactory;
	private float mfTime;

	public void Reset()
	{
		mFactory = null;
		mfTime = 0.0f;
	}

	/// <summary>
	/// Builds the factory from mShootData and mShootDirection; monster bullets go to the monster
	/// bullet root and hit the player.
	/// </summary>
	public void ReStart()
	{
		mfTime = 0.0f;
		if( null == mShootData )
			return;

		mFactory = new WSTinyBulletFactory(mShootData.ID, mShootDirection);
		mFactory.mParentTransform = WSGameManager.Instance.mMonBulletRoot;
		mFactory.mOwnerTransform = transform;
		mFactory.mTargetRoot = WSGameManager.Instance.mPlayerRoot;
		mFactory.mbFreezable = true;
	}

	void Update()
	{
		if( null == mFactory )
			return;

		mfTime += Time.deltaTime;
		if( mfTime < mfShootInterval )
			return;

		mFactory.OnUpdate();
		if( mfTime >= mfShootInterval + mfShootDuration )
		{
			mfTime = 0.0f;
			mFactory.ResetShootTime();
		}
	}
}
