// The host's scene table: what each of the game's scenes holds. Scene files are not shipped, so each
// scene is the root objects (placeholders) and components that the game's code finds, by the names it
// finds them by; the rest of each screen is made by the placeholder rule (see DESIGN.md).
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
		Engine.PlaceholderNodes["GhostFlameRing"] = Engine.PlaceholderNodes["GhostFlameRingSecond"] = new[] { "ItemNode" };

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
		};

		// The lobby: the rider and the six bikes on their stands (found by name; their textures and the
		// bike body renderer are inspector references), the lobby UI and its panels.
		Engine.Scenes["ShopScene"] = () =>
		{
			Engine.Placeholder("Main Camera", typeof(Camera)).tag = "MainCamera";
			CharacterColorController rider = Engine.Placeholder("Amanda", typeof(CharacterColorController)).GetComponent<CharacterColorController>();
			rider._characterTextures = new BikeTexture[Constants._bikeCount];
			for (int i = 0; i < Constants._bikeCount; i++)
			{
				rider._characterTextures[i] = new BikeTexture { _texture = Textures(Constants._bikeColorCount[i]) };
				BikeColorController bike = Engine.Placeholder("Bike_" + i, typeof(BikeColorController)).GetComponent<BikeColorController>();
				bike._bikeColorTexture = Textures(Constants._bikeColorCount[i]);
				bike._normalTexture = Textures(Constants._bikeColorCount[i]);
				bike._tronEffectTexture = Textures(0);
				bike._bikeBodyRenderer = bike.transform.Find("Body_0").GetComponent<SkinnedMeshRenderer>();
				Engine.Placeholder("BikePoint" + i);
			}
			GameObject ui = Engine.Placeholder("UI Root", typeof(UIRoot), typeof(ShopUIController));
			Child(ui, "LobbyUIPanel", typeof(LobbyBikeUIController));
			Child(ui, "GoldAndCashUIPanel", typeof(GoldAndCashUIPanelController));
			Child(ui, "PopupWindow", typeof(PopupWindowController));
			Child(ui, "StageSelectUI", typeof(StageSelectUIController)).GetComponent<StageSelectUIController>()._stageShortCutTexture = Textures(3 * Constants._stageCount);
			Child(ui, "StageCollectionUI", typeof(StageCollectionUIController));
			Child(ui, "GadgetShopUI", typeof(GadgetShopUIController));
			Child(ui, "SpecialBikeUnlockUI", typeof(SpecialBikeUnlockUIController));
		};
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
