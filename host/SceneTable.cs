// The host's scene table: what each of the game's scenes holds. Scene files are not shipped, so each
// scene is the root objects (placeholders) and components that the game's code finds, by the names it
// finds them by; the rest of each screen is made by the placeholder rule (see README.md).
// Awake runs in the order the components are listed here, once the whole scene is built.
using System;
using UnityEngine;

public static class SceneTable
{
	public const string FirstScene = "CIScene";

	public static void Register()
	{
		// The nodes that the game searches for by name (Util.SearchHierarchyForNode) in prefab content.
		string[] bikeNodes = { "FrontBoostEffect", "RearBoostEffect", "Front_Friction_Point", "Back_Friction_Point" };
		for (int i = 0; i < 5; i++) Engine.PlaceholderNodes["Bike_" + i] = bikeNodes;
		Engine.PlaceholderNodes["Bike_5"] = new[] { "LeftBoostEffect", "RightBoostEffect", "LeftJetEffect", "RightJetEffect", "Front_Friction_Point", "Back_Friction_Point" };
		Engine.PlaceholderNodes["Bike_6"] = bikeNodes;
		Engine.PlaceholderNodes["ChasingCop"] = new[] { "SkidDust", "CarDustLeft", "CarDustRight" };
		// Challenge Road's falling trailers, by their prefabs' names (the code renames the copies).
		Engine.PlaceholderNodes["ChallengeRoadTrailler"] = Engine.PlaceholderNodes["ChallengeRoadTraillerBig"] = new[] { "FrontSpark", "RearSpark" };
		Prefabs();

		// The splash scene: CISceneManager on the UI root, LocalizationManager beside it.
		Engine.Scenes[FirstScene] = () =>
		{
			Engine.Placeholder("UI Root", typeof(UIRoot), typeof(CISceneManager));
			Engine.Placeholder("LocalizationManager", typeof(LocalizationManager));
		};

		// Loading screen before a run: spinner and tip under the UI root, the manager that loads PlayScene.
		Engine.Scenes["GameLoadingScene"] = () =>
		{
			Engine.Placeholder("UI Root", typeof(UIRoot));
			Engine.Placeholder("GameLoadingSceneManager", typeof(GameLoadingSceneManager));
		};

		// Loading screen between a run and the lobby: a spinner, then ShopScene.
		Engine.Scenes["MainLoadingScene"] = () =>
		{
			Engine.Placeholder("UI Root");
			Engine.Placeholder("MainLoadingSceneManager", typeof(MainLoadingSceneManager));
		};

		// The main menu: the 3D road behind (main camera with its weather children, the light) and the
		// menu UI with its popups (settings, credits, coupon, ranking, purchases' gold and cash panel).
		Engine.Scenes["MainMenuScene"] = () =>
		{
			Engine.Placeholder("Main Camera", typeof(Camera)).tag = "MainCamera";
			Engine.Placeholder("Directional light");
			GameObject ui = Engine.Placeholder("UI Root", typeof(UIRoot), typeof(MainMenuUIController));
			Child(ui, "GoldAndCashUIPanel", typeof(GoldAndCashUIPanelController));
			Child(ui, "PopupWindow", typeof(PopupWindowController));
			Child(ui, "SoundSettingUI", typeof(SoundSettingUIController));
			Child(ui, "CreditUI", typeof(CreditUIController));
			Child(ui, "CouponUI", typeof(CouponUIController));
			Child(ui, "RankingUI", typeof(RankingUIController));
		};

		// The run: the camera (woken first: the background reads it), the light and its theme values,
		// the game manager (before the run UI, which reads its tutorial flag), and the run UI with the
		// pause screen, popups and the collection strip (under the path the run UI finds it by).
		Engine.Scenes["PlayScene"] = () =>
		{
			Engine.Placeholder("Main Camera", typeof(Camera), typeof(CameraController)).tag = "MainCamera";
			Engine.Placeholder("Directional light", typeof(ThemeLightController));
			// The tile counts are inspector values; WheatField's last phase draws tiles 11 up to this count
			// (23 on, the truck tiles are picked apart), so the default of 1 would leave its bag empty.
			Engine.Placeholder("GameManager", typeof(GameManager)).GetComponent<GameManager>()._wheatFieldObjectTileCount = 23;
			GameObject ui = Engine.Placeholder("UI Root", typeof(UIRoot), typeof(GameUIController));
			Child(ui, "Panel/UIAnchor/CollectionUIAnchor", typeof(CollectionUIController));
			Child(ui, "PauseUI", typeof(PauseUIController));
			Child(ui, "GoldAndCashUIPanel", typeof(GoldAndCashUIPanelController));
			Child(ui, "PopupWindow", typeof(PopupWindowController));
			Child(ui, "SoundSettingUI", typeof(SoundSettingUIController));
			// The revive offer is hidden until a crash opens it.
			Child(ui, "Panel/UIAnchor/ReviveUI").SetActive(false);
		};

		// The lobby: the rider (with her clips' events) and the six bikes on their stands, found by name,
		// the lobby UI and its panels.
		Engine.Scenes["ShopScene"] = () =>
		{
			Engine.Placeholder("Main Camera", typeof(Camera)).tag = "MainCamera";
			Engine.Placeholder("Amanda", typeof(CharacterColorController), typeof(LobbyCharacterAnimationController));
			for (int i = 0; i < Constants._bikeCount; i++)
			{
				Engine.Placeholder("Bike_" + i, typeof(BikeColorController));
				Engine.Placeholder("BikePoint" + i);
			}
			GameObject ui = Engine.Placeholder("UI Root", typeof(UIRoot), typeof(ShopUIController));
			Child(ui, "LobbyUIPanel", typeof(LobbyBikeUIController));
			Child(ui, "GoldAndCashUIPanel", typeof(GoldAndCashUIPanelController));
			Child(ui, "PopupWindow", typeof(PopupWindowController));
			Child(ui, "StageSelectUI", typeof(StageSelectUIController)).GetComponent<StageSelectUIController>()._stageShortCutTexture = Textures(3 * Constants._stageCount);
			// The collection and the special bike popup stay active, parked aside until opened.
			Child(ui, "StageCollectionUI", typeof(StageCollectionUIController)).transform.localPosition = new Vector3(5000f, 0f, 0f);
			Child(ui, "GadgetShopUI", typeof(GadgetShopUIController));
			Child(ui, "SpecialBikeUnlockUI", typeof(SpecialBikeUnlockUIController)).transform.localPosition = new Vector3(3000f, 0f, 0f);
		};
	}

