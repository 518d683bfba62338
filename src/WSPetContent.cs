/*
 * Shows one cell in a pet and egg list. Init displays either an item (itemType 0) or a pet with
 * its icon and count, and shows the in-use check mark only for pets. Start groups the checkbox
 * under the parent transform so the cells act as one radio group. A click raises onPetSelectPub
 * with this cell, and the owner can read the stored info back or toggle the check mark.
 */
using UnityEngine;

public class WSPetContent : MonoBehaviour
{
	public delegate void OnPetSelect(WSPetContent pc);
	public OnPetSelect onPetSelectPub;
	
	public UISprite mIconSpr;
	public UISprite mUsingCheckSpr;
	public UILabel mCount;
	public UIButton mButton;
	
	private WSPetNEggInfo mContentInfo;
	
	// Use this for initialization
	void Start ()
	{
		UICheckbox checkBox = gameObject.GetComponent<UICheckbox>();
		if(checkBox)
			checkBox.radioButtonRoot = transform.parent;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnDestory()
	{
		Destroy(gameObject);
	}
	
	public void Init(WSPetNEggInfo info, bool check)
	{
		mContentInfo = info;
		if(info.itemType == 0)
		{//item
			Table.ITEM item = DataManager.GetITEMData(info.itemId);
			// Only items of TYPE 5 get an icon and a count; other item types leave both untouched,
			// but the check mark is still hidden.
			if(item.TYPE == 5)
			{
				if(mIconSpr)
				{
					mIconSpr.spriteName = item.RESOURCE;
					mIconSpr.MakePixelPerfect();
				}
				if(mCount)
					mCount.text = info.count.ToString();
			}
			if(mUsingCheckSpr)
				mUsingCheckSpr.enabled = false;
		}
		else
		{//pet
			Table.PET pet = DataManager.GetPETData(info.itemId);
			
			if(mIconSpr)
			{
				mIconSpr.spriteName = "Pet_" + pet.RESOURCE;
				mIconSpr.MakePixelPerfect();
			}
			if(mCount)
				mCount.text = info.count.ToString();
			
			if(mUsingCheckSpr)
			{
				if(check)
					mUsingCheckSpr.enabled = true;
				else
					mUsingCheckSpr.enabled = false;
			}
		}
	}
	
	void OnPetSelected()
	{
		if(onPetSelectPub != null)
			onPetSelectPub(this);
	}
	
	public void SetUsingCheck(bool check)
	{
		if(check)
		{
			if(mUsingCheckSpr)
				mUsingCheckSpr.enabled = true;
		}
		else
		{
			if(mUsingCheckSpr)
				mUsingCheckSpr.enabled = false;
		}
	}
	
	public WSPetNEggInfo GetContentInfo()
	{
		return mContentInfo;
	}
}
