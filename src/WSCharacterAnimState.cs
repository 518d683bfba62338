/*
 * Plays one character animation state on an NGUI sprite animation, with an optional lead-in and
 * lead-out. The one-frame styles show the transition sprite when the state begins, then switch to
 * the main animation on the next OnFrameMove. OneFrameInOut also shows the transition sprite again
 * when the state ends. MultiFrameIn plays the transition prefix once and starts the main animation
 * when it stops playing. For non-looping main animations, IsFinishedAnim becomes true once
 * playback stops.
 */
using UnityEngine;

public class WSCharacterAnimState : WSState {

	public enum eTransitionStyle {
		None,
		OneFrameIn,
		OneFrameInOut,
		MultiFrameIn
	};

	private bool mbTransitting;
	private UISprite mSprite;
	private UISpriteAnimation mSpriteAnimation;
	private bool mIsFinishedAni;

	public eTransitionStyle mTransitionStyle;
	public string mTansitionSpriteName = string.Empty;
	public bool mbLoop = true;
	private string mAnimName = string.Empty;

	public WSCharacterAnimState(UISprite spr, UISpriteAnimation sa, string animName) 
	{
		this.mSprite = spr;
		this.mSpriteAnimation = sa;
		this.mAnimName = animName;
	}

	public override void OnBeginState() {
		if (mTransitionStyle == eTransitionStyle.OneFrameIn ||
			mTransitionStyle == eTransitionStyle.OneFrameInOut) {
			// The one-frame styles set the sprite directly and skip Reset, so the transition frame
			// appears before any animation restart.
			mSpriteAnimation.loop = false;
			mSpriteAnimation.namePrefix = mTansitionSpriteName;
			mSprite.spriteName = mTansitionSpriteName;
			mbTransitting = true;
		} else {
			if (mTransitionStyle == eTransitionStyle.MultiFrameIn) {
				mSpriteAnimation.loop = false;
				mSpriteAnimation.namePrefix = mTansitionSpriteName;
				mbTransitting = true;
			} else {
				mSpriteAnimation.loop = mbLoop;
				mSpriteAnimation.namePrefix = mAnimName;
				mbTransitting = false;
			}
			mSpriteAnimation.Reset();
		}
		mIsFinishedAni = false;
	}

	public override void OnFrameMove() {
		if (mbTransitting) {
			bool bStartMain = false;
			if (mTransitionStyle == eTransitionStyle.OneFrameIn ||
				mTransitionStyle == eTransitionStyle.OneFrameInOut) {
				bStartMain = true;
			} else if (mTransitionStyle == eTransitionStyle.MultiFrameIn && !mSpriteAnimation.isPlaying) {
				bStartMain = true;
			}

			if (bStartMain) {
				mSpriteAnimation.loop = mbLoop;
				mSpriteAnimation.namePrefix = mAnimName;
				mSpriteAnimation.Reset();
				mbTransitting = false;
				mIsFinishedAni = false;
			}
		} else if (!mbLoop && !mIsFinishedAni && !mSpriteAnimation.isPlaying) {
			mIsFinishedAni = true;
		}
	}

	public override void OnEndState() {
		if (mTransitionStyle == eTransitionStyle.OneFrameInOut) {
			mSpriteAnimation.namePrefix = mTansitionSpriteName;
			mSpriteAnimation.loop = false;
			mSprite.spriteName = mTansitionSpriteName;
			mbTransitting = true;
		}
	}

	public bool IsFinishedAnim {
		get { return mIsFinishedAni; }
	}

	/// <summary>
	/// Restarts playback with the current prefix and drops any pending transition.
	/// </summary>
	public void ResetAnimation() {
		mSpriteAnimation.Reset();
		mIsFinishedAni = false;
		mbTransitting = false;
	}
}
