/*
 * Message dialog script with an empty Start and an OnDestroy hook.
 */
using UnityEngine;

public class dlg_Message_script : MonoBehaviour
{
	void Start ()
	{	
	}

	void OnDestroy()
	{
		Destroy(this.gameObject);
	}

}
