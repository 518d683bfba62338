using UnityEngine;

public class WSDlg_Room : MonoBehaviour
{
	public UISprite mSprite;
	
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
		Destroy(gameObject);
	}
	
	/// <summary>
	/// name must be a sprite name from mSprite's atlas.
	/// </summary>
	public void Init(string name)
	{
		if(null != mSprite)
		{
			mSprite.spriteName = name;
		}
	}
}
