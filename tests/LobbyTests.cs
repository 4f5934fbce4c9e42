/*
 * Drives the game from the main menu into the lobby scene, then checks bike unlocking and buying,
 * colour painting, the gadget and purchases shops, the lobby tutorial, stage select and loading
 * into a run. Each test builds a save from pref fragments, sets balances and enters the lobby
 * through Lobby. It then clicks UI objects by their hierarchy paths and asserts on saved game
 * data, labels and object positions. The path constants are shared prefixes joined to child names,
 * so one renamed scene object breaks many tests at once. Every test ends by asserting that the
 * engine recorded no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Stage select, game loading, the lobby (ShopScene) and the purchases popup.
public class LobbyTests
{
	// The daily reward already given today (its next refresh far ahead), so the balances stay as set.
	const string Rewarded = "\"DailyRewardRefreshTime\":\"s:99999999999\"";
	/// <summary>
	/// Adds the lobby tutorial as finished, so tests built on it open the plain lobby; the tutorial
	/// tests use Rewarded alone and get the tutorial overlay.
	/// </summary>
	const string Cleared = Rewarded + ",\"IsLobbyTutorialClear\":\"i:1\"";
	/// <summary>
	/// Prefixes ending in a slash take a child name appended; Buy, BikeName and Stages are full
	/// paths to a single object.
	/// </summary>
	const string Center = "UI Root/LobbyUIPanel/CenterAnchor/";
	const string Own = "UI Root/LobbyUIPanel/BottomUIAnchor/OwnBikeUIAnchor/";
	const string Buy = "UI Root/LobbyUIPanel/BottomUIAnchor/BikeBuyUIAnchor/BikeBuyBackgroundSprite/BuyButton";
	const string BikeName = "UI Root/LobbyUIPanel/TopUIAnchor/BikeUIAnchor/BikeNameLabel";
	const string Popup = "UI Root/PopupWindow/UIAnchor/";
	const string Iap = "UI Root/IAP_SHOP(Clone)/";
	const string Stages = "UI Root/StageSelectUI";
	/// <summary>
	/// A stage's button is found by appending its index, so Grid + "1" is the button that sets the
	/// selected stage index to 1.
	/// </summary>
	const string Grid = Stages + "/Scroll View/Grid/StageSelectButton";

	// A later start (past the tutorial run) on a save holding these prefs, with this gold and cash set
	// in the main menu, then the main menu's quick start into the lobby.
	static void Lobby(string prefs, int gold = 0, int cash = 0, Action inMenu = null)
	{
		// IsTutorialClear is put first and a comma is always added after it, so every caller
		// passes at least one pref entry.
		Play.ToMainMenu(Play.SaveWith("\"IsTutorialClear\":\"i:1\"," + prefs));
		// Balances are set after the save is loaded, not through the prefs string.
		GameDataManager.SetGold(gold);
		GameDataManager.SetCash(cash);
		// Runs in the main menu before quick start, so state such as run-out gadgets is already in
		// place when the lobby opens and shows its notices.
		if (inMenu != null) inMenu();
		Play.Run("click UI Root/QuickStartButton");
		Play.Until(() => Application.loadedLevelName == "ShopScene", 5);
		// One more simulated second after the scene change, before the test interacts with the
		// lobby.
		Engine.Play(1f);
	}

	// The purchases popup is shown (its panel on).
	static bool IapOpen() { return GameObject.Find("UI Root/IAP_SHOP(Clone)").GetComponent<UIPanel>().enabled; }
	/// <summary>
	/// A seeded BikeUnlockStateN value of 1 reads back here as Unlock, as the second test shows.
	/// </summary>
	static ShopUIController.BikeUnlockState State(int bike) { return GameDataManager.GetBikeUnlockState(bike); }

	static void ToStageSelect()
	{
		// NextButton leaves the lobby for stage select; the extra second passes before anything
		// there is clicked.
		Play.Run("click " + Center + "NextButton");
		Engine.Play(1f);
	}

	[Fact]
	public void LobbyUnlocksTheNextBikeWithCashShowsItsPopupAndBuysItWithGold()
	{
		// 2000 gold and 10 cash: unlocking bike 1 takes 6 cash (10 to 4), and buying it then takes
		// 1500 gold (2000 to 500).
		Lobby(Cleared, 2000, 10);
		Play.Run("click " + Center + "RightBikeButton");
		Assert.Equal("Green Monster", Play.Label(BikeName));

		// On a locked bike, Buy unlocks it for cash and turns the previous bike to Master in the
		// same step.
		Play.Run("click " + Buy);
		Assert.Equal(ShopUIController.BikeUnlockState.Unlock, State(1));
		Assert.Equal(ShopUIController.BikeUnlockState.Master, State(0));
		Assert.Equal(4, GameDataManager.GetCash());
		Assert.Equal("Green Monster", Play.Label(Center + "UnlockUI(Clone)/UIAnchor/NameLabel"));
		Assert.True(Play.Shown(Center + "UnlockUI(Clone)/UIAnchor/TitleUnlock") != null);
		// Its OK closes it and brings the gold and cash panel back down.
		Transform money = GameObject.Find("UI Root/GoldAndCashUIPanel").transform;
		// Records the money panel's height while the unlock popup is up, so it can be compared
		// after OK.
		float hidden = money.localPosition.y;
		Play.Run("click " + Center + "UnlockUI(Clone)/UIAnchor/OKButton");
		Assert.Null(Play.Shown(Center + "UnlockUI(Clone)"));
		Assert.True(money.localPosition.y < hidden);

		// A second click on Buy, now on an unlocked bike, spends gold and makes it Own, after
		// which NextButton is offered again.
		Play.Run("click " + Buy);
		Assert.Equal(ShopUIController.BikeUnlockState.Own, State(1));
		Assert.Equal(500, GameDataManager.GetGold());
		Assert.NotNull(Play.Shown(Center + "NextButton"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BuyingOrUnlockingWithoutTheMoneyOffersTheShopAndSpendsNothing()
	{
		// Bike 1 is seeded as already unlocked, so Buy asks for gold, and 1000 is short of the
		// 1500 the first test spends.
		Lobby(Cleared + ",\"BikeUnlockState1\":\"i:1\"", 1000, 5);
		Play.Run("click " + Center + "RightBikeButton");
		Play.Run("click " + Buy);
		Assert.Equal("Not Enough Gold", Play.Label(Popup + "TitleLabel"));
		Assert.Equal(ShopUIController.BikeUnlockState.Unlock, State(1));
		Assert.Equal(1000, GameDataManager.GetGold());
		// OK on the shortfall popup opens the purchases popup at its coin tab.
		Play.Run("click " + Popup + "OKButton");
		Assert.True(IapOpen());
		Assert.NotNull(Play.Shown(Iap + "Tab_Contents/Coin"));
		Play.Run("click " + Iap + "Button_Close");
		Assert.False(IapOpen());

		// Stepping right again reaches bike 2, still locked, so Buy asks for cash and nothing is
		// spent.
		Play.Run("click " + Center + "RightBikeButton");
		Play.Run("click " + Buy);
		Assert.Equal("Not Enough Cash", Play.Label(Popup + "TitleLabel"));
		Assert.Equal(ShopUIController.BikeUnlockState.Locked, State(2));
		Assert.Equal(5, GameDataManager.GetCash());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PaintingAColourShowsItAndALockedColourPointsToTheDailyQuests()
	{
		// Bike 4 is selected and seeded with state 2, which gives it the colour panel used below.
		Lobby(Cleared + ",\"SelectedBike\":\"i:4\",\"BikeUnlockState4\":\"i:2\"");
		Play.Run("click " + Center + "ChangeColorUI/PaintButton");
		// Colour 1 starts locked: choosing it still shows the blue paint, but Buy changes sprite
		// and NextButton is hidden.
		Play.Run("click " + Center + "ChangeColorUI/ColorButton_1");
		Assert.Equal("img_paint_icon_blue", GameObject.Find(Center + "ChangeColorUI/PaintButton").GetComponent<UIButton>().normalSprite);
		Assert.Equal("img_paint_on", GameObject.Find(Center + "ChangeColorUI/ColorButton_1/Sprite_Check").GetComponent<UISprite>().spriteName);
		Assert.Equal("bt_yellow_go", GameObject.Find(Buy).GetComponent<UIButton>().normalSprite);
		Assert.Null(Play.Shown(Center + "NextButton"));

		// Once colour 1 is unlocked and chosen again, NextButton returns, and leaving for stage
		// select saves it as bike 4's colour.
		GameDataManager.SetBikeColorUnlockState(4, 1, true);
		Play.Run("click " + Center + "ChangeColorUI/ColorButton_1");
		Assert.NotNull(Play.Shown(Center + "NextButton"));
		ToStageSelect();
		Assert.Equal(1, GameDataManager.GetBikeColorSelectedIndex(4));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BackInTheLobbyRunOutGadgetsAreNoticedThenTheNewlyUnlockedBikeIsShown()
	{
		// Bike 2 is seeded as newly unlocked, and gadgets 0 and 3 are marked as run out before the
		// lobby opens.
		Lobby(Cleared + ",\"NewUnlockedBikeIndex\":\"i:2\",\"BikeUnlockState2\":\"i:1\"", 0, 0, () =>
		{
			CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[0] = true;
			CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[3] = true;
		});
		// The run-out notice names both gadgets and comes first, holding the new bike popup back
		// until it is dismissed.
		Assert.Equal("Small Potion, Gold Boost ran out.", Play.Label(Popup + "TextLabel"));
		Assert.Null(Play.Shown("UI Root/LobbyUIPanel/UnlockedBikeUI(Clone)"));
		Play.Run("click " + Popup + "OKButton");
		// Half a second lets the new bike popup reach its place at the origin.
		Engine.Play(0.5f);
		const string Unlocked = "UI Root/LobbyUIPanel/UnlockedBikeUI(Clone)/UIAnchor/";
		Assert.Equal(Vector3.zero, GameObject.Find("UI Root/LobbyUIPanel/UnlockedBikeUI(Clone)").transform.localPosition);
		Assert.Equal("Red Spirit", Play.Label(Unlocked + "BikeNameLabel"));
		// Its OK selects the new bike in the lobby and resets the saved new-bike index to 0.
		Play.Run("click " + Unlocked + "OKButton");
		Assert.Equal(2, ShopUIController.GetSharedInstance().GetSelectedBikeIndex());
		Assert.Equal("Red Spirit", Play.Label(BikeName));
		Assert.Equal(0, GameDataManager.GetNewUnlockedBikeIndex());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InstantItemOpensTheGadgetShopWhichSellsForCashUntilItRunsOut()
	{
		// 20 cash: one purchase of gadget 1 costs 15 (20 to 5) and leaves its count at 3, which
		// the lobby button label shows.
		Lobby(Cleared, 0, 20);
		Play.Run("click " + Own + "InstantItemButton1");
		Assert.NotNull(Play.Shown("UI Root/GadgetShopUI"));
		Play.Run("click UI Root/GadgetShopUI/ITEM/Item1/BuyButton1");
		Assert.Equal(3, GameDataManager.GetGadgetCount(1));
		Assert.Equal(5, GameDataManager.GetCash());
		Assert.Equal("3", Play.Label(Own + "InstantItemButton1/QuantityLabel"));

		// Waits three seconds after the purchase before clicking again; with only 5 cash, the
		// second buy changes nothing.
		Engine.Play(3f);
		Play.Run("click UI Root/GadgetShopUI/ITEM/Item1/BuyButton1");
		Assert.Equal("Not Enough Cash", Play.Label(Popup + "TitleLabel"));
		Assert.Equal(3, GameDataManager.GetGadgetCount(1));
		Assert.Equal(5, GameDataManager.GetCash());
		Play.Run("click UI Root/GadgetShopUI/Button_Close");
		Assert.Null(Play.Shown("UI Root/GadgetShopUI"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AdGiftBoxGivesTwoCashForTheFirstAd()
	{
		Lobby(Cleared);
		// Opens the ad gift box; picking the first box gives 2 cash at once, and the quantity
		// label is read after two seconds of play.
		Play.Run("click " + Own + "bt_Vungle");
		Play.Run("click UI Root/VungleViewReward_x(Clone)/VungleReward/Vunglebox_0_1");
		Assert.Equal(2, GameDataManager.GetCash());
		Engine.Play(2f);
		Assert.Equal("2 Cash", Play.Label("UI Root/VungleViewReward_x(Clone)/VungleReward/Vunglebox_2_Cash/Label_Quantity"));
		Play.Run("click UI Root/VungleViewReward_x(Clone)/UIAnchor/OKButton");
		Assert.Null(Play.Shown("UI Root/VungleViewReward_x(Clone)"));
		Assert.Equal("2", Play.Label("UI Root/GoldAndCashUIPanel/CashButton/Label"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SpecialBikeIsUnlockedWithCashFromItsOwnPopup()
	{
		// Bike 5 is selected and bike 4 is seeded with state 2; 800 cash is exactly what the
		// unlock spends, leaving 0.
		Lobby(Cleared + ",\"SelectedBike\":\"i:5\",\"BikeUnlockState4\":\"i:2\"", 0, 800);
		// On this bike, Buy opens its own unlock popup at the origin instead of unlocking
		// directly.
		Play.Run("click " + Buy);
		Assert.Equal(Vector3.zero, GameObject.Find("UI Root/SpecialBikeUnlockUI").transform.localPosition);
		Play.Run("click UI Root/SpecialBikeUnlockUI/BuyButton");
		Assert.Equal(ShopUIController.BikeUnlockState.Unlock, State(5));
		Assert.Equal(ShopUIController.BikeUnlockState.Master, State(4));
		Assert.Equal(0, GameDataManager.GetCash());
		Assert.Null(Play.Shown("UI Root/SpecialBikeUnlockUI"));
		// After the special popup closes, the usual unlock popup follows under the lobby panel.
		Assert.Equal("Hover Star", Play.Label("UI Root/LobbyUIPanel/UnlockUI(Clone)/UIAnchor/NameLabel"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SpecialBikeWithoutCashOrAPaidPackStaysLockedAndItsPopupReturns()
	{
		// Only 10 cash, short of the 800 that the previous test spends.
		Lobby(Cleared + ",\"SelectedBike\":\"i:5\"", 0, 10);
		Play.Run("click " + Buy);
		Play.Run("click UI Root/SpecialBikeUnlockUI/BuyButton");
		Assert.Equal("Not Enough Cash", Play.Label(Popup + "TitleLabel"));
		Play.Run("click " + Popup + "CancelButton");

		// The present button exposes the master pack and opens the purchases popup at that tab.
		Play.Run("click UI Root/SpecialBikeUnlockUI/PresentButton");
		Assert.True(GameDataManager.GetIsMasterPackExpose());
		Assert.NotNull(Play.Shown(Iap + "Tab_Contents/Master"));
		// AndroidPlatform.PurchasesSucceed is left false here, so after one frame the purchase
		// shows an error and grants nothing.
		Play.Run("click " + Iap + "Tab_Contents/Master/Button_Buy");
		Engine.Frame();
		Assert.Equal("Error", Play.Label(Popup + "TitleLabel"));
		Play.Run("click " + Popup + "OKButton");
		Play.Run("click " + Iap + "Button_Close");
		// Closing the purchases popup returns to the special bike popup, with the bike still
		// locked.
		Assert.NotNull(Play.Shown("UI Root/SpecialBikeUnlockUI"));
		Assert.Equal(ShopUIController.BikeUnlockState.Locked, State(5));
		Assert.Equal(10, GameDataManager.GetCash());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LobbyTutorialGuidesAGadgetPurchaseThenStageSelect()
	{
		// Without Cleared, the tutorial overlay opens and hides NextButton; 3000 gold pays for the
		// gadget it guides to and is all spent.
		Lobby(Rewarded, 3000, 0);
		const string Tutorial = "UI Root/LobbyTutorialUI(Clone)/";
		Assert.Null(Play.Shown(Center + "NextButton"));
		Play.Run("click " + Tutorial + "LobbyTutorialGadgetButton");
		// During the tutorial only slot 0 can be bought: slot 1's button is disabled and its price
		// is greyed.
		Assert.False(GameObject.Find("UI Root/GadgetShopUI/ITEM/Item1/BuyButton1").GetComponent<UIButton>().isEnabled);
		Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1), GameObject.Find("UI Root/GadgetShopUI/ITEM/Item1/BuyButton1/Label_Price").GetComponent<UILabel>().color);
		Play.Run("click UI Root/GadgetShopUI/ITEM/Item0/BuyButton0");
		// Buying the guided gadget is what marks the lobby tutorial clear.
		Assert.True(GameDataManager.GetIsLobbyTutorialClear());
		Assert.Equal(0, GameDataManager.GetGold());
		Engine.Play(3f);
		Play.Run("click UI Root/GadgetShopUI/Button_Close");
		// The tutorial's own next button leads to stage select, where the collection and back
		// buttons are still disabled.
		Play.Run("click " + Tutorial + "LobbyTutorialNextButton");
		Engine.Play(1f);
		Assert.NotNull(Play.Shown(Stages));
		Assert.False(GameObject.Find(Stages + "/Button_Collection").GetComponent<UIButton>().isEnabled);
		Assert.False(GameObject.Find(Stages + "/BackButton").GetComponent<UIButton>().isEnabled);
		Assert.Null(Play.Shown("UI Root/LobbyTutorialUI(Clone)"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LobbyTutorialIsSkippedBySkipOrByAPackBuyer()
	{
		Lobby(Rewarded);
		// Skip marks the tutorial clear and brings NextButton back.
		Play.Run("click UI Root/LobbyTutorialUI(Clone)/Button_Skip");
		Assert.True(GameDataManager.GetIsLobbyTutorialClear());
		Assert.NotNull(Play.Shown(Center + "NextButton"));

		// Each Lobby call loads a fresh save through the main menu, so one test can cover several
		// starts; a bought starter pack never shows the overlay and marks the tutorial clear.
		Lobby(Rewarded + ",\"IsPurchaseStarterPack\":\"i:1\"");
		Assert.Null(Play.Shown("UI Root/LobbyTutorialUI(Clone)"));
		Assert.True(GameDataManager.GetIsLobbyTutorialClear());

		// Skipped inside the gadget shop, each slot gets back its own colour, and keeps it at the next opening.
		Lobby(Rewarded);
		Play.Run("click UI Root/LobbyTutorialUI(Clone)/LobbyTutorialGadgetButton");
		Play.Run("click UI Root/GadgetShopUI/Button_Skip");
		Assert.True(GameDataManager.GetIsLobbyTutorialClear());
		Play.Run("click UI Root/GadgetShopUI/Button_Close");
		Play.Run("click " + Own + "InstantItemButton1");
		// Every label under the shop's items is checked, so the grey from the tutorial must not
		// remain on any slot.
		Assert.All(GameObject.Find("UI Root/GadgetShopUI/ITEM").GetComponentsInChildren<UILabel>(), price => Assert.Equal(Color.white, price.color));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StageSelectShowsUnlockedStagesItsCollectionAndVideo()
	{
		// With StageUnlockIndex 1, stage 1 shows as unlocked and stage 2 as locked; one collection
		// item of stage 0 is owned.
		Lobby(Cleared + ",\"StageUnlockIndex\":\"i:1\",\"Collection0_Cow\":\"i:1\"");
		ToStageSelect();
		Assert.NotNull(Play.Shown(Grid + "1/Unlocked"));
		Assert.NotNull(Play.Shown(Grid + "2/Locked"));
		Assert.Equal("Jungle Forest", Play.Label(Grid + "1/StageNameLabel"));

		Play.Run("click " + Stages + "/Button_Collection");
		const string Row = "UI Root/StageCollectionUI/Scroll View/StageCollectionItem0";
		Assert.Equal(Vector3.zero, GameObject.Find("UI Root/StageCollectionUI").transform.localPosition);
		// Row 0 is highlighted; its collected slot is drawn white and the missing one black.
		Assert.Equal("img_coll_itemlist_bg_selected", GameObject.Find(Row).GetComponent<UIButton>().normalSprite);
		Assert.Equal(Color.white, GameObject.Find(Row + "/SlotSprite0/CollectionSprite").GetComponent<UISprite>().color);
		Assert.Equal(Color.black, GameObject.Find(Row + "/SlotSprite1/CollectionSprite").GetComponent<UISprite>().color);
		Play.Run("click UI Root/StageCollectionUI/TopUIAnchor/CloseButton");
		// Closing moves the collection panel off to x 5000 instead of removing it.
		Assert.Equal(5000f, GameObject.Find("UI Root/StageCollectionUI").transform.localPosition.x);

		// Play.Log gathers the output written while the click runs; the opened link must appear in
		// it.
		Assert.Contains("[OpenURL] http://youtu.be/d9jGMRNttMU", Play.Log(() => Play.Run("click " + Stages + "/Button_Youtube")));
		Play.Run("click " + Stages + "/BackButton");
		Assert.Null(Play.Shown(Stages));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PlayingAnUnlockedStageSpendsTheGadgetsAndLoadsTheRunWithAMission()
	{
		// One of gadget 0 is owned; starting a stage spends it and flags it as both used and run
		// out.
		Lobby(Cleared + ",\"StageUnlockIndex\":\"i:1\",\"GadgetCount0\":\"i:1\"");
		ToStageSelect();
		Play.Run("drag " + Stages + "/Scroll View -880 0");
		Play.Run("click " + Grid + "1");
		Assert.Equal(0, GameDataManager.GetGadgetCount(0));
		CharacterInfoManager player = CharacterInfoManager.GetSharedInstance();
		Assert.True(player._isGadgetUse[0] && player._isGadgetRunOut[0]);
		Assert.Equal(1, player._selectedStageIndex);

		// An impossible mission index, so the check below proves that loading picked a mission.
		player._missionIndex = -1;
		Play.Until(() => Application.loadedLevelName == "GameLoadingScene", 2);
		Play.Until(() => Application.loadedLevelName == "PlayScene", 2);
		Assert.Equal("PlayScene", Application.loadedLevelName);
		// Bikes 0 to 2 ride the even missions.
		Assert.Contains(player._missionIndex, new[] { 0, 2, 4, 6, 8 });
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FirstCrashFromTheSnowStormOnOffersTheSpecialBikeTrialWhichRevivesOnIt()
	{
		// Stage 4 is unlocked and last played, and bike 3 is selected and seeded with state 2.
		Lobby(Cleared + ",\"StageUnlockIndex\":\"i:4\",\"LastPlayingStage\":\"i:4\",\"SelectedBike\":\"i:3\",\"BikeUnlockState3\":\"i:2\"");
		ToStageSelect();
		Play.Run("click " + Grid + "4");
		Play.Until(() => Application.loadedLevelName == "PlayScene", 3);
		// Bikes 3 and 4 ride the odd missions.
		Assert.Contains(CharacterInfoManager.GetSharedInstance()._missionIndex, new[] { 1, 3, 5, 7, 9 });

		const string Plow = "SnowplowCarController/LeftTruck/SnowplowCar(Clone)";
		// Hits the snowplow car again and again until HP reaches 0, waiting for each car to appear
		// and 1.6 seconds between hits.
		while (PlayerController.GetSharedInstance().GetPlayerHp() > 0)
		{
			Play.Until(() => Play.Shown(Plow) != null, 30);
			Play.Run("contact Player/Bike | " + Plow);
			Play.Run("wait 1.6");
		}
		// This crash offers the special bike trial and sets its trial flag.
		Play.Until(() => Play.Shown("UI Root/Panel/HoverStarTrialUI(Clone)") != null, 7);
		Assert.True(GameDataManager.GetIsHoverStarTrial());
		// Taking the free trial puts the rider on bike 5 with HP above zero, and play goes on.
		Play.Run("click UI Root/Panel/HoverStarTrialUI(Clone)/FreeTrialButton");
		Assert.Null(Play.Shown("UI Root/Panel/HoverStarTrialUI(Clone)"));
		Assert.Equal(5, PlayerController.GetSharedInstance().GetBikeIndex());
		Assert.True(PlayerController.GetSharedInstance().GetPlayerHp() > 0);
		Assert.Equal(GameManager.GameState.Playing, GameManager.GetSharedInstance().GetGameState());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LockedStagesAndTheMasterStageWithoutTheLastBikeCannotBePlayed()
	{
		Lobby(Cleared + ",\"StageUnlockIndex\":\"i:1\"");
		ToStageSelect();
		// Stage 2 is past StageUnlockIndex 1, so clicking it leaves the lobby scene loaded.
		Play.Run("drag " + Stages + "/Scroll View -1760 0");
		Play.Run("click " + Grid + "2");
		Engine.Play(0.5f);
		Assert.Equal("ShopScene", Application.loadedLevelName);

		// Stage 6 is unlocked, but with bike 5 seeded as state 2 its button shows the hover lock
		// and does not start a run.
		Lobby(Cleared + ",\"StageUnlockIndex\":\"i:6\",\"LastPlayingStage\":\"i:6\",\"BikeUnlockState5\":\"i:2\"");
		ToStageSelect();
		Assert.NotNull(Play.Shown(Grid + "6/Hover_Locked"));
		Play.Run("click " + Grid + "6");
		Engine.Play(0.5f);
		Assert.Equal("ShopScene", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PurchasesPopupSellsGoldForCashAndCashThroughBillingStaysUnpaid()
	{
		// 15 cash: the first coin item trades 10 cash for 2000 gold, leaving 5.
		Lobby(Cleared, 0, 15);
		Play.Run("click UI Root/GoldAndCashUIPanel/GoldButton");
		Assert.True(IapOpen());
		Play.Run("click " + Iap + "Tab_Contents/Coin/Coin_Item_1/Button_Buy");
		Assert.Equal(2000, GameDataManager.GetGold());
		Assert.Equal(5, GameDataManager.GetCash());

		Play.Run("click " + Iap + "Tab/Cash");
		Assert.NotNull(Play.Shown(Iap + "Tab_Contents/Cash"));
		// Cash items go through the billing request; with purchases not set to succeed, it ends in
		// an error after a frame.
		Assert.Contains("RequestProduct", Play.Log(() => Play.Run("click " + Iap + "Tab_Contents/Cash/Cash_Item_2/Button_Buy")));
		Engine.Frame();
		Assert.Equal("Error", Play.Label(Popup + "TitleLabel"));
		Assert.Equal(5, GameDataManager.GetCash());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CashPaidThroughBillingIsGiven()
	{
		Lobby(Cleared, 0, 5);
		// Turned on only for this purchase and switched back in finally, so a failing step cannot
		// leave it on for later tests.
		AndroidPlatform.PurchasesSucceed = true;
		try
		{
			Play.Run("click UI Root/GoldAndCashUIPanel/CashButton");
			Play.Run("click " + Iap + "Tab_Contents/Cash/Cash_Item_2/Button_Buy");
			Engine.Frame();
		}
		finally { AndroidPlatform.PurchasesSucceed = false; }
		// Cash_Item_2 grants the second entry of the cash amount table on top of the 5 already
		// held.
		Assert.Equal(5 + Constants._iapCashAmount[1], GameDataManager.GetCash());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GoldWithoutCashTurnsToTheCashTabAndUnpaidPacksGiveNothing()
	{
		// Both packs are exposed so their tabs can be opened; 5 cash is short of the 10 the coin
		// item costs.
		Lobby(Cleared + ",\"IsStarterPackExpose\":\"i:1\",\"IsMasterPackExpose\":\"i:1\"", 0, 5);
		Play.Run("click UI Root/GoldAndCashUIPanel/GoldButton");
		Play.Run("click " + Iap + "Tab_Contents/Coin/Coin_Item_1/Button_Buy");
		Assert.Equal("Not Enough Cash", Play.Label(Popup + "TitleLabel"));
		// OK on the shortfall popup switches the purchases popup to its cash tab.
		Play.Run("click " + Popup + "OKButton");
		Assert.NotNull(Play.Shown(Iap + "Tab_Contents/Cash"));
		Assert.Equal(0, GameDataManager.GetGold());

		foreach (string pack in new[] { "Starter", "Master" })
		{
			Play.Run("click " + Iap + "Tab/" + pack);
			Play.Run("click " + Iap + "Tab_Contents/" + pack + "/Button_Buy");
			Engine.Frame();
			// Each pack's failed purchase shows an error popup, which OK closes fully within half
			// a second.
			Assert.True(Play.PopupOpen());
			Assert.Equal("Error", Play.Label(Popup + "TitleLabel"));
			Play.Run("click " + Popup + "OKButton");
			Engine.Play(0.5f);
			Assert.False(Play.PopupOpen());
		}
		// An OK handler may open the next popup, which stays open and is closed by its own back key.
		PopupWindowController popup = PopupWindowController.GetSharedInstance();
		// The OK handler opens a second popup from inside the first one's callback, and that popup
		// must stay open after the first closes.
		popup.SetOnSystemPopupWithLocalizationId("ERROR", "ERROR_INFO", o => popup.SetOnSystemPopupWithLocalizationId("NO_CASH", "NO_CASH_INFO"), null, null, null, true);
		Play.Run("click " + Popup + "OKButton");
		Engine.Play(0.5f);
		Assert.True(Play.PopupOpen());
		Assert.Equal("Not Enough Cash", Play.Label(Popup + "TitleLabel"));
		// The escape key closes the popup without pressing OK.
		Play.Run("key escape");
		Engine.Play(0.5f);
		Assert.False(Play.PopupOpen());
		// Bikes 3 and 5 stay locked and neither purchase flag is set, so neither pack was granted.
		Assert.Equal(ShopUIController.BikeUnlockState.Locked, State(3));
		Assert.Equal(ShopUIController.BikeUnlockState.Locked, State(5));
		Assert.False(GameDataManager.GetIsPurchaseStarterPack() || GameDataManager.GetIsPurchaseMasterPack());
		Assert.Equal(5, GameDataManager.GetCash());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RestoringAPackGivesItOnceAndThePopupHasNoRestoreButtonOnAndroid()
	{
		Lobby(Cleared + ",\"IsStarterPackExpose\":\"i:1\"");
		Play.Run("click UI Root/GoldAndCashUIPanel/GoldButton");
		Play.Run("click " + Iap + "Tab/Starter");
		// The starter tab shows no restore button here.
		Assert.Null(Play.Shown(Iap + "Tab_Contents/Starter/Restore/Button"));

		// ProcessRestore is called directly with the starter pack's iOS product id.
		string[] restored = { Constants._starterPackProductId_iOS };
		InAppPopupUIController.ProcessRestore(restored, null);
		// Restoring from empty balances gives bike 3 as Own, 5000 gold and 20 cash.
		Assert.Equal("Restore", Play.Label(Popup + "TitleLabel"));
		Assert.Equal(ShopUIController.BikeUnlockState.Own, State(3));
		Assert.Equal(5000, GameDataManager.GetGold());
		Assert.Equal(20, GameDataManager.GetCash());
		// A second restore with the same id adds no more gold.
		InAppPopupUIController.ProcessRestore(restored, null);
		Assert.Equal(5000, GameDataManager.GetGold());
		Assert.Empty(Engine.Exceptions);
	}
}
