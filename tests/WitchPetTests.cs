/*
 * Drives the witch upgrade, unlock and pet dialogs for a guest whose server items are seeded as id
 * and count pairs. Send taps a handler that makes a request, waits until the driver is idle, then
 * lets one more frame pass for the refresh. Hatch opens the pet list and hatches egg 501 through
 * its effect. Checks read both dialog labels and UserData's witch, pet and item counts, so each
 * step shows that the server's change reached the client.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Witches (unlock, attack and HP levels, buying what is missing) and pets (hatch, upgrade), through the lobby.</summary>
public class WitchPetTests
{
	const string Upgrade = "1_MainObject/ETCObject/dlg_Character_Upgrade(Clone)", Select = "1_MainObject/ETCObject/dlg_SelectCharacter(Clone)",
		Confirm = "1_MainObject/dlg_Confirm_UpgradeWitch(Clone)", Buy = "1_MainObject/dlg_Popup_03Ex(Clone)",
		Pets = "1_MainObject/ETCObject/dlg_PetUpgrade(Clone)", Explain = "1_MainObject/dlg_PetExplainPopup(Clone)";

	/// <summary>A guest in the lobby whose server user started with the given items (pairs of item id and count).</summary>
	static GameDriver Lobby(params int[] items)
	{
		// Items are read in pairs, so Lobby(401, 63, 402, 176) gives 63 of item 401 and 176 of
		// item 402.
		GameDriver g = new GameDriver(setUp: s => { for (int i = 0; i < items.Length; i += 2) s.StartItems[items[i]] = items[i + 1]; });
		Assert.True(g.GuestToLobby());
		return g;
	}

	/// <summary>Taps a handler that sends a request, then waits for the answer and the refresh it starts.</summary>
	static void Send(GameDriver g, string path, string handler)
	{
		g.Run("tap " + path + " " + handler);
		// Idle is polled through Until because the reply arrives over several frames.
		Assert.True(g.Until(() => g.Idle()));
		g.Run("frames 1");
	}

	static WSCharacterInfo Witch(int id) { return UserData.Instance.mWitchInfos[id]; }

	/// <summary>Opens the pets, hatches the first egg and taps through the effect back to the list.</summary>
	static void Hatch(GameDriver g)
	{
		g.Run("tap " + GameDriver.LobbyPath + " OnPetDlg");
		g.Run("tap " + Pets + "/mGrid/XEgg0501 OnPetSelected");
		g.Run("tap " + Explain + " OnUsePet");
		Assert.True(g.Until(() => g.Find("1_MainObject/ETCObject/dlg_HatchEffect(Clone)") != null));
		// Each poll taps the effect's exit again until the pet list is found, with a limit of 300.
		Assert.True(g.Until(() => { g.Run("tap 1_MainObject/ETCObject/dlg_HatchEffect(Clone) OnExitDlg"); return g.Find(Pets) != null; }, 300));
	}

	[Fact]
	public void AttackLevelRisesWithOwnedItems()
	{
		using (GameDriver g = Lobby(401, 1))
		{
			g.Run("tap " + GameDriver.LobbyPath + " OnUpgradeCharacter");
			g.Run("tap " + Upgrade + " OnLevelUpgrade");
			// One owned 401 is shown, and confirming spends it to raise the attack level from 1 to
			// 2 with gold untouched at 1000.
			Assert.Equal("1", g.Text(Confirm + "/mHaveItemCount"));
			Send(g, Confirm, "OnUpgradeOK");
			Assert.Equal("2", g.Text(Select + "/mWitchLVLabel"));
			Assert.Equal(2, Witch(1).witchInfo.AttackLevel);
			Assert.Equal(0, UserData.Instance.GetUserItemUnitCount(401));
			Assert.Equal("1000", g.Text(Upgrade + "/mGoldLabel"));
		}
	}

	[Fact]
	public void HpLevelUpBuysTheMissingItemForGoldAndCash()
	{
		using (GameDriver g = Lobby())
		{
			g.Run("tap " + GameDriver.LobbyPath + " OnUpgradeCharacter");
			g.Run("tap " + Upgrade + " OnHPUpgrade");
			g.Run("tap " + Confirm + " OnUpgradeOK");
			// With no item owned the purchase popup asks 100 gold. Confirming buys and upgrades at
			// once: gold falls from 1000 to 900, cash from 10 to 9, and HP level 2 shows 110.
			Assert.Equal("100", g.Text(Buy + "/mLabelGold"));
			Send(g, Buy, "BTN_Confirm");
			Assert.Equal(2, Witch(1).witchInfo.HPLevel);
			Assert.Equal("110", g.Text(Select + "/mWitchHPLabel"));
			Assert.Equal("900", g.Text(Upgrade + "/mGoldLabel"));
			Assert.Equal("9", g.Text(Upgrade + "/mCashLabel"));
			Assert.Null(g.Find(Confirm));
		}
	}

	[Fact]
	public void SecondWitchUnlocksWithItsOpenItem()
	{
		using (GameDriver g = Lobby(405, 5))
		{
			g.Run("tap " + GameDriver.LobbyPath + " OnUnlockCharacter");
			g.Run("tap " + Select + " OnClickSubIcon1");
			// A locked witch shows - as its level.
			Assert.Equal("-", g.Text(Select + "/mWitchLVLabel"));
			g.Run("tap " + Upgrade + " OnUnlockCharacter");
			Send(g, Confirm, "OnUpgradeOK");
			Assert.True(Witch(2).bPurchase);
			Assert.Equal(1, Witch(2).witchInfo.AttackLevel);
			Assert.Equal("1", g.Text(Select + "/mWitchLVLabel"));
			Assert.True(g.Find(Upgrade + "/mDlgUpgrade").activeSelf);
			// The unlock spends all 5 of item 405 and opens the upgrade panel for the new witch.
			Assert.Equal(0, UserData.Instance.GetUserItemUnitCount(405));
		}
	}

	[Fact]
	public void UnlockThatGoldAndCashCannotCoverAsksToOpenTheShop()
	{
		using (GameDriver g = Lobby())
		{
			g.Run("tap " + GameDriver.LobbyPath + " OnUnlockCharacter");
			g.Run("tap " + Select + " OnClickSubIcon1");
			g.Run("tap " + Upgrade + " OnUnlockCharacter");
			g.Run("tap " + Confirm + " OnUpgradeOK");
			// Without the item, gold and cash both fall short. The buy changes nothing, gold stays
			// 1000, and a second popup offers the cash shop.
			g.Run("tap " + Buy + " BTN_Confirm");
			g.Run("frames 3");
			Assert.False(Witch(2).bPurchase);
			Assert.Equal(1000, UserData.Instance.GetGold());
			g.Run("tap 1_MainObject/dlg_Popup_04Ex(Clone) BTN_Confirm");
			Assert.NotNull(g.Find("1_MainObject/dlg_Cash_Shop(Clone)"));
		}
	}

	[Fact]
	public void AttackLevelStopsAtTheCap()
	{
		// 63 of 401 and 176 of 402 cover the 29 upgrades from level 2 to 30; at 30 the upgrade no
		// longer opens the confirm.
		using (GameDriver g = Lobby(401, 63, 402, 176))
		{
			g.Run("tap " + GameDriver.LobbyPath + " OnUpgradeCharacter");
			for (int level = 2; level <= 30; level++)
			{
				g.Run("tap " + Upgrade + " OnLevelUpgrade");
				Send(g, Confirm, "OnUpgradeOK");
				Assert.Equal(level, Witch(1).witchInfo.AttackLevel);
			}
			g.Run("tap " + Upgrade + " OnLevelUpgrade");
			Assert.Null(g.Find(Confirm));
			Assert.Equal("30", g.Text(Select + "/mWitchLVLabel"));
		}
	}

	[Fact]
	public void HatchingAnEggListsTheNewPet()
	{
		using (GameDriver g = Lobby(501, 1))
		{
			Hatch(g);
			// Single throws unless exactly one pet exists, so the egg hatched one pet with PetID
			// 1.
			WSPetInfo pet = UserData.Instance.mPetInfos.Values.Single();
			Assert.Equal(1, pet.petData.PetID);
			// The new pet's count label reads 10, and the egg's cell and item are gone.
			Assert.Equal("10", g.Text(Pets + "/mGrid/Pet001/mCount"));
			Assert.Null(g.Find(Pets + "/mGrid/XEgg0501"));
			Assert.Equal(0, UserData.Instance.GetUserItemUnitCount(501));
		}
	}

	[Fact]
	public void PetPowerRisesAndTheSlottedPetReachesTheStageMap()
	{
		using (GameDriver g = Lobby(501, 1, 402, 2))
		{
			Hatch(g);
			g.Run("tap " + Pets + "/mGrid/Pet001 OnPetSelected");
			g.Run("tap " + Explain + " OnUpgradePet");
			Send(g, Confirm, "OnUpgradeOK");
			Assert.Equal("2", g.Text(Explain + "/mAttackLabel"));
			// The two 402 items are spent to raise pet power from 1 to 2.
			Assert.Equal(2, UserData.Instance.mPetInfos.Values.Single().petData.PetPower);
			Assert.Equal(0, UserData.Instance.GetUserItemUnitCount(402));

			g.Run("tap " + Explain + " OnUsePet");
			Assert.NotNull(g.Find(Pets + "/mUsePetSlots0/UsePet(Clone)"));
			g.Run("tap " + Pets + " OnExitDlg");
			g.Run("tap " + GameDriver.LobbyPath + " OnGameStart");
			// The slotted pet's sprite is shown on the stage select.
			Assert.Equal("Pet_Pet01", g.Find("1_MainObject/ETCObject/dlg_SelectStage(Clone)/mSpritePets0").GetComponent<UISprite>().spriteName);
		}
	}

	[Fact]
	public void EachSlotShowsOnlyItsPetAndAReturnedPetLeavesItsSlotEmpty()
	{
		using (GameDriver g = Lobby(501, 2))
		{
			Hatch(g);
			Hatch(g);
			foreach (string pet in new[] { "Pet001", "Pet002" })
			{
				g.Run("tap " + Pets + "/mGrid/" + pet + " OnPetSelected");
				Send(g, Explain, "OnUsePet");
			}
			// The second pet goes to slot 1, so slot 0 still holds one pet.
			Assert.Single(g.Find(Pets + "/mUsePetSlots0").GetComponentsInChildren<WSUsePetSlot>());
			Send(g, Pets + "/mUsePetSlots0/UsePet(Clone)", "OnClickUnusePet");
			Send(g, Pets + "/mUsePetSlots1/UsePet(Clone)", "OnClickUnusePet");
			// Returning both pets leaves no slot with a pet in the dialog.
			Assert.Empty(g.Find(Pets).GetComponentsInChildren<WSUsePetSlot>());
		}
	}
}
