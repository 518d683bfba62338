/*
 * Ingredient icon showing "owned/needed" that turns label, icon and background to warning colors
 * when the owned amount falls short. For example, hadCnt 2 and count 3 show "2/3" in red with a
 * gray icon.
 */
using UnityEngine;

public class WSItemIcon : MonoBehaviour
{
	public UISprite					mIconSpr;
	public UISprite					mBGSpr;
	public UILabel					mCountLabel;

	private void Start()
	{
	}

	private void Update()
	{
	}
	
	public void Init( int itemId, int count, int hadCnt )
	{
		if (mCountLabel)
		{
			mCountLabel.text = hadCnt.ToString() + "/" + count.ToString();
			// Having exactly the required amount counts as enough.
			if (hadCnt >= count)
			{
				mCountLabel.color = Color.yellow;
			}
			else
			{
				mCountLabel.color = Color.red;
			}
		}

		Table.ITEM _item = DataManager.GetITEMData(itemId);

		if (mIconSpr)
		{
			mIconSpr.spriteName = _item.RESOURCE;
			if (hadCnt >= count)
				mIconSpr.color = Color.white;
			else
				mIconSpr.color = Color.gray;
			mIconSpr.MakePixelPerfect();
		}

		if (mBGSpr)
		{
			if (hadCnt >= count) 
				mBGSpr.color = Color.white;
			else
				mBGSpr.color = Color.grey;
		}
	}
	
	private void OnDestory() { Destroy(gameObject); }
}
