/*
 * Slides a UIPanel vertically toward a target position with a spring curve and shifts its clip
 * range the opposite way, so the clipped window stays put while the content moves. When the move
 * ends, it calls the completion callback.
 */
using UnityEngine;

public class WSBGPanelScroll : WSEventTransform {
	private UIPanel mPanel;	
	
	void Start () {
		mPanel = GetComponent<UIPanel>();	
	}
	
	protected override void OnUpdate () {
		if( mbChanging)
		{
			// With no panel there is nothing to move, so the change ends at once and the callback
			// still fires.
			if( null == mPanel )
			{
				mfChageProgress = 1.0f;
				mbChanging = false;
				if( null != _onCompleteEvent )
					_onCompleteEvent();
				return;
			}
			
			// At 0.333 per second the move lasts about three seconds.
			mfChageProgress += Time.deltaTime * 0.333f;
			if( mfChageProgress >= 1.0f )
			{
				mfChageProgress = 1.0f;	
				mbChanging = false;
				if( null != _onCompleteEvent )
					_onCompleteEvent();				
			}
			
			Vector3 tr = transform.localPosition;
			// On the finishing frame mbChanging is already false, so y snaps exactly to
			// mfFinishPosY.
			tr.y = mbChanging ? NGUIMath.SpringLerp( mfStartPosY, mfFinishPosY, 5.0f, mfChageProgress ) : mfFinishPosY;
			transform.localPosition = tr;
			Vector4 vClipRange = mPanel.clipRange;
			vClipRange.y = tr.y*-1;
			mPanel.clipRange = vClipRange;
		}
	}	
}
