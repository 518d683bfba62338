using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opens the game's dialogs. Each dialog prefab is loaded from "Prefabs/UI/..." and added under the
/// scene's UI root "1_MainObject"; its script then gets the caller's arguments. The lobby and the
/// full-screen lobby dialogs sit under the ETC root, which holds one screen at a time: opening one
/// of them removes the screen before it, and their OnExitDlg rebuilds the lobby through MainMenu.
/// </summary>
public static class Dialog
{
	static GameObject sETCRoot;
	static List<GameObject> sScreen = new List<GameObject>();
	static WSDlg_SelectCharacter sSelectCharacter;
	static WSDlg_Room sRoom;
	static WSDlg_Cooker sCooker;
	static WSDlg_StageClear sStageClear;

	#region helpers

	static GameObject Root()
	{
		GameObject root = GameObject.Find("1_MainObject");
		if(null == root)
		{
			root = new GameObject("1_MainObject");
		}
		return root;
	}

	static GameObject Add(string prefabPath, GameObject parent)
	{
		return NGUITools.AddChild(parent, Resources.Load(prefabPath) as GameObject);
	}

	static T Open<T>(string prefabPath) where T : Component
	{
		return Add(prefabPath, Root()).GetComponent<T>();
	}

	/// <summary>
	/// Adds a dialog to the current lobby screen under the ETC root.
	/// </summary>
	static T Screen<T>(string prefabPath) where T : Component
	{
		GameObject go = Add(prefabPath, GetETCObjectRoot());
		sScreen.Add(go);
		return go.GetComponent<T>();
	}

	/// <summary>
	/// Removes the current lobby screen; the character selector stays when keepSelect is set.
	/// </summary>
	static void ClearScreen(bool keepSelect)
	{
		GameObject keep = (keepSelect && null != sSelectCharacter) ? sSelectCharacter.gameObject : null;
		foreach(GameObject go in sScreen)
		{
			if(null != go && go != keep)
			{
				GameObject.Destroy(go);
			}
		}
		sScreen.Clear();
		if(null != keep)
		{
			sScreen.Add(keep);
		}
		else
		{
			sSelectCharacter = null;
		}
	}

	/// <summary>
	/// Shows or hides the single object of this name under the UI root, creating it on first show.
	/// </summary>
	static GameObject Single(string name, bool show)
	{
		GameObject root = Root();
		Transform t = root.transform.FindChild(name);
		if(null == t)
		{
			if(!show)
			{
				return null;
			}
			GameObject go = Add("Prefabs/UI/" + name, root);
			go.name = name;
			t = go.transform;
		}
		t.gameObject.SetActive(show);
		return t.gameObject;
	}

	/// <summary>
	/// Fades the object out over duration, then calls onFinished (if any) and destroys the object.
	/// </summary>
	static void ShowFor(GameObject go, float duration, UITweener.OnFinished onFinished)
	{
		TweenAlpha.Begin(go, duration, 0f).onFinished = delegate(UITweener tw)
		{
			if(null != onFinished)
			{
				onFinished(tw);
			}
			GameObject.Destroy(go);
		};
	}

	static void Fade(UITweener.OnFinished onFinished, float duration, float alpha)
	{
		TweenAlpha.Begin(Single("dlg_Fade", true), duration, alpha).onFinished = onFinished;
	}

	static void StageClear(vDelegate onClose, int rankPoint, int goldPoint, int mode)
	{
		sStageClear = Open<WSDlg_StageClear>("Prefabs/UI/dlg_StageClear");
		sStageClear.onCloseDlgPub = onClose;
		sStageClear.Init(rankPoint, goldPoint, mode);
	}

	#endregion

	#region scene flow

	public static GameObject GetETCObjectRoot()
	{
		if(null == sETCRoot)
		{
			sETCRoot = new GameObject("ETCObject");
			sETCRoot.transform.parent = Root().transform;
			sETCRoot.transform.localScale = Vector3.one;
		}
		return sETCRoot;
	}

