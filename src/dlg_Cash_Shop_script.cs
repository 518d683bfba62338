/*
 * Builds the coin purchase dialog. Start finds the five children Item_Box_0 to Item_Box_4, tags
 * each with its coin buy code and fills its price, total coins and bonus text from the item-shop
 * table. The balances are redrawn both by UserData's RefreshGoldCash event and by a comparison in
 * Update every frame. A buy click passes the box's code to NativeManager.BuyCoin unless a key
 * press is already flagged; OnDestroy unsubscribes and clears that flag.
 */
using UnityEngine;

public class dlg_Cash_Shop_script : MonoBehaviour
{
	private UILabel[] m_Price_Money;
	private UILabel[] m_purchase_Cash;
	private UILabel[] m_purchase_Bonus;
	
	private int m_iCash;
	
	private UILabel m_balance_Cash;
	private UILabel m_balance_Money;

	public UILabel m_LabelTitle;
	public UILabel m_LabelBuy;

	// Buy codes of the coin goods
	private string[] m_CashBuyCode = new string[] { "coin01", "coin02", "coin03", "coin04", "coin05" };

	private string m_sNowShopCode = string.Empty;

	
	// Use this for initialization
	void Start ()
	{
	    // This is paired with the unsubscribe in OnDestroy, so the event keeps no handler for a
	    // destroyed dialog.
	    UserData.Instance.RefreshGoldCash += RefreshGoldCash;
		
		m_balance_Cash = transform.FindChild("txt/txt_Cash").GetComponent<UILabel>();
		m_balance_Money = transform.FindChild("txt/txt_Gold").GetComponent<UILabel>();

		if (m_LabelTitle)
		{
			m_LabelTitle.text = DataManager.GetStringNameTable(67);
		}

		if (m_LabelBuy)
		{
			m_LabelBuy.text = DataManager.GetStringNameTable(6);
		}

		// Set the goods list
		m_Price_Money = new UILabel[5];
		m_purchase_Cash = new UILabel[5];
		m_purchase_Bonus = new UILabel[5];
		for (int i=0; i<5; ++i)
		{
			string s1 = "Item_Box_" + i;
			string s2 = "/txt_Cash_Price_" + i;
			string s3 = "/Label";
			string s4 = "/txt_bonus_" + i;
			
			// The price and total labels are expected in every box, but the bonus label is
			// optional: a box without a txt_bonus_i child keeps a null entry, which the check
			// further down skips.
			m_Price_Money[i] = transform.FindChild( s1 + s2).GetComponent<UILabel>();
			m_purchase_Cash[i] = transform.FindChild(s1 + s3).GetComponent<UILabel>();
			Transform tBonus = transform.FindChild(s1 + s4);
			if (null!=tBonus)
			{
				m_purchase_Bonus[i] = transform.FindChild(s1 + s4).GetComponent<UILabel>();
			}
			
			transform.FindChild(s1).GetComponent<WSShopContent>().BuyCode = m_CashBuyCode[i];
			Table.ITEM_SHOP shopItem = DataManager.GetItemShopByBuyCode( m_CashBuyCode[i] );
			
			if (m_Price_Money[i])
			{
				// Korean or unknown system languages show PAY_AMOUNT and all others show
				// PAY_AMOUNT_EN; both use the same name-table prefix.
				if (Application.systemLanguage == SystemLanguage.Korean || Application.systemLanguage == SystemLanguage.Unknown)
				{
					m_Price_Money[i].text = DataManager.GetStringNameTable(68) + shopItem.PAY_AMOUNT.ToString();
				}
				else
				{
					m_Price_Money[i].text = DataManager.GetStringNameTable(68) + shopItem.PAY_AMOUNT_EN.ToString();
				}
			}
			if (m_purchase_Cash[i])
			{
				// The total shown includes the bonus; for example, a BUY_AMOUNT of 100 with a
				// BONUS_AMOUNT of 10 shows 110.
				m_purchase_Cash[i].text = (shopItem.BUY_AMOUNT + shopItem.BONUS_AMOUNT).ToString();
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
		
		if (!m_balance_Money.text.Equals(UserData.Instance.GetGold().ToString()))
		{
			m_balance_Money.text = UserData.Instance.GetGold().ToString();
		}
	}
	
	private void OnDestroy()
	{
		UserData.Instance.RefreshGoldCash -= RefreshGoldCash;
		NativeManager.Instance.keyPress = false;
		Destroy(gameObject);
	}

	#region For Button Event

	// Action when bought a item
	private void BTN_BUY(GameObject go)
	{
		// While keyPress is set, further buy clicks are ignored; OnDestroy clears the flag.
		if ( !NativeManager.Instance.keyPress )
		{
			m_sNowShopCode = go.GetComponent<WSShopContent>().GetBuyCode();
			NativeManager.Instance.BuyCoin(m_sNowShopCode);
		}
	}
	
	private void AddCash()
	{

	}
	#endregion

	private void RefreshGoldCash()
	{
		m_balance_Cash.text = UserData.Instance.GetCash().ToString();
		m_balance_Money.text = UserData.Instance.GetGold().ToString();
	}
}
