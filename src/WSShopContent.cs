using UnityEngine;

/// <summary>
/// Holds the buy code that a shop button sends when it is pressed.
/// </summary>
public class WSShopContent : MonoBehaviour
{
	public string BuyCode;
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
		
	}
	
	// Get Buy Code
	public string GetBuyCode()
	{
		return BuyCode;
	}
}
