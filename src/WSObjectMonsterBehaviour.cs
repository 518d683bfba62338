/*
 * A damageable ground object that changes its sprite as HP falls and bursts into effects when
 * destroyed. WSMonsterCreater spawns it from the object01 pool, calls Reset, sets its table rows
 * and then calls ReStart, which shows frame 01 of RESOURCE. OnLoseHP advances the frame,
 * ShowDestoryEffect spawns the death effects and sound, and ProcDestroyGameObject removes the
 * object.
 */
using UnityEngine;
using DownloadHelpers;

public class WSObjectMonsterBehaviour : WSMonsterBehaviour
{
	#region member variables    
    private UISprite mSprite;
	private int mFrameNo = 1;
	#endregion

    #region member functions
    /// <summary>
    /// The frame goes back to 1 so a reused object does not start out damaged.
    /// </summary>
    public override void Reset()
    {
		base.Reset();

		mFrameNo = 1;
	}

    public override void ReStart()
    {
        base.ReStart();

		mSprite = GetComponent<UISprite>();
		if(mSprite)
		{
			mSprite.spriteName = mMonsterData.RESOURCE + "_" + mFrameNo.ToString("d2");
			
			mSprite.MakePixelPerfect();
		}
	}
    #endregion
	
    #region unity functions
	private void Awake()
	{
		mState = eWSMONSTATE.MONSTATE_MOVETO;
		mFrameNo = 1;
	}
	
	private void Start()
    {}

    public override void OnLoseHP(WSCollidee ce, WSCollider cd)
    {
		base.OnLoseHP(ce, cd);

        // Frames change only while the object is neither destroyed nor static; the hit sound is
        // also skipped in those states.
        if (mState == eWSMONSTATE.MONSTATE_DESTROY || mState == eWSMONSTATE.MONSTATE_STATIC)
            return;

		if(null != mHPProgressBar && null != mSprite)
		{
			// At most one step per hit: frame 2 at 66% HP or lower, frame 3 at 33% or lower.
			// Example: one hit from full to 20% shows RESOURCE_02, and the next hit shows
			// RESOURCE_03.
			if(mFrameNo == 1)
			{
				if(0.66f >= mHPProgressBar.Progress)
				{
					mFrameNo = 2;
					mSprite.spriteName = mMonsterData.RESOURCE + "_" + mFrameNo.ToString("d2");
					mSprite.MakePixelPerfect();
				}
			}
			else if(mFrameNo == 2)
			{
				if(0.33f >= mHPProgressBar.Progress)
				{
					mFrameNo = 3;
					mSprite.spriteName = mMonsterData.RESOURCE + "_" + mFrameNo.ToString("d2");
					mSprite.MakePixelPerfect();
				}
			}
		}

		WSSoundManager.Instance.PlayClipFromResourceManager("BULLET_SND_KILL_BIG_HIT", false);
	}

	protected override void ShowDestoryEffect()
	{
		// Effects are shown only for EFF_DEAD names of three or more characters.
		if(mMonsterData.EFF_DEAD.Length >= 3)
		{
			for(int i = 0; i < 8; ++i)
			{
				GameObject eff = PoolManager.Spawn("dead01");
				// An empty pool ends the burst early; the dead sound still plays.
				if(null == eff)
					break;
				
				Vector3 newpos = transform.localPosition;
                newpos.x += Random.Range(-100f, 100f);
                newpos.y -= Random.Range(-80f, 80f);
				newpos.z = 0f;
				
				eff.transform.parent = WSGameManager.Instance.mFrontEffectRoot;
				eff.transform.localPosition = newpos;
				eff.transform.localRotation = Quaternion.identity;
				eff.transform.localScale = Vector3.one;
				
				UITweener[] tweens = eff.GetComponents<UITweener>();
				foreach (UITweener tween in tweens)
				{
					tween.duration = 0.5f;
					tween.Reset();
					tween.Play(true);
				}
				
				UISpriteAnimation ani = eff.GetComponentInChildren<UISpriteAnimation>();
				if(ani)
				{
					ani.namePrefix = mMonsterData.EFF_DEAD + "_";
					ani.Reset();
				}
				eff.SetActive(false);
				
				// Effects start inactive and go to WSEventTimer's GOActivator with delays of 0 to
				// 0.7 s in 0.1 s steps.
				WSEventTimer.Instance.AddTimer("deadEffect", i*0.1f, WSEventTimer.Instance.GOActivator, eff, WSEventTimer.eAddStyle.AddNew);
			}
			
		}
		
		string deadSound = mMonsterData.SOUND_DEAD;
        WSSoundManager.Instance.PlayClipFromResourceManager(deadSound, false);
		
		
	}

	protected override void ProcDestroyGameObject()
	{
		// DestroyImmediate destroys the object within this call rather than at the end of the
		// frame.
		DestroyImmediate(gameObject);
	}
    #endregion
}
