using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorial run, the run, pause, revive and the result.
public class RunTests
{
	const string Cleared = "\"IsTutorialClear\":\"i:1\",\"IsLobbyTutorialClear\":\"i:1\"";
	const string Top = "UI Root/Panel/UIAnchor/GameUIAnchor/TopUIAnchor/";
	const string Revive = "UI Root/Panel/UIAnchor/ReviveUI/";
	const string Tutorial = "UI Root/Panel/TutorialUI(Clone)/";
	const string Tile = "ObjectManager/ObjectAnchor/ObjectTile0/";
	const string Result = "UI Root/Panel/ResultUIAnchor(Clone)/";

	static PlayerController Player { get { return PlayerController.GetSharedInstance(); } }
	static GameManager Game { get { return GameManager.GetSharedInstance(); } }
	static bool Active(string path) { return GameObject.Find(path) != null; }
	static BackgroundManager.BackgroundTheme Theme { get { return BackgroundManager.GetSharedInstance().GetBackgroundTheme(); } }

	static void PlayScene()
	{
		Play.Until(() => Application.loadedLevelName == "PlayScene", 8);
		Engine.Frame();
	}

	// A run of the given stage, started as a player does: main menu, quick start, the lobby's stage select.
	static void StartRun(string prefs = "", int stage = 0)
	{
		Play.ToMainMenu(Play.SaveWith(Cleared + prefs));
		Play.Run("wait 0.5");
		Play.Run("click UI Root/QuickStartButton");
		Play.Until(() => Application.loadedLevelName == "ShopScene", 3);
		Play.Run("wait 0.5");
		Play.Run("click UI Root/LobbyUIPanel/CenterAnchor/NextButton");
		Play.Run("wait 1");
		Play.Run("click UI Root/StageSelectUI/Scroll View/Grid/StageSelectButton" + stage);
		PlayScene();
		Play.Until(() => Active(Top + "PauseButton"), 10);
	}

	// Rides past the stage's end line, as far as the game reads it (the rider's z in the stage).
	static void NextStage()
	{
		BackgroundManager.BackgroundTheme theme = Theme;
		Player.transform.position = new Vector3(0, 0, 5001);
		Play.Until(() => Theme != theme, 3);
		Play.Run("wait 0.5");
	}

	// Hits the obstacles that come (the wheat field's trucks, the jungle's rolling stones) until HP is 0.
	static void Crash()
	{
		string[] obstacles = { "LeftTruck0", "RightTruck0", "RollingStone0(Clone)", "RollingStone1(Clone)" };
		while (Player.GetPlayerHp() > 0)
		{
			Play.Until(() => Array.Exists(obstacles, Active), 15);
			Play.Run("contact Player/Bike | " + Array.Find(obstacles, Active));
			Play.Run("wait 1.6");
		}
	}

	// Rides to the first object tile that holds the named object, or whose random spot became it (the
	// tiles ahead are hidden until the rider nears them), until that object shows.
	static void RideTo(string name)
	{
		Transform tile = GameObject.Find("ObjectManager/ObjectAnchor").transform.Cast<Transform>()
			.First(t => t.Cast<Transform>().Any(c => c.name == name || c.name == "RandomSpot" && c.Cast<Transform>().Any(g => g.name == name)));
		Player.transform.position = new Vector3(0, 0, tile.position.z - 30);
		Play.Until(() => Active(name), 5);
	}

	// The tutorial's obstacle step: steer right at its prompt, then hit the obstacle all the same.
	static void CrashIntoTheObstacle()
	{
		Play.Run("contact Player | " + Tile + "AvoidObstablesEventTrigger");
		Play.Run("wait 1.2");
		Play.Run("press " + Tutorial + "RightMoveButton");
		Play.Run("release " + Tutorial + "RightMoveButton");
		Play.Run("contact Player/Bike | " + Tile + "Obstacle");
	}

	// The offer runs out; the result counts up its figures.
	static void WaitForResult()
	{
		Play.Until(() => Game.GetGameState() == GameManager.GameState.ResultAction, 12);
		Play.Run("wait 8");
	}

	// The run also cleared today's quest (ride the wheat field): its card waits for OK.
	static void CloseQuestCard()
	{
		Play.Until(() => Active("UI Root/Panel/DailyQuestUIPanel(Clone)/OKButton"), 20);
		Play.Run("click UI Root/Panel/DailyQuestUIPanel(Clone)/OKButton");
	}

	// ---- the tutorial run ----

