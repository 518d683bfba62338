/*
 * Sets a localized title text as soon as it is created and plays the fever-time sound clip once,
 * not looped, on Start.
 */
using UnityEngine;

public class WSBonusTitle : MonoBehaviour
{
	public UILabel mTitleLabel;

	void Awake()
	{
		if (mTitleLabel)
		{
			mTitleLabel.text = DataManager.GetStringNameTable(44);
		}
	}
	void Start ()
	{
		string sndelm = "PC_SND_LUNA_FEVERTIME";
		WSSoundManager.Instance.PlayClipFromResourceManager(sndelm, false);
	}

	void Update ()
	{

	}

	void OnDestroy()
	{
		Destroy( this.gameObject );
	}
}
