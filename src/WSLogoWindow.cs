using UnityEngine;

/// <summary>
/// Holds no state; only destroys its own object when destroyed.
/// </summary>
public class WSLogoWindow : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy()
	{
		GameObject.Destroy( gameObject );
		
	}
}
