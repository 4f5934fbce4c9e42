/*
 * Drives the game's main menu and its popups headlessly: each test seeds a save from JSON members
 * in the PlayerPrefs format, opens the menu through Play.ToMainMenu, then issues text commands
 * (click, wait, key, drag) through Play.Run and checks labels, shown objects, saved game data and
 * the console output captured by Play.Log. Several tests keep the value MainMenu returns and pass
 * it back to Play.ToMainMenu to reopen the menu on the same save. Each test ends by asserting that
 * the engine recorded no exception.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The main menu and its popups (daily quests, daily reward, coupon, ranking,
// sound settings, local notifications, back key).
public class MainMenuTests
{
	/// <summary>
	/// One JSON member in the stub PlayerPrefs file format, where the value carries its type prefix
	/// ("i:" for an int); the constants below append members after a comma, so each holds all of
	/// the one before it.
	/// </summary>
	const string Menu = "\"IsTutorialClear\":\"i:1\"";
	const string Lobby = Menu + ",\"IsLobbyTutorialClear\":\"i:1\"";
	// The daily reward already given today (its next refresh far ahead).
	const string Rewarded = Lobby + ",\"DailyRewardRefreshTime\":\"s:99999999999\"";
	/// <summary>
	/// Path prefix of the custom keyboard's key buttons; Type appends a character and "_B" to it.
	/// </summary>
	const string Keys = "UI Root/CustomKeyboard(Clone)/KeyboardUIAnchor/KeyboardButtonAnchor/";

	/// <summary>
	/// Whatever ToMainMenu returns is handed back, so a caller can reopen the menu later on the
	/// same save.
	/// </summary>
	static string MainMenu(string prefs) { return Play.ToMainMenu(Play.SaveWith(prefs)); }

	/// <summary>
	/// One click per character, e.g. 'A' clicks ".../KeyboardButtonAnchor/A_B"; only characters
	/// that have such a key button can be typed.
	/// </summary>
	static void Type(string code) { foreach (char c in code) Play.Run("click " + Keys + c + "_B"); }

	// ---- the main menu ----

	[Fact]
	public void QuickStartGoesToTheLobby()
	{
		MainMenu(Menu);
		Play.Run("click UI Root/QuickStartButton");
		// LoadLevel only swaps the scene at a frame's end, so frames are played until the name
		// changes, for at most 2 seconds.
		Play.Until(() => Application.loadedLevelName == "ShopScene", 2);
		Assert.Equal("ShopScene", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SettingsButtonsOpenSoundSettingsCreditsFacebookAndRestore()
	{
		MainMenu(Menu);
		Play.Run("click UI Root/BottomUIAnchor/SettingAnchor/SettingButton");
		Play.Run("wait 0.5");
		Play.Run("click UI Root/BottomUIAnchor/SettingAnchor/DetailSettingButton");
		// An open window sits at local origin; hidden windows are parked far off, as the 5000
		// checks below show.
		Assert.Equal(Vector3.zero, SoundSettingUIController.GetSharedInstance().transform.localPosition);
		Play.Run("click UI Root/SoundSettingUI/CloseButton");
		Assert.Null(Play.Shown("UI Root/SoundSettingUI"));

		string log = Play.Log(() => Play.Run("click UI Root/BottomUIAnchor/SettingAnchor/FacebookButton"));
		Assert.Contains("Android: OpenFacebookPage(fb://profile/", log);

		// Restore: the spinner shows until the store answers (next frame); nothing sold, nothing restored.
		Play.Run("click UI Root/BottomUIAnchor/SettingAnchor/RestoreButton");
		// At y 5000 the spinner is already parked off-screen again, so the store's answer has
		// come.
		Assert.Equal(5000f, SimpleLoadingUIController.GetSharedInstance().transform.localPosition.y);
		Assert.Equal("Restore", Play.Label("UI Root/PopupWindow/UIAnchor/TitleLabel"));
		Assert.False(GameDataManager.GetIsPurchaseStarterPack());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CreditsEasterEggPaysOnceAndIsGoneAtTheNextOpening()
	{
		MainMenu(Menu);
		Play.Run("click UI Root/BottomUIAnchor/SettingAnchor/InfoButton");
		Play.Run("click UI Root/CreditUI/Scroll View/BackgroundButton/Egg/CoinButton");
		Assert.Equal(1000, GameDataManager.GetGold());
		// Play.Run throws ArgumentException when the click target is missing or can't take a
		// click, so this shows the coin button is gone after its one payment.
		Assert.Throws<ArgumentException>(() => Play.Run("click UI Root/CreditUI/Scroll View/BackgroundButton/Egg/CoinButton"));
		Assert.Equal(1000, GameDataManager.GetGold());

		Play.Run("click UI Root/CreditUI/CloseButtonPanel/Button_Close");
		Play.Run("click UI Root/BottomUIAnchor/SettingAnchor/InfoButton");
		Assert.Null(Play.Shown("UI Root/CreditUI/Scroll View/BackgroundButton/Egg"));
		// Three seconds of frames let any delayed effect of reopening the credits throw before the
		// final check.
		Play.Run("wait 3");
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void UnlockButtonMastersEveryBikeAndResetButtonClearsTheSave()
	{
		MainMenu(Menu);
		Play.Run("click UI Root/BottomUIAnchor/UnlockButton");
		for (int i = 0; i < Constants._bikeCount; i++)
			Assert.Equal(ShopUIController.BikeUnlockState.Master, GameDataManager.GetBikeUnlockState(i));
		// Unlocking every bike also opens stage 6.
		Assert.Equal(6, GameDataManager.GetStageUnlockIndex());

		Play.Run("click UI Root/BottomUIAnchor/ResetButton");
		Assert.Equal("GameLoadingScene", Application.loadedLevelName);
		Assert.False(GameDataManager.GetIsTutorialClear());
		// After the reset the save is back at its start: bike 5 locked and bike 6 selected.
		Assert.Equal(ShopUIController.BikeUnlockState.Locked, GameDataManager.GetBikeUnlockState(5));
		Assert.Equal(6, GameDataManager.GetSelectedBikeIndex());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CouponAndStarterPackButtonsShowByTheirRules()
	{
		// Before the lobby tutorial: no coupon button; no pack without its exposure flag.
		MainMenu(Menu);
		Assert.Null(Play.Shown("UI Root/TopUIAnchor/Event_Facebook"));
		Assert.Null(Play.Shown("UI Root/TopUIAnchor/Event_Gold"));

		// A pack exposed for one more hour: its timer counts down and a click opens its tab.
		double end = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds + 3600;
		MainMenu(Rewarded + ",\"IsStarterPackExpose\":\"i:1\",\"StarterPackExposeTime\":\"s:" + end + "\"");
		Play.Run("wait 0.2");
		Assert.NotNull(GameObject.Find("UI Root/TopUIAnchor/Event_Facebook"));
		Assert.StartsWith("00:59:", Play.Label("UI Root/TopUIAnchor/Event_Gold/Timer/ExposeTimeLabel"));
		Play.Run("click UI Root/TopUIAnchor/Event_Gold");
		Assert.Equal(Vector3.zero, InAppPopupUIController.GetSharedInstance().transform.localPosition);

		// Once bike 3 is owned the pack is hidden and the coupon button takes its place.
		GameDataManager.SetBikeUnlockState(3, ShopUIController.BikeUnlockState.Own);
		// Reopening on the live prefs file keeps what this run changed, among it bike 3's new
		// state.
		Play.ToMainMenu(PlayerPrefs.FilePath);
		Assert.Null(Play.Shown("UI Root/TopUIAnchor/Event_Gold"));
		Assert.Equal(new Vector3(482, 251, 0), GameObject.Find("UI Root/TopUIAnchor/Event_Facebook").transform.localPosition);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NewVersionPopupShowsOnceAfterTheDailyRewardAndOkOpensTheStore()
	{
		// The variable is cleared in finally so no other test sees it; the popup still shows after
		// it is cleared, so the value is read while the menu loads.
		Environment.SetEnvironmentVariable("GAME_NEWEST_VERSION", "9.0");
		try { MainMenu(Lobby); }
		finally { Environment.SetEnvironmentVariable("GAME_NEWEST_VERSION", null); }
		Play.Run("wait 1");
		// The new version popup waits behind the daily reward window, which is still open after a
		// second.
		Assert.False(Play.PopupOpen());
		Play.Run("click UI Root/DailyRewardUIAnchor(Clone)/UIAnchor/Button_OK");
		Play.Run("wait 0.6");
		Assert.True(Play.PopupOpen());
		Assert.Equal("Update", Play.Label("UI Root/PopupWindow/UIAnchor/TitleLabel"));
		string log = Play.Log(() => Play.Run("click UI Root/PopupWindow/UIAnchor/OKButton"));
		Assert.Contains("https://play.google.com/store/apps/details", log);
		// Once answered, the flag is cleared so the popup shows only once.
		Assert.False(GameDataManager.GetIsNewAvailablePopup());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RateMePopupOfARunSavesTheRatedVersionAndOpensTheStore()
	{
		MainMenu(Menu);
		Application.LoadLevel("PlayScene");
		Play.Until(() => Application.loadedLevelName == "PlayScene", 2);
		// The rate window is opened directly on the play scene, not through a finished run.
		RateMeUIController.GetSharedInstance().SetOnOff(true);
		Assert.NotNull(Play.Shown("UI Root/Panel/RateMeWindowAnchor(Clone)"));
		string log = Play.Log(() => Play.Run("click UI Root/Panel/RateMeWindowAnchor(Clone)/Button_Rate"));
		Assert.Contains("[OpenURL] https://play.google.com/store/apps/details", log);
		// The rated version saved is the app's own bundle version.
		Assert.Equal(PlugInManager.GetInstance().GetBundleVersion(), GameDataManager.GetRatingVersion());
		Assert.Null(Play.Shown("UI Root/Panel/RateMeWindowAnchor(Clone)"));
		// Rating is no cancel: one ask is counted, and the back key no longer reaches the closed window.
		Assert.DoesNotContain("Cancel", log);
		Assert.Equal(1, GameDataManager.GetRatingCount());
		Assert.DoesNotContain("Cancel", Play.Log(() => Play.Run("key escape")));
		Assert.Empty(Engine.Exceptions);
	}

	// ---- daily quests ----

	[Fact]
	public void DailyQuestButtonShowsTodaysCardAndItsGoButtonGoesToTheLobby()
	{
		MainMenu(Menu);
		Play.Run("wait 2.5");
		// The button's quest label is read only after 2.5 seconds of frames; stage 0 (Wheat Field)
		// is quest 1.
		Assert.Equal("Ride in Wheat Field", Play.Label("UI Root/BottomUIAnchor/DailyQuestButton/Label_Script"));
		Play.Run("click UI Root/BottomUIAnchor/DailyQuestButton/Button");
		// Six seconds lets the cards' first scroll finish before they are looked up; card 0 is
		// today's, card 1 still locked.
		Play.Run("wait 6");
		const string Card = "UI Root/DailyQuestUIPanel(Clone)/Scroll View/Grid/DailyQuestCard_";
		Assert.NotNull(GameObject.Find(Card + "0/Normal/3_Today"));
		Assert.NotNull(GameObject.Find(Card + "1/Normal/1_Lock"));
		Play.Run("click " + Card + "0/Normal/3_Today/Button");
		Play.Until(() => Application.loadedLevelName == "ShopScene", 2);
		Assert.Equal("ShopScene", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void QuestCardsClosedDuringTheirFirstScrollAreTappableAtTheNextOpening()
	{
		MainMenu(Menu);
		Play.Run("wait 2.5");
		Play.Run("click UI Root/BottomUIAnchor/DailyQuestButton/Button");
		Play.Run("wait 3");
		// Three seconds into the first scroll the panel is closed with the back key, then
		// reopened.
		Play.Run("key escape");
		Play.Run("click UI Root/BottomUIAnchor/DailyQuestButton/Button");
		Play.Run("wait 2");
		Assert.True(GameObject.Find("UI Root/DailyQuestUIPanel(Clone)/Scroll View/Grid/DailyQuestCard_0").collider.enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RunClearsTodaysQuestOnlyOncePaysItAndTheNextOpensTomorrow()
	{
		string save = MainMenu(Menu);
		DailyQuestManager quests = DailyQuestManager.GetSharedInstance();
		Assert.True(quests.GetIsDailyQuestActive());

		// A run on stage 1 is not today's quest (ride in Wheat Field): nothing is paid.
		CharacterInfoManager.GetSharedInstance()._selectedStageIndex = 1;
		// A run on a stage other than the selected quest's leaves the quest where it was: today's
		// position stays 0.
		quests.ClearQuestInResult(1, 3000f, 50);
		Assert.Equal(0, quests.GetTodayQuestPos());

		CharacterInfoManager.GetSharedInstance()._selectedStageIndex = 0;
		// Two clears in a row pay once: 300 gold, not 600, and the day counter moves to 1.
		quests.ClearQuestInResult(0, 3000f, 50);
		quests.ClearQuestInResult(0, 3000f, 50);
		Assert.Equal(300, GameDataManager.GetGold());
		Assert.Equal(1, GameDataManager.GetDailyQuestToday());
		Assert.False(quests.GetIsDailyQuestActive());
		// The next opening is tomorrow's midnight in seconds since year 1, saved as a string.
		Assert.Equal(TimeSpan.FromTicks(DateTime.Today.AddDays(1).Ticks).TotalSeconds.ToString(), GameDataManager.GetDailyQuestActiveTime());

		// The same day: the next quest waits, with a countdown to midnight.
		Play.ToMainMenu(save);
		Play.Run("wait 3");
		Assert.False(DailyQuestManager.GetSharedInstance().GetIsDailyQuestActive());
		Assert.Matches(@"^\d\d:\d\d:\d\d$", Play.Label("UI Root/BottomUIAnchor/DailyQuestButton/Time/Label_NextTime"));

		// The day changes (the opening time has passed): quest 2 (collect 100 gold) is today's.
		GameDataManager.SetDailyQuestActiveTime(TimeSpan.FromTicks(DateTime.Today.Ticks).TotalSeconds.ToString());
		Play.ToMainMenu(save);
		quests = DailyQuestManager.GetSharedInstance();
		Assert.True(quests.GetIsDailyQuestActive());
		// The third argument reaches the 100 of "collect 100 gold": gold stays 300 and quest 2
		// pays 2 cash.
		quests.ClearQuestInResult(0, 3000f, 100);
		Assert.Equal(300, GameDataManager.GetGold());
		Assert.Equal(2, GameDataManager.GetCash());
		Assert.Empty(Engine.Exceptions);
	}

	// ---- daily reward ----

	[Fact]
	public void DailyRewardPaysTheDaysRewardOncePerDayAndWrapsAfterDayFive()
	{
		string save = MainMenu(Lobby);
		// Five seconds of frames let the reward window open and pay day 1's 1000 gold; the saved
		// bonus day then points at day 2.
		Play.Run("wait 5");
		Assert.Equal(1000, GameDataManager.GetGold());
		Assert.Equal(2, GameDataManager.GetDailyBonusTime());
		// The amount is shown with digit grouping, 1000 as "1,000".
		Assert.Equal("1,000", Play.Label("UI Root/DailyRewardUIAnchor(Clone)/UIAnchor/COIN_CASH/CoinButton/Label"));
		Play.Run("click UI Root/DailyRewardUIAnchor(Clone)/UIAnchor/Button_OK");
		Assert.Null(Play.Shown("UI Root/DailyRewardUIAnchor(Clone)"));

		// Later the same day: no reward.
		Play.ToMainMenu(save);
		Assert.Null(Play.Shown("UI Root/DailyRewardUIAnchor(Clone)"));
		Assert.Equal(1000, GameDataManager.GetGold());

		// Day 5 gives 10 cash and the chain starts again at day 1.
		MainMenu(Lobby + ",\"DailyBonusTime\":\"i:5\"");
		Assert.Equal(10, GameDataManager.GetCash());
		Assert.Equal(1, GameDataManager.GetDailyBonusTime());
		Assert.Empty(Engine.Exceptions);
	}

	// ---- coupon ----

	[Fact]
	public void CouponTypedOnTheKeyboardThatIsNoCodeIsInvalid()
	{
		MainMenu(Rewarded);
		Play.Run("click UI Root/TopUIAnchor/Event_Facebook");
		Play.Run("click UI Root/CouponUI/EnterCode/Input/InputField");
		Type("ABCD1234QWERTYUI");
		// The code shows in groups of four, labels counted from 0: "ABCD", "1234", "QWER", "TYUI",
		// so group 2 is "QWER".
		Assert.Equal("QWER", Play.Label("UI Root/CouponUI/EnterCode/Input/CodeLabel2"));
		string log = Play.Log(() => Play.Run("click UI Root/CouponUI/Button_Confirm"));
		Assert.Contains("code Invalid", log);
		Assert.True(Play.PopupOpen());
		Assert.Equal("This code is not valid.", Play.Label("UI Root/PopupWindow/UIAnchor/TextLabel"));
		// After an invalid code the input is emptied and no cash is paid.
		Assert.Equal("", Play.Label("UI Root/CouponUI/EnterCode/Input/InputField/Label"));
		Assert.Equal(0, GameDataManager.GetCash());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void KeyboardTakesSixteenCharactersAndConfirmNeedsAllOfThem()
	{
		MainMenu(Rewarded);
		Play.Run("click UI Root/TopUIAnchor/Event_Facebook");
		Play.Run("click UI Root/CouponUI/EnterCode/Input/InputField");
		Type("ABCD1234QWERTYUIO");
		// The 17th character "O" is dropped: input stops at 16, and only then is confirm enabled.
		Assert.Equal("ABCD1234QWERTYUI", Play.Label("UI Root/CouponUI/EnterCode/Input/InputField/Label"));
		Assert.True(GameObject.Find("UI Root/CouponUI/Button_Confirm").GetComponent<UIButton>().isEnabled);

		// One tap of backspace takes one character, and confirm is off again.
		Play.Run("click " + Keys + "BS_B");
		Play.Run("wait 1");
		Assert.Equal("ABCD1234QWERTYU", Play.Label("UI Root/CouponUI/EnterCode/Input/InputField/Label"));
		// With 15 characters the last group holds three, "TYU".
		Assert.Equal("TYU", Play.Label("UI Root/CouponUI/EnterCode/Input/CodeLabel3"));
		// A disabled confirm can't take the click, so Play.Run throws.
		Assert.Throws<ArgumentException>(() => Play.Run("click UI Root/CouponUI/Button_Confirm"));

		// A tap outside the keyboard puts it away.
		Play.Run("click UI Root/CouponUI/Button_Facebook");
		Play.Run("wait 0.5");
		Assert.Null(Play.Shown("UI Root/CustomKeyboard(Clone)"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ListedCouponPastItsDatesIsExpiredAndAUsedOneIsInvalid()
	{
		// The game's codes in Constants all ended in 2015-2016 (the rewarded branch needs a date
		// inside a code's range, so it is not reachable today).
		string code = Constants._couponCode[0];
		// Coupon 1 is seeded as already used through its "IsCouponUse" key.
		MainMenu(Rewarded + ",\"IsCouponUse" + Constants._couponCode[1] + "\":\"i:1\"");
		Play.Run("click UI Root/TopUIAnchor/Event_Facebook");
		Play.Run("click UI Root/CouponUI/EnterCode/Input/InputField");
		Type(code);
		Play.Run("click UI Root/CouponUI/Button_Confirm");
		Assert.Equal("This code has expired.", Play.Label("UI Root/PopupWindow/UIAnchor/TextLabel"));
		// An expired code is not marked as used.
		Assert.Equal(0, PlayerPrefs.GetInt("IsCouponUse" + code, 0));
		Play.Run("click UI Root/PopupWindow/UIAnchor/OKButton");

		Play.Run("click UI Root/CouponUI/EnterCode/Input/InputField");
		Type(Constants._couponCode[1]);
		string log = Play.Log(() => Play.Run("click UI Root/CouponUI/Button_Confirm"));
		// A used code is logged as such but the player only sees it as invalid, and no cash is
		// paid.
		Assert.Contains("Already use", log);
		Assert.Equal("This code is not valid.", Play.Label("UI Root/PopupWindow/UIAnchor/TextLabel"));
		Assert.Equal(0, GameDataManager.GetCash());
		Assert.Empty(Engine.Exceptions);
	}

	// ---- ranking ----

	[Fact]
	public void PostedScoreShowsInTheWeeklyWorldAndFriendTabs()
	{
		MainMenu(Menu);
		// One frame is played before the ranking opens.
		PlugInManager.GetInstance().ReportMyScore(987654321, null);
		Engine.Frame();
		Play.Run("click UI Root/BottomUIAnchor/GameCenterButton");
		Play.Run("wait 0.2");
		Assert.Equal("Weekly", Play.Label("UI Root/RankingUI/TopUIAnchor/Label_Title"));
		// The only score posted ranks first.
		Assert.Equal("1", Play.Label("UI Root/RankingUI/TopUIAnchor/Label_MyRank_Num"));
		foreach (string tab in new[] { "Weekly", "World", "Friends" })
		{
			Play.Run("click UI Root/RankingUI/TopUIAnchor/Button_" + tab);
			Play.Run("wait 0.2");
			// The first child of each tab's scroll view is the top line; it shows the posted
			// distance with an "m" suffix and the "rank_line_type3" sprite, and the tab's
			// indicator panel is hidden.
			Transform first = GameObject.Find("UI Root/RankingUI/" + tab + "RankScrollView").transform.GetChild(0);
			Assert.Equal("987654321m", first.Find("Label_Distance").GetComponent<UILabel>().text);
			Assert.Equal("rank_line_type3", first.GetComponent<UIButton>().normalSprite);
			Assert.Null(Play.Shown("UI Root/RankingUI/" + tab + "RankIndicatorPanel"));
		}
		Play.Run("click UI Root/RankingUI/TopUIAnchor/CloseButton");
		// Closing parks the ranking at x 5000 and leaves the main camera enabled.
		Assert.Equal(5000f, RankingUIController.GetSharedInstance().transform.localPosition.x);
		Assert.True(Camera.main.enabled);
		Assert.Empty(Engine.Exceptions);
	}

	// ---- sound settings ----

	[Fact]
	public void SoundVolumesAreSetSavedAndReloaded()
	{
		string save = MainMenu(Menu);
		Play.Run("click UI Root/BottomUIAnchor/SettingAnchor/DetailSettingButton");
		// Both sliders start at 50, and the numbers fit one percent per pixel: +25 gives 75, -30
		// gives 20, a volume of 0.2.
		Play.Run("drag UI Root/SoundSettingUI/BGMSliderBar/Thumb -30 0");
		Play.Run("drag UI Root/SoundSettingUI/SFXSliderBar/Thumb 25 0");
		Assert.Equal("75", Play.Label("UI Root/SoundSettingUI/SFXValueLabel"));
		Assert.Equal(0.2f, AudioManager.GetSharedInstance()._bgmVolume, 3);

		// Reopening on the same save restores both volumes from the saved data.
		Play.ToMainMenu(save);
		Assert.Equal(0.2f, GameDataManager.GetBGM_Volume(), 3);
		Assert.Equal(0.2f, AudioManager.GetSharedInstance()._bgmVolume, 3);
		Assert.Equal("75", Play.Label("UI Root/SoundSettingUI/SFXValueLabel"));

		// A double tap on a thumb puts it back to 50.
		Play.Run("click UI Root/SoundSettingUI/SFXSliderBar/Thumb");
		Play.Run("click UI Root/SoundSettingUI/SFXSliderBar/Thumb");
		Assert.Equal("50", Play.Label("UI Root/SoundSettingUI/SFXValueLabel"));
		Assert.Equal(0.5f, GameDataManager.GetSFX_Volume());
		Assert.Empty(Engine.Exceptions);
	}

	// ---- local notifications ----

	[Fact]
	public void DailyNotificationIsRegisteredForTomorrowNoon()
	{
		// The daily notice, id 0, is set for tomorrow, its fire time written as
		// year/month/day/hour/minute: 12:12.
		string log = Play.Log(() => MainMenu(Lobby));
		DateTime t = DateTime.Today.AddDays(1);
		string text = LocalizationManager.GetSharedInstance().GetScript("PUSH_DAILY", false);
		Assert.Contains("Android: RegistLocalNotification(0, " + t.ToString("MM-dd-yy") + ", Bike Runner, " + text
			+ ", " + t.Year + "/" + t.Month + "/" + t.Day + "/12/12)", log);

		// The starter pack notice takes id 1 and the given time, here 2030/1/2/3/4 for 3:04.
		log = Play.Log(() => LocalNotificationManager.GetSharedInstance().RegistStarterPackNoti(new DateTime(2030, 1, 2, 3, 4, 0)));
		Assert.Contains("RegistLocalNotification(1, 01-02-30, Bike Runner, "
			+ LocalizationManager.GetSharedInstance().GetScript("PUSH_STARTER_PACK", false) + ", 2030/1/2/3/4)", log);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RegistrationAskedAfterTheTutorialHoldsQuickStartAndRunsOnLeaving()
	{
		MainMenu(Rewarded + ",\"LocalNotiRegist\":\"i:1\"");
		// A pending registration holds the quick start button: the click can't be taken, so
		// Play.Run throws.
		Assert.Throws<ArgumentException>(() => Play.Run("click UI Root/QuickStartButton"));
		Play.Run("wait 0.2");
		// After 0.2 seconds the request flag has been cleared to 0, and the registration itself is
		// logged only when quick start leaves the menu.
		Assert.Equal(0, PlayerPrefs.GetInt("LocalNotiRegist", 1));
		string log = Play.Log(() =>
		{
			Play.Run("click UI Root/QuickStartButton");
			Play.Until(() => Application.loadedLevelName == "ShopScene", 2);
		});
		Assert.Contains("Android: RegistLocalNotification(0, ", log);
		Assert.Empty(Engine.Exceptions);
	}

	// ---- back key ----

	[Fact]
	public void BackKeyClosesTheTopPopupOnlyThenAsksToQuit()
	{
		MainMenu(Rewarded);
		Play.Run("click UI Root/TopUIAnchor/Event_Facebook");
		Play.Run("click UI Root/CouponUI/EnterCode/Input/InputField");
		Type("ABCD1234QWERTYUI");
		Play.Run("click UI Root/CouponUI/Button_Confirm");
		Assert.True(Play.PopupOpen());

		// Each back key closes only the top window: first the invalid code popup, while the coupon
		// window stays.
		Play.Run("key escape");
		Play.Run("wait 0.3");
		Assert.False(Play.PopupOpen());
		Assert.NotNull(GameObject.Find("UI Root/CouponUI"));

		Play.Run("key escape");
		Assert.Null(Play.Shown("UI Root/CouponUI"));

		// With nothing left open, the back key asks to quit, and OK raises the engine's quit flag.
		Play.Run("key escape");
		Assert.True(Play.PopupOpen());
		Assert.Equal("Quit", Play.Label("UI Root/PopupWindow/UIAnchor/TitleLabel"));
		Play.Run("click UI Root/PopupWindow/UIAnchor/OKButton");
		Assert.True(Engine.QuitRequested);
		Assert.Empty(Engine.Exceptions);
	}
}
