/*
 * Exercises the inventory, compose, gold shop and cash shop dialogs for a guest whose server
 * inventory and balances are seeded through the GameServer setUp callback. Lobby builds the driver
 * and logs in, and Pick opens an inventory cell's item popup and taps one of its answers. Count
 * and Sprite read a cell's count label and a sprite name. Results are checked in dialog labels,
 * PlayerPrefs and UserData. Server replies arrive over later frames, so they are awaited with
 * Until.
 */
using UnityEngine;
using Xunit;

/// <summary>Inventory, composing, the gold shop and the cash shop, driven from the lobby with the host's commands.</summary>
public class ShopTests
{
	const string Inv = "1_MainObject/ETCObject/dlg_Inventory(Clone)", Top = "1_MainObject/ETCObject/dlg_TopMenu(Clone)";
	const string Popup = "1_MainObject/dlg_Popup(Clone)", Compose = "1_MainObject/dlg_ComposePopup(Clone)";
	const string Effect = "1_MainObject/ETCObject/dlg_ComposeEffect(Clone)", Sell = "1_MainObject/dlg_SellItem(Clone)";
	const string Gold = "1_MainObject/dlg_Gold_Shop(Clone)", Cash = "1_MainObject/dlg_Cash_Shop(Clone)";

	/// <summary>
	/// The caller owns the returned driver and disposes it through using.
	/// </summary>
	static GameDriver Lobby(System.Action<GameServer> setUp = null)
	{
		GameDriver g = new GameDriver(setUp: setUp);
		Assert.True(g.GuestToLobby());
		return g;
	}

	// Taps a grid cell of the inventory and answers its item popup.
	static void Pick(GameDriver g, string cell, string answer)
	{
		g.Run("tap " + Inv + "/mGrid/" + cell + " OnItemSelected");
		g.Run("tap 1_MainObject/dlg_ItemPopup(Clone) " + answer);
	}

	static string Count(GameDriver g, string cell) { return g.Text(Inv + "/mGrid/" + cell + "/mCountLabel"); }

	static string Sprite(GameDriver g, string path) { return g.Find(path).GetComponent<UISprite>().spriteName; }

	[Fact]
	public void InventoryEquipsShowsOnTheMapUnequipsAndSellsForTheTablePrice()
	{
		using (GameDriver g = Lobby(s => s.StartItems[101] = 3))
		{
			g.Run("tap " + GameDriver.LobbyPath + " OnInventory");
			Assert.Equal("3", Count(g, "InvenItem_01"));
			Pick(g, "InvenItem_01", "OnUseItem");
			Assert.Equal("item_potion", Sprite(g, Inv + "/mUseItemSlots0/mUseItemPrefab(Clone)/mIconSprite"));
			// Equipping writes the item id under slot 0's PlayerPrefs key, and the stage select
			// shows the same item from it.
			Assert.Equal(101, PlayerPrefs.GetInt("BattleItemSlot00"));
			g.Run("tap " + Inv + " OnExitDlg");
			g.Run("tap " + GameDriver.LobbyPath + " OnGameStart");
			Assert.Equal("item_potion", Sprite(g, "1_MainObject/ETCObject/dlg_SelectStage(Clone)/mSpriteItems0"));
			g.Run("tap 1_MainObject/ETCObject/dlg_SelectStage(Clone) OnExitDlg");
			g.Run("tap " + GameDriver.LobbyPath + " OnInventory");
			g.Run("tap " + Inv + "/mUseItemSlots0/mUseItemPrefab(Clone) OnReleaseItem");
			// The released slot object is destroyed at the end of a frame, so one frame passes
			// before checking that it is gone.
			g.Run("frames 1");
			Assert.Null(g.Find(Inv + "/mUseItemSlots0/mUseItemPrefab(Clone)"));
			Assert.Equal(0, PlayerPrefs.GetInt("BattleItemSlot00"));

			Pick(g, "InvenItem_01", "OnSellItem");
			// The sell dialog starts from the owned count of 3. One decrement leaves 2, priced at
			// 200 gold or 100 each. Selling them leaves 1, and the default 1000 gold plus 200
			// gives 1200.
			g.Run("tap " + Sell + " OnDecCount");
			Assert.Equal("200", g.Text(Sell + "/mSellGoldLabel"));
			g.Run("tap " + Sell + " OnSellItem");
			Assert.True(g.Until(() => Count(g, "InvenItem_01") == "1"));
			g.Run("tap " + Inv + " OnExitDlg");
			Assert.Equal("1200", g.Text(Top + "/mGoldLabel"));

			g.Server.Stop();	// the sell meets a network error: the wait closes and the player is told
			g.Run("tap " + GameDriver.LobbyPath + " OnInventory");
			Pick(g, "InvenItem_01", "OnSellItem");
			g.Run("tap " + Sell + " OnSellItem");
			Assert.True(g.Until(() => g.Find(Popup) != null, 100));
			// Idle means no wait indicator is left open under the error popup.
			Assert.True(g.Idle());
		}
	}

