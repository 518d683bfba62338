/*
 * Shows the player's pets and eggs in a scrollable grid, fills two slots with the pets currently
 * taken along, and acts on whichever entry is picked. Awake sets the labels and hides sub-panels,
 * and Start builds the grid and the slot window. Picking an entry stores it in mCurrContentInfo
 * and opens an explain popup. The popup's use callback either toggles a pet in or out of a slot
 * locally, or sends a hatch request for an egg. A hatch runs through OnResultHatchSubsc, then a
 * server refresh, then OnCompleteHatchSubsc, with mResRef and mCurrContentInfo carrying state
 * between these callbacks.
 */
using UnityEngine;

public class WSDlg_PetUpgrade : MonoBehaviour
{
	public UILabel					mLabelDlgTitle;

	public UILabel					mButtonUseLabel;
	public UILabel					mButtonSellLabel;
	public UILabel					mPetNameLabel;
	public UILabel					mAttackLabel;
	public UILabel					mUseLabel;
	public UILabel					mHPAttrTitleLabel;
	public UILabel					mAttackAttrTitleLabel;
	public UILabel					mGoldAttrTitleLabel;
	public UILabel					mHPAttrLabel;
	public UILabel					mAttackAttrLabel;
	public UILabel					mGoldAttrLabel;

	public UILabel					mLabelEggName;
	public UILabel					mButtonEggHatchLabel;
	public UILabel					mButtonEggSellLabel;

	public UIButton					mButtonUse;
	public UIButton					mButtonSell;
	public UIButton					mButtonFix;
	public UIButton					mButtonRotate;
	public UIButton					mButtonFollow;

	public UISprite					mIconBigSpr;

	public UIPanel					mPanel;
	public UIGrid					mGrid;
	public GameObject				mPetContent;
	public GameObject[]				mUsePetSlots = new GameObject[2];

	public GameObject				mPetUpgradeDlg;
	public GameObject				mPetHatchDlg;
	public GameObject				mIconBig;

	/// <summary>
	/// Entry last picked in OnPetSelectSubsc; OnUsePet and OnCompleteHatchSubsc read it, so it must
	/// be set before the popup's use callback fires, and the hatch callbacks null it on every exit.
	/// </summary>
	private WSPetContent			mCurrContentInfo;

	/// <summary>
	/// Unique id of the hatched pet parsed from the server result; a value of zero or less tells
	/// OnCompleteHatchSubsc there is no new pet to show.
	/// </summary>
	private int						mResRef;
	
	private void Awake()
	{
		if (mLabelDlgTitle)
		{
			// 펫
			mLabelDlgTitle.text = DataManager.GetStringNameTable( 62 );
		}
		if (mPetUpgradeDlg) { mPetUpgradeDlg.SetActive(false); }
		if (mIconBig) { mIconBig.SetActive(false); }

		if (mButtonUse) { mButtonUse.isEnabled = false; }
		if (mButtonSell) { mButtonSell.isEnabled = false; }
		if (mButtonUseLabel) { mButtonUseLabel.text = DataManager.GetStringNameTable(30); }	// 데려가기
		if (mButtonSellLabel) { mButtonSellLabel.text = DataManager.GetStringNameTable(11); }	// 팔기
		if (mHPAttrTitleLabel) { mHPAttrTitleLabel.text = DataManager.GetStringNameTable(36); }	// 체력
		if (mAttackAttrTitleLabel) { mAttackAttrTitleLabel.text = DataManager.GetStringNameTable(37); }	// 공격력
		if (mGoldAttrTitleLabel) { mGoldAttrTitleLabel.text = DataManager.GetStringNameTable(38); }	// 골드획득

		if (mButtonEggHatchLabel) { mButtonEggHatchLabel.text = DataManager.GetStringNameTable(32); }	// 부화하기
		if (mButtonEggSellLabel) { mButtonEggSellLabel.text = DataManager.GetStringNameTable(11); }	// 팔기
	}
	private void Start()
	{
		UpdateGrid();
		UpdateUsingPetWindow();
	}
	private void Update()
	{
	}
	private void OnDestroy() { Destroy(gameObject); }
	private void OnExitDlg()
	{
		Dialog.MainMenu( UserData.Instance.mSelectedRoomName, UserData.Instance.mSelectedPotName );
	}

