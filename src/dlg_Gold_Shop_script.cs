/*
 * Builds the gold purchase dialog, which is paid for in cash. Start fills five boxes from the
 * item-shop table in the same way as the coin shop, but with no language switch. A buy click
 * records the box's buy code and cash price, then asks for confirmation. CheckGold compares the
 * price with the cash balance and either shows a shortage popup or sends DoUserBuy with the shop
 * item's ID. OnResultDoUserBuy closes the wait indicator and, on success, reloads user info from
 * the server and shows a success popup.
 */
using UnityEngine;

public class dlg_Gold_Shop_script : MonoBehaviour
{
	private UILabel[] m_Price_Cash;
	private UILabel[] m_purchase_Gold;
	private UILabel[] m_purchase_Bonus;
	private int m_iGold;
	private int m_iCash;
	
	private UILabel m_balance_Gold;
	private UILabel m_balance_Cash;
	
	public UILabel m_LabelTitle;
	public UILabel m_LabelBuy;

	// Buy codes of the gold goods
	private string[] m_GoldBuyCode = new string[] { "gold01", "gold02", "gold03", "gold04", "gold05" };

	private string m_sNowGoldCode = string.Empty;
	
	// Use this for initialization
	void Start ()
	{
	    UserData.Instance.RefreshGoldCash += RefreshGoldCash;
		
		m_balance_Gold = transform.FindChild("txt/txt_Gold").GetComponent<UILabel>();
		m_balance_Cash = transform.FindChild("txt/txt_Cash").GetComponent<UILabel>();

		if (m_LabelTitle)
		{
			m_LabelTitle.text = DataManager.GetStringNameTable(66);
		}

		if (m_LabelBuy)
		{
			m_LabelBuy.text = DataManager.GetStringNameTable(6);
		}

		// Set the goods list
		m_Price_Cash = new UILabel[5];
		m_purchase_Gold = new UILabel[5];
		m_purchase_Bonus = new UILabel[5];
		for (int i=0; i<5; ++i)
		{
			string s1 = "Item_Box_" + i;
			// Unlike the bonus label, the price and gold label paths have no index suffix; only
			// the Item_Box_i parent differs from box to box.
			string s2 = "/txt_Cash_Price";
			string s3 = "/txt_Gold_purchase";
			string s4 = "/txt_bonus_" + i;
			
			m_Price_Cash[i] = transform.FindChild( s1 + s2).GetComponent<UILabel>();
			m_purchase_Gold[i] = transform.FindChild(s1 + s3).GetComponent<UILabel>();
			Transform tBonus = transform.FindChild(s1 + s4);
			if (null!=tBonus)
			{
				m_purchase_Bonus[i] = transform.FindChild(s1 + s4).GetComponent<UILabel>();
			}
			
			transform.FindChild(s1).GetComponent<WSShopContent>().BuyCode = m_GoldBuyCode[i];
			Table.ITEM_SHOP shopItem = DataManager.GetItemShopByBuyCode( m_GoldBuyCode[i] );
			
			if (m_Price_Cash[i])
			{
				m_Price_Cash[i].text = shopItem.PAY_AMOUNT.ToString();
			}
			if (m_purchase_Gold[i])
			{
				m_purchase_Gold[i].text = (shopItem.BUY_AMOUNT + shopItem.BONUS_AMOUNT).ToString();
			}

			if (m_purchase_Bonus[i])
			{
				m_purchase_Bonus[i].text = DataManager.GetStringNameTable(69+i);
			}
		}

		RefreshGoldCash();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!m_balance_Cash.text.Equals(UserData.Instance.GetCash().ToString()))
		{
			m_balance_Cash.text = UserData.Instance.GetCash().ToString();
		}
		
		if (!m_balance_Gold.text.Equals(UserData.Instance.GetGold().ToString()))
		{
			m_balance_Gold.text = UserData.Instance.GetGold().ToString();
		}
	}

	#region For Button Event

	// Action when bought a item
	private void BTN_BUY(GameObject go)
	{
		m_sNowGoldCode = go.GetComponent<WSShopContent>().GetBuyCode();

		// The price is read back from the label Start wrote, so m_iCash equals that box's
		// PAY_AMOUNT; the label must hold a bare number for int.Parse.
		m_iCash = int.Parse( go.transform.FindChild("txt_Cash_Price").GetComponent<UILabel>().text );

		Dialog.dlg_Popup(eMsgBoxType.YES_NO,
			DataManager.GetStringDescTable(65),
			CheckGold,
			null,
			1.5f);
		// Select OK

	}

	/// <summary>
	/// Checks the gold.
	/// </summary>
	private void CheckGold()
	{
		// m_iCash and m_sNowGoldCode come from the latest BTN_BUY, and this method runs only as
		// the popup's callback. For example, a cash balance of 50 against a price of 80 shows the
		// shortage message and sends nothing.
		if (UserData.Instance.GetCash() < m_iCash)
		{
			Dialog.dlg_Popup(eMsgBoxType.OK,
				DataManager.GetStringNameTable(46),
				null,
				null,
				1.5f);
		}
		else
		{
			int nBaseNum = DataManager.GetItemShopByBuyCode(m_sNowGoldCode).ID;
			// A shop ID of -1 skips the request.
			if ( nBaseNum != -1 )
			{
				WSNetworkManager.Instance.DoUserBuy(nBaseNum, OnResultDoUserBuy);
			}
		}
	}

	private void AddGold()
	{
	}

	#endregion

	//Refresh Cash && Gold
	private void RefreshGoldCash()
	{
		m_balance_Gold.text = UserData.Instance.GetGold().ToString();
		m_balance_Cash.text = UserData.Instance.GetCash().ToString();
	}

	void OnDestroy()
	{
		UserData.Instance.RefreshGoldCash -= RefreshGoldCash;
		Destroy(gameObject);
	}

	//구입결과를 처리
	void OnResultDoUserBuy(string method, object param, eWSNETERROR err)
	{
		Dialog.dlg_Wait(false);

		// Replies for another method, network errors, a param that is not a WSNetResultInfo, and a
		// non-success result code all end without a message; only the wait indicator is cleared.
		if ( "DoUserBuy" != method )
		{
			return;
		}
		
		if ( eWSNETERROR.WSNE_SUCCESS != err )
		{
			return;
		}

		WSNetResultInfo paramInfo = param as WSNetResultInfo;
		if(paramInfo == null) return;

		Debug.Log("priteriaLog//////OnResultDoUserBuy. resultCode = " + paramInfo.ResultCode);
		
		if( eWSNETRESULT.WSNR_SUCCESS == paramInfo.ResultCode )
		{
			// The balances are not changed here. User info is reloaded from the server, and Update
			// redraws the labels once UserData holds the new values.
			WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, false, false, false, null);

			// Buy success write onto the pop up messages
			Dialog.dlg_Popup(eMsgBoxType.OK,
				DataManager.GetStringDescTable(88),
				null,
				null,
				1.5f);
		}
	}
}