	[Fact]
	public void ComposeWithOwnedMaterialsThenByGoldAndCashForTheShortfall()
	{
		using (GameDriver g = Lobby(s => { s.StartItems[403] = 2; s.StartItems[401] = 1; s.StartItems[402] = 1; }))
		{
			g.Run("tap " + GameDriver.LobbyPath + " OnInventory");
			Pick(g, "InvenItem_01", "OnComposeItem");
			// Recipe 1 needs 403 x2, both owned, so the slot reads 2/2 and no gold or coins are
			// charged.
			Assert.Equal("2/2", g.Text(Compose + "/mMaterialSlots0/mCountLabel"));
			Assert.Equal("Success rate 100%", g.Text(Compose + "/mPercent"));
			g.Run("tap " + Compose + " OnDoCompose");
			Assert.True(g.Until(() => g.Find(Effect) != null));
			g.Run("frames 100");
			g.Run("tap " + Effect + " OnExitDlg");
			Assert.Equal("1", Count(g, "InvenItem_01"));
			// With owned materials the gold stays at the default 1000.
			Assert.Equal("1000", g.Text(Inv + "/mLabelGold"));

			// recipe 2 needs 402 x2 (one owned) and 404 x1: 150 + 200 gold and 1 + 2 star coins
			Pick(g, "InvenItem_02", "OnComposeItem");
			Assert.Equal("1/2", g.Text(Compose + "/mMaterialSlots0/mCountLabel"));
			g.Run("tap " + Compose + " OnDoCompose");
			// The purchase popup prices the shortfall at 350 gold, 150 for the missing 402 plus
			// 200 for 404.
			Assert.Equal("350", g.Text("1_MainObject/dlg_Popup_03Ex(Clone)/mLabelGold"));
			g.Run("tap 1_MainObject/dlg_Popup_03Ex(Clone) BTN_Confirm");
			Assert.True(g.Until(() => g.Find(Effect) != null));
			g.Run("frames 100");
			g.Run("tap " + Effect + " OnExitDlg");
			Assert.Equal("1", Count(g, "InvenItem_02"));
			// After confirming, gold falls from 1000 to 650 and star coins from 10 to 7, the 1 + 2
			// from the recipe comment.
			Assert.Equal("650", g.Text(Inv + "/mLabelGold"));
			Assert.Equal("7", g.Text(Inv + "/mLabelCash"));
			// With true the inventory switches to its compose view, whose grid has no rows left
			// after the two composes.
			g.Run("tap " + Inv + " OnComposeItem true");
			Assert.Equal(0, g.Find(Inv + "/mGrid").transform.childCount);
		}
	}

	[Fact]
	public void GoldShopSpendsStarCoinsForGoldAndRefusesWhenTheyAreShort()
	{
		using (GameDriver g = Lobby(s => s.StartCash = 40))
		{
			g.Run("tap " + Top + " OnAddGold");
			// Box 1 gives 3150 gold, so one purchase takes gold from 1000 to 4150 and star coins
			// from 40 to 10; its price is 30, which the second buy cannot pay.
			Assert.Equal("3150", g.Text(Gold + "/Item_Box_1/txt_Gold_purchase"));
			// BTN_BUY takes the box path as its argument, and the purchase waits for the popup's
			// confirm.
			g.Run("tap " + Gold + " BTN_BUY " + Gold + "/Item_Box_1");
			g.Run("tap " + Popup + " BTN_Confirm");
			Assert.True(g.Until(() => g.Text(Gold + "/txt/txt_Gold") == "4150"));
			Assert.Equal("10", g.Text(Gold + "/txt/txt_Cash"));
			Assert.Equal("Gold purchased.", g.Text(Popup + "/txt_Content"));
			g.Run("tap " + Popup + " BTN_Confirm");

			g.Run("tap " + Gold + " BTN_BUY " + Gold + "/Item_Box_1");
			g.Run("tap " + Popup + " BTN_Confirm");
			Assert.Equal("Not enough star coins. Get more?", g.Text(Popup + "/txt_Content"));
			// Thirty frames pass after the refusal to show that neither balance changes.
			g.Run("frames 30");
			Assert.Equal("10", g.Text(Gold + "/txt/txt_Cash"));
			Assert.Equal("4150", g.Text(Gold + "/txt/txt_Gold"));
			g.Run("tap " + Gold + " OnDestroy");
			Assert.Null(UserData.Instance.RefreshGoldCash);	// the closed shop is not kept
		}
	}

	[Fact]
	public void CashShopCreditsOnlyAPurchaseResultTheStoreDelivered()
	{
		using (GameDriver g = Lobby())
		{
			g.Run("tap " + Top + " OnAddCash");
			string log = GameDriver.Logged(() =>
			{
				g.Run("tap " + Cash + " BTN_BUY " + Cash + "/Item_Box_0");
				g.Run("frames 60");
				g.Run("tap " + Cash + " BTN_BUY " + Cash + "/Item_Box_1");
			});
			Assert.Contains(".BuyItem(coin01)", log);
			Assert.Contains(".BuyItem(coin02)", log);
			// Starting a store purchase credits nothing, so the balance stays at the default 10
			// until a result arrives.
			Assert.Equal("10", g.Text(Cash + "/txt/txt_Cash"));

			// what the Android side sends NativeManager for the paid coin02 order: order id, token, time (ms), product
			string paid = "GPA.1234-5678,token-1,1700000000123,coin02";
			// Only coin02 is marked paid; coin01's purchase is never reported, so it adds nothing.
			g.Server.MarkPaid("GPA.1234-5678", "coin02");	// the store took the payment
			GameObject.Find("NativeManager").SendMessage("PurchaseOK", paid);
			Assert.True(g.Until(() => g.Text(Cash + "/txt/txt_Cash") == "42"));
			// The same order delivered again is not credited: after 60 frames the balance is still
			// 42, which is 10 plus 32 once.
			GameObject.Find("NativeManager").SendMessage("PurchaseOK", paid);
			g.Run("frames 60");
			Assert.Equal("42", g.Text(Cash + "/txt/txt_Cash"));
			g.Run("tap " + Cash + " OnDestroy");
			Assert.Null(UserData.Instance.RefreshGoldCash);	// the closed shop is not kept
		}
	}
}
