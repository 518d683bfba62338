/*
 * Shows one invite reward with its icon, name, amount and required invite count, and a check once
 * the player's invite count reaches it. Init picks the reward kind in order: star coins if
 * non-zero, then gold, else the table item REWARD_ITEM_ID with ITEM_AMOUNT.
 */
using UnityEngine;

public class WSRewardItemContents : MonoBehaviour
{
	public UISprite mIcon;
	public UISprite mCheck;
	public UILabel mCountLabel;
	public UILabel mInviteLabel;
	public UILabel mConditionLabel;
	public UILabel mItemName;

	public Table.REWARD_ITEM mData;

	void Start ()
	{

	}

	void Update ()
	{

	}

	/// <summary>
	/// 초기화 처리
	/// </summary>
	/// <param name="data">Data.</param>
	public void Init ( Table.REWARD_ITEM data )
	{
		mData = data;

		// Example: STARCOIN 0 and GOLD 500 falls to the gold branch with count "500"; a row with
		// both set shows only the star coins.
		if (0 != mData.STARCOIN)
		{
			if (mIcon)
			{
				mIcon.spriteName = "item_coin";
			}

			if (mItemName)
			{
				mItemName.text = DataManager.GetStringNameTable( 120 );
			}

			if (mCountLabel)
			{
				mCountLabel.text = mData.STARCOIN.ToString();
			}
		}
		else if (0 != mData.GOLD)
		{
			if (mIcon)
			{
				mIcon.spriteName = "item_gold";
			}

			if (mItemName)
			{
				mItemName.text = DataManager.GetStringDescTable( 120 );
			}

			if (mCountLabel)
			{
				mCountLabel.text = mData.GOLD.ToString();
			}
		}
		else
		{
			Table.ITEM data_item = DataManager.GetITEMData( mData.REWARD_ITEM_ID );
			if (mIcon)
			{
				mIcon.spriteName = data_item.RESOURCE;
			}

			if (mItemName)
			{
				mItemName.text = DataManager.GetStringNameTable( data_item.ID );
			}

			if (mCountLabel)
			{
				mCountLabel.text = mData.ITEM_AMOUNT.ToString();
			}
		}

		if (mConditionLabel)
		{
			mConditionLabel.text = mData.CONDITION_INVITE.ToString();
		}

		if (mInviteLabel)
		{
			mInviteLabel.text = DataManager.GetStringDescTable( 13 );
		}

		// Example: InviteCount 3 and CONDITION_INVITE 5 hides the check; running Init again after
		// two more invites shows it.
		if (UserData.Instance.mUserInfoData.InviteCount >= mData.CONDITION_INVITE)
		{
			mCheck.gameObject.SetActive( true );
		}
		else
		{
			mCheck.gameObject.SetActive( false );
		}
	}
}
