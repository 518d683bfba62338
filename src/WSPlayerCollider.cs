/*
 * Active collision probe for the player: each frame while enabled it gathers every WSCollidee
 * under mTargetRoot and asks each one to test against it. On a hit the collidee runs
 * OnCollisionProc, which writes mCollideeHp, and that value goes to OnCollisonTestOK, which is
 * empty here. Collidees read this object's position through CollidePosition, which is offset by
 * the camera.
 */
using UnityEngine;

/// <summary>
/// プレイヤーキャラ（天狗）の衝突モジュールクラス
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class WSPlayerCollider : WSCollider
{
    void Start()
    {
        mbEnableCollide = true;
    }

    void Update()
    {
        // A null mTargetRoot turns probing off quietly instead of throwing.
        if (!enabled || !mbEnableCollide || null == mTargetRoot)
        {
            return;
        }

        // The list is built again each frame, so collidees added or removed under the root are
        // picked up on the next Update; the root's own component is included too.
        WSCollidee[] cds = mTargetRoot.GetComponentsInChildren<WSCollidee>();

        foreach (WSCollidee cde in cds)
        {
            if (cde.CollisionTest(this))
            {
                // The out value overwrites mCollideeHp on each hit, so after a frame with several
                // hits it holds the last one.
                cde.OnCollisionProc(this, out mCollideeHp);
                OnCollisonTestOK(cde, mCollideeHp);
            }
        }
    }

    public override Vector3 CollidePosition
    {
        // Adds the camera's whole local position on all three axes; for example, local (0,10,0)
        // with the camera at (0,500,0) gives (0,510,0).
        get { return transform.localPosition + WSGameManager.Instance.mCameraTransform.localPosition; }
    }

    protected override void OnCollisonTestOK(WSCollidee cdee, int damage)
    {
    }
	
	void OnDrawGizmos()
	{
		if(WSConstantsTable.sbDrawBoundBox )
		{
			// HACK: ドット地に処理時は、当たり判定描画可視化を行う
			Vector3 vCenter = this.transform.localPosition;
			
			float fGbY = WSGameManager.Instance.mCameraTransform.localPosition.y;

			// Builds the same outline as the collidee gizmo, with y offset by the camera and
			// scaled by 1/240, but draws it in red.
			Vector3 vLeftDown = new Vector3( vCenter.x - mSize.x * 0.5f , fGbY + vCenter.y - mSize.y * 0.5f , -1 ) / 240.0f;
			Vector3 vRightDown = new Vector3( vCenter.x + mSize.x * 0.5f , fGbY + vCenter.y - mSize.y * 0.5f , -1 ) / 240.0f;
			Vector3 vRightUp = new Vector3( vCenter.x + mSize.x * 0.5f , fGbY + vCenter.y + mSize.y * 0.5f , -1 ) / 240.0f;
			Vector3 vLeftUp = new Vector3( vCenter.x - mSize.x * 0.5f , fGbY + vCenter.y + mSize.y * 0.5f , -1 ) / 240.0f;
	
			Debug.DrawLine( vLeftDown, vRightDown, Color.red );
			Debug.DrawLine( vRightDown, vRightUp, Color.red );
			Debug.DrawLine( vRightUp, vLeftUp, Color.red );
			Debug.DrawLine( vLeftUp, vLeftDown, Color.red );
		}
	}
}