	[Fact]
	public void TutorialStepsFollowTheCourseAndGiveTheBikeThenTheMainMenu()
	{
		Play.Start();
		PlayScene();
		Assert.True(Game._isTutorial);
		Assert.Equal(6, Player.GetBikeIndex());

		Play.Run("contact Player | " + Tile + "WaitMoveLeftEventTrigger");
		Assert.Equal("Hold left or right to steer.", Play.Label(Tutorial + "0_Tutorial_Script_Label"));
		Assert.Equal(0, Time.timeScale);
		Play.Run("wait 1.2");
		Play.Run("press " + Tutorial + "LeftMoveButton");
		Assert.Equal(1, Time.timeScale);
		Play.Run("release " + Tutorial + "LeftMoveButton");

		// A crash while dodging restarts the step at z 760 on the left lane; the tutorial's HP never runs out.
		CrashIntoTheObstacle();
		Play.Run("wait 1.1");
		Assert.Equal(-3f, Player.transform.position.x);
		Assert.InRange(Player.transform.position.z, 760f, 770f);
		Assert.Equal(100, Player.GetPlayerHp());
		Play.Run("wait 0.5");

		string tile = "ObjectManager/ObjectAnchor/ObjectTile1/";
		Play.Run("contact Player | " + tile + "GetCoinEventTrigger");
		Play.Run("wait 0.5");
		Play.Run("press " + Tutorial + "LeftMoveButton");
		Play.Run("release " + Tutorial + "LeftMoveButton");
		Play.Run("contact Player | " + tile + "Coin");
		Assert.Equal(1, Game.GetEarnedGold());

		// Dodging the truck fills the last quarter of the gauge: the boost starts.
		Play.Run("contact Player | " + tile + "WaitAvoidWheatFieldTruckEventTrigger");
		Play.Run("wait 1.2");
		Play.Run("press " + Tutorial + "LeftMoveButton");
		Play.Run("release " + Tutorial + "LeftMoveButton");
		Play.Run("contact Player/Bike | " + tile + "WheatFieldTruck");
		Play.Run("wait 0.3");
		Assert.True(Player.GetIsBoost());

		Play.Run("contact Player | " + tile + "TutorialEndEventTrigger");
		Assert.Equal("Magnum", Play.Label(Tutorial + "UnlockUI(Clone)/UIAnchor/NameLabel"));
		Play.Run("click " + Tutorial + "UnlockUI(Clone)/UIAnchor/OKButton");
		Play.Run("click UI Root/Panel/TutorialCompleteWindowAnchor(Clone)/UIAnchor/OKButton");
		Play.Until(() => Application.loadedLevelName == "MainMenuScene", 5);
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		Assert.True(GameDataManager.GetIsTutorialClear());
		Assert.Equal(0, GameDataManager.GetSelectedBikeIndex());
		Assert.Equal(5000, GameDataManager.GetGold());
		Assert.Equal(10, GameDataManager.GetCash());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SkipEndsTheFrozenTutorialWithTheSameRewardOnce()
	{
		Play.Start();
		PlayScene();
		Play.Run("contact Player | " + Tile + "WaitMoveLeftEventTrigger");
		Play.Run("click " + Tutorial + "Button_Skip");
		Assert.Equal(1, Time.timeScale);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<UnlockUIController>());
		Assert.Null(GameObject.Find(Tile + "TutorialEndEventTrigger"));
		Assert.Equal(5000, GameDataManager.GetGold());
		Assert.True(GameDataManager.GetIsTutorialClear());
		// The prompt's steering, due a second later, stays off.
		Play.Run("wait 1.2");
		Assert.False(GameObject.Find(Tutorial + "LeftMoveButton").GetComponent<UIButton>().isEnabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SkipDuringACrashBlackoutLeavesTheRiderAndTheTilesAsTheyAre()
	{
		Play.Start();
		PlayScene();
		Play.Run("contact Player | " + Tile + "WaitMoveLeftEventTrigger");
		Play.Run("wait 1.2");
		Play.Run("press " + Tutorial + "LeftMoveButton");
		Play.Run("release " + Tutorial + "LeftMoveButton");
		CrashIntoTheObstacle();
		Play.Run("wait 0.5");
		Play.Run("click " + Tutorial + "Button_Skip");
		Play.Run("wait 1");
		// The step is not laid again, nor is the rider put back at its start on the left lane.
		Assert.Null(GameObject.Find("ObjectManager/ObjectAnchor/ObjectTile1"));
		Assert.NotEqual(-3f, Player.transform.position.x);
		Assert.Equal(5000, GameDataManager.GetGold());
		Assert.Empty(Engine.Exceptions);
	}

	// ---- the run ----

	[Fact]
	public void RunFromQuickStartCountsDistanceAndChangesThemeAtTheStageEnd()
	{
		StartRun();
		Assert.False(Game._isTutorial);
		Assert.Equal(BackgroundManager.BackgroundTheme.WheatField, Theme);
		Play.Run("wait 3");
		Assert.True(int.Parse(Play.Label(Top + "DistanceLabel")) > 50);

		NextStage();
		Assert.Equal(BackgroundManager.BackgroundTheme.JungleForest, Theme);
		Assert.Equal(2, Game.GetRunPhase());
		Assert.InRange(Player.transform.position.z, 0f, 30f);
		Assert.InRange(Game.GetRunDistance(), 5000f, 5030f);
		Assert.Equal("Stage 2", Play.Label("UI Root/Panel/UIAnchor/CinematicUIAnchor/StageLabel"));
		for (int i = 0; i < 4; i++) NextStage();
		Assert.Equal(BackgroundManager.BackgroundTheme.HalloweenFestival, Theme);
		// Challenge Road's falling trailers are built on entering it; its chasing cop (40 HP) and SWAT
		// car (100 HP) come and are solid.
		NextStage();
		Assert.Equal(BackgroundManager.BackgroundTheme.ChallengeRoad, Theme);
		Play.Until(() => Active("ChasingCop(Clone)"), 15);
		Play.Run("contact Player/Bike | ChasingCop(Clone)");
		Assert.Equal(60, Player.GetPlayerHp());
		Play.Run("wait 1.6");
		string[] swat = { "BigSWAT", "SmallSWAT" };
		Play.Until(() => Array.Exists(swat, Active), 20);
		Play.Run("contact Player/Bike | " + Array.Find(swat, Active));
		Assert.Equal(0, Player.GetPlayerHp());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HalloweenGhostsCarryItemsAndBombersDropGoldAPumpkinOrACurse()
	{
		StartRun(",\"LastPlayingStage\":\"i:5\",\"StageUnlockIndex\":\"i:5\"", 5);
		Assert.Equal(BackgroundManager.BackgroundTheme.HalloweenFestival, Theme);
		RideTo("ItemBubbleGhost0");
		GameObject.Find("ItemBubbleGhost0").GetComponent<ItemBubbleController>().SetFixedItem(PlayerController.ItemType.Ruby);
		Play.Run("contact Player | ItemBubbleGhost0");
		Play.Run("wait 3");
		Assert.Equal(1, Game.GetEarnedCash());

		Player.transform.position = new Vector3(0, 0, 4300);
		Play.Until(() => Active("GhostBomber_Curse(Clone)"), 10);
		Play.Run("contact Player | GhostBomber_CoinSack(Clone)");
		Play.Run("wait 3");
		Assert.Equal(30, Game.GetEarnedGold());
		Play.Run("contact Player | GhostBomber_Pumkin(Clone)");
		Assert.Equal(70, Player.GetPlayerHp());
		Play.Run("wait 1.5");
		Play.Run("contact Player | GhostBomber_Curse(Clone)");
		Assert.Equal(1, CharacterInfoManager.GetSharedInstance()._curse[(int)Theme]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MoveButtonsSteerBetweenLanesAndABoardJumps()
	{
		StartRun();
		Play.Run("wait 2");
		Play.Run("press UI Root/Panel/LeftMoveButton");
		Play.Run("wait 1");
		Assert.Equal(-3.3f, Player.transform.position.x);
		Play.Run("press UI Root/Panel/RightMoveButton");
		Play.Run("release UI Root/Panel/LeftMoveButton");
		Play.Run("wait 0.2");
		float x = Player.transform.position.x;
		Assert.True(x > -3.3f);
		Play.Run("release UI Root/Panel/RightMoveButton");
		Play.Run("wait 0.2");
		Assert.Equal(x, Player.transform.position.x, 1);

		// The first tile holds a jumping board: its arch is cleared in the air, then the bike lands.
		Play.Run("contact Player | " + Tile + "WheatField_JumpingBoard(Clone)");
		Play.Run("wait 0.3");
		Assert.Equal(PlayerController.PlayerState.Jump, Player.GetPlayerState());
		Assert.True(Player.transform.position.y > 3);
		Play.Run("wait 1.2");
		Assert.Equal(PlayerController.PlayerState.Run, Player.GetPlayerState());
		Assert.Equal(0f, Player.transform.position.y);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FourBoostChargersStartTheBoostWhichDrainsAndPaysItsGold()
	{
		StartRun();
		Play.Run("wait 1");
		for (int i = 0; i < 4; i++)
		{
			ObjectManager.GetSharedInstance().LoadSingleBoostCharger(ObjectManager.GetSharedInstance().transform, Player.transform.position);
			Play.Run("contact Player | BoostCharger");
		}
		Assert.True(Player.GetIsBoost());
		Assert.Equal(PlayerController.PlayerState.Fever, Player.GetPlayerState());
		Play.Run("contact Player | " + Tile + "Coin");
		Assert.Equal(0, Game.GetEarnedGold());
		Play.Until(() => !Player.GetIsBoost(), 10);
		Assert.Equal(PlayerController.PlayerState.Run, Player.GetPlayerState());
		Assert.Equal("0%", Play.Label(Top + "FeverPointGauge/FeverPercentageLabel"));
		Play.Run("wait 3");
		Assert.Equal(5, Game.GetEarnedGold());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RandomSpotsHoldABoostChargerAndTheStageCollectionItem()
	{
		StartRun();
		RideTo("BoostCharger");
		Play.Run("contact Player | BoostCharger");
		Assert.Equal("25%", Play.Label(Top + "FeverPointGauge/FeverPercentageLabel"));

		RideTo("CollectionItem(Clone)");
		Play.Run("contact Player | CollectionItem(Clone)");
		Assert.Single(CharacterInfoManager.GetSharedInstance()._collectionList[0], found => found);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ItemsFromTheMysteryBoxTile()
	{
		StartRun();
		Play.Run("wait 1");
		RideTo("MysteryBox0");
		// Each box shows its items in turn; these two are caught on the ruby and the fever trailer.
		GameObject.Find("MysteryBox0").GetComponent<ItemBubbleController>().SetFixedItem(PlayerController.ItemType.Ruby);
		GameObject.Find("MysteryBox1").GetComponent<ItemBubbleController>().SetFixedItem(PlayerController.ItemType.FeverTruck);
		Play.Run("contact Player | MysteryBox0");
		Play.Run("wait 3");
		Assert.Equal(1, Game.GetEarnedCash());
		Assert.Equal("1", Play.Label(Top + "BuckCountLabel"));

		// The fever trailer drives in; the rider drafts behind it, shielded, then it leaves.
		Play.Run("contact Player | MysteryBox1");
		Play.Run("wait 5");
		Assert.Equal(CameraController.CameraState.FeverTruck, CameraController.GetSharedInstance().GetCameraState());
		Assert.True(Player.GetIsUnbeatable());
		Play.Run("wait 12");
		Assert.False(Player.GetIsUnbeatable());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void VolcanoTrackHoldsTheBikeAndLavaBeyondItDropsIt()
	{
		StartRun(",\"LastPlayingStage\":\"i:3\",\"StageUnlockIndex\":\"i:3\"", 3);
		Assert.Equal(BackgroundManager.BackgroundTheme.VolcanoTunnel, Theme);
		Play.Until(() => Player.transform.position.z > 300, 15);
		Assert.Equal(PlayerController.PlayerState.Run, Player.GetPlayerState());
		Player.transform.position = new Vector3(0, 0, 4100);
		Play.Run("wait 0.1");
		Assert.Equal(PlayerController.PlayerState.Fall, Player.GetPlayerState());
		Assert.Equal(0, Player.GetPlayerHp());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void VolcanoEndsInABoardAndASkyBoostToTheSnowStorm()
	{
		StartRun(",\"LastPlayingStage\":\"i:3\",\"StageUnlockIndex\":\"i:3\"", 3);
		// Ridden fast (the road is laid a tile a frame) over the pieces laid as track, to the last break,
		// whose board leads to a sky boost.
		for (float z = 0; Player.transform.position.z < 4010; z += 8)
		{
			Player.transform.position = new Vector3(0, 0, z);
			Engine.Frame();
		}
		Assert.Equal(PlayerController.PlayerState.Run, Player.GetPlayerState());
		Play.Run("contact Player | LavaThemeJumpingBoard(Clone)");
		Play.Run("wait 0.5");
		Play.Run("contact Player | MysteryBox");
		Play.Until(() => Theme == BackgroundManager.BackgroundTheme.SnowStorm, 40);
		Assert.Equal(BackgroundManager.BackgroundTheme.SnowStorm, Theme);
		Assert.Empty(Engine.Exceptions);
	}

	// ---- damage, crash and revive ----

	[Fact]
	public void DodgeFillsTheGaugeContactDamageShieldsThenHpZeroCrashesAndOffersRevive()
	{
		StartRun();
		Play.Until(() => Active("LeftTruck0") || Active("RightTruck0"), 15);
		string truck = Active("LeftTruck0") ? "LeftTruck0" : "RightTruck0";
		// Passing the truck: its dodge zone counts a dodge once the rider is still riding.
		Play.Run("contact Player/Bike | TruckController/" + truck.Replace("0", "/") + truck + "/EvadeTrigger");
		Play.Run("wait 0.3");
		Assert.Equal("25%", Play.Label(Top + "FeverPointGauge/FeverPercentageLabel"));
		Assert.Equal(0, Game.GetEarnedGold());
		Play.Run("contact Player/Bike | " + truck);
		Assert.Equal("50/100", Play.Label(Top + "HealthPointGauge/HealthPointLabel"));
		Play.Run("contact Player/Bike | " + truck);
		Assert.Equal(50, Player.GetPlayerHp());
		Play.Run("wait 1.6");
		Play.Run("contact Player/Bike | " + truck);
		Assert.Equal(PlayerController.PlayerState.Crashed, Player.GetPlayerState());
		Assert.Equal(GameManager.GameState.Revive, Game.GetGameState());
		Play.Run("wait 5.1");
		Assert.Equal("2", Play.Label(Revive + "ReviveButton/Label"));
		Assert.True(Active(Revive + "ReviveVungleButton"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ReviveWithTooLittleCashOpensTheShopThenCashOrAnAdRevives()
	{
		StartRun(",\"Cash\":\"i:1\"");
		Crash();
		Play.Until(() => Active(Revive + "ReviveButton"), 6);
		Play.Run("click " + Revive + "ReviveButton");
		Assert.Equal(1, GameDataManager.GetCash());
		Assert.Equal(0, Player.GetPlayerHp());
		// The shop opens and the offer's countdown waits for it.
		Play.Run("wait 7");
		Assert.Equal(GameManager.GameState.Revive, Game.GetGameState());

		GameDataManager.SetCash(5);
		Play.Run("click " + Revive + "ReviveButton");
		Assert.Equal(3, GameDataManager.GetCash());
		Assert.Equal(100, Player.GetPlayerHp());
		Assert.Equal(GameManager.GameState.Playing, Game.GetGameState());

		// The second offer costs more and has no ad; the first offer's ad revives for free.
		Crash();
		Play.Until(() => Active(Revive + "ReviveButton"), 6);
		Assert.Equal("4", Play.Label(Revive + "ReviveButton/Label"));
		Assert.False(Active(Revive + "ReviveVungleButton"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AdRevivesAndSkippingEndsTheRun()
	{
		StartRun();
		Crash();
		Play.Until(() => Active(Revive + "ReviveVungleButton"), 6);
		Play.Run("click " + Revive + "ReviveVungleButton");
		Play.Run("wait 0.1");
		Assert.Equal(100, Player.GetPlayerHp());
		Assert.Equal(1, Time.timeScale);

		Crash();
		Play.Until(() => Active(Revive + "BackgroundButton"), 6);
		// Each tap on the background cuts a second off the offer.
		while (Active(Revive + "BackgroundButton")) Play.Run("click " + Revive + "BackgroundButton");
		Assert.Equal(GameManager.GameState.ResultAction, Game.GetGameState());
		Assert.True(Active(Result + "CenterUIAnchor"));
		Assert.Empty(Engine.Exceptions);
	}

	// ---- pause ----

	[Fact]
	public void PauseStopsTimeResumesAfterACountdownAndGoesBackToMain()
	{
		StartRun();
		Play.Run("wait 1");
		Play.Run("click " + Top + "PauseButton");
		float z = Player.transform.position.z;
		Play.Run("wait 1");
		Assert.Equal(z, Player.transform.position.z);
		Assert.Equal(Play.Label(Top + "DistanceLabel"), Play.Label("UI Root/PauseUI/PauseUIAnchor/CurrentDistanceLabel"));

		Play.Run("click UI Root/PauseUI/PauseUIAnchor/BottomUIAnchor/SoundSettingButton");
		Assert.Equal(Vector3.zero, SoundSettingUIController.GetSharedInstance().transform.localPosition);
		Play.Run("click UI Root/SoundSettingUI/CloseButton");

		Play.Run("click UI Root/PauseUI/PauseUIAnchor/ResumeButton");
		Play.Run("wait 1.5");
		Assert.Equal(z, Player.transform.position.z);
		Play.Run("wait 2");
		Console.Error.WriteLine("DBG " + z + " " + Player.transform.position + " " + string.Join(",", GameObject.Find("ObjectManager/ObjectAnchor").transform.Cast<Transform>().Select(c => c.name)));
		Assert.True(Player.transform.position.z > z);

		Play.Run("key escape");
		Play.Run("click UI Root/PauseUI/PauseUIAnchor/BottomUIAnchor/HomeButton");
		Play.Run("click UI Root/PopupWindow/UIAnchor/OKButton");
		Play.Until(() => Application.loadedLevelName == "ShopScene", 5);
		Assert.Equal("ShopScene", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Engine.Exceptions);
	}

	// ---- the result ----

	[Fact]
	public void ResultSavesEarningsBestScoreMasteryAndTheReachedStage()
	{
		StartRun(",\"Gold\":\"i:100\"");
		Play.Run("contact Player | " + Tile + "Coin");
		NextStage();
		Player.transform.position = new Vector3(0, 0, 4310);
		Crash();
		WaitForResult();
		int best = GameDataManager.GetBestScore();
		Assert.InRange(best, 9300, 9900);
		Assert.Equal("1", Play.Label(Result + "CenterUIAnchor/BottomAnchor/GoldLabel"));
		Assert.True(GameDataManager.GetGold() >= 101);
		Assert.Equal(1, GameDataManager.GetStageUnlockIndex());
		Assert.Equal(1, GameDataManager.GetLastPlayingStageIndex());
		Assert.Equal(best, GameDataManager.GetBikeMasterDistance(0));

		// The reached stage's unlock popup holds the result until its OK; then the new record can be posted.
		Play.Until(() => UnityEngine.Object.FindObjectOfType<UnlockUIController>() != null, 5);
		Assert.Equal("Jungle Forest", Play.Label(Result + "CenterUIAnchor/UnlockUI(Clone)/UIAnchor/NameLabel"));
		Play.Run("click " + Result + "CenterUIAnchor/UnlockUI(Clone)/UIAnchor/OKButton");
		CloseQuestCard();
		Play.Until(() => Active(Result + "CenterUIAnchor/TopAnchor/PostingButton"), 8);
		Assert.True(Active(Result + "CenterUIAnchor/TopAnchor/PostingButton"));
		// The first way home offers the starter pack; closing it goes on to the lobby.
		Play.Run("click " + Result + "BottomUIAnchor/GoToMainButton");
		Assert.True(GameDataManager.GetIsStarterPackExpose());
		Play.Run("click UI Root/IAP_SHOP(Clone)/Button_Close");
		Play.Until(() => Application.loadedLevelName == "ShopScene", 5);
		Assert.Equal("ShopScene", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LowerScoreKeepsTheBestAndRetryOrMainLeaveTheResult()
	{
		StartRun(",\"BestScore\":\"i:9000\",\"GamePlayingCount\":\"i:1\"");
		Crash();
		WaitForResult();
		Assert.Equal(9000, GameDataManager.GetBestScore());
		Assert.Equal("9000", Play.Label(Result + "CenterUIAnchor/BottomAnchor/BestScoreLabel"));
		Assert.False(Active(Result + "CenterUIAnchor/TopAnchor/PostingButton"));
		// The second run's bonus popup, and the ad gift: a finished ad opens the reward view.
		CloseQuestCard();
		Play.Until(() => UnityEngine.Object.FindObjectOfType<BonusPopupUIController>() != null, 5);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<BonusPopupUIController>());
		Play.Run("click " + Result + "BottomUIAnchor/bt_Vungle");
		Play.Run("wait 0.1");
		Assert.True(Active(Result + "VungleViewReward_x(Clone)"));

		Play.Run("click " + Result + "BottomUIAnchor/RetryButton");
		Assert.False(Active(Result + "CenterUIAnchor"));
		Play.Run("wait 1");
		Play.Run("click UI Root/Panel/StageSelectUIAnchor(Clone)/Scroll View/Grid/StageSelectButton0");
		Play.Until(() => Application.loadedLevelName == "GameLoadingScene", 2);
		Assert.Equal("GameLoadingScene", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}
}
