/*
 * Shows a detail popup for one pet or egg and runs the requests that change a pet. Init stores the
 * content and the owner's callbacks, and then UpdatePetInfo draws either the hatch panel (egg) or
 * the upgrade panel (pet). Button handlers open a confirm dialog with the cost item and amount.
 * The dialog's answer comes back to an OnRes* method, which checks the pet and the held item and
 * sends UpdateUserItemPet while a wait dialog is shown. The matching OnResult* callback writes the
 * server's value into the local pet record, redraws the popup, tells the owner through
 * onUpdatePetPub, and closes the wait dialog once the user-info refresh completes.
 */
using UnityEngine;

public class WSDlg_PetExplainPopup : MonoBehaviour {	
	
	/// <summary>
	/// onUsePetPub and onSellPetPub are supplied by Init and fired once, just before the popup
	/// destroys itself in OnUsePet or OnSellPet; either may be null, and a null one is skipped.
	/// </summary>
	vDelegate onUsePetPub;
	vDelegate onSellPetPub;
	/// <summary>
	/// Fired after a successful power, use-count or action change, once the popup has been redrawn,
	/// so the owner can refresh its own view of the pet.
	/// </summary>
	vDelegate onUpdatePetPub = null;
	/// <summary>
	/// Fired from OnCompleteUpdateUserInfo after the server refresh of user data finishes, so
	/// balances shown elsewhere can be redrawn.
	/// </summary>
	vDelegate onUpdateCashGold = null;
	
	public UILabel mButtonUseLabel;
	public UILabel mButtonSellLabel;
	
	public UILabel mPetNameLabel;
	public UILabel mAttackLabel;
	public UILabel mUseLabel;
	
	public UILabel mHPAttrTitleLabel;
	public UILabel mAttackAttrTitleLabel;
	public UILabel mGoldAttrTitleLabel;
	
	public UILabel mTitleAttrLabel;
	public UILabel mHPAttrLabel;
	public UILabel mAttackAttrLabel;
	public UILabel mGoldAttrLabel;
	
	public UILabel mLabelEggName;
	public UILabel mLabelEggExplain;
	
	public UILabel mButtonEggHatchLabel;
	public UILabel mButtonEggSellLabel;
	
	public UILabel mLabelPetNameOnDlgExplain = null;
	public UILabel mLabelPetExpainOnDlgExplain = null;
	public UILabel mLabelPetUseCntOnIcon = null;
	
	public UILabel mLabelEggCntOnDlgHatch = null;
	
	public UISprite mIconSmallPet = null;
	public UISprite mIconEggOnDlgHatch = null;
	public UISprite mSprUseButton = null;
	
	public UIButton mButtonFix = null;
	public UIButton mButtonRotate = null;
	public UIButton mButtonFollow = null;
	public UIButton mButtonUsePet = null;
	public UIButton mButtonHatch = null;
	
	public GameObject mPetUpgradeDlg = null;
	public GameObject mPetHatchDlg = null;
	
	/// <summary>
	/// The content this popup describes, set only by Init; every button handler and result callback
	/// reads it, so Init must run before any of them.
	/// </summary>
	WSPetContent mCurrContentInfo = null;
	
	/// <summary>
	/// Hides both sub-panels so that neither shows until UpdatePetInfo picks one, and fills the
	/// fixed button and title texts from the string tables. Every reference is null-checked, so a
	/// prefab that lacks some labels still works.
	/// </summary>
	void Awake ()
	{
		if(mPetUpgradeDlg)
			mPetUpgradeDlg.SetActive(false);
		if(mPetHatchDlg)
			mPetHatchDlg.SetActive(false);
		
		// In the pet branch, UpdatePetInfo later overwrites this label with either the use text or
		// the stop text.
		if(mButtonUseLabel)
			mButtonUseLabel.text = DataManager.GetStringNameTable(30); // "사용하기"
		if(mButtonSellLabel)
			mButtonSellLabel.text = DataManager.GetStringNameTable(11); // "판매하기"
		
		if(mTitleAttrLabel)
			mTitleAttrLabel.text = DataManager.GetStringNameTable(36); // "아우라 추가 효과"
		if(mHPAttrTitleLabel)
			mHPAttrTitleLabel.text = DataManager.GetStringDescTable(36); // "체력 5%"
		if(mAttackAttrTitleLabel)
			mAttackAttrTitleLabel.text = DataManager.GetStringNameTable(37); // "공격력 10%"
		if(mGoldAttrTitleLabel)
			mGoldAttrTitleLabel.text = DataManager.GetStringNameTable(38); // "보물 5%"
		
		if(mButtonEggHatchLabel)
			mButtonEggHatchLabel.text = DataManager.GetStringNameTable(32); // "부화시키기"
		if(mButtonEggSellLabel)
			mButtonEggSellLabel.text = DataManager.GetStringNameTable(11); // "판매하기"
	}	
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Destroying the popup's own GameObject is the single exit path; OnSellPet and OnUsePet call
	/// this method directly to close the popup.
	/// </summary>
	void OnDestroy()
	{
		Destroy(this.gameObject);
	}
	
