/*
 * Shows a boss title for a stage and plays the boss-appearance sound clip once on Start.
 */
using UnityEngine;

public class WSBossTitle : MonoBehaviour
{
	public UILabel mTitleLabel;

	void Start ()
	{
		string sndelm = "PC_SND_LUNA_BOSSAPPEAR";
		WSSoundManager.Instance.PlayClipFromResourceManager(sndelm, false);
	}

	void Update ()
	{

	}

	public void Init( int stage )
	{
		// Maps stage numbers into 1..sMaxStagePerLevel so every level reuses the same titles;
		// stage 1 gives 1, and stage sMaxStagePerLevel+1 wraps back to 1.
		int index = ((stage - 1) % WSConstantsTable.sMaxStagePerLevel) + 1;
		if (mTitleLabel)
		{
			mTitleLabel.text = DataManager.GetStringNameTable( 7000 + index );
		}
	}

	void OnDestroy()
	{
		Destroy( this.gameObject );
	}
}