	/// <summary>
	/// Rebuilds the lobby: room, pot, character selector (kept if the upgrade dialog was using it),
	/// main menu and top bar.
	/// </summary>
	public static void MainMenu(string roomName, string potName)
	{
		ClearScreen(true);
		dlg_Room(roomName);
		dlg_Cooker(potName, 0, true);
		if(null == sSelectCharacter)
		{
			sSelectCharacter = Screen<WSDlg_SelectCharacter>("Prefabs/UI/dlg_SelectCharacter");
		}
		WSDlg_MainManu mainMenu = Screen<WSDlg_MainManu>("Prefabs/UI/dlg_MainMenu");
		sSelectCharacter.ChangeCharacterPROC = mainMenu.OnChangedWitch;
		Screen<WSDlg_TopMenu>("Prefabs/UI/dlg_TopMenu").Init();
	}

	public static void dlg_FadeIn(UITweener.OnFinished onFinished, float duration)
	{
		Fade(onFinished, duration, 0f);
	}

	public static void dlg_FadeOut(UITweener.OnFinished onFinished, float duration)
	{
		Fade(onFinished, duration, 1f);
	}

	public static void dlg_Wait(bool show)
	{
		Single("dlg_Wait", show);
	}

	public static void dlg_DarkSquare(bool show)
	{
		Single("dlg_DarkSquare", show);
	}

	#endregion

	#region popups

	public static void dlg_Popup(eMsgBoxType type, string msg, vDelegate yes = null, vDelegate no = null, float time = 1.5f)
	{
		Open<dlg_Popup_script>("Prefabs/UI/dlg_Popup").Init(type, msg, yes, no);
	}

	public static void dlg_PopupGameExit(eMsgBoxType type, string msg, vDelegate yes, vDelegate no, float time)
	{
		Open<dlg_GameRestart>("Prefabs/UI/dlg_PopupGameExit").Init(type, msg, yes, no);
	}

	public static void dlg_Popup_03Ex(string icon, string name, int gold, int cash, vDelegate onOK)
	{
		Open<WSBuyCoinCashPopup>("Prefabs/UI/dlg_Popup_03Ex").Init(icon, name, gold, cash, onOK);
	}

	public static void dlg_Popup_04Ex(WSCoinCashConfirm.eConfirmBuyGoldorCash which)
	{
		Open<WSCoinCashConfirm>("Prefabs/UI/dlg_Popup_04Ex").Init(which);
	}

	public static void popup_Exit(WSDelegate onResult)
	{
		Open<WSExitPopup>("Prefabs/UI/popup_Exit").onResPopupPub = onResult;
	}

	#endregion

	#region lobby

	public static void dlg_SelectStage()
	{
		ClearScreen(false);
		Screen<WSDlg_SelectStage>("Prefabs/UI/dlg_SelectStage");
	}

	public static void dlg_Inventory()
	{
		ClearScreen(false);
		Screen<WSDlg_Inventory>("Prefabs/UI/dlg_Inventory");
	}

	public static void dlg_PetUpgrade()
	{
		ClearScreen(false);
		Screen<WSDlg_PetUpgrade>("Prefabs/UI/dlg_PetUpgrade");
	}

	public static void dlg_RankingFriend()
	{
		ClearScreen(false);
		WSDlg_RankingFriend dlg = Screen<WSDlg_RankingFriend>("Prefabs/UI/dlg_RankingFriend");
		// As the prefab's ranking row is wired: the hat switch on its child mSendOnOff reports to the row.
		GameObject row = dlg.mRankingDraggablePanel.GetComponentInChildren<UIGrid>().transform.FindChild("Row").gameObject;
		row.SetActive(false);
		row.GetComponent<WSRankingContent>().mSendOnOff.GetComponent<UICheckbox>().eventReceiver = row;
		dlg.Init();
	}

	public static void dlg_MessageBox()
	{
		ClearScreen(false);
		Screen<WSDlg_MessageBox>("Prefabs/UI/dlg_MessageBox").Init();
	}

	/// <summary>
	/// The upgrade dialog shares the lobby's character selector, which now reports to it.
	/// </summary>
	public static void dlg_Character_Upgrade()
	{
		ClearScreen(true);
		if(null == sSelectCharacter)
		{
			sSelectCharacter = Screen<WSDlg_SelectCharacter>("Prefabs/UI/dlg_SelectCharacter");
		}
		WSDlg_Character_UpgradeEx dlg = Screen<WSDlg_Character_UpgradeEx>("Prefabs/UI/dlg_Character_Upgrade");
		dlg.mSelectCharacter = sSelectCharacter;
		sSelectCharacter.InToLevelUp();
		sSelectCharacter.ChangeCharacterPROC = dlg.OnSelectedCharacter;
	}