	// What the prefab files (not shipped) hold that the code relies on: the bikes' tag, the object type
	// of the pickups, obstacles and hazards that the code places, the vehicles' dodge zone, the item bubble
	// tiles, Halloween's ghost bombers, the object tiles' random spot, the result screen's stage select
	// previews, the lava track's floor and the tutorial tile's course markers, jumping board, dodge zone
	// and obstacle.
	static void Prefabs()
	{
		for (int i = 0; i <= Constants._bikeCount; i++) Prefab("Prefab/Bike/Bike_" + i).tag = "PlayerBikeTag";
		Typed("Prefab/Object/Common/BigCoin", ObjectManager.ObjectType.KingCoin, true);
		Typed("Prefab/Object/Common/CoinSack", ObjectManager.ObjectType.CoinSack, true);
		Typed("Prefab/Object/Common/BoostCharger", ObjectManager.ObjectType.BoostCharger, true);
		Typed("Prefab/Object/Common/MysteryBox", ObjectManager.ObjectType.MysteryBox, true).AddComponent<ItemBubbleController>();
		Typed("Prefab/Coll_Item/CollectionItem", ObjectManager.ObjectType.CollectionItem, true);
		// Item bubbles: the mystery box tile's three boxes, one a lane; Halloween's three ghosts that carry one.
		GameObject boxes = Prefab("Prefab/Background/ObjectTile/MysteryBoxTile");
		boxes.AddComponent<MysteryBoxTileController>();
		GameObject ghosts = Prefab("Prefab/Background/ObjectTile/GraveyardItemBubbleTile");
		ghosts.AddComponent<GraveyardItemBubbleTileController>();
		for (int i = 0; i < 3; i++)
		{
			Bubble(boxes, "MysteryBox" + i).transform.localPosition = new Vector3(-3 + i * 3, 1, 0);
			Bubble(ghosts, "ItemBubbleGhost" + i);
		}
		// Halloween's ghost bombers (GhostBomberController moves the Ghost node) and what each drops.
		Typed("Prefab/Object/GraveyardTheme/GhostBomber_CoinSack", ObjectManager.ObjectType.GhostCoinSack, true).AddComponent<GhostBomberController>();
		Typed("Prefab/Object/GraveyardTheme/GhostBomber_Pumkin", ObjectManager.ObjectType.BreakPumpkin, true).AddComponent<GhostBomberController>();
		Typed("Prefab/Object/GraveyardTheme/GhostBomber_Curse", ObjectManager.ObjectType.CursePool, true).AddComponent<GhostBomberController>();
		foreach (string board in new[] { "WheatFieldTheme/WheatField_", "JungleTheme/Jungle_", "RailroadTheme/Railroad_", "LavaTrackTheme/LavaTheme", "SnowVilleTheme/SnowVille_", "GraveyardTheme/Graveyard_" })
			Typed("Prefab/Object/" + board + "JumpingBoard", ObjectManager.ObjectType.JumpingBoard, true);
		Vehicle("Prefab/Object/WheatFieldTheme/Truck0", ObjectManager.ObjectType.WheatFieldTruck);
		Vehicle("Prefab/Object/WheatFieldTheme/Truck1", ObjectManager.ObjectType.WheatFieldTruck);
		Vehicle("Prefab/Object/JungleTheme/Bison", ObjectManager.ObjectType.Bison);
		Typed("Prefab/Object/JungleTheme/RollingStone0", ObjectManager.ObjectType.JungleRollingStone, false);
		Typed("Prefab/Object/JungleTheme/RollingStone1", ObjectManager.ObjectType.JungleRollingStone, false);
		Vehicle("Prefab/Object/RailroadTheme/NormalTrainHead", ObjectManager.ObjectType.RailwayTrain);
		Vehicle("Prefab/Object/RailroadTheme/TrainBody", ObjectManager.ObjectType.RailwayTrain);
		Vehicle("Prefab/Object/RailroadTheme/ExpressTrainHead", ObjectManager.ObjectType.RailwayExpressTrain);
		Vehicle("Prefab/Object/RailroadTheme/ExpressTrainBody", ObjectManager.ObjectType.RailwayExpressTrain);
		Vehicle("Prefab/Object/SnowVilleTheme/SnowplowCar", ObjectManager.ObjectType.SnowplowCar);
		// Hazards the code places itself: the lava tunnel's geysers, Halloween's caskets, Challenge Road's
		// chasing cops and SWAT cars (the two bodies that SWATController drives).
		Typed("Prefab/Object/LavaTrackTheme/LavaCrater", ObjectManager.ObjectType.LavaGeyser, true);
		Typed("Prefab/Object/GraveyardTheme/CatacombCasket", ObjectManager.ObjectType.CatacombCasket, false);
		Typed("Prefab/Object/ChallengeRoadTheme/ChasingCop", ObjectManager.ObjectType.ChallengeRoadCop, false);
		GameObject swat = Prefab("Prefab/Object/ChallengeRoadTheme/SwatCar");
		foreach (string car in new[] { "BigSWAT", "SmallSWAT" })
			Typed(swat.transform.Find(car).gameObject, ObjectManager.ObjectType.ChallengeRoadSwat, false);
		Prefab("Prefab/UI/StageSelectUIAnchor").AddComponent<StageSelectUIController>()._stageShortCutTexture = Textures(3 * Constants._stageCount);
		// The lava track: each piece the code lays as track is floor (a lane 3.2 wide, a piece 20 long);
		// a collapsed piece spans the two lanes beside the whole one.
		Floor("StraightTrack", 0, 1);
		Floor("BreakTrack0", 0, 1);
		Floor("BreakTrack1", 0, 1);
		Floor("LeftCollapsedTrack", -1.6f, 2);
		Floor("RightCollapsedTrack", 1.6f, 2);
		// Each object tile holds a random spot, which the code makes a boost charger or a collection item.
		string tiles = "Prefab/Background/ObjectTile/";
		for (int i = 0; i < 35; i++) Spot(tiles + "Wheat/Tile" + i);
		for (int i = 0; i < 11; i++) Spot(tiles + "Graveyard/forest/Tile" + i);
		for (int i = 0; i < 7; i++) Spot(tiles + "Graveyard/Reaper/Tile" + i);
		for (int i = 0; i < 3; i++) Spot(tiles + "SnowVille/Cyclone/Tile" + i);
		foreach (string themeTile in new[] { "Jungle/Tile0", "Jungle/JungleCowTile", "Railroad/Tile0", "Lava/Tile0", "SnowVille/Tile0" })
			Spot(tiles + themeTile);

		GameObject tile = Prefab("Prefab/Background/ObjectTile/Tutorial/TutorialTile");
		foreach (TutorialEventTriggerController.TutorialEventTriggerType type in Enum.GetValues(typeof(TutorialEventTriggerController.TutorialEventTriggerType)))
			Node(tile, type.ToString(), true).AddComponent<TutorialEventTriggerController>()._triggerType = type;
		Node(tile, "WheatFieldTruck", true).AddComponent<TrainCollisionController>();
		Node(tile, "JumpingBoard", true).AddComponent<ObjectController>()._objectType = ObjectManager.ObjectType.JumpingBoard;
		Node(tile, "Obstacle", false).AddComponent<ObjectController>()._objectType = ObjectManager.ObjectType.DamagedCar;
	}

