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
		Engine.PlaceholderNodes["NormalFallingTrailler"] = Engine.PlaceholderNodes["BigFallingTrailler"] = new[] { "FrontSpark", "RearSpark" };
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
	// of the pickups and obstacles that the code places, the result screen's stage select previews, the lava track's floor (its breaking pieces
	// are gone before the rider reaches them, so only the whole track is floor) and the tutorial
	// tile's course markers, jumping board, dodge zone and obstacle.
	static void Prefabs()
	{
		for (int i = 0; i <= Constants._bikeCount; i++) Prefab("Prefab/Bike/Bike_" + i).tag = "PlayerBikeTag";
		Typed("Prefab/Object/Common/BigCoin", ObjectManager.ObjectType.KingCoin, true);
		Typed("Prefab/Object/Common/CoinSack", ObjectManager.ObjectType.CoinSack, true);
		Typed("Prefab/Object/Common/BoostCharger", ObjectManager.ObjectType.BoostCharger, true);
		Typed("Prefab/Object/Common/MysteryBox", ObjectManager.ObjectType.MysteryBox, true).AddComponent<ItemBubbleController>();
		foreach (string board in new[] { "WheatFieldTheme/WheatField", "JungleTheme/Jungle", "RailroadTheme/Railroad", "LavaTrackTheme/LavaTheme", "SnowVilleTheme/SnowVille", "GraveyardTheme/Graveyard" })
			Typed("Prefab/Object/" + board + "_JumpingBoard", ObjectManager.ObjectType.JumpingBoard, true);
		Typed("Prefab/Object/WheatFieldTheme/Truck0", ObjectManager.ObjectType.WheatFieldTruck, false);
		Typed("Prefab/Object/WheatFieldTheme/Truck1", ObjectManager.ObjectType.WheatFieldTruck, false);
		Typed("Prefab/Object/JungleTheme/Bison", ObjectManager.ObjectType.Bison, false);
		Typed("Prefab/Object/JungleTheme/RollingStone0", ObjectManager.ObjectType.JungleRollingStone, false);
		Typed("Prefab/Object/JungleTheme/RollingStone1", ObjectManager.ObjectType.JungleRollingStone, false);
		Typed("Prefab/Object/RailroadTheme/NormalTrainHead", ObjectManager.ObjectType.RailwayTrain, false);
		Typed("Prefab/Object/RailroadTheme/TrainBody", ObjectManager.ObjectType.RailwayTrain, false);
		Typed("Prefab/Object/RailroadTheme/ExpressTrainHead", ObjectManager.ObjectType.RailwayExpressTrain, false);
		Typed("Prefab/Object/RailroadTheme/ExpressTrainBody", ObjectManager.ObjectType.RailwayExpressTrain, false);
		Typed("Prefab/Object/SnowVilleTheme/SnowplowCar", ObjectManager.ObjectType.SnowplowCar, false);
		Prefab("Prefab/UI/StageSelectUIAnchor").AddComponent<StageSelectUIController>()._stageShortCutTexture = Textures(3 * Constants._stageCount);
		BoxCollider floor = Prefab("Prefab/Background/Road/LavaTheme/StraightTrack").AddComponent<BoxCollider>();
		floor.center = new Vector3(0, -0.5f, 10);
		floor.size = new Vector3(3.2f, 1, 20);

		GameObject tile = Prefab("Prefab/Background/ObjectTile/Tutorial/TutorialTile");
		foreach (TutorialEventTriggerController.TutorialEventTriggerType type in Enum.GetValues(typeof(TutorialEventTriggerController.TutorialEventTriggerType)))
			Node(tile, type.ToString(), true).AddComponent<TutorialEventTriggerController>()._triggerType = type;
		Node(tile, "WheatFieldTruck", true).AddComponent<TrainCollisionController>();
		Node(tile, "JumpingBoard", true).AddComponent<ObjectController>()._objectType = ObjectManager.ObjectType.JumpingBoard;
		Node(tile, "Obstacle", false).AddComponent<ObjectController>()._objectType = ObjectManager.ObjectType.DamagedCar;
	}

	static GameObject Prefab(string path) { return (GameObject)Resources.Load(path); }

	static GameObject Typed(string path, ObjectManager.ObjectType type, bool pickup)
	{
		GameObject go = Prefab(path);
		go.AddComponent<ObjectController>()._objectType = type;
		go.AddComponent<BoxCollider>().isTrigger = pickup;
		go.AddComponent<Rigidbody>().isKinematic = true;
		return go;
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
