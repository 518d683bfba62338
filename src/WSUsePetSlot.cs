/*
 * Shows one pet in use with its icon and use count. A click passes the stored pet info to the
 * subscriber given in Init and then destroys the slot.
 */
using UnityEngine;

public class WSUsePetSlot : MonoBehaviour
{
	private WSDelegate onUnusePetPub;
	public UISprite mIconSprite;
	public UILabel mCountLabel;
	
	private	WSPetInfo	mPetInfo;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void Init(WSPetInfo info, WSDelegate subsc)
	{
		onUnusePetPub = subsc;
		mPetInfo = info;
		Table.PET tPet = DataManager.GetPETData(info.petData.PetID);
		
		if(mIconSprite)
		{
			// Pet icons are named "Pet_" plus the table resource, the same naming WSPetContent
			// uses.
			mIconSprite.spriteName = "Pet_"+tPet.RESOURCE;
			mIconSprite.MakePixelPerfect();
		}
		if(mCountLabel)
			mCountLabel.text = info.petData.UseCount.ToString();
	}
	
	
	void OnDestory()
	{
		Destroy(gameObject);
	}
	
	void OnClickUnusePet()
	{
		Debug.Log("priteriaLog/////// OnClick UnusePet");
		if(onUnusePetPub != null)
			onUnusePetPub(mPetInfo);
		
		Destroy(gameObject);
	}
}
