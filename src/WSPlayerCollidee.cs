/*
 * Player-side collision target: a box whose test position is its local position raised by the
 * camera's local y, checked rectangle against rectangle with a collider's position and size.
 * Collision is switched off in Start, so CollisionTest returns false until mbEnableCollide is set
 * elsewhere. Invincible mode drops damage before the base handler runs, and a debug outline of the
 * same box is drawn when the bound-box flag is on.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]

public class WSPlayerCollidee : WSCollidee
{
    [HideInInspector]
    public bool mbInvincibleMode = false;
	
	/// <summary>
	/// Overwritten on every CollisionTest and holds the position used by the last test.
	/// </summary>
	Vector3 mGlobaPosition = new Vector3( 0, 0, 0 );
	

    void Start()
    {
        mbEnableCollide = false;
    }

    public override bool CollisionTest(WSCollider cd)
    {
        if (!enabled || !mbEnableCollide)
        {
            return false;
        }

		// Only y is shifted by the camera; for example, local y 10 with the camera at y 500 is
		// tested at y 510, while x stays as it is.
		mGlobaPosition = this.transform.localPosition;
		mGlobaPosition.y += WSGameManager.Instance.mCameraTransform.localPosition.y;
		
		return WSCollisionHelper.Rect2Rect( mGlobaPosition, mSize, cd.CollidePosition, cd.mSize ); 
    }

    public override void OnBeDamaged(int power, WSCollider cd)
    {
        // Returning here skips base.OnBeDamaged entirely, so none of its effects happen while
        // invincible.
        if (mbInvincibleMode) {
            return;
        }
        base.OnBeDamaged(power, cd);
    }
	
	 void OnDrawGizmos()
	{
		if(WSConstantsTable.sbDrawBoundBox )
		{
			// HACK: ドット地に処理時は、当たり判定描画可視化を行う
			Vector3 vCenter = this.transform.localPosition;
			
			float fGbY = WSGameManager.Instance.mCameraTransform.localPosition.y;

			// Corners of the box centred on the local position, with y shifted by camera y as in
			// CollisionTest and z set to -1; each corner is then divided by 240 before drawing.
			Vector3 vLeftDown = new Vector3( vCenter.x - mSize.x * 0.5f , fGbY + vCenter.y - mSize.y * 0.5f , -1 ) / 240.0f;
			Vector3 vRightDown = new Vector3( vCenter.x + mSize.x * 0.5f , fGbY + vCenter.y - mSize.y * 0.5f , -1 ) / 240.0f;
			Vector3 vRightUp = new Vector3( vCenter.x + mSize.x * 0.5f , fGbY + vCenter.y + mSize.y * 0.5f , -1 ) / 240.0f;
			Vector3 vLeftUp = new Vector3( vCenter.x - mSize.x * 0.5f , fGbY + vCenter.y + mSize.y * 0.5f , -1 ) / 240.0f;
	
			Debug.DrawLine( vLeftDown, vRightDown, Color.blue );
			Debug.DrawLine( vRightDown, vRightUp, Color.blue );
			Debug.DrawLine( vRightUp, vLeftUp, Color.blue );
			Debug.DrawLine( vLeftUp, vLeftDown, Color.blue );
		}
	}
}
