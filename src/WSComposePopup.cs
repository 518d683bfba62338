/*
 * Shows the dialog for one compose-table entry. Awake fills the fixed titles. Init then takes the
 * compose ID and two callbacks, and fills in the result name, rate, description and up to four
 * material slots with required and owned counts. OnDoCompose checks the inventory against the
 * recipe. When every material is covered, it fires the plain callback. Otherwise GetNecessary
 * prices the shortfall and a gold/cash popup opens, and accepting that popup fires the second
 * callback. Each path that fires a callback then destroys this popup.
 */
using UnityEngine;

public class WSComposePopup : MonoBehaviour {
	public UILabel mMaterialTitle = null;
	public UILabel mPercent = null;
	public UILabel mItemName = null;
	public UILabel mItemExplain = null;
	public UILabel mComposeTitle = null;
	public GameObject mItemIconPrefab = null;
	
	/// <summary>
	/// The four slots match the four MATERIALxx/COUNTxx columns of a compose row. Init indexes them
	/// 0 to 3 directly, so the array must hold at least four assigned objects.
	/// </summary>
	public GameObject[] mMaterialSlots = new GameObject[4];
	
	vDelegate onDoComposePub = null;
	vDelegate onDoComposeByGoldCashPub = null;
	
	/// <summary>
	/// This is 0 until Init sets it. OnDoCompose does nothing for values at or below 0.
	/// </summary>
	int mSelectedCompose;