	void OnExitDlg()
	{
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Entry point after the popup is instantiated: stores the content and the four callbacks, then
	/// draws at once. Any callback may be null.
	/// </summary>
	public void Init(WSPetContent pc, vDelegate useSubsc, vDelegate sellSubsc, vDelegate updateSubsc, vDelegate cashGoldSubsc)
	{
		mCurrContentInfo = pc;
		onUsePetPub = useSubsc;
		onSellPetPub = sellSubsc;
		onUpdatePetPub = updateSubsc;
		onUpdateCashGold = cashGoldSubsc;
		
		UpdatePetInfo(mCurrContentInfo);
	}
	
	/// <summary>
	/// Redraws the whole popup from the content's current info. It is called from Init and again
	/// after each successful server update, so every label and button state is set here rather than
	/// cached.
	/// </summary>
	void UpdatePetInfo(WSPetContent pc)
	{
		WSPetNEggInfo re = pc.GetContentInfo();
		// For an egg, the name, description and icon come from the ITEM table by item ID, while
		// the held count comes from the user's inventory.
		if(re.itemType == 0) // 알
		{
			Table.ITEM itemData = DataManager.GetITEMData(re.itemId);
			
			if(mPetHatchDlg)
				mPetHatchDlg.SetActive(true);
			if(mPetUpgradeDlg)
				mPetUpgradeDlg.SetActive(false);
			
			// 이름
			if(mLabelEggName)
				mLabelEggName.text = DataManager.GetStringNameTable(itemData.ID);
			// 설명
			if(mLabelEggExplain)
				mLabelEggExplain.text = DataManager.GetStringDescTable(itemData.ID);
			// 보유량
			if(mLabelEggCntOnDlgHatch) // 알 보유량은 유저데이터로부터 얻는다.
				mLabelEggCntOnDlgHatch.text = UserData.Instance.GetUserItemUnitCount(re.itemId).ToString();
			// 아이콘 설정
			if(mIconEggOnDlgHatch)
			{
				mIconEggOnDlgHatch.spriteName = itemData.RESOURCE;
				mIconEggOnDlgHatch.MakePixelPerfect();
			}
			
			// The hatch button is enabled first and disabled only when an inventory record exists
			// with a count of 0 or less; with no record at all it stays enabled.
			if(mButtonHatch)
				mButtonHatch.isEnabled = true;
			WSHaveItem hi = UserData.Instance.GetUserItemUnitByItemID(re.itemId);
			if(hi != null)
				if(hi.count <= 0)
					if(mButtonHatch)
						mButtonHatch.isEnabled = false;
			
			// The second argument is false on both branches, so each panel passes its own help-tip
			// number with the same flag.
			Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_HATCHBTN, false);
		}
		else // 펫
		{
			// 보유하고 있는 펫을 기준으로 보여준다.
			WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(re.uniquID);
			// With no owned pet for this unique ID, the method returns before either panel is
			// toggled, so the popup keeps whatever state it had.
			if(pi == null)
				return;
			
			if(mPetUpgradeDlg)
				mPetUpgradeDlg.SetActive(true);
			if(mPetHatchDlg)
				mPetHatchDlg.SetActive(false);	
			
			// petData from the PET table supplies only the icon resource here; the power, use
			// count, skill percentages and action type all come from the user's own pet record pi.
			Table.PET petData = DataManager.GetPETData(re.itemId);

			if(mPetNameLabel)
				mPetNameLabel.text = DataManager.GetStringNameTable(8000 + re.itemId);
			if(mAttackLabel)
				mAttackLabel.text = pi.petData.PetPower.ToString();
			if(mUseLabel)
				mUseLabel.text = pi.petData.UseCount.ToString();
			if(mHPAttrLabel)
				mHPAttrLabel.text = pi.petData.SkillHP.ToString() + "%";
			if(mAttackAttrLabel)
				mAttackAttrLabel.text = pi.petData.SkillPower.ToString() + "%";
			if(mGoldAttrLabel)
				mGoldAttrLabel.text = pi.petData.SkillGold.ToString() + "%";
			
			// A pet that is in use shows the stop button, which is always enabled, even when its
			// use count is 0. Only an idle pet is gated on UseCount.
			if(UserData.Instance.GetUsingPetInfoByUniqID(pi.petData.ID) != null) // 사용중이면 정지하기 버튼으로 사용
			{
				if(mButtonUseLabel)
					mButtonUseLabel.text = DataManager.GetStringNameTable(31); // "사용중지하기"
				if(mSprUseButton)
				{
					mSprUseButton.spriteName = "Btn_pet_stop_n";
					mSprUseButton.MakePixelPerfect();
				}
				if(mButtonUsePet)
					mButtonUsePet.isEnabled = true;
			}
			else
			{
				if(mButtonUseLabel)
					mButtonUseLabel.text = DataManager.GetStringNameTable(30); // "사용하기"
				if(mSprUseButton)
				{
					mSprUseButton.spriteName = "Btn_pet_use_n";
					mSprUseButton.MakePixelPerfect();
				}
				if(pi.petData.UseCount <= 0) // 사용회수가 0이면 사용불가능하도록 한다.
				{
					if(mButtonUsePet)
						mButtonUsePet.isEnabled = false;
				}
				else
				{
					if(mButtonUsePet)
						mButtonUsePet.isEnabled = true;
				}
			}
			
			// The button for the current action type is disabled and the other two are enabled, so
			// only a change can be requested. The numbers 0, 1 and 2 match the actionType values
			// passed by the OnResChangeMove* handlers. Any other value leaves all three buttons as
			// they were.
			int actionType = pi.petData.ActionType;
			switch(actionType)
			{
			case 0: // 고정
				if(mButtonFix)
					mButtonFix.isEnabled = false;
				if(mButtonRotate)
					mButtonRotate.isEnabled = true;
				if(mButtonFollow)
					mButtonFollow.isEnabled = true;
				break;
			case 1: // 회전
				if(mButtonRotate)
					mButtonRotate.isEnabled = false;
				if(mButtonFix)
					mButtonFix.isEnabled = true;
				if(mButtonFollow)
					mButtonFollow.isEnabled = true;
				break;
			case 2: // 따라오기
				if(mButtonFollow)
					mButtonFollow.isEnabled = false;
				if(mButtonFix)
					mButtonFix.isEnabled = true;
				if(mButtonRotate)
					mButtonRotate.isEnabled = true;
				break;
			}
			
			if(mLabelPetUseCntOnIcon)
				mLabelPetUseCntOnIcon.text = pi.petData.UseCount.ToString();
			if(mIconSmallPet)
			{
				// The small icon's sprite name is the table resource with a "Pet_" prefix, so a
				// resource "cat" gives "Pet_cat".
				mIconSmallPet.spriteName = "Pet_" + petData.RESOURCE;
				mIconSmallPet.MakePixelPerfect();
			}
			
			// 업그레이드쪽 다이얼로그
			string n;
			string e;
			n = DataManager.GetStringDescTable(8000 + re.itemId);
			// An entry such as "Name;Text" gives the name label "Name" and the explain label
			// "Text". Parts after the second are ignored. With no ';', both labels keep their
			// previous text.
			string[] substrs = n.Split(new char[]{';'});
			if(substrs.Length >= 2) // 전체 문자열을 가져와 ;로 이름과 설명을 구분한다.
			{
				n = substrs[0];
				e = substrs[1];
				if(mLabelPetNameOnDlgExplain)
					mLabelPetNameOnDlgExplain.text = n;
				if(mLabelPetExpainOnDlgExplain)
					mLabelPetExpainOnDlgExplain.text = e;
			}
			
			Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_UPGRADEPETBTN, false);
		}
	}
	
	/// <summary>
	/// Notifies the owner before the popup closes. The callback runs while this object is still
	/// alive.
	/// </summary>
	void OnSellPet()
	{
		if(onSellPetPub != null)
			onSellPetPub();
		
		OnDestroy();
	}
	
	/// <summary>
	/// Same order as OnSellPet: the callback first, then the popup destroys itself.
	/// </summary>
	void OnUsePet()
	{
		if(onUsePetPub != null)
			onUsePetPub();
		OnDestroy();
	}
	
	/// <summary>
	/// Opens the confirm dialog with the pet's unique ID, the use-count cost item, the cost amount
	/// and the amount the user now holds. The dialog later calls OnResAddUsePetAmountSubsc with its
	/// answer and that same ID.
	/// </summary>
	void OnAddUsePetItem()
	{
		WSPetNEggInfo ei = mCurrContentInfo.GetContentInfo();	
		Table.PET petData = DataManager.GetPETData(ei.itemId);
		
		Dialog.dlg_Confirm_UpgradeWitch(ei.uniquID, petData.COUNTDOWN_ITEM, petData.COUNTDOWN_AMOUNT,
			UserData.Instance.GetUserItemUnitCount(petData.COUNTDOWN_ITEM), new WSDlg_Confirm_Upgrade.OnResCharUpgrade(OnResAddUsePetAmountSubsc));
	}
	
	/// <summary>
	/// Same flow as OnAddUsePetItem, but with the power cost item and amount; the answer goes to
	/// OnResUpgradePowerSubsc.
	/// </summary>
	void OnUpgradePet()
	{
		WSPetNEggInfo ei = mCurrContentInfo.GetContentInfo();	
		Table.PET petData = DataManager.GetPETData(ei.itemId);
		
		Dialog.dlg_Confirm_UpgradeWitch(ei.uniquID, petData.POWER_ITEM, petData.POWER_AMOUNT,
			UserData.Instance.GetUserItemUnitCount(petData.POWER_ITEM), new WSDlg_Confirm_Upgrade.OnResCharUpgrade(OnResUpgradePowerSubsc));
	}
	
	/// <summary>
	/// OnFixPet, OnRotatePet and OnFollowPet all charge the same action item and amount. They
	/// differ only in the callback, which fixes the target action type at 0, 1 or 2.
	/// </summary>
	void OnFixPet()
	{
		WSPetNEggInfo ei = mCurrContentInfo.GetContentInfo();	
		Table.PET petData = DataManager.GetPETData(ei.itemId);
		
		Dialog.dlg_Confirm_UpgradeWitch(ei.uniquID, petData.ACTION_ITEM, petData.ACTION_AMOUNT,
			UserData.Instance.GetUserItemUnitCount(petData.ACTION_ITEM), new WSDlg_Confirm_Upgrade.OnResCharUpgrade(OnResChangeMoveFixSubsc));
	}
	
	void OnRotatePet()
	{
		WSPetNEggInfo ei = mCurrContentInfo.GetContentInfo();	
		Table.PET petData = DataManager.GetPETData(ei.itemId);
		
		Dialog.dlg_Confirm_UpgradeWitch(ei.uniquID, petData.ACTION_ITEM, petData.ACTION_AMOUNT,
			UserData.Instance.GetUserItemUnitCount(petData.ACTION_ITEM), new WSDlg_Confirm_Upgrade.OnResCharUpgrade(OnResChangeMoveRotateSubsc));
	}
	
	void OnFollowPet()
	{
		WSPetNEggInfo ei = mCurrContentInfo.GetContentInfo();	
		Table.PET petData = DataManager.GetPETData(ei.itemId);
		
		Dialog.dlg_Confirm_UpgradeWitch(ei.uniquID, petData.ACTION_ITEM, petData.ACTION_AMOUNT,
			UserData.Instance.GetUserItemUnitCount(petData.ACTION_ITEM), new WSDlg_Confirm_Upgrade.OnResCharUpgrade(OnResChangeMoveFollowSubsc));
	}
	
	/// <summary>
	/// Handles the confirm dialog's answer for a power upgrade. Only res 0 and res 2 send a
	/// request; any other value returns without doing anything.
	/// </summary>
	void OnResUpgradePowerSubsc(int res, int charId)
	{
		if(res == 0) // 젬 사용해서 강화
		{
			WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(charId);
			if(pi == null)
				return;
			Table.PET petData = DataManager.GetPETData(pi.petData.PetID);
			// Power is capped by the table. With a PET_POWER_MAX of 10, a pet at power 10 returns
			// here and no request is sent.
			if(pi.petData.PetPower >= petData.PET_POWER_MAX)
				return; // 최대치 넘게 업그레이드할 수 없다.
			// 아이템 보유 검증
			WSHaveItem hi = UserData.Instance.GetUserItemUnitByItemID(petData.POWER_ITEM); // 사용 아이템을 이곳에서 가져온다.
			if(hi == null)
				return;
			// The gem branch requires the held count to reach POWER_AMOUNT. Holding 2 when 3 are
			// needed stops here, with no message and no wait dialog.
			if(hi.count < petData.POWER_AMOUNT) // 보유량을 충족하지 멋한다면
				return;
			WSNetworkManager.Instance.UpdateUserItemPet(pi.petData.ID, WSNetworkManager.eUpdatePetInfoCommand.UPIC_POWER, hi.uniqId, 0, new OnReceiveNetResult(OnResultUpdateUserItemPetPower));
			Dialog.dlg_Wait(true);	
		}
		else if(res == 2) // 골드 사용해서 강화
		{
			WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(charId);
			if(pi == null)
				return;
			Table.PET petData = DataManager.GetPETData(pi.petData.PetID);
			if(pi.petData.PetPower >= petData.PET_POWER_MAX)
				return; // 최대치 넘게 업그레이드할 수 없다.
			
			// 사용 아이템을 이곳에서 가져온다.
			WSHaveItem hi = UserData.Instance.GetUserItemUnitByItemID(petData.POWER_ITEM);
			// In the gold branch, only the presence of the item record is checked; its uniqId is
			// still needed as an argument for the request.
			if(hi == null)
				return;
			WSNetworkManager.Instance.UpdateUserItemPet(pi.petData.ID, WSNetworkManager.eUpdatePetInfoCommand.UPIC_POWER, hi.uniqId, 0, new OnReceiveNetResult(OnResultUpdateUserItemPetPower));
			Dialog.dlg_Wait(true);
		}
	}
	
	// 펫 사용회수 추가 관련 질의 결과 응답함수
	void OnResAddUsePetAmountSubsc(int res, int charId)
	{
		// Same structure as the power handler, using the COUNTDOWN item and amount and the
		// USECOUNT command. There is no upper cap on the use count.
		if(res == 0) // 젬으로 카운트 추가
		{
			WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(charId);
			if(pi == null)
				return;
			Table.PET petData = DataManager.GetPETData(pi.petData.PetID);
			WSHaveItem hi = UserData.Instance.GetUserItemUnitByItemID(petData.COUNTDOWN_ITEM);
			if(hi == null)
				return;
			
			// 아이템 보유 검증
			if(hi.count < petData.COUNTDOWN_AMOUNT) // 보유량을 충족하지 멋한다면
				return;
		
			Debug.Log("nmkLog////// hi.uniqID = " + hi.uniqId);
			WSNetworkManager.Instance.UpdateUserItemPet(pi.petData.ID, WSNetworkManager.eUpdatePetInfoCommand.UPIC_USECOUNT, hi.uniqId, 0, new OnReceiveNetResult(OnResultUpdateUserItemPetUseCount));
			Dialog.dlg_Wait(true);	
		}
		else if(res == 2) // 골드로 카운트 추가
		{
			WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(charId);
			if(pi == null)
				return;	
			Table.PET petData = DataManager.GetPETData(pi.petData.PetID);
			
			// 사용 아이템을 이곳에서 가져온다.
			WSHaveItem hi = UserData.Instance.GetUserItemUnitByItemID(petData.COUNTDOWN_ITEM);
			if(hi == null)
				return;
			Debug.Log("nmkLog////// Start UpdateUserItemPet");
			WSNetworkManager.Instance.UpdateUserItemPet(pi.petData.ID, WSNetworkManager.eUpdatePetInfoCommand.UPIC_USECOUNT, hi.uniqId, 0, new OnReceiveNetResult(OnResultUpdateUserItemPetUseCount));
			Dialog.dlg_Wait(true);
		}
	}
	
	// 펫 이동 관련 (고정, 회전, 따라오기) 질의 결과 응답함수
	void SetUpdateUserItemPet(int res, int charId, int actionType)
	{
		// Shared by the three move handlers. actionType is sent as the request's extra argument,
		// while the power and use-count requests send 0 there.
		if(res == 0) // 젬으로 이동 방식 변경
		{
			WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(charId);
			if(pi == null)
				return;
			Table.PET petData = DataManager.GetPETData(pi.petData.PetID);
			WSHaveItem hi = UserData.Instance.GetUserItemUnitByItemID(petData.ACTION_ITEM);
			if(hi == null)
				return;
			
			// 아이템 보유 검증
			if(hi.count < petData.ACTION_AMOUNT) // 보유량을 충족하지 멋한다면
				return;
		
			Debug.Log("nmkLog////// hi.uniqID = " + hi.uniqId);
			WSNetworkManager.Instance.UpdateUserItemPet(pi.petData.ID, WSNetworkManager.eUpdatePetInfoCommand.UPIC_ACTION, hi.uniqId, actionType, new OnReceiveNetResult(OnResultUpdateUserItemPetAction));
			Dialog.dlg_Wait(true);	
		}
		else if(res == 2) // 골드로 이동 방식 변경
		{
			WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(charId);
			if(pi == null)
				return;	
			Table.PET petData = DataManager.GetPETData(pi.petData.PetID);
			
			// 사용 아이템을 이곳에서 가져온다.
			WSHaveItem hi = UserData.Instance.GetUserItemUnitByItemID(petData.ACTION_ITEM);
			if(hi == null)
				return;
			Debug.Log("nmkLog////// Start UpdateUserItemPet");
			WSNetworkManager.Instance.UpdateUserItemPet(pi.petData.ID, WSNetworkManager.eUpdatePetInfoCommand.UPIC_ACTION, hi.uniqId, actionType, new OnReceiveNetResult(OnResultUpdateUserItemPetAction));
			Dialog.dlg_Wait(true);
		}
	}
	
	/// <summary>
	/// Fixes the target action type at 0; the next two handlers pass 1 and 2 in the same way.
	/// </summary>
	void OnResChangeMoveFixSubsc(int res, int charId)
	{
		SetUpdateUserItemPet(res, charId, 0);
	}
	void OnResChangeMoveRotateSubsc(int res, int charId)
	{
		SetUpdateUserItemPet(res, charId, 1);
	}
	void OnResChangeMoveFollowSubsc(int res, int charId)
	{
		SetUpdateUserItemPet(res, charId, 2);
	}	
	
	// 펫 레벨 업그레이드 결과 응답함수
	void OnResultUpdateUserItemPetPower(string method, object param, eWSNETERROR err)
	{
		// Only WSNE_OK, WSNE_EXCEPTION and WSNE_WWWERROR are handled. The two error branches close
		// the wait dialog and show a popup in Korean or English, chosen by the font language.
		if(err == eWSNETERROR.WSNE_OK)
		{
			WSNetResultInfo ri = param as WSNetResultInfo;
			if(ri == null)
				return;
			
			if(ri.ResultCode == 0) // User
			{
				// Starts the user-info refresh before the local update. The wait dialog stays open
				// until that refresh reports back through OnCompleteUpdateUserInfo.
				WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, false, false, new vDelegate(OnCompleteUpdateUserInfo));

				WSPetNEggInfo pn = mCurrContentInfo.GetContentInfo();	
				// An egg has no power to update. The refresh above has already been started, so
				// the wait dialog still closes when it completes.
				if(pn.itemType == 0)
					return;
				WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(pn.uniquID);
				if(pi == null)
					return;
				
				// The server's ResultReference holds the new power. "7" sets power to 7; text that
				// fails to parse falls back to adding one to the local value.
				try
				{
					pi.petData.PetPower = int.Parse(ri.ResultReference);
				}
				catch
				{
					pi.petData.PetPower ++;
				}
				
				// Redraws from the updated record, so the power label and buttons reflect the new
				// value before the owner is notified.
				UpdatePetInfo(mCurrContentInfo);
				
				if(onUpdatePetPub != null)
					onUpdatePetPub();
			}
			else
			{
				// A non-zero result code shows the generic error text with the code appended, for
				// example code 3 gives the text followed by "(3)".
				Debug.Log("UpdateUserItemWitchAttackLevel error code : " + ri.ResultCode.ToString());
				Dialog.dlg_Wait(false);
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_kr + "(" + ri.ResultCode.ToString() + ")", null, null, 1.5f);	
				else
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_en + "(" + ri.ResultCode.ToString() + ")", null, null, 1.5f);	
			}
		}
		else if(err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, "UpdateUserItemWitchAttackLevel " + WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);	
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, "UpdateUserItemWitchAttackLevel " + WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);	
		}
		else if(err == eWSNETERROR.WSNE_WWWERROR)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "(" + method + "," + param + ")", null, null, 1.5f);	
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "(" + method + "," + param + ")", null, null, 1.5f);	
		}
	}
	
	/// <summary>
	/// Same flow as the power callback, but the parsed value goes into UseCount, and a parse
	/// failure adds one use.
	/// </summary>
	void OnResultUpdateUserItemPetUseCount(string method, object param, eWSNETERROR err)
	{
		if(err == eWSNETERROR.WSNE_OK)
		{
			WSNetResultInfo ri = param as WSNetResultInfo;
			if(ri == null)
				return;
			
			if(ri.ResultCode == 0) // User
			{
				WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, false, false, new vDelegate(OnCompleteUpdateUserInfo));

				WSPetNEggInfo pn = mCurrContentInfo.GetContentInfo();	
				if(pn.itemType == 0)
					return;
				WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(pn.uniquID);
				if(pi == null)
					return;
				
				try
				{
					pi.petData.UseCount = int.Parse(ri.ResultReference);
				}
				catch
				{
					pi.petData.UseCount ++;
				}
				
				UpdatePetInfo(mCurrContentInfo);
				
				if(onUpdatePetPub != null)
					onUpdatePetPub();
			}
			else
			{
				Debug.Log("UpdateUserItemWitchAttackLevel error code : " + ri.ResultCode.ToString());
				Dialog.dlg_Wait(false);
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_kr + "(" + ri.ResultCode.ToString() + ")", null, null, 1.5f);	
				else
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_en + "(" + ri.ResultCode.ToString() + ")", null, null, 1.5f);	
			}
		}
		else if(err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, "UpdateUserItemWitchAttackLevel " + WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);	
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, "UpdateUserItemWitchAttackLevel " + WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);	
		}
		else if(err == eWSNETERROR.WSNE_WWWERROR)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "(" + method + "," + param + ")", null, null, 1.5f);	
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "(" + method + "," + param + ")", null, null, 1.5f);	
		}
	}	
	
	/// <summary>
	/// Same flow as the power callback, but the parsed value becomes ActionType.
	/// </summary>
	void OnResultUpdateUserItemPetAction(string method, object param, eWSNETERROR err)
	{
		if(err == eWSNETERROR.WSNE_OK)
		{
			WSNetResultInfo ri = param as WSNetResultInfo;
			if(ri == null)
				return;
			
			if(ri.ResultCode == 0) // User
			{
				WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, true, true, false, false, new vDelegate(OnCompleteUpdateUserInfo));

				WSPetNEggInfo pn = mCurrContentInfo.GetContentInfo();	
				if(pn.itemType == 0)
					return;
				WSPetInfo pi = UserData.Instance.GetPetInfoByUniqId(pn.uniquID);
				if(pi == null)
					return;
				
				// Unlike the other two callbacks, a parse failure here leaves ActionType
				// unchanged, and the redraw still runs.
				try
				{
					pi.petData.ActionType = int.Parse(ri.ResultReference);
					Debug.Log("nmkLog///////////////////PetActionType : " + pi.petData.ActionType);
				}
				catch
				{
				}
				
				UpdatePetInfo(mCurrContentInfo);
				
				if(onUpdatePetPub != null)
					onUpdatePetPub();
			}
			else
			{
				Debug.Log("UpdateUserItemWitchAttackLevel error code : " + ri.ResultCode.ToString());
				Dialog.dlg_Wait(false);
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_kr + "(" + ri.ResultCode.ToString() + ")", null, null, 1.5f);	
				else
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_en + "(" + ri.ResultCode.ToString() + ")", null, null, 1.5f);	
			}
		}
		else if(err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, "UpdateUserItemWitchAttackLevel " + WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);	
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, "UpdateUserItemWitchAttackLevel " + WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);	
		}
		else if(err == eWSNETERROR.WSNE_WWWERROR)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "(" + method + "," + param + ")", null, null, 1.5f);	
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "(" + method + "," + param + ")", null, null, 1.5f);	
		}
	}
	
	/// <summary>
	/// Completion of UpdateUserInfosFromServer: closes the wait dialog opened when the request was
	/// sent, then lets the owner redraw its balances.
	/// </summary>
	void OnCompleteUpdateUserInfo()
	{
		Dialog.dlg_Wait(false);
		if(onUpdateCashGold != null)
			onUpdateCashGold();
	}
}
