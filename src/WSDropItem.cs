/*
 * Moves a pooled dropped item. Reset restores the defaults, and ReStart picks random launch speeds
 * from the item's height relative to the camera. Update drifts the item left and, in magnet mode,
 * pulls it toward the player. It returns the item to the pool once it passes the left edge, or on
 * the frame after OnHPZero marks it as taken. ReStart reads mItemData, so callers set that first.
 */
using UnityEngine;

// 드랍 된 아이템...
public class WSDropItem : MonoBehaviour 
{
	public enum ITEMCREATEEFFECT
	{
		ICE_None,
		ICE_RandXY_GRAVITY,
	}

	public void Reset()
	{
		mItemEffect = ITEMCREATEEFFECT.ICE_RandXY_GRAVITY;
		mItemData = null;
		_onPreDestroy = null;
		
		mSpeedX = 0f;
		mSpeedY = 0f;
		mGravityX = -500.0f;
		mMaxSpeed = -750.0f;
		
		mFactorY = 0.0f;
		mbDestroy = false;
	}
	
	public void ReStart()
	{
		float cout_y = transform.localPosition.y - WSGameManager.Instance.mCameraTransform.localPosition.y;

		if( mItemEffect == ITEMCREATEEFFECT.ICE_RandXY_GRAVITY )
		{
			mSpeedX = Random.Range( -200, 400 );
			// The vertical range is bounded by the distances to the view's bottom and top edges,
			// each clamped to a quarter of the screen height. With a height of 480 and the item
			// 200 above the camera, the range is -120 to 40.
			mSpeedY = Random.Range( Mathf.Clamp(-WSConstantsTable.sScreenResolution.y/2.0f - cout_y, -WSConstantsTable.sScreenResolution.y/4.0f, WSConstantsTable.sScreenResolution.y/4.0f), 
			                        Mathf.Clamp(WSConstantsTable.sScreenResolution.y/2.0f - cout_y, -WSConstantsTable.sScreenResolution.y/4.0f, WSConstantsTable.sScreenResolution.y/4.0f));
		}

		if( mItemData.TYPE == (int) Table.ITEM.sItemType.IT_CONSUMABLE )
		{
			if( mItemData.FUNCTION_STOP > 0 || mItemData.FUNCTION_ALLKILL > 0 )
			{
				// Stop and all-kill consumables cap their leftward speed at 100 instead of 750, so
				// they stay on screen longer. Only Reset restores the cap.
				mMaxSpeed = -100f;
			}
		}
	}
	
	// Attributes
	[HideInInspector]
	public ITEMCREATEEFFECT mItemEffect = ITEMCREATEEFFECT.ICE_RandXY_GRAVITY;
	
	[HideInInspector]
	public Table.ITEM	mItemData = null;

	[HideInInspector]
	public float mSpeedX = 0f;
	private float mSpeedY = 0f;
	private float mGravityX = -500.0f;
	private float mMaxSpeed = -750.0f;
	
	private float mFactorY = 0.0f;
	
	[HideInInspector]
	public OnPreDestroy _onPreDestroy = null;

	private bool mbDestroy = false;
	
	// Use this for initialization
	void Start()
	{	
	}
	
	// Update is called once per frame
	void Update()
	{		
		if( mbDestroy )
		{
			gameObject.SetActive(false);
			PoolManager.Despawn(gameObject);
			return;
		}
		Vector3 pos = this.transform.localPosition;
		
		if( mItemEffect == ITEMCREATEEFFECT.ICE_RandXY_GRAVITY )
		{
			mSpeedX += mGravityX * Time.deltaTime;
			if( mSpeedX <= mMaxSpeed )
				mSpeedX = mMaxSpeed;
		
			mFactorY += Time.deltaTime;
		}
		
		pos.x += mSpeedX * Time.deltaTime;
		// In the gravity effect, vertical drift lasts only for the first second. With ICE_None,
		// mFactorY stays 0 and the vertical speed keeps applying.
		if( mFactorY < 1.0f )
			pos.y += mSpeedY * Time.deltaTime;

		// 아이템을 먹는 경우는, 캐릭터의 위치로 이동한다.
		if( WSGameManager.Instance.MagnetMode && null != WSGameManager.Instance.mPlayerBehaviour )
		{
			Vector3 playerPos = WSGameManager.Instance.mPlayerBehaviour.GetGlobalPosition();

			Vector3 v1 = playerPos - pos;
			v1.z = 0;

			// Pull speed rises as the Manhattan distance shrinks. A gap of 300 across and 400 up
			// gives 1000 - 700 = 300 per second, and a gap of 900 or more moves at 100.
			float val = 1000.0f - ( Mathf.Abs(v1.x) + Mathf.Abs(v1.y) );
			val = Mathf.Clamp( val, 100.0f, 1000.0f );
			v1.Normalize();
			pos.x += v1.x * Time.deltaTime * val;
			pos.y += v1.y * Time.deltaTime * val;
		}
		
		
		this.transform.localPosition = pos;
		   	
		if( pos.x < WSConstantsTable.sOutScreenMinPos.x )
        {
			if( _onPreDestroy != null )
				_onPreDestroy(false );
			this.gameObject.SetActive(false);
			PoolManager.Despawn(this.gameObject);
        }
	}
	
	// 아이템은 Hp가 없는 타격대상이다.// 이아이템을 먹은 경우
	public void OnHPZero(WSCollidee ce, WSCollider cd)
	{
		if( null != WSGameManager.Instance.mPlayerBehaviour )
		{
			WSGameManager.Instance.mPlayerBehaviour.TakeDropItem( ref mItemData );
		}

		// call delegate to parents how this item is removed for a special case.
		if( _onPreDestroy != null )
			_onPreDestroy(false );
		// Removal waits for the next Update, which deactivates the object and despawns it.
		mbDestroy = true;
	}
}
