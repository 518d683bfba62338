using UnityEngine;

public class dlg_Hat_Shop_script : MonoBehaviour
{
	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void OnDestroy()
	{
		Destroy(gameObject);
	}
	
}