	static GameObject Prefab(string path) { return (GameObject)Resources.Load(path); }

	static GameObject Typed(string path, ObjectManager.ObjectType type, bool pickup) { return Typed(Prefab(path), type, pickup); }

	static GameObject Typed(GameObject go, ObjectManager.ObjectType type, bool pickup)
	{
		go.AddComponent<ObjectController>()._objectType = type;
		go.AddComponent<BoxCollider>().isTrigger = pickup;
		go.AddComponent<Rigidbody>().isKinematic = true;
		return go;
	}

	// A vehicle is solid (a hit hurts); its dodge zone beside it is a trigger, which reports to the
	// vehicle's body (TrainCollisionController, where the code adds one).
	static void Vehicle(string path, ObjectManager.ObjectType type) { Node(Typed(path, type, false), "EvadeTrigger", true); }

	// An item bubble of a tile: a mystery box pickup whose icons the placeholder rule makes.
	static GameObject Bubble(GameObject tile, string name)
	{
		GameObject go = Typed(tile.transform.Find(name).gameObject, ObjectManager.ObjectType.MysteryBox, true);
		go.AddComponent<ItemBubbleController>();
		return go;
	}

	static void Floor(string piece, float x, int lanes)
	{
		BoxCollider floor = Prefab("Prefab/Background/Road/LavaTheme/" + piece).AddComponent<BoxCollider>();
		floor.center = new Vector3(x, -0.5f, 10);
		floor.size = new Vector3(3.2f * lanes, 1, 20);
	}

	static void Spot(string tile)
	{
		GameObject spot = Prefab(tile).transform.Find("RandomSpot").gameObject;
		spot.AddComponent<ObjectController>()._objectType = ObjectManager.ObjectType.RandomSpot;
		spot.AddComponent<RandomSpotController>();
	}

	// A node of a prefab that holds only what it is given (no placeholder: the rider's touch finds no
	// pickup on it).
	static GameObject Node(GameObject prefab, string name, bool trigger)
	{
		GameObject go = prefab.transform.Find(name).gameObject;
		go.isPlaceholder = false;
		go.AddComponent<BoxCollider>().isTrigger = trigger;
		if (!trigger) go.AddComponent<Rigidbody>().isKinematic = true;
		return go;
	}

	// A child of a scene root (made by the placeholder rule) with these components.
	static GameObject Child(GameObject root, string path, params Type[] components)
	{
		GameObject go = root.transform.Find(path).gameObject;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// Blank textures for a scene's texture lists (the art is not shipped).
	static Texture2D[] Textures(int count)
	{
		Texture2D[] list = new Texture2D[count];
		for (int i = 0; i < count; i++) list[i] = new Texture2D();
		return list;
	}
}