	public static void dlg_Room(string resource)
	{
		if(null != sRoom)
		{
			GameObject.Destroy(sRoom.gameObject);
		}
		sRoom = Screen<WSDlg_Room>("Prefabs/UI/dlg_Room");
		sRoom.Init(resource);
	}

	/// <summary>
	/// Replaces the pot, showing resource as its sprite; when move is set it slides to the bottom
	/// (pos 0), the centre (1) or out of the screen (other).
	/// </summary>
	public static void dlg_Cooker(string resource, int pos, bool move)
	{
		if(null != sCooker)
		{
			GameObject.Destroy(sCooker.gameObject);
		}
		sCooker = Screen<WSDlg_Cooker>("Prefabs/UI/dlg_Cooker");
		UISprite sprite = sCooker.GetComponentInChildren<UISprite>();
		if(null != sprite)
		{
			sprite.spriteName = resource;
		}
		if(move)
		{
			if(0 == pos)
				sCooker.MoveToBottom();
			else if(1 == pos)
				sCooker.MoveToCenter();
			else
				sCooker.MoveToOutOfScreen();
		}
	}

	public static void dlg_Game_Setting(bool inGame)
	{
		if(inGame)
			Open<WSDlg_GameSettingSmall>("Prefabs/UI/dlg_GameSettingSmall");
		else
			Open<dlg_Game_Setting_script>("Prefabs/UI/dlg_Game_Setting");
	}

	public static void dlg_WebView(string url)
	{
		Open<dlg_WebView>("Prefabs/UI/dlg_WebView").Init(url);
	}

	public static void dlg_Gold_Shop()
	{
		Open<dlg_Gold_Shop_script>("Prefabs/UI/dlg_Gold_Shop");
	}

	public static void dlg_Cash_Shop()
	{
		Open<dlg_Cash_Shop_script>("Prefabs/UI/dlg_Cash_Shop");
	}

