/*
 * Shows the pets in use in slots 0 and 1, each with its sprite and use count, and slides the panel
 * aside or off screen. Init hides both entries first and then shows only the slots that hold a
 * pet.
 */
using UnityEngine;
using SimpleJSON;

public class WSDlg_SelectPet : MonoBehaviour
{
	public TweenPosition mTweenPos;
	public UISprite[] mSprite = new UISprite[2];
	public UILabel[] mLabel = new UILabel[2];
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnDestroy()
	{
		Destroy(this.gameObject);
	}
	
	public void Init()
	{
		for(int i = 0; i < 2; i++)
		{
			if(mSprite[i])
			{
				mSprite[i].enabled = false;
			}
			
			if(mLabel[i])
			{
				mLabel[i].enabled = false;
			}
			
			WSPetInfo petInfo = UserData.Instance.GetUsingPetInfoBySlot(i);
			if(null != petInfo)
			{
				Table.PET pet = DataManager.GetPETData(petInfo.petData.PetID);
				
				mSprite[i].enabled = true;
				// The sprite name is "Pet_" followed by the pet table's RESOURCE, and the label
				// shows the pet's UseCount.
				mSprite[i].spriteName = "Pet_" + pet.RESOURCE;
				mSprite[i].MakePixelPerfect();
				
				mLabel[i].enabled = true;
				mLabel[i].text = petInfo.petData.UseCount.ToString();
			}
		}
	}
	
	public void MoveToSide()
	{
        if(mTweenPos)
        {
            // Starts from the current position, so calling again while the panel moves does not
            // make it jump.
            mTweenPos.from = mTweenPos.transform.localPosition;
			mTweenPos.to = new Vector3(-300, 50, 0);
            mTweenPos.Reset();
			mTweenPos.Play(true);
        }
	}
	
	public void MoveToOutOfScreen()
	{
        if(mTweenPos)
        {
            mTweenPos.from = mTweenPos.transform.localPosition;
			mTweenPos.to = new Vector3(-600, 0, 0);
            mTweenPos.Reset();
			mTweenPos.Play(true);
        }
	}
}