	// Use this for initialization
	void Awake () {
		if(mMaterialTitle) {
			mMaterialTitle.text = DataManager.GetStringNameTable(18);
		}
		
		if(mComposeTitle) {
			mComposeTitle.text = DataManager.GetStringNameTable(16);
		}
		
		if(mItemName) {
			mItemName.text = string.Empty;
		}
		
		if(mItemExplain) {
			mItemExplain.text = string.Empty;
		}
		
		if(mPercent) {
			// This is a placeholder label. Init later replaces it with the same text plus the
			// rate.
			mPercent.text = DataManager.GetStringNameTable(19);
		}
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Init(int composeID, vDelegate subsc, vDelegate byGoldCashUubsc) {
		mSelectedCompose = composeID;
		
		onDoComposePub = subsc;
		onDoComposeByGoldCashPub = byGoldCashUubsc;
		
		Table.COMPOSE ci = DataManager.GetComposeInfo(mSelectedCompose);
		
		// Every slot is hidden first, so a recipe with fewer materials, or a re-run of Init,
		// leaves unused slots hidden. Only slots with a material code above 0 are re-enabled
		// below.
		foreach(GameObject slot in mMaterialSlots) {
			slot.SetActive(false);
		}
		
		if(mPercent) {
			// Example: with RATE 70, the label reads the string-table 19 text, a space, then
			// "70%".
			mPercent.text = DataManager.GetStringNameTable(19) + " " + ci.RATE.ToString() + "%";
		}
		
		if(mItemName) {
			// The result item's name and description are looked up at 5000 plus its item code.
			mItemName.text = DataManager.GetStringNameTable(5000 + ci.ITEM_RESULT);
		}
		
		if(mItemExplain) {
			mItemExplain.text = DataManager.GetStringDescTable(5000 + ci.ITEM_RESULT);
		}
		
		int itemCode = 0;
		
		itemCode = ci.MATERIAL01;
		int haveItemCount = 0;
		// A material code of 0 or less means this slot has no material in the recipe.
		if(itemCode > 0) {
			mMaterialSlots[0].SetActive(true);
			
			// An icon left under the slot by an earlier Init is reused. A new one is created from
			// the prefab only when none exists.
			WSItemIcon itemIcon = mMaterialSlots[0].GetComponentInChildren<WSItemIcon>();
			if(null == itemIcon) {
				GameObject go = NGUITools.AddChild(mMaterialSlots[0],mItemIconPrefab);
				itemIcon = go.GetComponent<WSItemIcon>();
			}
			
			// An item missing from the inventory counts as 0 owned.
			if(!UserData.Instance.mInventoryItems.ContainsKey(itemCode)) {
				haveItemCount = 0;
			}
			else {
				haveItemCount =UserData.Instance.mInventoryItems[itemCode].count;
			}
			
			itemIcon.Init(itemCode,ci.COUNT01,haveItemCount);
		}
		
		// Slots 2 to 4 repeat the same steps with their own MATERIAL/COUNT pair. haveItemCount is
		// reassigned in each branch, so no earlier value carries over.
		itemCode = ci.MATERIAL02;
		if(itemCode > 0) {
			mMaterialSlots[1].SetActive(true);
			WSItemIcon itemIcon = mMaterialSlots[1].GetComponentInChildren<WSItemIcon>();
			if(null == itemIcon) {
				GameObject go = NGUITools.AddChild(mMaterialSlots[1],mItemIconPrefab);
				itemIcon = go.GetComponent<WSItemIcon>();
			}
			
			if(!UserData.Instance.mInventoryItems.ContainsKey(itemCode)) {
				haveItemCount = 0;
			}
			else {
				haveItemCount =UserData.Instance.mInventoryItems[itemCode].count;
			}
			itemIcon.Init(itemCode,ci.COUNT02,haveItemCount);
		}
		
		itemCode = ci.MATERIAL03;
		if(itemCode > 0) {
			mMaterialSlots[2].SetActive(true);
			WSItemIcon itemIcon = mMaterialSlots[2].GetComponentInChildren<WSItemIcon>();
			if(null == itemIcon) {
				GameObject go = NGUITools.AddChild(mMaterialSlots[2],mItemIconPrefab);
				itemIcon = go.GetComponent<WSItemIcon>();
			}
			
			if(!UserData.Instance.mInventoryItems.ContainsKey(itemCode)) {
				haveItemCount = 0;
			}
			else {
				haveItemCount =UserData.Instance.mInventoryItems[itemCode].count;
			}
			itemIcon.Init(itemCode,ci.COUNT03,haveItemCount);
		}
		
		itemCode = ci.MATERIAL04;
		if(itemCode > 0) {
			mMaterialSlots[3].SetActive(true);
			WSItemIcon itemIcon = mMaterialSlots[3].GetComponentInChildren<WSItemIcon>();
			if(null == itemIcon) {
				GameObject go = NGUITools.AddChild(mMaterialSlots[3],mItemIconPrefab);
				itemIcon = go.GetComponent<WSItemIcon>();
			}
			
			if(!UserData.Instance.mInventoryItems.ContainsKey(itemCode)) {
				haveItemCount = 0;
			}
			else {
				haveItemCount =UserData.Instance.mInventoryItems[itemCode].count;
			}
			itemIcon.Init(itemCode,ci.COUNT04,haveItemCount);
		}
	}
	
	void OnDestroy() {
		Destroy(this.gameObject);
	}
	
	void OnExitDlg() {
		Destroy(this.gameObject);
	}
	
	void OnDoCompose() {
		if(mSelectedCompose <= 0) return;
		
		// When materials are short, the gold and cash cost of the shortfall is shown in a
		// confirmation popup with OnDoComposeByGoldCash as its callback. On this path the dialog
		// is not destroyed here.
		if(!CheckEnableCompose(mSelectedCompose)) {
			Table.COMPOSE ci = DataManager.GetComposeInfo(mSelectedCompose);
				Table.ITEM itemInfo = DataManager.GetITEMData(ci.ITEM_RESULT);
			int necessaryGold = 0;
			int necessaryCash = 0;
			GetNecessary(mSelectedCompose,out necessaryGold, out necessaryCash);
			
			Dialog.dlg_Popup_03Ex(itemInfo.RESOURCE,DataManager.GetStringNameTable(ci.ITEM_RESULT),
				necessaryGold, necessaryCash, OnDoComposeByGoldCash);
		}
		else {
			if(onDoComposePub != null) {
				onDoComposePub();
			}
			
			// The popup closes only after the callback has run.
			Destroy(this.gameObject);
		}
	}
	
	void OnDoComposeByGoldCash() {
		if(onDoComposeByGoldCashPub != null) {
			onDoComposeByGoldCashPub();
		}
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Returns true only when every used material slot has at least COUNTxx of that item. A missing
	/// inventory key or a smaller count returns false at once. Example: need 3 and own 2 gives
	/// false.
	/// </summary>
	bool CheckEnableCompose(int composeId) {
		Table.COMPOSE ci = DataManager.GetComposeInfo(composeId);
		
		if(ci.MATERIAL01 > 0) {
			if(!UserData.Instance.mInventoryItems.ContainsKey(ci.MATERIAL01)) return false;
			
			if(ci.COUNT01 >  UserData.Instance.mInventoryItems[ci.MATERIAL01].count) return false;
		}
		
		if(ci.MATERIAL02 > 0) {
			if(!UserData.Instance.mInventoryItems.ContainsKey(ci.MATERIAL02)) return false;
			
			if(ci.COUNT02 >  UserData.Instance.mInventoryItems[ci.MATERIAL02].count) return false;
		}
		
		if(ci.MATERIAL03 > 0) {
			if(!UserData.Instance.mInventoryItems.ContainsKey(ci.MATERIAL03)) return false;
			
			if(ci.COUNT03 >  UserData.Instance.mInventoryItems[ci.MATERIAL03].count) return false;
		}
		
		if(ci.MATERIAL04 > 0) {
			if(!UserData.Instance.mInventoryItems.ContainsKey(ci.MATERIAL04)) return false;
			
			if(ci.COUNT04 >  UserData.Instance.mInventoryItems[ci.MATERIAL04].count) return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Sums over the used material slots: the missing count times the item's BUY_GOLD, and the
	/// missing count times its BUY_STARCOIN. Example: need 5, own 2, so needCount is 3; with
	/// BUY_GOLD 100 that adds 300 gold. A fully covered material adds 0.
	/// </summary>
	void GetNecessary(int composeId, out int gold, out int cash)
	{
		gold = 0;
		cash = 0;
		int goldPrice = 0;
		int cashPrice = 0;
		Table.ITEM item = null;
		int needCount = 0;
		
		Table.COMPOSE ci = DataManager.GetComposeInfo(composeId);
		
		if(ci.MATERIAL01 > 0) {
			// needCount is reset per slot, so a covered material never reuses the previous slot's
			// shortfall.
			needCount = 0;
			item = DataManager.GetITEMData(ci.MATERIAL01);
			if(!UserData.Instance.mInventoryItems.ContainsKey(ci.MATERIAL01)) {
				needCount = ci.COUNT01;
			}
			else if(ci.COUNT01 > UserData.Instance.mInventoryItems[ci.MATERIAL01].count) {
				needCount = (ci.COUNT01 - UserData.Instance.mInventoryItems[ci.MATERIAL01].count);
			}
			
			goldPrice += (item.BUY_GOLD * needCount);
			cashPrice += (item.BUY_STARCOIN * needCount);
		}
		
		if(ci.MATERIAL02 > 0) {
			needCount = 0;
			item = DataManager.GetITEMData(ci.MATERIAL02);
			if(!UserData.Instance.mInventoryItems.ContainsKey(ci.MATERIAL02)) {
				needCount = ci.COUNT02;
			}
			else if(ci.COUNT02 > UserData.Instance.mInventoryItems[ci.MATERIAL02].count) {
				needCount = (ci.COUNT02 - UserData.Instance.mInventoryItems[ci.MATERIAL02].count);
			}
			
			goldPrice += (item.BUY_GOLD * needCount);
			cashPrice += (item.BUY_STARCOIN * needCount);

		}
		
		if(ci.MATERIAL03 > 0) {
			needCount = 0;
			item = DataManager.GetITEMData(ci.MATERIAL03);
			if(!UserData.Instance.mInventoryItems.ContainsKey(ci.MATERIAL03)) {
				needCount = ci.COUNT03;
			}
			else if(ci.COUNT03 > UserData.Instance.mInventoryItems[ci.MATERIAL03].count) {
				needCount = (ci.COUNT03 - UserData.Instance.mInventoryItems[ci.MATERIAL03].count);
			}
			
			goldPrice += (item.BUY_GOLD * needCount);
			cashPrice += (item.BUY_STARCOIN * needCount);

		}
		
		if(ci.MATERIAL04 > 0) {
			needCount = 0;
			item = DataManager.GetITEMData(ci.MATERIAL04);
			if(!UserData.Instance.mInventoryItems.ContainsKey(ci.MATERIAL04)) {
				needCount = ci.COUNT04;
			}
			else if(ci.COUNT04 > UserData.Instance.mInventoryItems[ci.MATERIAL04].count) {
				needCount = (ci.COUNT04 - UserData.Instance.mInventoryItems[ci.MATERIAL04].count);
			}
			
			goldPrice += (item.BUY_GOLD * needCount);
			cashPrice += (item.BUY_STARCOIN * needCount);

		}
		
		gold = goldPrice;
		cash = cashPrice;
	}
}
