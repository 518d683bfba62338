/*
 * Plays a compose animation. Init spawns one effect item per positive material slot of the compose
 * entry, shows the result item's sprite and name, and starts a timed state machine. Update steps
 * that machine to reveal three effect objects in turn, and closing opens the inventory only after
 * the last step.
 */
using UnityEngine;

public class WSDlg_ComposeEffect : MonoBehaviour 
{
	public GameObject	mEffectItemPrefab;
	
	public GameObject	mItemEffectRoot;
	public GameObject	mEffectGo01;
	public GameObject	mEffectGo02;
	public GameObject	mEffectGo03;
	
	public UISprite		mResItemSpr;
	public GameObject	mRestItemNameGo;
	public UILabel		mRestItemNameLabel;
	
	/// <summary>
	/// Stays 0 until Init runs, so Update idles. Values 1 to 3 are timed steps, and 4 is the final
	/// state, for which Update has no case.
	/// </summary>
	private int			mState;
	private float		mWaitTime;
	
	// Use this for initialization
	void Start ()
	{
		string soundPath = "Sound/effect/UI_SND_BUTTEN_COMBINATION";
		WSSoundManager.Instance.PlayClip(soundPath, false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Timeline from Init: effect 1 at 1.0 s, effect 2 at 2.5 s, and effect 3 with the result
		// name at 3.0 s. Each timer is reset to a fixed value, so overshoot from a long frame is
		// not carried into the next step.
		switch(mState)
		{
		case 1:
			mWaitTime -= Time.deltaTime;
			if(mWaitTime <= 0.0f)
			{
				mState = 2;
				mWaitTime = 1.5f;
				
				ShowEffect01();
			}
			break;
		case 2:
			mWaitTime -= Time.deltaTime;
			if(mWaitTime <= 0.0f)
			{
				mState = 3;
				mWaitTime = 0.5f;
				
				ShowEffect02();
			}
			break;
		case 3:
			mWaitTime -= Time.deltaTime;
			if(mWaitTime <= 0.0f)
			{
				mState = 4;
				mWaitTime = 1.0f;
				
				ShowEffect03();
			}
			break;
		}
	}
	
	void OnDestroy()
	{
		Destroy(gameObject);
	}
	
	void OnExitDlg()
	{
		// Before state 4 the exit request is ignored, so this handler cannot leave the dialog
		// mid-animation.
		if(mState >= 4)
			Dialog.dlg_Inventory();
	}
	
	public void Init(int compoId, int resItem)
	{
		Table.COMPOSE cpInfo = DataManager.GetComposeInfo(compoId);
		
		// Slots with a zero or negative material id are skipped. The four fixed local offsets
		// spread up to four items around the root.
		if(cpInfo.MATERIAL01 > 0)
		{
			Table.ITEM itemInfo = DataManager.GetITEMData(cpInfo.MATERIAL01);
			
			GameObject itemEffect = NGUITools.AddChild(mItemEffectRoot, mEffectItemPrefab);			
			itemEffect.transform.localPosition = new Vector3(-70.0f, 30.0f, 0.0f);
			
			WSComposeEffectItem compItem = itemEffect.GetComponent<WSComposeEffectItem>();
			if(compItem)
				compItem.Init(itemInfo.RESOURCE);
		}
		
		if(cpInfo.MATERIAL02 > 0)
		{
			Table.ITEM itemInfo = DataManager.GetITEMData(cpInfo.MATERIAL02);
			
			GameObject itemEffect = NGUITools.AddChild(mItemEffectRoot, mEffectItemPrefab);			
			itemEffect.transform.localPosition = new Vector3(70.0f, 10.0f, 0.0f);
			
			WSComposeEffectItem compItem = itemEffect.GetComponent<WSComposeEffectItem>();
			if(compItem)
				compItem.Init(itemInfo.RESOURCE);
		}
		
		if(cpInfo.MATERIAL03 > 0)
		{
			Table.ITEM itemInfo = DataManager.GetITEMData(cpInfo.MATERIAL03);
			
			GameObject itemEffect = NGUITools.AddChild(mItemEffectRoot, mEffectItemPrefab);			
			itemEffect.transform.localPosition = new Vector3(-10.0f, 50.0f, 0.0f);
			
			WSComposeEffectItem compItem = itemEffect.GetComponent<WSComposeEffectItem>();
			if(compItem)
				compItem.Init(itemInfo.RESOURCE);
		}
		
		if(cpInfo.MATERIAL04 > 0)
		{
			Table.ITEM itemInfo = DataManager.GetITEMData(cpInfo.MATERIAL04);
			
			GameObject itemEffect = NGUITools.AddChild(mItemEffectRoot, mEffectItemPrefab);			
			itemEffect.transform.localPosition = new Vector3(0.0f, -20.0f, 0.0f);
			
			WSComposeEffectItem compItem = itemEffect.GetComponent<WSComposeEffectItem>();
			if(compItem)
				compItem.Init(itemInfo.RESOURCE);
		}
		
		Table.ITEM resItemInfo = DataManager.GetITEMData(resItem);
		if(mResItemSpr)
			mResItemSpr.spriteName = resItemInfo.RESOURCE;
		if(mRestItemNameLabel)
			mRestItemNameLabel.text = DataManager.GetStringNameTable(resItem);
			
		mState = 1;
		mWaitTime = 1.0f;
	}
	
	void ShowEffect01()
	{
		if(mEffectGo01)
			mEffectGo01.SetActive(true);
	}
	
	void ShowEffect02()
	{
		if(mEffectGo02)
			mEffectGo02.SetActive(true);
	}
	
	void ShowEffect03()
	{
		if(mEffectGo03)
			mEffectGo03.SetActive(true);
		
		if(mRestItemNameGo)
			mRestItemNameGo.SetActive(true);
		// The result sprite is resized to its native pixel size only now, when it is revealed with
		// its name.
		if(mResItemSpr)
			mResItemSpr.MakePixelPerfect();
	}
}
