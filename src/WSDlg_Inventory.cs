/*
 * Shows the player's inventory as a horizontally paged grid with two views chosen by mTap. At 0
 * there is one cell per compose recipe, showing the owned count of its result item; at 1 there are
 * owned items of table TYPE 1 with a count above zero. Changes only set mNeedUpdateGrid, and
 * Update rebuilds the grid and the three battle-item slots on the next frame. A cell click opens
 * an item popup whose answer equips, composes or sells; compose and sell go to the server, and
 * their callbacks close the wait dialog, refresh user data and request a rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WSDlg_Inventory : MonoBehaviour
{
	public UILabel mLabelGold;
	public UILabel mLabelCash;
	public UILabel mLabelTitle;
	public UILabel mLabelBattleItem;
	public UILabel mLabelComposeItem;
	public UILabel mLabelItemShop;
	public UILabel mLabelUseItemTitle;
	
	public UIGrid mGrid;
	public UIPanel mPanel;
	public GameObject mItemContent;
	
	public GameObject mUseItemPrefab;
	public GameObject[] mUseItemSlots = new GameObject[3];
	
	/// <summary>
	/// Item from the last cell click; every popup and network callback reads it, and it is cleared
	/// after equipping or after a compose reply with a result.
	/// </summary>
	WSHaveItem mSelectedItem;
	
	int mTap;//0 compose , 1 batle
	
	/// <summary>
	/// Set by any change that alters the grid; Update clears it and rebuilds once, so several
	/// changes in one frame cost a single rebuild.
	/// </summary>
	bool mNeedUpdateGrid;
	
	/// <summary>
	/// Compose table entries keyed by compose id, loaded once in Awake; CheckEnableCompose indexes
	/// it directly, so the id must be present.
	/// </summary>
	Dictionary<int, Table.COMPOSE> mComposeItems;

	void Awake()
	{
		if(mLabelGold)
		{
			mLabelGold.text = UserData.Instance.GetGold().ToString();
		}
		if(mLabelCash)
		{
			mLabelCash.text = UserData.Instance.GetCash().ToString();
		}
		if(mLabelTitle)
		{
			mLabelTitle.text = DataManager.GetStringNameTable(63);
		}
		if(mLabelBattleItem)
		{
			mLabelBattleItem.text = DataManager.GetStringNameTable(13);
		}
		if(mLabelComposeItem)
		{
			mLabelComposeItem.text = DataManager.GetStringNameTable(14);
		}
		if(mLabelItemShop)
		{
			mLabelItemShop.text = DataManager.GetStringNameTable(15);
		}
		if(mLabelUseItemTitle)
		{
			mLabelUseItemTitle.text = DataManager.GetStringNameTable(39);
		}

		if(mGrid)
		{
			// Allows up to 50 cells in one line, which the horizontal paging below relies on.
			mGrid.maxPerLine = 50;
		}
		DataManager.GetAllComposeItem(out mComposeItems);
		UpdateUsingItemSlot();
	}
	// Use this for initialization
	void Start ()
	{
		// The first grid build happens in the first Update, after Awake has loaded the compose
		// table.
		mNeedUpdateGrid = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(mNeedUpdateGrid)
		{
			mNeedUpdateGrid = false;
			if(null == mGrid || null == mItemContent)
			{
				return;
			}
			WSItemContent[] contents = mGrid.GetComponentsInChildren<WSItemContent>();
			foreach(WSItemContent go in contents)
			{
				// DestroyImmediate rather than Destroy, so the old cells are already gone when
				// Reposition runs later in this frame.
				DestroyImmediate(go.gameObject);
			}

			if(null != mPanel)
			{
				// Resets scrolling to the first page. NGUI clipRange is center x, center y, width,
				// height, so this is a 700-wide window centered at 300, which the paging maths
				// reads as seven 100-unit cells.
				mPanel.transform.localPosition = new Vector3(-300f, -50f, -1f);
				mPanel.clipRange = new Vector4(300f, 0f, 700f, 116f);
			}

			if(0 == mTap)
			{
				foreach(Table.COMPOSE cpinfo in mComposeItems.Values)
				{
					int cnt = 0;
					int uniqid = -1;
					bool isUsing = false;
					GameObject go = NGUITools.AddChild(mGrid.gameObject, mItemContent);
					// For example, compose id 5 gives InvenItem_05, and in the other view item id
					// 123 gives InvenItem_0123.
					go.name = "InvenItem_" + cpinfo.ID.ToString("d2");
					
					WSItemContent content = go.GetComponent<WSItemContent>();
					if(content)
					{
						// The cell shows the owned count of the recipe's result item; uniqid -1
						// marks a result the player does not own.
						if(UserData.Instance.mInventoryItems.ContainsKey(cpinfo.ITEM_RESULT))
						{
							cnt = UserData.Instance.mInventoryItems[cpinfo.ITEM_RESULT].count;
							uniqid = UserData.Instance.mInventoryItems[cpinfo.ITEM_RESULT].uniqId;
						}
						else
						{
							cnt = 0;
							uniqid = -1;
						}
						
						isUsing = false;
						// Marks the cell when the result item sits in any of the three battle-item
						// slots; slot ids of 0 or below are empty slots.
						for(int usinSlot = 0; usinSlot < 3; usinSlot++)
						{
							int bitemid = UserData.Instance.GetUsingBattleItemIDBySlot(usinSlot);
							if(bitemid > 0)
							{
								if(cpinfo.ITEM_RESULT == bitemid)
								{
									isUsing = true;
									break;
								}
							}
						}
						content.onItemSelectPub = OnItemSelectedSubsc;
						WSHaveItem item = new WSHaveItem(
							cpinfo.ID,
							uniqid,
							cpinfo.ITEM_RESULT,
							cnt);
						content.Init(item, true, true, isUsing);
					}
				}
			}
			else
			{
				foreach(WSHaveItem item in UserData.Instance.mInventoryItems.Values)
				{
					if(item.count <= 0)
					{
						continue;
					}

					Table.ITEM tableItem = DataManager.GetITEMData(item.itemID);
					// Only table TYPE 1 items are listed, and emptied stacks were skipped above.
					if(tableItem.TYPE != 1)
					{
						continue;
					}

					GameObject go = NGUITools.AddChild(mGrid.gameObject, mItemContent);
					go.name = "InvenItem_" + item.itemID.ToString("d4");
					
					WSItemContent content = go.GetComponent<WSItemContent>();
					if(content)
					{
						content.onItemSelectPub = OnItemSelectedSubsc;
						content.Init(item, true, true, false);
					}
				}
			}
			mGrid.Reposition();
			// Slots are rebuilt with the grid so that equip and release changes show together.
			UpdateUsingItemSlot();
		}
	}

	void OnDestroy()
	{
		Destroy(this.gameObject);
	}

	void OnExitDlg()
	{
		Dialog.MainMenu(UserData.Instance.mSelectedRoomName, UserData.Instance.mSelectedPotName);
	}


	void OnAddGold()
	{
		Dialog.dlg_Gold_Shop();
	}

	void OnAddCash()
	{
		Dialog.dlg_Cash_Shop();
	}

	//prev page
	void OnPrevPage()
	{
		if(null != mPanel)
		{
			UIDraggablePanel dp = mPanel.gameObject.GetComponent<UIDraggablePanel>();
			if(dp)
			{
				Transform tr = dp.panel.cachedTransform;
				
				Vector3 curPos = tr.localPosition;
				// Converts the panel x offset to the index of the first visible cell. x = -300
				// gives index 0; x = -350 truncates to 0, and its -50 remainder rounds it up to 1
				// here.
				int curStartX = (int)(curPos.x / -100) - 3;
				if(((int)(curPos.x % -100)) <= -50)
				{
					++curStartX;
				}
				
				// Already at the first cell, so there is no earlier page to move to.
				if(curStartX <= 0)
				{
					return;
				}

				// Springs the panel 700 units, seven cells, toward the start: from x = -1000
				// (index 7) the target is -1000 + 700 = -300.
				float tox = (curStartX + 3) * -100.0f + 700.0f;
				SpringPanel.Begin(dp.gameObject, new Vector3(tox, -50f, -1), 8f).onFinished = null;
			}
		}
	}

	//next page
	void OnNextPage()
	{
		if(null != mPanel)
		{
			UIDraggablePanel dp = mPanel.gameObject.GetComponent<UIDraggablePanel>();
			if(dp)
			{
				Transform tr = dp.panel.cachedTransform;
				
				Vector3 curPos = tr.localPosition;
				int curStartX = (int)(curPos.x / -100) - 3;
				// Same conversion as OnPrevPage, but a remainder of exactly -50 is not rounded up
				// here.
				if(((int)(curPos.x % -100)) < -50)
				{
					++curStartX;
				}
				
				if(mTap == 0)
				{
					// Stops when the last page is already in view: with 10 recipes, any index of 3
					// or more already shows the final cells.
					if(curStartX >= mComposeItems.Count - 7)
					{
						return;
					}
				}
				else
				{
					// Counts the cells the grid shows: usable items with a count above zero.
					int usableItemsCnt = 0;
					foreach(WSHaveItem item in UserData.Instance.mInventoryItems.Values)
					{
						Table.ITEM tableItem = DataManager.GetITEMData(item.itemID);
						if(tableItem.TYPE == 1 && item.count > 0)
						{
							usableItemsCnt++;
						}
					}
					if(curStartX >= usableItemsCnt - 7)
					{
						return;
					}
				}

				// Moves seven cells on: from x = -300 (index 0) the target is -1000.
				float tox = (curStartX + 3) * -100.0f - 700.0f;
				SpringPanel.Begin(dp.gameObject, new Vector3(tox, -50f, -1), 8f).onFinished = null;
			}
		}
	}

	void UpdateUsingItemSlot()
	{
		//remove all
		foreach(GameObject go in mUseItemSlots)
		{
			// Every entry of mUseItemSlots must be assigned, since a null entry throws here; old
			// slot widgets are destroyed immediately so the new ones replace them in the same
			// frame.
			WSUseItemSlot[] contents = go.GetComponentsInChildren<WSUseItemSlot>();
			foreach(WSUseItemSlot delgo in contents)
			{
				DestroyImmediate(delgo.gameObject);
			}
		}

		//add
		for(int slot = 0; slot < 3; slot++)
		{
			int itemid = UserData.Instance.GetUsingBattleItemIDBySlot(slot);
			// Empty slots, items no longer held and stacks at zero get no widget.
			if(itemid <= 0)
			{
				continue;
			}
			WSHaveItem item = UserData.Instance.GetUserItemUnitByItemID(itemid);
			if(item == null)
			{
				continue;
			}
			if(item.count <= 0)
			{
				continue;
			}
			
			GameObject go = NGUITools.AddChild(mUseItemSlots[slot], mUseItemPrefab);
			WSUseItemSlot content = go.GetComponent<WSUseItemSlot>();
			if(content)
			{
				content.Init(item, OnUnUseItemSubsc);
			}

		}
	}

	/// <summary>
	/// Toggle handler that acts only when turned on and the view actually changes, then shows a
	/// help tip; it selects view 0, the recipe list.
	/// </summary>
	void OnBattleItem(bool state)
	{
		if(state)
		{
			if(mTap != 0)
			{
				mTap = 0;
				mNeedUpdateGrid = true;
				
				{
					Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_BATTLEITEMBTN);
				}
			}
		}
	}

	/// <summary>
	/// Counterpart of OnBattleItem that selects view 1, the owned TYPE 1 item list.
	/// </summary>
	void OnComposeItem(bool state)
	{
		if(state)
		{
			if(mTap != 1)
			{
				mTap = 1;
				mNeedUpdateGrid = true;
				
				{
					Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_CLICK_MATERIALITEMBTN);
				}
			}
		}
	}


	void OnShopItem()
	{
	}

	public void OnItemSelectedSubsc(WSHaveItem item)
	{
		mSelectedItem = item;
		Dialog.dlg_ItemPopup(mSelectedItem.itemID, OnResItemPopupSub);
	}

	/// <summary>
	/// Maps popup answer 0, 1 or 2 to equip, compose and sell; any other value does nothing.
	/// Compose runs only from view 0, because itemNo is then used as a compose table key.
	/// </summary>
	void OnResItemPopupSub(int res)
	{
		//use , compose, sell
		if(res == 0)
		{
			//use
			if(mSelectedItem == null)
			{
				return;
			}
			// Equipping changes the slot icons and the in-use marks, so the grid is rebuilt.
			UserData.Instance.SetUsingBattleItem(mSelectedItem.itemID);
			mSelectedItem = null;
			mNeedUpdateGrid = true;
		}
		else if(res == 1)
		{
			//compose
			if(mSelectedItem == null)
			{
				return;
			}
			if(mTap != 0)
			{
				return;
			}
			// The popup calls back either the material-only request or the gold/cash compose
			// request.
			Dialog.dlg_ComposePopup(mSelectedItem.itemNo, OnDoComposeSubsc, OnDoComposeByGoldCashSubsc);
		}
		else if(res == 2)
		{
			//sell
			if(mSelectedItem == null)
			{
				return;
			}
			Dialog.dlg_SellItem(mSelectedItem.itemID, mSelectedItem.count, OnDoSellSubsc);
		}
	}

	//release used item
	void OnUnUseItemSubsc(WSHaveItem item)
	{
		for(int slot = 0; slot < 3; slot++)
		{
			int itemid = UserData.Instance.GetUsingBattleItemIDBySlot(slot);
			if(itemid > 0)
			{
				if(item.itemID == itemid)
				{
					// Releases by item id at the first slot that holds it; the grid is rebuilt
					// even when no slot matched.
					UserData.Instance.ReleaseUsingBattleItem(itemid);
					break;
				}
			}
		}
		mNeedUpdateGrid = true;
	}

	//do compose
	void OnDoComposeSubsc()
	{
		if(mSelectedItem == null)
		{
			return;
		}
		if(mTap != 0)
		{
			return;
		}
		// Sends nothing unless every listed material is owned in its full count.
		if(!CheckEnableCompose(mSelectedItem.itemNo))
		{
			return;
		}
		Table.COMPOSE cpinfo = DataManager.GetComposeInfo(mSelectedItem.itemNo);

		// Builds material id;count pairs joined by commas; for example, MATERIAL01 101 x2 and
		// MATERIAL02 205 x1 give "101;2,205;1". Ids of 0 or below are left out.
		string strMaterials = string.Empty;
		if(cpinfo.MATERIAL01 > 0)
		{
			strMaterials += cpinfo.MATERIAL01.ToString() + ";" + cpinfo.COUNT01.ToString();
		}
		if(cpinfo.MATERIAL02 > 0)
		{
			strMaterials += "," + cpinfo.MATERIAL02.ToString() + ";" + cpinfo.COUNT02.ToString();
		}
		if(cpinfo.MATERIAL03 > 0)
		{
			strMaterials += "," + cpinfo.MATERIAL03.ToString() + ";" + cpinfo.COUNT03.ToString();
		}
		if(cpinfo.MATERIAL04 > 0)
		{
			strMaterials += "," + cpinfo.MATERIAL04.ToString() + ";" + cpinfo.COUNT04.ToString();
		}

		Debug.Log("devLog//////// strMaterials = " + strMaterials + ", mSelectedItem.itemNo = " + mSelectedItem.itemNo);
		WSNetworkManager.Instance.ComposeUserItemCompose(mSelectedItem.itemNo, strMaterials, OnResultComposeSubsc);
		// The wait dialog stays up until the result callback closes it.
		Dialog.dlg_Wait(true);
	}

	/// <summary>
	/// Same request shape, but each count is capped at what the player owns: needing 3 of an item
	/// held once sends id;1, and an item not held sends id;0.
	/// </summary>
	void OnDoComposeByGoldCashSubsc()
	{
		if(mSelectedItem == null)
		{
			return;
		}
		if(mTap != 0)
		{
			return;
		}

		Table.COMPOSE cpinfo = DataManager.GetComposeInfo(mSelectedItem.itemNo);

		int cnt = 0;
		string strMaterials = string.Empty;
		if(cpinfo.MATERIAL01 > 0)
		{
			if(!UserData.Instance.mInventoryItems.ContainsKey(cpinfo.MATERIAL01))
			{
				cnt = 0;
			}
			else
			{
				if(cpinfo.COUNT01 <= UserData.Instance.mInventoryItems[cpinfo.MATERIAL01].count)
				{
					cnt = cpinfo.COUNT01;
				}
				else
				{
					cnt = UserData.Instance.mInventoryItems[cpinfo.MATERIAL01].count;
				}
			}
			strMaterials += cpinfo.MATERIAL01.ToString() + ";" + cnt.ToString();
		}
		if(cpinfo.MATERIAL02 > 0)
		{
			if(!UserData.Instance.mInventoryItems.ContainsKey(cpinfo.MATERIAL02))
			{
				cnt = 0;
			}
			else
			{
				if(cpinfo.COUNT02 <= UserData.Instance.mInventoryItems[cpinfo.MATERIAL02].count)
				{
					cnt = cpinfo.COUNT02;
				}
				else
				{
					cnt = UserData.Instance.mInventoryItems[cpinfo.MATERIAL02].count;
				}
			}
			strMaterials += "," + cpinfo.MATERIAL02.ToString() + ";" + cnt.ToString();
		}
		if(cpinfo.MATERIAL03 > 0)
		{
			if(!UserData.Instance.mInventoryItems.ContainsKey(cpinfo.MATERIAL03))
			{
				cnt = 0;
			}
			else
			{
				if(cpinfo.COUNT03 <= UserData.Instance.mInventoryItems[cpinfo.MATERIAL03].count)
				{
					cnt = cpinfo.COUNT03;
				}
				else
				{
					cnt = UserData.Instance.mInventoryItems[cpinfo.MATERIAL03].count;
				}
			}
			strMaterials += "," + cpinfo.MATERIAL03.ToString() + ";" + cnt.ToString();
		}
		if(cpinfo.MATERIAL04 > 0)
		{
			if(!UserData.Instance.mInventoryItems.ContainsKey(cpinfo.MATERIAL04))
			{
				cnt = 0;
			}
			else
			{
				if(cpinfo.COUNT04 <= UserData.Instance.mInventoryItems[cpinfo.MATERIAL04].count)
				{
					cnt = cpinfo.COUNT04;
				}
				else
				{
					cnt = UserData.Instance.mInventoryItems[cpinfo.MATERIAL04].count;
				}
			}
			strMaterials += "," + cpinfo.MATERIAL04.ToString() + ";" + cnt.ToString();
		}
		
		Debug.Log("devLog//////// goldbycash strMaterials = " + strMaterials);
		WSNetworkManager.Instance.ComposeUserItemComposeByGold(mSelectedItem.itemNo, strMaterials, OnResultComposeSubsc);
		Dialog.dlg_Wait(true);
	}

	//do sell
	void OnDoSellSubsc(object param)
	{
		if(mSelectedItem == null)
		{
			return;
		}
		// param is the amount the sell dialog passes back as a boxed int; any other type makes the
		// cast throw.
		int n = (int)param;
		Dialog.dlg_Wait(true);
		Debug.Log("devLog/////////////// ItemID : " + mSelectedItem.uniqId + ", ItemCnt : " + mSelectedItem.count + ", cnt : " + n);
		// Sells by the stack's unique id, not by the item id.
		WSNetworkManager.Instance.SellUserItemUnit(mSelectedItem.uniqId, n, OnResultDoSellSubsc);
	}

	/// <summary>
	/// Completion callback of the user info refresh: closes the wait dialog and rebuilds the grid
	/// with the new counts.
	/// </summary>
	void UpdateGrid()
	{
		Dialog.dlg_Wait(false);
		mNeedUpdateGrid = true;
	}

	void OnResultDoSellSubsc(string method, object param, eWSNETERROR err)
	{
		if("SellUserItemUnit" == method)
		{
			if(err == eWSNETERROR.WSNE_OK)
			{
				WSNetResultInfo rs = param as WSNetResultInfo;
				if(rs != null)
				{
					// The wait dialog opened by OnDoSellSubsc stays up until this refresh finishes
					// and UpdateGrid runs.
					WSNetworkManager.Instance.UpdateUserInfosFromServer(true,false,true,false,false,false, UpdateGrid);
					
					Debug.Log("devLog/////////////OnResultDoSellSubsc, ResultCode : " + rs.ResultCode);
				}
				else
				{
					Debug.Log("devLog/////////////OnResultDoSellSubsc, ResultCode : null ");
				}
			}
			else
			{
				Debug.Log("devLog/////////////OnResultDoSellSubsc : err = " + err.ToString());
				Dialog.dlg_Wait(false);
				WSNetworkManager.Instance.PrintError(err);
			}
		}
	}

	void OnResultComposeSubsc(string method, object param, eWSNETERROR err)
	{
		if(err == eWSNETERROR.WSNE_OK)
		{
			WSNetResultInfo rs = param as WSNetResultInfo;
			if(rs == null)
			{
				return;
			}
			
			if(mSelectedItem == null)
			{
				return;
			}
			
			if(mTap != 0)
			{
				return;
			}
			
			if(rs.ResultCode == 0)
			{
				Dialog.dlg_Wait(false);
				WSNetworkManager.Instance.UpdateUserInfosFromServer(true,false,true,false);
				
				int resitemid = 0;
				// ResultReference is comma separated; its first field is used as the resulting
				// item id only when there are at least two fields, otherwise 0 is passed on. A
				// non-numeric first field makes int.Parse throw.
				string[] resultRefs = rs.ResultReference.Split(',');
				if(resultRefs.Length >= 2)
				{
					resitemid = int.Parse(resultRefs[0]);
				}
				
				Table.COMPOSE cpinfo = DataManager.GetComposeInfo(mSelectedItem.itemNo);
				// Local counts drop by the full recipe amounts before the effect dialog opens.
				if(cpinfo.MATERIAL01 > 0)
				{
					UserData.Instance.SubstractUserItemUnit(cpinfo.MATERIAL01, cpinfo.COUNT01);
				}
				if(cpinfo.MATERIAL02 > 0)
				{
					UserData.Instance.SubstractUserItemUnit(cpinfo.MATERIAL02, cpinfo.COUNT02);
				}
				if(cpinfo.MATERIAL03 > 0)
				{
					UserData.Instance.SubstractUserItemUnit(cpinfo.MATERIAL03, cpinfo.COUNT03);
				}
				if(cpinfo.MATERIAL04 > 0)
				{
					UserData.Instance.SubstractUserItemUnit(cpinfo.MATERIAL04, cpinfo.COUNT04);
				}
				
				Dialog.dlg_ComposeEffect(mSelectedItem.itemNo, resitemid);
			}
			else
			{
				Debug.LogWarning("OnResultComposeSubsc error : " + rs.ResultCode.ToString());
				Dialog.dlg_Wait(false);
				
				// A Korean font language gets the Korean message, and any other language gets the
				// English one.
				if(UserData.GetFontLanguage() == SystemLanguage.Korean)
				{
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr);
				}
				else
				{
					Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en);
				}
			}
			
			mSelectedItem = null;
		}
		else if(err == eWSNETERROR.WSNE_EXCEPTION)
		{
			Dialog.dlg_Wait(false);
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_kr);
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorServer_en);
			}
		}
		else if(err == eWSNETERROR.WSNE_WWWERROR)
		{
			Dialog.dlg_Wait(false);
			//no internet 
			if(UserData.GetFontLanguage() == SystemLanguage.Korean)
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_kr + "("+method+","+param+")");
			}
			else
			{
				Dialog.dlg_Popup(eMsgBoxType.OK, WSConstantsTable.sStrErrorInternetProblem_en + "("+method+","+param+")");
			}
		}
	}

	/// <summary>
	/// Returns false at the first listed material that is missing or short; materials with an id of
	/// 0 or below are ignored.
	/// </summary>
	bool CheckEnableCompose(int composeId)
	{
		// Throws KeyNotFoundException if composeId is not in the loaded table.
		Table.COMPOSE cpinfo = mComposeItems[composeId];
		if(cpinfo.MATERIAL01 > 0)
		{
			if(!UserData.Instance.mInventoryItems.ContainsKey(cpinfo.MATERIAL01))
			{
				return false;
			}
			if(cpinfo.COUNT01 > UserData.Instance.mInventoryItems[cpinfo.MATERIAL01].count)
			{
				return false;
			}
		}
		if(cpinfo.MATERIAL02 > 0)
		{
			if(!UserData.Instance.mInventoryItems.ContainsKey(cpinfo.MATERIAL02))
			{
				return false;
			}
			if(cpinfo.COUNT02 > UserData.Instance.mInventoryItems[cpinfo.MATERIAL02].count)
			{
				return false;
			}
		}
		if(cpinfo.MATERIAL03 > 0)
		{
			if(!UserData.Instance.mInventoryItems.ContainsKey(cpinfo.MATERIAL03))
			{
				return false;
			}
			if(cpinfo.COUNT03 > UserData.Instance.mInventoryItems[cpinfo.MATERIAL03].count)
			{
				return false;
			}
		}
		if(cpinfo.MATERIAL04 > 0)
		{
			if(!UserData.Instance.mInventoryItems.ContainsKey(cpinfo.MATERIAL04))
			{
				return false;
			}
			if(cpinfo.COUNT04 > UserData.Instance.mInventoryItems[cpinfo.MATERIAL04].count)
			{
				return false;
			}
		}
		return true;
	}
}
