/*
 * Builds the obstacle track for a run and streams it in as the camera moves. LoadObjectTile() lays
 * tiles end to end along z from a running cursor. At each step it places either a scheduled
 * special piece or an ordinary tile. Special pieces come from per-theme distance queues. Ordinary
 * tiles are drawn without repeats from an index bag. Every tile is parented under one anchor and
 * named "ObjectTile" plus a counter. Only the first tile starts active, and Update wakes later
 * tiles and destroys passed ones. The class also tracks per-stage collection items and gathers
 * shared materials for SetTwist. ResetSpecialItemBucket must run before the placement loop,
 * because the loop reads the head of every queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectManager : MonoBehaviour {
	/// <summary>
	/// Type tags read through ObjectController.GetObjectType and passed as the head or random-spot
	/// selector. The members this class acts on are RandomSpot, JumpingBoard, BoostCharger,
	/// CollectionItem, CoinSack, MysteryBox, ChallengeRoadHBeam and the default
	/// NoneInteractionObject. Values are positional, so inserting a member shifts the integer value
	/// of every later member.
	/// </summary>
	public enum ObjectType {
		Coin,
		KingCoin,
		WaterHazard,
		CoinSack,
		Oil,
		JumpingBoard,
		MysteryBox,
		Alphabet,
		BoostCharger,
		RandomSpot,
		NoneInteractionObject,
		WheatGroup,
		DamagedCar,
		RustyDrum_Normal,
		RustyDrum_Damaged,
		WireFence,
		HalfDamagedWireFence,
		DamagedWireFence,
		CarBox,
		StoneWeightTrap,
		HiddenGroundTrap,
		CowStartPoint,
		StoneHeadFlameThrower,
		TrapJumpingBoard,
		BigBrokenTree,
		Bison,
		JungleRollingStone,
		SwingTree,
		LavaGeyser,
		SnowVilleManhole,
		CanyonRock,
		MineCar,
		WaterTank,

		RandomJumpingBoard,
		CursePool,
		FallingStone,
		TornadoDropObject,
		HorribleTree,
		TombStoneTrap,
		RollingPumkin,
		GhostFlameRing,
		BreakPumpkin,
		CatacombCasket,
		GhostCoinSack,
        CollectionItem,
		HalloweenWagon,
		ExpressHalloweenWagon,
		RunningMineCar,
		RunningExpressMineCar,
		GrimReaper,

		ChallengeRoadTrafficCar,
		ChallengeRoadSwat,
		ChallengeRoadCop,
		ChallengeRoadHBeam,
		ChallengeRoadFakeJumpingBoard,
		ChallengeRoadFallingTruck,
		WheatFieldTruck,
		RailwayTrain,
		RailwayExpressTrain,
		SnowplowCar,
	}

	/// <summary>
	/// Set only by GetSharedInstance, the first time it finds no instance.
	/// </summary>
	static ObjectManager _sharedInstance;

	/// <summary>
	/// Tiles currently enabled, in the order they were activated. Update only ever examines index 0
	/// to decide what to destroy.
	/// </summary>
	List<GameObject> _activeObjectTileList = new List<GameObject>();
	/// <summary>
	/// Tiles built but disabled, in load order. Update wakes them from the front.
	/// </summary>
	List<GameObject> _deActiveObjectTileList = new List<GameObject>();
	/// <summary>
	/// Distinct shared materials taken from tile renderers. SetTwist writes its shader offsets into
	/// these.
	/// </summary>
	List<Material> _sharedMaterialList = new List<Material>();
	/// <summary>
	/// Bag of tile prefab numbers not yet used. GetObjectTileIndex removes each drawn entry, so no
	/// number repeats until the bag is refilled.
	/// </summary>
	List<int> _objectTileIndexList = new List<int>();

	/// <summary>
	/// The five distance queues below hold ascending z thresholds. LoadObjectTile consumes the head
	/// once the cursor passes it. ResetSpecialItemBucket ends each queue with a huge sentinel, so
	/// index 0 always exists.
	/// </summary>
	List<int> _coinSackDistanceList = new List<int>();
	List<int> _jumpingBoardDistanceList = new List<int>();
	List<int> _boostChargerDistanceList = new List<int>();
	List<int> _itemBubbleDistanceList = new List<int>();
	List<int> _collectionDistanceList = new List<int>();

	/// <summary>
	/// One list per stage of collection types not yet handed out. It is filled in Awake and drained
	/// by GetCollectionItemType.
	/// </summary>
	List<List<CollectionItemController.CollectionItemType>> _collectionItemsBucket = new List<List<CollectionItemController.CollectionItemType>>();

	/// <summary>
	/// Suffix for tile names. The final lookup in LoadObjectTile() expects the suffixes to run 0,
	/// 1, 2… in step with the anchor's children, so it is reset to 0 before a load.
	/// </summary>
	int _tileIndex = 0;
	/// <summary>
	/// The z position where the next tile starts. It is advanced by each tile's length plus a gap
	/// of 20.
	/// </summary>
	float _totalLength = 150f;
	/// <summary>
	/// Countdown of WheatField tiles left before one tile is forced from the 23-and-up prefab
	/// range. It resets to 3 after each forced tile.
	/// </summary>
	float _wheatFieldTruckCool = 3f;

	GameObject _objectTileAnchor;
	/// <summary>
	/// Set together with the next two fields in the HalloweenFestival branch of LoadObjectTile():
	/// lane 0 means left, lane 2 means right, and the count is 5.
	/// </summary>
	public bool _isCasketDropLineLeft;
	public int _catacombCasketDropLineIndex;
	public int _catacombCasketDropCount;
	/// <summary>
	/// WheatField progression 0, 1, 2, switched by tile z in LoadObjectTile(pos, theme, type).
	/// Nothing in this class moves it back.
	/// </summary>
	int _wheatFieldPhase = 0;
	/// <summary>
	/// Toggles on every phase-2 WheatField draw to alternate between the upper and lower halves of
	/// the bag.
	/// </summary>
	bool _isWheatFieldLastPhaseOdd = false;
	/// <summary>
	/// Coin lane for the next ghost group piece. It starts at 1.
	/// </summary>
	int _coinSackLineIndex = 1;
	/// <summary>
	/// Previous graveyard tile number, handed back to Util.RandomCount for the next pick.
	/// </summary>
	int _graveyardIndex;

	/// <summary>
	/// Creates a GameObject carrying the component on first use. AddComponent runs Awake at once,
	/// so the anchor and buckets are ready when the instance is returned.
	/// </summary>
	public static ObjectManager GetSharedInstance() {
		if (_sharedInstance == null) {
			GameObject temp = new GameObject("ObjectManager");
			_sharedInstance = temp.AddComponent<ObjectManager>();
		}

		return _sharedInstance;
	}

	/// <summary>
	/// Collection types are numbered consecutively across stages, and stage i owns the values that
	/// start at the sum of all earlier stage counts. Example: counts 3 and 4 give stage 0 the
	/// values 0–2 and stage 1 the values 3–6.
	/// </summary>
	void Awake() {
		_objectTileAnchor = new GameObject("ObjectAnchor");
		_objectTileAnchor.transform.parent = this.transform;

		int temp = 0;
		for (int i = 0; i < Constants._stageCount; i++) {
			List<CollectionItemController.CollectionItemType> tempList = new List<CollectionItemController.CollectionItemType>();

			for (int j = 0; j < Constants._collectionCount[i]; j++) {
				tempList.Add((CollectionItemController.CollectionItemType)(temp + j));
			}

			temp += Constants._collectionCount[i];

			_collectionItemsBucket.Add(tempList);
		}

		temp = 0;
		// Cleared before refilling, so that running Awake again does not append a second set of
		// stage lists.
		CharacterInfoManager.GetSharedInstance()._collectionList.Clear();
		for (int i = 0; i < Constants._stageCount; i++) {
			List<bool> tempList = new List<bool>();
			for (int j = 0; j < Constants._collectionCount[i]; j++) {
				// Seeds each stage-local flag from saved data, using the same global numbering as
				// the bucket above.
				tempList.Add(GameDataManager.GetIsCollection(i, (CollectionItemController.CollectionItemType)(temp + j)));
			}

			temp += Constants._collectionCount[i];

			CharacterInfoManager.GetSharedInstance()._collectionList.Add(tempList);
		}
	}

	public List<Material> GetSharedMaterialList() {
		return _sharedMaterialList;
	}

	/// <summary>
	/// Draws a random remaining type for the theme and removes it, so types come out without
	/// repeats. The theme's integer value indexes the bucket, so theme order must match stage
	/// order. Callers must not draw from a theme whose bucket is empty. Only ChallengeRoad is
	/// refilled below.
	/// </summary>
	public CollectionItemController.CollectionItemType GetCollectionItemType(BackgroundManager.BackgroundTheme theme) {
		CollectionItemController.CollectionItemType result;

		int themeTemp = (int)theme;
		result = _collectionItemsBucket[themeTemp][Random.Range(0, (_collectionItemsBucket[themeTemp].Count))];
		_collectionItemsBucket[themeTemp].Remove(result);

		// Once emptied, ChallengeRoad gets five fixed types back, so it can be drawn from any
		// number of times.
		if (theme == BackgroundManager.BackgroundTheme.ChallengeRoad && _collectionItemsBucket[themeTemp].Count == 0) {
			_collectionItemsBucket[themeTemp].Add(CollectionItemController.CollectionItemType.Map);
			_collectionItemsBucket[themeTemp].Add(CollectionItemController.CollectionItemType.Flashlight);
			_collectionItemsBucket[themeTemp].Add(CollectionItemController.CollectionItemType.Handcuffs);
			_collectionItemsBucket[themeTemp].Add(CollectionItemController.CollectionItemType.Hotdog);
			_collectionItemsBucket[themeTemp].Add(CollectionItemController.CollectionItemType.Megaphone);
		}

		return result;
	}

	/// <summary>
	/// Converts the global type to a stage-local slot by subtracting the counts of earlier stages.
	/// Example: with counts 3 and 4, theme 1 and type 5 map to slot 2. It marks that slot and then
	/// counts the marks. When every slot is marked, it clears them all and returns true; otherwise
	/// it returns false. Saved data is not written here.
	/// </summary>
	public bool PickUpCollectionItem(CollectionItemController.CollectionItemType type) {
		int theme = (int) BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		int temp = 0;
		for (int i = 0; i < theme; i++) {
			temp += Constants._collectionCount[i];
		}

		CharacterInfoManager.GetSharedInstance()._collectionList[theme][(int)type - temp] = true;

		int count = 0;
		for (int i = 0; i < Constants._collectionCount[theme]; i++) {
			if (CharacterInfoManager.GetSharedInstance()._collectionList[theme][i] == true) {
				count++;
			}
		}

		if (count == Constants._collectionCount[theme]) {
			for (int i = 0; i < Constants._collectionCount[theme]; i++) {
				CharacterInfoManager.GetSharedInstance()._collectionList[theme][i] = false;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Refills the bag with a theme's prefab number range. ChallengeRoad leaves the bag empty.
	/// </summary>
	void ResetObjectTileBucket(BackgroundManager.BackgroundTheme theme) {
		_objectTileIndexList.Clear();

		switch (theme) {
		case BackgroundManager.BackgroundTheme.WheatField:
			// Phase 0 uses numbers 0–10, phase 1 uses 0–17, and phase 2 uses 11 up to the
			// GameManager tile count.
			if (_wheatFieldPhase == 0) {
				for (int i = 0; i < 11; i++) {
					_objectTileIndexList.Add(i);
				}
			} else if (_wheatFieldPhase == 1) {
				for (int i = 0; i < 18; i++) {
					_objectTileIndexList.Add(i);
				}
			} else {
				for (int i = 11; i < GameManager.GetSharedInstance()._wheatFieldObjectTileCount; i++) {
					_objectTileIndexList.Add(i);
				}
			}

			break;
		case BackgroundManager.BackgroundTheme.JungleForest:
			for (int i = 0; i < GameManager.GetSharedInstance()._jungleObjectTileCount; i++) {
				_objectTileIndexList.Add(i);
			}

			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			for (int i = 0; i < GameManager.GetSharedInstance()._railroadObjectTileCount; i++) {
				_objectTileIndexList.Add(i);
			}

			break;
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:
			for (int i = 0; i < GameManager.GetSharedInstance()._lavaObjectTileCount; i++) {
				_objectTileIndexList.Add(i);
			}

			break;
		case BackgroundManager.BackgroundTheme.SnowStorm:
			for (int i = 0; i < GameManager.GetSharedInstance()._snowVilleObjectTileCount; i++) {
				_objectTileIndexList.Add(i);
			}

			break;
		case BackgroundManager.BackgroundTheme.HalloweenFestival:
			for (int i = 0; i < GameManager.GetSharedInstance()._graveyardObjectTileCount; i++) {
				_objectTileIndexList.Add(i);
			}

			break;
		case BackgroundManager.BackgroundTheme.ChallengeRoad:
			break;
		}
	}

	/// <summary>
	/// Rebuilds the special-piece schedule for the current theme. Fixed thresholds are listed in
	/// ascending order. The two collection thresholds are drawn per run; Random.Range with int
	/// bounds excludes the upper bound. VolcanoTunnel and HalloweenFestival get no jumping boards,
	/// VolcanoTunnel gets no coin sacks, and ChallengeRoad gets only the sentinels.
	/// </summary>
	void ResetSpecialItemBucket() {
		BackgroundManager.BackgroundTheme theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();

		_coinSackDistanceList.Clear();
		_jumpingBoardDistanceList.Clear();
		_boostChargerDistanceList.Clear();
		_itemBubbleDistanceList.Clear();
		_collectionDistanceList.Clear();

		switch (theme) {
		case BackgroundManager.BackgroundTheme.WheatField:
			_jumpingBoardDistanceList.Add(100);
			_jumpingBoardDistanceList.Add(1100);
			_jumpingBoardDistanceList.Add(2100);
			_jumpingBoardDistanceList.Add(3100);

			_coinSackDistanceList.Add(1400);
			_coinSackDistanceList.Add(2400);
			_coinSackDistanceList.Add(3400);

			_boostChargerDistanceList.Add(1600);
			_boostChargerDistanceList.Add(3600);

			_itemBubbleDistanceList.Add(800);
			_itemBubbleDistanceList.Add(2800);

			_collectionDistanceList.Add(Random.Range(500, 2300));
			_collectionDistanceList.Add(Random.Range(2600, 3800));
			break;
		case BackgroundManager.BackgroundTheme.JungleForest:
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			_jumpingBoardDistanceList.Add(100);
			_jumpingBoardDistanceList.Add(1100);
			_jumpingBoardDistanceList.Add(2100);
			_jumpingBoardDistanceList.Add(3100);
			_jumpingBoardDistanceList.Add(4100);

			_coinSackDistanceList.Add(1400);
			_coinSackDistanceList.Add(2400);
			_coinSackDistanceList.Add(3400);

			_boostChargerDistanceList.Add(1600);
			_boostChargerDistanceList.Add(3600);

			_itemBubbleDistanceList.Add(800);
			_itemBubbleDistanceList.Add(2800);

			_collectionDistanceList.Add(Random.Range(500, 2300));
			_collectionDistanceList.Add(Random.Range(2600, 3800));
			break;
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:
			_boostChargerDistanceList.Add(100);
			_boostChargerDistanceList.Add(2200);

			_itemBubbleDistanceList.Add(1500);
			_itemBubbleDistanceList.Add(2900);

			_collectionDistanceList.Add(Random.Range(500, 2300));
			_collectionDistanceList.Add(Random.Range(2600, 3500));
			break;
		case BackgroundManager.BackgroundTheme.SnowStorm:
			_jumpingBoardDistanceList.Add(800);
			_jumpingBoardDistanceList.Add(1800);
			_jumpingBoardDistanceList.Add(2800);
			_jumpingBoardDistanceList.Add(3800);

			_coinSackDistanceList.Add(1400);
			_coinSackDistanceList.Add(2400);
			_coinSackDistanceList.Add(3400);

			_boostChargerDistanceList.Add(100);
			_boostChargerDistanceList.Add(2100);

			_itemBubbleDistanceList.Add(1100);
			_itemBubbleDistanceList.Add(2100);

			_collectionDistanceList.Add(Random.Range(500, 2000));
			_collectionDistanceList.Add(Random.Range(2300, 3800));
			break;
		case BackgroundManager.BackgroundTheme.HalloweenFestival:
			_coinSackDistanceList.Add(1400);
			_coinSackDistanceList.Add(2400);
			_coinSackDistanceList.Add(3400);

			_boostChargerDistanceList.Add(2100);
			_boostChargerDistanceList.Add(4100);

			_itemBubbleDistanceList.Add(1000);
			_itemBubbleDistanceList.Add(3000);

			_collectionDistanceList.Add(Random.Range(500, 2000));
			_collectionDistanceList.Add(Random.Range(2300, 3500));
			break;
		case BackgroundManager.BackgroundTheme.ChallengeRoad:
			break;
		}

		// Sentinels lie far beyond the 5000 cap on track length. The head compare therefore never
		// fails on an empty list, and no sentinel is reached within a load.
		_boostChargerDistanceList.Add(100000000);
		_jumpingBoardDistanceList.Add(100000000);
		_coinSackDistanceList.Add(1000000000);
		_itemBubbleDistanceList.Add(100000000);
		_collectionDistanceList.Add(100000000);
	}

	/// <summary>
	/// Returns a random remaining prefab number and removes it, refilling the bag for the current
	/// theme when it is empty.
	/// </summary>
	public int GetObjectTileIndex() {
		BackgroundManager.BackgroundTheme theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();

		if (_objectTileIndexList.Count == 0) {
			ResetObjectTileBucket(theme);
		}

		if (theme == BackgroundManager.BackgroundTheme.WheatField) {
			// Phase 2 alternates between halves. With 10 entries, temp is 5: one draw takes a
			// position from 5–9, and the next takes one from 0–5, since the exclusive upper bound
			// is temp+1. Positions shift after each removal, so the halves are recomputed on every
			// call.
			if (_wheatFieldPhase == 2) {
				if (_isWheatFieldLastPhaseOdd) {
					_isWheatFieldLastPhaseOdd = false;

					int temp = (int)(_objectTileIndexList.Count / 2.0f);
					int tempIndex = Random.Range(temp, _objectTileIndexList.Count);
					int objectTileIndex = _objectTileIndexList[tempIndex];
					_objectTileIndexList.RemoveAt(tempIndex);

					return objectTileIndex;
				} else {
					_isWheatFieldLastPhaseOdd = true;

					int temp = (int)(_objectTileIndexList.Count / 2.0f);
					int tempIndex = Random.Range(0, temp + 1);

					int objectTileIndex = _objectTileIndexList[tempIndex];
					_objectTileIndexList.RemoveAt(tempIndex);

					return objectTileIndex;
				}
			} else {
				int tempIndex = Random.Range(0, _objectTileIndexList.Count);
				int objectTileIndex = _objectTileIndexList[tempIndex];
				_objectTileIndexList.RemoveAt(tempIndex);

				return objectTileIndex;
			}
		} else {
			int tempIndex = Random.Range(0, _objectTileIndexList.Count);
			int objectTileIndex = _objectTileIndexList[tempIndex];
			_objectTileIndexList.RemoveAt(tempIndex);

			return objectTileIndex;
		}
	}

	/// <summary>
	/// Clears the anchor, spawns the tutorial tile at the origin, and records the distinct shared
	/// materials of its renderers for SetTwist. _tileIndex is not reset here, so the name continues
	/// from the current counter.
	/// </summary>
	public void LoadTutorialTile() {
		TutorialTileDestroy();

		GameObject objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Tutorial/TutorialTile"));
		objectTile.name = "ObjectTile" + _tileIndex++;
		objectTile.transform.position = Vector3.zero;
		objectTile.transform.parent = _objectTileAnchor.transform;

		Renderer[] renderers = objectTile.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers) {
			foreach (Material sharedMaterial in renderer.sharedMaterials) {
				if (!_sharedMaterialList.Contains(sharedMaterial)) {
					_sharedMaterialList.Add(sharedMaterial);
				}
			}
		}
	}

	/// <summary>
	/// Walks children from last to first and destroys each one. Unity destroys objects at the end
	/// of the frame, so the children still count until then.
	/// </summary>
	public void TutorialTileDestroy() {
		for (int i = _objectTileAnchor.transform.childCount - 1; i >= 0; i--) {
			Transform temp = _objectTileAnchor.transform.GetChild(i);
			Destroy(temp.gameObject);
		}
	}

	/// <summary>
	/// ChallengeRoad only makes sure the traffic manager exists and builds no tiles. Other themes
	/// start the cursor at 180 and place pieces until it reaches 5000 for SnowStorm or 4200 for
	/// every other theme.
	/// </summary>
	public void LoadObjectTile() {
		if (BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.ChallengeRoad) {
			ChallengeRoadTrafficManager.GetSharedInstance();
			return;
		}

		_totalLength = 180;
		_tileIndex = 0;
		ResetSpecialItemBucket();

		BackgroundManager.BackgroundTheme theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		float maxTotalTileLength = theme == BackgroundManager.BackgroundTheme.SnowStorm ? 5000 : 4200;

		while (_totalLength < maxTotalTileLength) {
			float tileLength = 0;

			// In test mode every tile uses the ordinary loader with boost-charger random spots.
			// testIndex 100 means draw from the bag; any other value is loaded as a fixed prefab
			// number.
			int testIndex = GameManager.GetSharedInstance()._testObjectTileIndex;
			if (GameManager.GetSharedInstance()._isTest) {
				switch (theme) {
				case BackgroundManager.BackgroundTheme.WheatField:
					tileLength = GetSharedInstance().LoadObjectTile(new Vector3(0, 0, _totalLength), theme, testIndex == 100 ? GetObjectTileIndex() : testIndex, ObjectManager.ObjectType.BoostCharger);
					break;
				case BackgroundManager.BackgroundTheme.JungleForest:
					tileLength = GetSharedInstance().LoadObjectTile(new Vector3(0, 0, _totalLength), theme, testIndex == 100 ? GetObjectTileIndex() : testIndex, ObjectManager.ObjectType.BoostCharger);
					break;
				case BackgroundManager.BackgroundTheme.ExpressRailway:
					tileLength = GetSharedInstance().LoadObjectTile(new Vector3(0, 0, _totalLength), theme, testIndex == 100 ? GetObjectTileIndex() : testIndex, ObjectManager.ObjectType.BoostCharger);
					break;
				case BackgroundManager.BackgroundTheme.VolcanoTunnel:
					tileLength = GetSharedInstance().LoadObjectTile(new Vector3(0, 0, _totalLength), theme, testIndex == 100 ? GetObjectTileIndex() : testIndex, ObjectManager.ObjectType.BoostCharger);
					break;
				case BackgroundManager.BackgroundTheme.SnowStorm:
					tileLength = GetSharedInstance().LoadObjectTile(new Vector3(0, 0, _totalLength), theme, testIndex == 100 ? GetObjectTileIndex() : testIndex, ObjectManager.ObjectType.BoostCharger);
					break;
				case BackgroundManager.BackgroundTheme.HalloweenFestival:
					tileLength = GetSharedInstance().LoadObjectTile(new Vector3(0, 0, _totalLength), theme, testIndex == 100 ? GetObjectTileIndex() : testIndex, ObjectManager.ObjectType.BoostCharger);
					break;
				}
			} else {
				// Priority order: jumping board, coin sack, collection item, boost charger, item
				// bubble, then an ordinary tile. At most one queue head is consumed per step, so
				// two thresholds passed together are served on consecutive steps.
				if (_totalLength > _jumpingBoardDistanceList[0]) {
					float specialTileSpot = Random.value;

					// Jumping-board head: 35% coin sack, 15% boost charger, 50% plain coin arch.
					// The step length is then fixed at 10 rather than taken from the method's
					// return value.
					if (specialTileSpot < 0.35f) {
						GetSharedInstance().LoadJumpingBoardTile(new Vector3(0, 0, _totalLength), ObjectType.CoinSack);
					} else if (specialTileSpot < 0.5f) {
						GetSharedInstance().LoadJumpingBoardTile(new Vector3(0, 0, _totalLength), ObjectType.BoostCharger);
					} else {
						GetSharedInstance().LoadJumpingBoardTile(new Vector3(0, 0, _totalLength), ObjectType.NoneInteractionObject);
					}

					tileLength = 10;
					_jumpingBoardDistanceList.RemoveAt(0);
				} else if (_totalLength > _coinSackDistanceList[0]) {
					_coinSackDistanceList.RemoveAt(0);
					GetSharedInstance().LoadCoinSack(new Vector3(0, 0, _totalLength));
					tileLength = 30;
				} else if (_totalLength > _collectionDistanceList[0]) {
					_collectionDistanceList.RemoveAt(0);
					tileLength = GetSharedInstance().LoadObjectTile(new Vector3(0, 0, _totalLength), theme, ObjectType.CollectionItem);
				} else if (_totalLength > _boostChargerDistanceList[0]) {
					_boostChargerDistanceList.RemoveAt(0);
					tileLength = GetSharedInstance().LoadObjectTile(new Vector3(0, 0, _totalLength), theme, ObjectType.BoostCharger);
				} else if (_totalLength > _itemBubbleDistanceList[0]) {
					_itemBubbleDistanceList.RemoveAt(0);
					GetSharedInstance().LoadMysteryBox(new Vector3(0, 0, _totalLength));
					tileLength = 30;
				} else {
					// An ordinary tile advances the cursor by the farthest child z. VolcanoTunnel
					// overrides this with a fixed 70.
					tileLength = GetSharedInstance().LoadObjectTile(new Vector3(0, 0, _totalLength), theme, ObjectType.NoneInteractionObject);

					if (theme == BackgroundManager.BackgroundTheme.VolcanoTunnel) {
						tileLength = 70;
					}
				}
			}

			// Adds a gap of 20 after every piece. Example: an ordinary tile whose farthest child
			// sits at 45 moves the cursor forward by 65.
			tileLength += 20;
			_totalLength += tileLength;

			// When the cursor lands inside a window, fixed set pieces are placed at fixed z values
			// and the cursor jumps past them. Example: a cursor at 700 gets caskets at 800 and
			// 900, and the cursor becomes 1050.
			if (theme == BackgroundManager.BackgroundTheme.HalloweenFestival) {
				if (_totalLength > 650 && _totalLength < 1000) {
					_catacombCasketDropLineIndex = Random.value > 0.5f ? 0 : 2;
					_isCasketDropLineLeft = _catacombCasketDropLineIndex == 0 ? true : false;
					_catacombCasketDropCount = 5;
					LoadCatacombCasket(new Vector3(0, 0, 800), false);
					LoadCatacombCasket(new Vector3(0, 0, 900), true);

					_totalLength = 1050;
				} else if (_totalLength > 1650 && _totalLength < 2100) {
					LoadPumkinLoadCoin(new Vector3(0, 0, 1800));
					LoadPumkinLoadCoin(new Vector3(0, 0, 1900));
					LoadPumkinLoadCoin(new Vector3(0, 0, 2000));

					_totalLength = 2150;
				} else if (_totalLength > 2650 && _totalLength < 3000) {
					LoadCatacombCasket(new Vector3(0, 0, 2800), false);
					LoadCatacombCasket(new Vector3(0, 0, 2900), true);

					_totalLength = 3050;
				} else if (_totalLength > 3650 && _totalLength < 4100) {
					LoadPumkinLoadCoin(new Vector3(0, 0, 3800));
					LoadPumkinLoadCoin(new Vector3(0, 0, 3900));
					LoadPumkinLoadCoin(new Vector3(0, 0, 4000));

					_totalLength= 4150;
				}
			} else if (theme == BackgroundManager.BackgroundTheme.VolcanoTunnel) {
				if (_totalLength > 320 && _totalLength < 700) {
					_totalLength = 800;
				} else if (_totalLength > 1020 && _totalLength < 1400) {
					_totalLength = 1500;
				} else if (_totalLength > 1720 && _totalLength < 2100) {
					_totalLength = 2200;
				} else if (_totalLength > 2420 && _totalLength < 2800) {
					_totalLength = 2900;
				} else if (_totalLength > 3120 && _totalLength < 3500) {
					_totalLength = 3600;
				} else if (_totalLength > 3820 && _totalLength < 5000) {
					_totalLength = 5000;
				}
			}
		}

		// After the loop, WheatField adds four canyon tiles at z 4500, 4600, 4700 and 4800, and
		// ExpressRailway adds its tunnel intro at the cursor.
		switch (theme) {
		case BackgroundManager.BackgroundTheme.WheatField:
			for (int i = 0; i < 4; i++) {
				LoadCanyonRockTile(new Vector3(0, 0, 4500 + i * 100), BackgroundManager.BackgroundTheme.WheatField);
			}
			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			LoadCanyonRockTile(new Vector3(0, 0, _totalLength), BackgroundManager.BackgroundTheme.ExpressRailway);
			break;
		}

		// Looks up each child by the name "ObjectTile" plus i, for i from 0 to the child count
		// minus 1. Every child of the anchor must carry one of these contiguous names, or Find
		// returns null and the .gameObject access throws.
		for (int i = 0; i < _objectTileAnchor.transform.childCount; i++) {
			GameObject objectTile = _objectTileAnchor.transform.Find("ObjectTile" + i).gameObject;

			// Only tile 0 starts enabled. The rest wait in the deactive list until Update wakes
			// them.
			if (i > 0) {
				objectTile.SetActive(false);
				_deActiveObjectTileList.Add(objectTile);
			} else {
				_activeObjectTileList.Add(objectTile);
			}
		}
	}

	/// <summary>
	/// index stays 0, so WheatField always loads CanyonTile0. Any theme other than WheatField and
	/// ExpressRailway returns without creating anything or using up a tile number.
	/// </summary>
	public void LoadCanyonRockTile(Vector3 pos, BackgroundManager.BackgroundTheme theme) {
		GameObject canyonRockTile = null;
		int index = 0;
		switch (theme) {
		case BackgroundManager.BackgroundTheme.WheatField:
			canyonRockTile = (GameObject)Instantiate(Resources.Load("prefab/Background/CanyonTile/Easy/CanyonTile" + index));
			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			canyonRockTile = (GameObject)Instantiate(Resources.Load("prefab/Background/ObjectTile/Railroad/Tunnel/TunnelIntro"));
			break;
		}

		if (canyonRockTile == null) {
			return;
		}

		canyonRockTile.transform.position = pos;
		canyonRockTile.name = "ObjectTile" + _tileIndex++;
		canyonRockTile.transform.parent = _objectTileAnchor.transform;
	}

	/// <summary>
	/// Picks a prefab number and defers to the overload below. WheatField moves to phase 1 past z
	/// 2000 and to phase 2 past z 3500, refilling the bag each time.
	/// </summary>
	float LoadObjectTile(Vector3 pos, BackgroundManager.BackgroundTheme theme, ObjectType randomSpotType) {
		if (theme == BackgroundManager.BackgroundTheme.WheatField) {
			if (_wheatFieldPhase == 0) {
				if (pos.z > 2000) {
					_wheatFieldPhase = 1;
					ResetObjectTileBucket(BackgroundManager.BackgroundTheme.WheatField);
				}
			} else if (_wheatFieldPhase == 1) {
				if (pos.z > 3500) {
					_wheatFieldPhase = 2;
					ResetObjectTileBucket(BackgroundManager.BackgroundTheme.WheatField);
				}
			}

			// Starting from 3, three bag tiles are drawn, and then the fourth is forced from
			// Random.Range(23, 35) past z 2000 (23–34) or Random.Range(23, 32) before it (23–31).
			// This bypasses the bag. The counter carries over between loads.
			if (_wheatFieldTruckCool == 0) {
				_wheatFieldTruckCool = 3;
				return LoadObjectTile(pos, theme, Random.Range(23, (pos.z > 2000 ? 35 : 32)), randomSpotType);
			} else {
				int objectTileIndex = GetObjectTileIndex();
				_wheatFieldTruckCool--;
				return LoadObjectTile(pos, theme, objectTileIndex, randomSpotType);
			}
		} else {
			int objectTileIndex = GetObjectTileIndex();
			return LoadObjectTile(pos, theme, objectTileIndex, randomSpotType);
		}
	}

	/// <summary>
	/// Instantiates the tile for the theme at pos and returns its length. The theme must be one of
	/// the six handled here, or objectTile stays null.
	/// </summary>
	float LoadObjectTile(Vector3 pos, BackgroundManager.BackgroundTheme theme, int index, ObjectType randomSpotType) {
		GameObject objectTile = null;
		switch (theme) {
		case BackgroundManager.BackgroundTheme.WheatField:
			objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Wheat/Tile" + index));
			break;
		case BackgroundManager.BackgroundTheme.JungleForest:
			// JungleForest uses the numbered tile 80% of the time and a fixed cow tile otherwise.
			if (Random.value > 0.2f) {
				objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Jungle/Tile" + index));
			} else {
				objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Jungle/JungleCowTile"));
			}

			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Railroad/Tile" + index));
			break;
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:
			objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Lava/Tile" + index));
			break;
		case BackgroundManager.BackgroundTheme.SnowStorm:
			// SnowStorm past z 3400 ignores index and picks cyclone tile 0, 1 or 2.
			if (pos.z > 3400) {
				objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/SnowVille/Cyclone/Tile" + Random.Range(0, 3)));
			} else {
				objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/SnowVille/Tile" + index));
			}
			break;
		case BackgroundManager.BackgroundTheme.HalloweenFestival:
			// HalloweenFestival ignores index. Below z 1000 it loads a forest tile. Further on it
			// loads a forest tile 70% of the time and a reaper tile 30% of the time, numbered by
			// Util.RandomCount from the previous pick.
			if (pos.z < 1000) {
				_graveyardIndex = Util.RandomCount(_graveyardIndex, 0, 11);
				objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Graveyard/forest/Tile" + _graveyardIndex));
			} else {
				if (Random.value < 0.7f) {
					_graveyardIndex = Util.RandomCount(_graveyardIndex, 0, 11);
					objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Graveyard/forest/Tile" + _graveyardIndex));
				} else {
					_graveyardIndex = Util.RandomCount(_graveyardIndex, 0, 7);
					objectTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Graveyard/Reaper/Tile" + _graveyardIndex));
				}
			}
			break;
		}
		objectTile.name = "ObjectTile" + _tileIndex++;
		objectTile.transform.position = pos;
		objectTile.transform.parent = _objectTileAnchor.transform;

		// Walks the direct children. Random spots are set only for the BoostCharger and
		// CollectionItem requests and are left as they are for any other request. Jumping boards
		// get a coin arch. The largest child local z, and never less than 0, becomes the tile
		// length.
		float result = 0;
		for (int i = 0; i < objectTile.transform.childCount; i++) {
			GameObject targetChild = objectTile.transform.GetChild(i).gameObject;

			ObjectController objectController = targetChild.GetComponent<ObjectController>();
			if (objectController != null) {
				if (objectController.GetObjectType() == ObjectType.RandomSpot) {
					if (randomSpotType == ObjectType.BoostCharger) {
						objectController.GetComponent<RandomSpotController>().SetRandomSpotType(theme, ObjectType.BoostCharger);
					} else if (randomSpotType == ObjectType.CollectionItem) {
						objectController.GetComponent<RandomSpotController>().SetRandomSpotType(theme, ObjectType.CollectionItem);
					}
				} else if (objectController.GetObjectType() == ObjectType.JumpingBoard) {
					LoadCoinArchInJumpingBoard(objectController.transform, objectController.transform.position, ObjectType.NoneInteractionObject);
				}
			}

			result = targetChild.transform.localPosition.z > result ? targetChild.transform.localPosition.z : result;
		}

		return result;
	}

	/// <summary>
	/// Rebuilds the material list from every renderer under the manager. Passing true includes
	/// inactive tiles, and duplicates are skipped.
	/// </summary>
	public void ResetSharedMaterialList() {
		_sharedMaterialList.Clear();

		Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in renderers) {
			foreach (Material sharedMaterial in renderer.sharedMaterials) {
				if (!_sharedMaterialList.Contains(sharedMaterial)) {
					_sharedMaterialList.Add(sharedMaterial);
				}
			}
		}
	}

	/// <summary>
	/// Builds five ghost group pieces 30 apart under one new parent named as the next tile. The
	/// coin lane returns to 1 after any other lane. After lane 1 it is chosen by
	/// Util.RandomCount(1, 0, 3).
	/// </summary>
	public void LoadGhostGroupTile(Vector3 pos) {
		GameObject ghostGroupTile = new GameObject();

		for (int i = 0; i < 5; i++) {
			GameObject getstGroupTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Graveyard/GhostGroupTile"));
			getstGroupTile.transform.parent = ghostGroupTile.transform;
			getstGroupTile.transform.localPosition = new Vector3(0, 0, i*30);
			getstGroupTile.transform.rotation = Quaternion.identity;
			getstGroupTile.GetComponent<GraveyardGhostGroupTileController>().SetCoinIndex(_coinSackLineIndex);

			if (_coinSackLineIndex != 1) {
				_coinSackLineIndex = 1;
			} else {
				_coinSackLineIndex = Util.RandomCount(1, 0, 3);
			}
		}

		ghostGroupTile.name = "ObjectTile" + _tileIndex++;
		ghostGroupTile.transform.position = pos;
		ghostGroupTile.transform.parent = _objectTileAnchor.transform;;
	}

	/// <summary>
	/// Wraps one random SnowVille cyclone tile, 0 to 2, at the parent's origin in a parent named as
	/// the next tile.
	/// </summary>
	public void LoadPumkinLoadCoin(Vector3 pos) {
		GameObject pumkinLoadCoinTile = new GameObject();

		GameObject pumkinLoadCoin = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/SnowVille/Cyclone/Tile" + Random.Range(0, 3)));
		pumkinLoadCoin.transform.parent = pumkinLoadCoinTile.transform;
		pumkinLoadCoin.transform.localPosition = Vector3.zero;

		pumkinLoadCoinTile.name = "ObjectTile" + _tileIndex++;
		pumkinLoadCoinTile.transform.position = pos;
		pumkinLoadCoinTile.transform.parent = _objectTileAnchor.transform;;
	}

	/// <summary>
	/// Lines both sides with 20 caskets. The right side sits at z 0, 5, … 95 and the left side is
	/// offset by 2.5, so the two rows are staggered. The parent is still at the world origin while
	/// the coins are placed, so their world positions act as offsets until it moves to pos.
	/// </summary>
	public void LoadCatacombCasket(Vector3 pos, bool isCoinSack) {
		GameObject catacombCasket = new GameObject();

		for (int i = 0; i < 20; i++) {
			GameObject object1 = (GameObject)Instantiate(Resources.Load("Prefab/Object/GraveyardTheme/CatacombCasket"));
			object1.transform.parent = catacombCasket.transform;
			object1.transform.localPosition = new Vector3(5.5f, -0.4f, 0 + 5 * i);
			object1.transform.rotation = Quaternion.Euler(-90, 90, 0);

			GameObject object2 = (GameObject)Instantiate(Resources.Load("Prefab/Object/GraveyardTheme/CatacombCasket"));
			object2.transform.parent = catacombCasket.transform;
			object2.transform.localPosition = new Vector3(-5.5f, -0.4f, 2.5f + 5 * i);
			object2.transform.rotation = Quaternion.Euler(-90, -90, 0);
		}

		// Without isCoinSack, both sides get a big coin. With it, a 50/50 roll gives one side a
		// coin sack and the other a big coin. The coin z is drawn from 30 to 69.
		bool isCoinSackTemp = false;
		if (!isCoinSack) {
			LoadSingleBigCoin(catacombCasket.transform, new Vector3(-2f, 1.3f, Random.Range(30, 70)));
		} else {
			if (Random.value > 0.5f) {
				LoadSingleCoinSack(catacombCasket.transform, new Vector3(-2f, 0.5f, Random.Range(30, 70)));
				isCoinSackTemp = true;
			} else {
				LoadSingleBigCoin(catacombCasket.transform, new Vector3(-2f, 1f, Random.Range(30, 70)));
			}
		}

		if (!isCoinSack) {
			LoadSingleBigCoin(catacombCasket.transform, new Vector3(2f, 1.3f, Random.Range(30, 70)));
		} else {
			if (!isCoinSackTemp) {
				LoadSingleCoinSack(catacombCasket.transform, new Vector3(2f, 0.5f, Random.Range(30, 70)));
			} else {
				LoadSingleBigCoin(catacombCasket.transform, new Vector3(2f, 1.3f, Random.Range(30, 70)));
			}
		}

		catacombCasket.name = "ObjectTile" + _tileIndex++;
		catacombCasket.transform.position = pos;
		catacombCasket.transform.parent = _objectTileAnchor.transform;;
	}

	/// <summary>
	/// Places one prebuilt coin-sack tile and uses up one tile number.
	/// </summary>
	public void LoadCoinSack(Vector3 startPos) {
		GameObject coinSackTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/CoinSackTile"));

		coinSackTile.transform.parent = _objectTileAnchor.transform;
		coinSackTile.transform.position = startPos;
		coinSackTile.name = "ObjectTile" + _tileIndex++;
	}

	/// <summary>
	/// Sets a world position after parenting. The amount depends on the theme's integer value.
	/// Values below 3 give 10, 30 or 50 with about a third each, or 500 in the tutorial. Higher
	/// values give 100, 200 or 300.
	/// </summary>
	public GameObject LoadSingleCoinSack(Transform parentTransform, Vector3 pos) {
		GameObject coinSack = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/CoinSack"));
		coinSack.name = "CoinSack";
		coinSack.transform.parent = parentTransform;
		coinSack.transform.position = pos;

		int theme = (int) BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		if (theme < 3) {
			if (GameManager.GetSharedInstance()._isTutorial) {
				coinSack.GetComponent<ObjectController>().SetCoinSackAmount(500);
			} else {
				float rand = Random.value;
				if (rand < 0.3333f) {
					coinSack.GetComponent<ObjectController>().SetCoinSackAmount(10);
				} else if (rand < 0.6666f) {
					coinSack.GetComponent<ObjectController>().SetCoinSackAmount(30);
				} else {
					coinSack.GetComponent<ObjectController>().SetCoinSackAmount(50);
				}
			}
		} else {
			float rand = Random.value;
			if (rand < 0.3333f) {
				coinSack.GetComponent<ObjectController>().SetCoinSackAmount(100);
			} else if (rand < 0.6666f) {
				coinSack.GetComponent<ObjectController>().SetCoinSackAmount(200);
			} else {
				coinSack.GetComponent<ObjectController>().SetCoinSackAmount(300);
			}
		}

		return coinSack;
	}

	/// <summary>
	/// HalloweenFestival uses its own item-bubble tile; every other theme shares MysteryBoxTile.
	/// </summary>
	public void LoadMysteryBox(Vector3 startPos) {
		GameObject mysteryBoxTile = null;

		if (BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.HalloweenFestival) {
			mysteryBoxTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/GraveyardItemBubbleTile"));
		} else {
			mysteryBoxTile = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/MysteryBoxTile"));
		}

		mysteryBoxTile.transform.parent = _objectTileAnchor.transform;
		mysteryBoxTile.transform.position = startPos;
		mysteryBoxTile.name = "ObjectTile" + _tileIndex++;
	}

	public void LoadSingleMysteryBox(Transform parentTransform, Vector3 pos, PlayerController.ItemType type = PlayerController.ItemType.RandomItem) {
		GameObject mysteryBox = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/MysteryBox"));
		mysteryBox.name = "MysteryBox";
		mysteryBox.transform.parent = parentTransform;
		mysteryBox.transform.position = pos;

		ItemBubbleController itemBubbleController = mysteryBox.GetComponent<ItemBubbleController>();
		// RandomItem, the default, leaves the bubble's own choice untouched.
		if (type != PlayerController.ItemType.RandomItem) {
			itemBubbleController.SetFixedItem(type);
		}
	}

	public void LoadSingleBoostCharger(Transform parentTransform, Vector3 pos) {
		GameObject boostCharger = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/BoostCharger"));
		boostCharger.name = "BoostCharger";
		boostCharger.transform.parent = parentTransform;
		boostCharger.transform.position = pos;
	}

	public void LoadSingleBigCoin(Transform parentTransform, Vector3 pos) {
		GameObject coin = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/BigCoin"));
		coin.transform.parent = parentTransform;
		coin.transform.position = pos;
	}

	/// <summary>
	/// Takes a tile number first, then picks a main lane from 0–2 and removes it from the bag,
	/// leaving the other two lanes. The main lane always gets a board and an arch with the
	/// requested head. Each other lane gets a plain arch with a 50% chance, and half of those also
	/// get a board. Returns the main arch's span.
	/// </summary>
	public float LoadJumpingBoardTile(Vector3 startPos, ObjectType type) {
		GameObject jumpingBoardAnchor = new GameObject("ObjectTile" + _tileIndex++);
		jumpingBoardAnchor.transform.parent = _objectTileAnchor.transform;
		jumpingBoardAnchor.transform.position = startPos;

		List<int> bucket = new List<int>();
		bucket.Add(0);
		bucket.Add(1);
		bucket.Add(2);
		int lineIndex = bucket[Random.Range(0, 3)];
		bucket.Remove(lineIndex);

		LoadJumpingBoard(jumpingBoardAnchor.transform, lineIndex);

		float result = LoadCoinArch(jumpingBoardAnchor.transform, lineIndex, type);

		for (int i = 0; i < 2; i++) {
			if (Random.value > 0.5f) {
				LoadCoinArch(jumpingBoardAnchor.transform, bucket[i], ObjectType.NoneInteractionObject);

				if (Random.value > 0.5f) {
					LoadJumpingBoard(jumpingBoardAnchor.transform, bucket[i]);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Places a theme board at local z 20. Lanes map to x values of -3, 0 and 3, or -3.2, 0 and 3.2
	/// in VolcanoTunnel. Themes not listed leave JumpingBoard null, so callers must not use them.
	/// </summary>
	public void LoadJumpingBoard(Transform parentTransform, int lineIndex) {
		BackgroundManager.BackgroundTheme theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();

		GameObject JumpingBoard = null;

		if (theme == BackgroundManager.BackgroundTheme.ExpressRailway) {
			JumpingBoard = (GameObject)Instantiate(Resources.Load("Prefab/Object/RailroadTheme/Railroad_JumpingBoard"));
			JumpingBoard.transform.rotation = Quaternion.Euler(-90, 180, 0);
		} else if (theme == BackgroundManager.BackgroundTheme.VolcanoTunnel) {
			JumpingBoard = (GameObject)Instantiate(Resources.Load("Prefab/Object/LavaTrackTheme/LavaThemeJumpingBoard"));
			JumpingBoard.transform.rotation = Quaternion.Euler(-90, 00, 0);
		} else if (theme == BackgroundManager.BackgroundTheme.JungleForest) {
			JumpingBoard = (GameObject)Instantiate(Resources.Load("Prefab/Object/JungleTheme/Jungle_JumpingBoard"));
			JumpingBoard.transform.rotation = Quaternion.Euler(-90, 00, 0);
		} else if (theme == BackgroundManager.BackgroundTheme.WheatField) {
			JumpingBoard = (GameObject)Instantiate(Resources.Load("Prefab/Object/WheatFieldTheme/WheatField_JumpingBoard"));
			JumpingBoard.transform.rotation = Quaternion.Euler(-90, 180, 0);
		} else if (theme == BackgroundManager.BackgroundTheme.SnowStorm) {
			JumpingBoard = (GameObject)Instantiate(Resources.Load("Prefab/Object/SnowVilleTheme/SnowVille_JumpingBoard"));
			JumpingBoard.transform.rotation = Quaternion.Euler(-90, 180, 0);
		} else if (theme == BackgroundManager.BackgroundTheme.HalloweenFestival) {
			JumpingBoard = (GameObject)Instantiate(Resources.Load("Prefab/Object/GraveyardTheme/Graveyard_JumpingBoard"));
			JumpingBoard.transform.rotation = Quaternion.Euler(-90, 00, 0);
		}

		JumpingBoard.transform.parent = parentTransform;
		JumpingBoard.transform.localPosition = new Vector3(theme == BackgroundManager.BackgroundTheme.VolcanoTunnel ? -3.2f + lineIndex * 3.2f : -3 + lineIndex * 3, 0, 20);
	}

	/// <summary>
	/// Builds an arch in parent-local space. dis is the spacing, computed as maxVelocity × 2 × 0.6
	/// / 8. Example: a maxVelocity of 40 gives a dis of 6, so the head sits at lane x, height 9,
	/// and z 22.5 + 24 = 46.5. ChallengeRoadHBeam raises the head by 0.5.
	/// </summary>
	public float LoadCoinArch(Transform parentTransform, int lineIndex, ObjectType type = ObjectType.NoneInteractionObject) {
		GameObject firstObject = null;
		float additionaldistance = 0;

		switch (type) {
		case ObjectType.CoinSack:
			firstObject = LoadSingleCoinSack(parentTransform, Vector3.zero);
			firstObject.name = "CoinSack";
			break;
		case ObjectType.BoostCharger:
			firstObject = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/BoostCharger"));
			firstObject.transform.parent = parentTransform;
			firstObject.name = "BoostCharger";
			break;
		case ObjectType.MysteryBox:
			firstObject = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/MysteryBox"));
			firstObject.transform.parent = parentTransform;
			firstObject.name = "MysteryBox";
			break;
		case ObjectType.ChallengeRoadHBeam:
			firstObject = (GameObject)Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/ChallengeRoad_HBeam"));
			firstObject.transform.parent = parentTransform;
			firstObject.name = "HBeam";
			additionaldistance = 0.5f;
			break;
		default:
			firstObject = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/BigCoin"));
			firstObject.transform.parent = parentTransform;
			firstObject.transform.rotation = Quaternion.Euler(0, firstObject.transform.localPosition.z * 4, 0);
			break;
		}

		float dis = CharacterInfoManager.GetSharedInstance()._maxVelocity * 2 * 0.6f / 8;
		firstObject.transform.localPosition = new Vector3(-3 + lineIndex * 3, 9 + additionaldistance, 22.5f + dis * 4);
		Vector3 firstObjectPos = firstObject.transform.localPosition;

		// Four pairs of coins. Pair i sits dis×(i+1) ahead of and behind the head. Its height
		// comes from TweenManager.easeInSine(8.5, 3.1, i/3) with progress 0, 1/3, 2/3 and 1. Each
		// coin's yaw is 4 degrees per unit of its z.
		for (int i = 0; i < 4; i++) {
			for (int j = 0; j < 2; j++) {
				GameObject coin = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/Coin"));
				coin.transform.parent = parentTransform;
				coin.name = "Coin";

				float height = TweenManager.easeInSine(8.5f, 3.1f, i / 3.0f);

				coin.transform.localPosition = new Vector3(firstObjectPos.x, height, firstObjectPos.z + (j == 0 ? dis * (i + 1) : -dis * (i + 1)));
				coin.transform.rotation = Quaternion.Euler(0, coin.transform.localPosition.z * 4, 0);
			}
		}

		// Returns 9×dis as the arch's span; for example, 54 when dis is 6.
		return dis * 9;
	}

	/// <summary>
	/// A variant of LoadCoinArch that positions in world space under a new child anchor. The head
	/// goes to startPos x at height 9, 2.5 + 4×dis ahead of startPos z. The ChallengeRoadHBeam case
	/// loads a signal at x 0, facing one of two directions at random. The coins follow the same
	/// pair pattern.
	/// </summary>
	public float LoadCoinArchInJumpingBoard(Transform parentTransform, Vector3 startPos, ObjectType type = ObjectType.NoneInteractionObject) {
		GameObject anchor = new GameObject("Anchor");
		anchor.transform.parent = parentTransform;
		anchor.transform.localPosition = Vector3.zero;
		anchor.transform.rotation = Quaternion.identity;

		GameObject firstObject = null;

		float dis = CharacterInfoManager.GetSharedInstance()._maxVelocity * 2 * 0.6f / 8;

		switch (type) {
		case ObjectType.CoinSack:
			firstObject = LoadSingleCoinSack(anchor.transform, new Vector3(startPos.x, 9, startPos.z + 2.5f + dis * 4));
			break;
		case ObjectType.BoostCharger:
			firstObject = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/BoostCharger"));
			firstObject.transform.parent = anchor.transform;
			firstObject.transform.position = new Vector3(startPos.x, 9, startPos.z + 2.5f + dis * 4);
			break;
		case ObjectType.MysteryBox:
			firstObject = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/MysteryBox"));
			firstObject.transform.parent = anchor.transform;
			break;
		case ObjectType.ChallengeRoadHBeam:
			firstObject = (GameObject)Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/ChallengeRoad_Signal"));
			firstObject.transform.parent = anchor.transform;
			firstObject.transform.position = new Vector3(0, 0, startPos.z + 2.5f + dis * 4);
			firstObject.transform.rotation = Quaternion.Euler(0, Random.value > 0.5f ? 0 : 180, 0);
			break;
		default:
			firstObject = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/BigCoin"));
			firstObject.transform.parent = anchor.transform;
			firstObject.transform.rotation = Quaternion.Euler(0, firstObject.transform.localPosition.z * 4, 0);
			firstObject.transform.position = new Vector3(startPos.x, 9, startPos.z + 2.5f + dis * 4);
			break;
		}
		
		Vector3 firstObjectPos = firstObject.transform.position;

		for (int i = 0; i < 4; i++) {
			for (int j = 0; j < 2; j++) {
				GameObject coin = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/Coin"));
				coin.transform.parent = anchor.transform;
				coin.name = "Coin";

				float height = TweenManager.easeInSine(8.5f, 3.1f, i / 3.0f);

				coin.transform.position = new Vector3(firstObjectPos.x, height, firstObjectPos.z + (j == 0 ? dis * (i + 1) : -dis * (i + 1)));
				coin.transform.rotation = Quaternion.Euler(0, coin.transform.position.z * 4, 0);
			}
		}

		return dis * 9;
	}

	/// <summary>
	/// Lays 150 coins 3 units apart at height 14, spanning 447 units from startPos. They start in a
	/// random lane. After 25–34 coins, the lane switches: from the middle to a random side, or from
	/// a side to the middle. The next five coins take x from TweenManager.linear between the old
	/// and new lane with t = 0, 0.2, 0.4, 0.6 and 0.8. Later switches come every 10–19 coins.
	/// </summary>
	public void LoadSkyFeverCoin(Vector3 startPos) {
		int lineIndex = Random.Range(0, 3);
		int lineIndexTemp = lineIndex;
		int coinIndex = Random.Range(25, 35);
		int makeSkyIndex = 0;

		GameObject skyFeverCoinAnchor = new GameObject("SkyFeverCoinAnchor");
		skyFeverCoinAnchor.transform.parent = _objectTileAnchor.transform;

		for (int i = 0; i < 150; i++) {
			GameObject coin = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/Coin"));
			coin.transform.parent = skyFeverCoinAnchor.transform;
			coin.name = "Coin";

			if (makeSkyIndex > 0) {
				float x = TweenManager.linear(-3 + lineIndexTemp * 3, -3 + 3 * lineIndex, 1 - makeSkyIndex * 0.2f);
				coin.transform.position = startPos + new Vector3(x, 14, i * 3);
				makeSkyIndex--;
			} else {
				// Outside a transition, the old-lane marker catches up to the current lane, so the
				// next blend starts from here.
				lineIndexTemp = lineIndex;
				coin.transform.position = startPos + new Vector3(-3 + lineIndex * 3, 14, i * 3);
			}

			coinIndex--;

			if (coinIndex == 0) {
				makeSkyIndex = 5;
				coinIndex = Random.Range(10, 20);

				if (lineIndex == 1) {
					lineIndex = Random.value > 0.5f ? 0 : 2;
				} else {
					lineIndex = 1;
				}
			}
		}
	}

	/// <summary>
	/// Destroys the whole anchor with every tile on it, then creates a new empty anchor. It also
	/// clears the bag and both tile lists. The distance queues are left alone; LoadObjectTile()
	/// rebuilds them.
	/// </summary>
	public void RemoveAllObjectTile() {
		_objectTileIndexList.Clear();

		Destroy(_objectTileAnchor);
		_activeObjectTileList.Clear();
		_deActiveObjectTileList.Clear();

		_objectTileAnchor = new GameObject("ObjectAnchor");
		_objectTileAnchor.transform.parent = this.transform;
	}

	/// <summary>
	/// Writes the two shader offsets into every collected shared material, so every renderer that
	/// uses one of those materials changes.
	/// </summary>
	public void SetTwist(float xValue, float yValue) {
		foreach (Material normalMaterial in _sharedMaterialList) {
			normalMaterial.SetFloat("_QOffset", xValue);
			normalMaterial.SetFloat("_yOffset", yValue);
		}
	}

	/// <summary>
	/// Handles at most one destroy and one activation per frame, and examines only the head of each
	/// list. This relies on tiles being queued in ascending z. Example: a tile at z 1000 is enabled
	/// once the camera passes 850 and destroyed once it passes 1200.
	/// </summary>
	void Update() {
		float cameraPosZ = CameraController.GetSharedInstance().transform.position.z;

		if (_activeObjectTileList.Count > 0) {
			GameObject routeTile = _activeObjectTileList[0];
			if (cameraPosZ > routeTile.transform.position.z + 200) {
				_activeObjectTileList.Remove(routeTile);
				Destroy(routeTile);
			}
		}

		if (_deActiveObjectTileList.Count > 0) {
			GameObject routeTile = _deActiveObjectTileList[0];
			if (cameraPosZ > routeTile.transform.position.z - 150) {
				_deActiveObjectTileList[0].SetActive(true);
				_activeObjectTileList.Add(_deActiveObjectTileList[0]);
				_deActiveObjectTileList.RemoveAt(0);
			}
		}
	}
}