	/// <summary>
	/// Shows a tip only the first time; seen tips are recorded by WSDlg_HelpTip.Init.
	/// </summary>
	public static void dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo tip, bool pause = false)
	{
		if(WSDlg_HelpTip.GetHelpTipPlayerPref(tip))
		{
			return;
		}
		Open<WSDlg_HelpTip>("Prefabs/UI/dlg_HelpTip").Init(tip, pause);
	}

	public static void dlg_HelpTipBySettingMenu()
	{
		Open<WSDlg_HelpTip>("Prefabs/UI/dlg_HelpTip").InitBySettingMenu();
	}

	public static void dlg_RoomConfirm(WSHaveItem item, int mode, WSDelegate onYes)
	{
		Open<WSDlg_RoomConfirm>("Prefabs/UI/dlg_RoomConfirm").Init(item, mode, onYes);
	}

	public static void dlg_FriendConfirm(Dictionary<int, WSNetGetUserBuddyWitchListData> witches)
	{
		WSDlg_FriendConfirm dlg = Open<WSDlg_FriendConfirm>("Prefabs/UI/dlg_FriendConfirm");
		// As in the prefab, each level slot holds two labels: HP, then attack.
		foreach(GameObject slot in new GameObject[] { dlg.mLevelInfoSlot1, dlg.mLevelInfoSlot2, dlg.mLevelInfoSlot3 })
		{
			slot.transform.FindChild("HP").GetComponent<UILabel>();
			slot.transform.FindChild("Attack").GetComponent<UILabel>();
		}
		dlg.Init(witches);
	}

	#endregion

	#region upgrade, item and pet

	public static void dlg_Confirm_UpgradeWitch(int charId, int itemId, int needCnt, int hadCnt, WSDlg_Confirm_Upgrade.OnResCharUpgrade subsc)
	{
		Open<WSDlg_Confirm_Upgrade>("Prefabs/UI/dlg_Confirm_UpgradeWitch").Init(charId, itemId, needCnt, hadCnt, subsc);
	}

	public static void dlg_UpgradeWitchEffect()
	{
		ShowFor(Add("Prefabs/UI/dlg_UpgradeWitchEffect", Root()), 2.0f, null);
	}

	public static void dlg_UnlockWitchEffect()
	{
		ShowFor(Add("Prefabs/UI/dlg_UnlockWitchEffect", Root()), 2.0f, null);
	}

	public static void dlg_ItemPopup(int itemId, WSItemPopup.OnResItemPopup subsc)
	{
		Open<WSItemPopup>("Prefabs/UI/dlg_ItemPopup").Init(itemId, subsc);
	}

	public static void dlg_ComposePopup(int composeId, vDelegate subsc, vDelegate byGoldCashSubsc)
	{
		Open<WSComposePopup>("Prefabs/UI/dlg_ComposePopup").Init(composeId, subsc, byGoldCashSubsc);
	}

	public static void dlg_ComposeEffect(int composeId, int resultItemId)
	{
		ClearScreen(false);
		Screen<WSDlg_ComposeEffect>("Prefabs/UI/dlg_ComposeEffect").Init(composeId, resultItemId);
	}

	public static void dlg_SellItem(int itemId, int hadCnt, WSDelegate subsc)
	{
		Open<WSDlg_SellItem>("Prefabs/UI/dlg_SellItem").Init(itemId, hadCnt, subsc);
	}

	public static void dlg_PetExplainPopup(WSPetContent pc, vDelegate useSubsc, vDelegate sellSubsc, vDelegate updateSubsc, vDelegate cashGoldSubsc)
	{
		Open<WSDlg_PetExplainPopup>("Prefabs/UI/dlg_PetExplainPopup").Init(pc, useSubsc, sellSubsc, updateSubsc, cashGoldSubsc);
	}

	public static void dlg_HatchEffect(int eggItemId, int resultPetId)
	{
		ClearScreen(false);
		Screen<WSDlg_HatchEffect>("Prefabs/UI/dlg_HatchEffect").Init(eggItemId, resultPetId);
	}

	#endregion

	#region in game

	public static void dlg_ChoiceWitch()
	{
		Open<WSDlg_ChoiceWitch>("Prefabs/UI/dlg_ChoiceWitch");
	}

	public static void dlg_StageTitle(int level, int stage)
	{
		WSStageTitle title = Open<WSStageTitle>("Prefabs/UI/dlg_StageTitle");
		title.Init(level, stage);
		ShowFor(title.gameObject, 2.0f, null);
	}

	public static void dlg_BossTitle(int stage)
	{
		WSBossTitle title = Open<WSBossTitle>("Prefabs/UI/dlg_BossTitle");
		title.Init(stage);
		ShowFor(title.gameObject, 4.0f, null);
	}

	public static void dlg_BonusTitle(UITweener.OnFinished onFinished)
	{
		ShowFor(Open<WSBonusTitle>("Prefabs/UI/dlg_BonusTitle").gameObject, 2.0f, onFinished);
	}

	public static void dlg_GameMain(WSDelegate onPause, WSDelegate onUseItem)
	{
		// One HUD for the whole play: a later stage keeps it, with its coins, HP and items.
		WSDlg_GameMain dlg = WSGameManager.Instance.mUIGameMain;
		if(null == dlg)
		{
			dlg = Open<WSDlg_GameMain>("Prefabs/UI/dlg_GameMain");
		}
		dlg.onPausePub = onPause;
		dlg.onUseItemPub = onUseItem;
		WSGameManager.Instance.mUIGameMain = dlg;
	}

	public static void dlg_PauseGame(vDelegate onClose, int rankPoint, int goldPoint)
	{
		StageClear(onClose, rankPoint, goldPoint, 0);
	}

	public static void dlg_StageClear(vDelegate onClose, int rankPoint, int goldPoint)
	{
		StageClear(onClose, rankPoint, goldPoint, 1);
	}

	public static void dlg_GameOver(vDelegate onClose, int rankPoint, int goldPoint)
	{
		StageClear(onClose, rankPoint, goldPoint, 2);
	}

	public static void DestroyStageClearPopup()
	{
		if(null != sStageClear)
		{
			sStageClear.ContinueDestroy();
		}
		sStageClear = null;
	}

	public static void dlg_ContinuePopup()
	{
		Open<WSContinuePopup>("Prefabs/UI/dlg_ContinuePopup").Init();
	}

	#endregion
}