	private void UpdateGrid()
	{
		// Old entries are removed with DestroyImmediate so they are already gone when Reposition
		// runs at the end; a deferred Destroy would leave them as children for the rest of the
		// frame.
		WSPetContent[] _childs = mGrid.GetComponentsInChildren<WSPetContent>();
		foreach (WSPetContent _child in _childs) { DestroyImmediate(_child.gameObject); }

		if (null != mPanel)
		{
			// Scroll position and clip region go back to the first page on every rebuild; the page
			// arithmetic in OnPrevPage and OnNextPage counts from this x of -300.
			mPanel.transform.localPosition = new Vector3( -300f, 76f, -1f );
			mPanel.clipRange = new Vector4( 300f, 0f, 700f, 116f );
		}

		foreach (WSPetInfo _pet in UserData.Instance.mPetInfos.Values)
		{
			GameObject go = NGUITools.AddChild( mGrid.gameObject, mPetContent );
			// Pet entries are named with a zero-padded number, e.g. PetNo 7 gives "Pet007"; eggs
			// below use the "XEgg" prefix with four digits.
			go.name = "Pet" + _pet.petData.PetNo.ToString("d3");

			WSPetContent spc = go.GetComponent<WSPetContent>();
			if (spc)
			{
				// 펫
				WSPetNEggInfo _cont = new WSPetNEggInfo( 1, _pet.petData.PetNo, _pet.petData.ID, _pet.petData.PetID, _pet.petData.UseCount );
				
				spc.onPetSelectPub = OnPetSelectSubsc;
				// A pet shows as in use when UserData finds it in one of the using slots.
				bool _useState = (null == UserData.Instance.GetUsingPetInfoByUniqID( _pet.petData.ID )) ? false : true;
				spc.Init( _cont, _useState );
			}
		}
		
		foreach (WSHaveItem _item in UserData.Instance.mInventoryItems.Values)
		{
			Table.ITEM itemIns = DataManager.GetITEMData( _item.itemID );

			// Only items whose table TYPE is 5 are listed, and only when the player holds at least
			// one.
			if (itemIns.TYPE != 5) continue;
			if (0 == _item.count) continue;	// 알이 1개 이상일 때만 표시

			GameObject go = NGUITools.AddChild( mGrid.gameObject, mPetContent );
			go.name = "XEgg" + _item.itemID.ToString("d4");
			
			WSPetContent spc = go.GetComponent<WSPetContent>();
			if (spc)
			{
				// 알
				WSPetNEggInfo _cont = new WSPetNEggInfo( 0, _item.itemNo, _item.uniqId, _item.itemID, _item.count );
				
				spc.onPetSelectPub = OnPetSelectSubsc;
				spc.Init( _cont, false );
			}
		}

		mGrid.Reposition();
	}
	private void UpdateUsingPetWindow()
	{		
		// Clears each slot by destroying every UIPanel under it, which removes the UsePet prefab
		// added by the previous call.
		foreach (GameObject _item in mUsePetSlots)
		{
			UIPanel[] _panels = _item.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel _panel in _panels) { Destroy(_panel.gameObject); }
		}

