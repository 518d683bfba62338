/*
 * Flies a collected item's icon from the given position to the pause-root position, under the top
 * effect root. At the end of the flight it reports the item id to the main game UI and destroys
 * itself.
 */
using UnityEngine;

public class WSEventGotItem : MonoBehaviour 
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	int mItemId = 0;
	
	public void Init( int item, Vector3 pos )
	{
		mItemId = item;
		
		transform.parent = WSGameManager.Instance.mTopEffectRoot;
		transform.localPosition = pos;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		
		TweenPosition tweenpos = GetComponent(typeof(TweenPosition)) as TweenPosition ;
		// Without a TweenPosition nothing moves and OnFinishedMove is never called, so this code
		// never removes the object.
		if( tweenpos )
		{
			tweenpos.from.x = pos.x;
			tweenpos.from.y = pos.y;
			tweenpos.from.z = 0.0f;
			
			tweenpos.to = WSConstantsTable.sGamePauseRootPos;
			tweenpos.onFinished = OnFinishedMove;
			tweenpos.Reset();
			tweenpos.Play(true);
		}
	}
	
	void OnFinishedMove( UITweener tw )
	{
		if( null != WSGameManager.Instance.mUIGameMain )
		{
			WSGameManager.Instance.mUIGameMain.OnGetMaterialItem(mItemId);
		}
		
		Destroy (this.gameObject);
	}
}