		// Slots 0 and 1 match the two entries of mUsePetSlots; a slot with no using pet is left
		// empty.
		for (int i=0; i<2; ++i)
		{
			WSPetInfo info = UserData.Instance.GetUsingPetInfoBySlot(i);
			if (null != info)
			{
				Object obj = Resources.Load( "Prefabs/UI/dlg_Inventory/UsePet" ) as GameObject;
				if (obj)
				{
					GameObject rw = NGUITools.AddChild( mUsePetSlots[i], obj as GameObject );
					WSUsePetSlot usc = rw.GetComponentInChildren<WSUsePetSlot>();
					if (usc) { usc.Init( info, OnUnusePet ); }
				}
			}
		}
	}

	private void OnPrevPage()
	{
		if (null != mPanel)
		{
			UIDraggablePanel ucPanel = mPanel.gameObject.GetComponent<UIDraggablePanel>();
			if (ucPanel)
			{
				Transform trPanel = ucPanel.panel.cachedTransform;
				Vector3 vPos = trPanel.localPosition;
				// Converts the panel x into an item index, rounding half-way positions up. For
				// example, x = -860 gives 860/100 - 3 = 5 with remainder -60, which is at or below
				// -50, so currPos is 6. The starting x of -300 gives 0, the first page.
				int currPos = (int)vPos.x / -100 - 3;
				if (-50 >= (int)vPos.x % -100) currPos++;

				// first page
				if (currPos <=0) return;
				
				// move one page
				float newPos = (currPos + 3) * -100f + 700f;
				// Clearing onFinished drops any callback left on the spring from an earlier move.
				SpringPanel.Begin( ucPanel.gameObject, new Vector3( newPos, 76f, -1f ), 8f ).onFinished = null;
			}
		}
	}

	private void OnNextPage()
	{
		if (null != mPanel)
		{
			UIDraggablePanel ucPanel = mPanel.gameObject.GetComponent<UIDraggablePanel>();
			if (ucPanel)
			{
				Transform trPanel = ucPanel.panel.cachedTransform;
				Vector3 vPos = trPanel.localPosition;
				int currPos = (int)vPos.x / -100 - 3;
				// Same rounding as OnPrevPage except a remainder of exactly -50 rounds down here.
				if (-50 > (int)vPos.x % -100) currPos++;

				// last page
				if (currPos >= mGrid.transform.childCount - 7) return;
				
				// move one page
				float newPos = (currPos + 3) * -100f - 700f;
				SpringPanel.Begin( ucPanel.gameObject, new Vector3( newPos, 76f, -1f ), 8f ).onFinished = null;
			}
		}
	}

	private void OnSellPet()
	{
	}

	private void OnUsePet()
	{
		WSPetNEggInfo _cont = mCurrContentInfo.GetContentInfo();
		
		// itemType 0 marks an egg and 1 a pet, as set when UpdateGrid builds the entries.
		if (_cont.itemType == 0)
		{
			// 보유 알의 개수
			if( _cont.count <= 0 )
				return;			// 보유한 알개수 업음
			
			// The reply arrives in OnResultHatchSubsc, and the wait dialog stays up until one of
			// the hatch callbacks closes it.
			WSNetworkManager.Instance.AwakeUserItemPet( _cont.uniquID, OnResultHatchSubsc );
			Dialog.dlg_Wait(true);	// wait for network
		}
		else
		{
			WSPetInfo info = UserData.Instance.GetUsingPetInfoByUniqID( _cont.uniquID );
			if (null == info)
			{
				// The button label switches only when the slot assignment reports success.
				if (UserData.Instance.SetUsingPetInfoByUniqID( _cont.uniquID ))
				{
					if (mButtonUse) { mButtonUse.isEnabled = true; }
					if (mButtonUseLabel) { mButtonUseLabel.text = DataManager.GetStringNameTable(31);}	// 돌려보내기
				}
			}
			else
			{
				UserData.Instance.ReleaseUsingPetInfoByUniqID( _cont.uniquID );

				if (mButtonUse) { mButtonUse.isEnabled = true; }
				if (mButtonUseLabel) { mButtonUseLabel.text = DataManager.GetStringNameTable(30);}		// 데려가기
			}

			// Both views are rebuilt so the slot window and the in-use flags in the grid match the
			// new state.
			UpdateUsingPetWindow();
			UpdateGrid();
		}
	}

	private void OnUnusePet(object param)
	{
		Debug.Log("nmkLog/////// OnUnusePet");
		
		// param is the WSPetInfo that UpdateUsingPetWindow handed to the slot's Init.
		WSPetInfo info = param as WSPetInfo;
		if (null != info)
		{
			Debug.Log("nmkLog/////// OnUnusePet2");
			UserData.Instance.ReleaseUsingPetInfoByUniqID( info.petData.ID );

			UpdateUsingPetWindow();
			UpdateGrid();
		}
	}
	private void OnUpdatedPetSubsc()
	{
		UpdateUsingPetWindow();
		UpdateGrid();
	}
	private void OnUpdateCashGoldSubsc()
	{
	}
	
	private void OnPetSelectSubsc(WSPetContent pc)
	{
		mCurrContentInfo = pc;
		// The popup receives this dialog's handlers, so use, sell and refresh actions come back
		// here.
		Dialog.dlg_PetExplainPopup( mCurrContentInfo
									, OnUsePet
									, OnSellPet
									, OnUpdatedPetSubsc
									, OnUpdateCashGoldSubsc);
	}
	public  void OnResultHatchSubsc( string method, object param, eWSNETERROR err ) // all dlg
	{
		// success
		if( eWSNETERROR.WSNE_OK == err )
		{
			WSNetResultInfo result = param as WSNetResultInfo;
			if( null == result ) return;
			
			// On result code 0, ResultReference is parsed as the new pet's unique id; int.Parse
			// throws if it is not a number. The user-info refresh then calls OnCompleteHatchSubsc.
			if( 0 == result.ResultCode ) // request success
			{
				// 성공시 신규 펫 이미지 활성
				mResRef = int.Parse(result.ResultReference);
				WSNetworkManager.Instance.UpdateUserInfosFromServer( false, false, true, true, false, false, OnCompleteHatchSubsc );
			}
			else
			{
				// On a non-zero code the hatch state is dropped and the code is appended to the
				// message, e.g. code 3 shows "...(3)".
				mResRef = 0;
				mCurrContentInfo = null;
				
				// wait off
				Dialog.dlg_Wait(false);

				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_kr+"("+result.ResultCode.ToString()+")", null, null, 1.5f);
				else
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorUnknown_en+"("+result.ResultCode.ToString()+")", null, null, 1.5f);
			}
		}
		else if( eWSNETERROR.WSNE_EXCEPTION == err )
		{
			// wait off
			Dialog.dlg_Wait(false);

			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr, null, null, 1.5f);
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en, null, null, 1.5f);
		}
		else if( eWSNETERROR.WSNE_WWWERROR == err )
		{
			// wait off
			Dialog.dlg_Wait(false);

			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr, null, null, 1.5f);
			else
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en, null, null, 1.5f);
		}
	}

	public	void OnCompleteHatchSubsc()
	{
		// Closes the wait dialog opened in OnUsePet before any of the checks below.
		Dialog.dlg_Wait(false);

		// 펫 참조 설정 실패
		if (0 >= mResRef)
		{
			mCurrContentInfo = null;
			return;
		}

		WSPetNEggInfo petInfo = mCurrContentInfo.GetContentInfo();
		// The hatch effect is shown only when the stored selection is an egg.
		if (0 != petInfo.itemType)
		{
			mCurrContentInfo = null;
			mResRef = 0;
			return;
		}

		// Looks up the new pet in data that the refresh just loaded; null if the refresh did not
		// bring it in.
		WSPetInfo _info = UserData.Instance.GetPetInfoByUniqId( mResRef );
		if (null == _info)
		{
			mCurrContentInfo = null;
			mResRef = 0;
			return;
		}

		// Plays the hatch effect with the egg's item id and the new pet's PetID, then clears both
		// pieces of hatch state.
		Dialog.dlg_HatchEffect( petInfo.itemId, _info.petData.PetID );

		mResRef = 0;
		mCurrContentInfo = null;

		return;
	}
}
