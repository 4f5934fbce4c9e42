using UnityEngine;
using System.Collections;

/// <summary>
/// The player's bike in a run. It owns the bike and rider model (PlayerObjectController) and drives
/// it: forward motion along +z, steering across the road in x, jumps, HP and crashes, the boost
/// gauge and boost, the mystery box items and the rider's reactions.
/// </summary>
public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// Riding on the road has three names in the game's code (Normal for obstacle damage, Run for
	/// hazards and jumping boards, OnPlay for dodge boosts), so they share one value.
	/// </summary>
	public enum PlayerState
	{
		Run,
		Normal = Run,
		OnPlay = Run,
		Jump,
		Fever,
		Fall,
		Crashed,
		ThemeChangeStart,
	}

	/// <summary>
	/// Mystery box contents. Values 0 to 5 match the item icons of ItemBubbleController in order;
	/// RandomItem lets the player pick one when the box is opened.
	/// </summary>
	public enum ItemType
	{
		Magnet,
		FeverTruck,
		Shackles,
		SkyBoost,
		Curse,
		Ruby,
		RandomItem,
	}

	private static PlayerController _sharedInstance;

	// Lanes sit at x -3, 0 and 3 (3.3 at most), so steering is kept inside that road width.
	private const float _roadHalfWidth = 3.3f;
	// A jump covers the coin arch in 1.2 s (jumping power 0.6 up, 0.6 down) and tops out at 8.
	private const float _gravity = 44.44f;
	private const float _jumpVelocity = 26.67f;
	private const float _smallJumpVelocity = 13.33f;
	// The sky boost flies at the height of the sky coin line.
	private const float _skyHeight = 13.0f;
	private const float _acceleration = 40.0f;

	private PlayerObjectController _playerObjectController;
	private TruckController _truckController;

	private PlayerState _playerState = PlayerState.Run;
	private BackgroundManager.BackgroundTheme _theme;

	private int _bikeIndex;
	private int _originBikeIndex;

	private int _hp;
	private int _maxHp;

	private float _maxVelocity;
	private float _handling;
	private float _velocity;
	private float _velocityMultiply = 1.0f;

	private int _moveDirection;
	private bool _isInAir;
	private float _jumpVelocityY;
	private bool _isTrickJump;
	private bool _isInToTheTornado;

	private float _boosterGauge;
	private bool _isBoost;
	private float _boostTime;

	private float _unbeatableTime;
	private bool _isBlink;
	private float _blinkTime;

	private bool _isMagnet;
	private bool _isShackles;
	private bool _isCurse;
	private bool _isSkyBoost;
	private bool _isFeverTruck;
	private bool _isFeverTruckBoarding;

	private float _reactionTime;
	private string _currentRunAnimation;
	private PlayerObjectController.OnFloorState _floorState = PlayerObjectController.OnFloorState.OnFloor;

	private float _truckRegenTime = 10.0f;

	/// <summary>
	/// Made on first use: GameManager's Awake asks for it before anything reads the player.
	/// </summary>
	public static PlayerController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject obj = new GameObject("Player");
			_sharedInstance = obj.AddComponent<PlayerController>();
		}

		return _sharedInstance;
	}

	void Awake()
	{
		// Set first, so anything the bike creation wakes up finds this instance.
		_sharedInstance = this;

		// The rider's trigger volume: pickups, hazards and the course markers report to this
		// object (PlayerObjectController), which moves by code, hence the kinematic body.
		gameObject.tag = "PlayerTag";
		BoxCollider triggerCollider = gameObject.AddComponent<BoxCollider>();
		triggerCollider.isTrigger = true;
		triggerCollider.center = new Vector3(0f, 1.0f, 0f);
		triggerCollider.size = new Vector3(1.0f, 2.0f, 2.5f);
		gameObject.AddComponent<Rigidbody>().isKinematic = true;

		// The tutorial rides its own bike, 6; a run rides the selected one.
		_originBikeIndex = GameDataManager.GetSelectedBikeIndex();
		_bikeIndex = GameManager.GetSharedInstance()._isTutorial ? 6 : _originBikeIndex;

		_maxHp = CharacterInfoManager.GetSharedInstance()._maxHealthPoint;
		_hp = _maxHp;
		_maxVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
		_handling = CharacterInfoManager.GetSharedInstance()._handling;

		transform.position = Vector3.zero;

		// The bike and rider are made here, so their transforms exist for every Awake and Start
		// that reads them.
		_playerObjectController = gameObject.AddComponent<PlayerObjectController>();
		_playerObjectController.CreatePlayerObject(_bikeIndex);
	}

	void Start()
	{
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Event/SFX_Event_GoldGet_01", "Get Gold0", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Event/SFX_Event_GoldGet_02", "Get Gold1", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Event/SFX_Event_GoldGet_03", "Get Gold2", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Voice/SFX_Voice_Jump_01", "Jump Voice0", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Voice/SFX_Voice_Jump_02", "Jump Voice1", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Voice/SFX_Voice_Jump_03", "Jump Voice2", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Event/SFX_Event_BagofGoldGet_01", "Get BagOfGold_InGame", 1f, false);
		AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Bike/SFX_Bike_Engine_Static_loop", "Engine_Static", transform, 1f, 100f, true);

		GameUIController.GetSharedInstance().SetHealthPointGaugeValue(_hp, _maxHp);

		_playerObjectController.SetOnTronEffectCycle();
		_playerObjectController.SetOnOffWheelDust(true, true);
	}

// ==================================================================================== //
// state and motion.
// ==================================================================================== //

	public PlayerState GetPlayerState()
	{
		return _playerState;
	}

	public void SetPlayerState(PlayerState state)
	{
		_playerState = state;
	}

	/// <summary>
	/// The forward speed in units per second, after the multiplier (0 holds the bike still).
	/// </summary>
	public float GetVelocity()
	{
		return _velocity * _velocityMultiply;
	}

	public void SetVelocityMultiply(float multiply)
	{
		_velocityMultiply = multiply;
	}

	/// <summary>
	/// -1 steers left, 1 right and 0 holds the current x, as the move buttons are pressed.
	/// </summary>
	public void SetMoveDirection(int direction)
	{
		_moveDirection = direction;
	}

	public void SetPosX(float posX)
	{
		transform.position = new Vector3(posX, transform.position.y, transform.position.z);
	}

	/// <summary>
	/// A jumping board gives the full arch with a trick; isSmall is the short bump of a hit from
	/// below. A bike already in the air or flying stays as it is.
	/// </summary>
	public void Jump(bool isSmall)
	{
		if(_isInAir || _isSkyBoost || _playerState == PlayerState.Crashed || _playerState == PlayerState.Fall)
		{
			return;
		}

		_isInAir = true;
		_jumpVelocityY = isSmall ? _smallJumpVelocity : _jumpVelocity;
		_isTrickJump = !isSmall;

		if(_playerState == PlayerState.Run)
		{
			_playerState = PlayerState.Jump;
		}

		_playerObjectController.SetOnOffWheelDust(false, false);

		if(_isTrickJump)
		{
			// Bike 6 has trick 1 only; bike n has tricks n+1 and n+2.
			int trickIndex = (_bikeIndex == 6) ? 1 : _bikeIndex + 1 + Random.Range(0, 2);
			_playerObjectController.CrossfadeAnimation(Constants._aniNameTrickJumping[trickIndex], 0.1f);
			_reactionTime = 0f;
			_currentRunAnimation = null;
		}
	}

	void Land()
	{
		_isInAir = false;
		_jumpVelocityY = 0f;

		if(_playerState == PlayerState.Jump)
		{
			_playerState = PlayerState.Run;
		}

		if(CameraController.GetSharedInstance().GetCameraState() == CameraController.CameraState.Jump)
		{
			CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Run);
		}

		_playerObjectController.SetOnOffWheelDust(true, true);

		// A landed trick is a stunt success.
		if(_isTrickJump)
		{
			_isTrickJump = false;
			SetCheer(-1);
		}
		else
		{
			_currentRunAnimation = null;
		}
	}

	/// <summary>
	/// Puts the bike back at the start of the road for a new stage.
	/// </summary>
	public void Reposition()
	{
		EndAllItems();

		transform.position = Vector3.zero;
		_isInAir = false;
		_jumpVelocityY = 0f;
		_isTrickJump = false;
		_isInToTheTornado = false;
		_moveDirection = 0;
		_reactionTime = 0f;
		_currentRunAnimation = null;
		_truckRegenTime = 10.0f;
		_floorState = PlayerObjectController.OnFloorState.OnFloor;

		if(_playerState == PlayerState.Jump || _playerState == PlayerState.ThemeChangeStart)
		{
			_playerState = _isBoost ? PlayerState.Fever : PlayerState.Run;
		}

		_playerObjectController.SetOnOffFallWarningEffect(PlayerObjectController.OnFloorState.OnFloor);
		_playerObjectController.SetOnOffWheelDust(true, true);
	}

	/// <summary>
	/// Each stage opens with its own camera shot; the wheat field's and the tutorial's are set by
	/// GameManager.
	/// </summary>
	public void SetTheme(BackgroundManager.BackgroundTheme theme)
	{
		_theme = theme;
		_playerObjectController.SetWheelDustColor(theme);

		// Trucks come down the wheat field lanes as trains do on the railway.
		if(theme == BackgroundManager.BackgroundTheme.WheatField && !GameManager.GetSharedInstance()._isTutorial)
		{
			_truckController = TruckController.GetSharedInstance();
			_truckRegenTime = 10.0f;
		}
		else if(_truckController != null)
		{
			_truckController.SetOffTruck();
		}

		switch(theme)
		{
			case BackgroundManager.BackgroundTheme.JungleForest:
				CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.ChangeJungleAction);
				break;

			case BackgroundManager.BackgroundTheme.ExpressRailway:
				// Both side lanes start with an express train coming at the rider.
				TrainController.GetSharedInstance().SetOnStartTrain();
				CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.ChangeRailroadActionEnd);
				// The shot watches the trains, then turns to the rider; after it the camera follows.
				StartCoroutine(OpeningShotCoroutine(CameraController.CameraState.ChangeRailroadActionEnd, 5.0f));
				break;

			case BackgroundManager.BackgroundTheme.VolcanoTunnel:
				CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.ChangeLavaActionEnd);
				break;

			case BackgroundManager.BackgroundTheme.SnowStorm:
				CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.ChangeSnowvilleActionEnd);
				break;

			case BackgroundManager.BackgroundTheme.ChallengeRoad:
				// The rider waits behind the gate; the gate releases it as it opens.
				SetVelocityMultiply(0f);
				CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.ChangeChallengeRoadActionEnd);
				// The gate opens after 1.2 s and the cop cars chase from 2 s; then the camera follows.
				StartCoroutine(OpeningShotCoroutine(CameraController.CameraState.ChangeChallengeRoadActionEnd, 2.5f));
				break;

			default:
				// No opening shot: the camera follows from the start (GameManager sets the wheat
				// field's own after this).
				CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Run);
				break;
		}
	}

	/// <summary>
	/// Hands a stage's opening shot that has no end of its own back to the follow camera.
	/// </summary>
	IEnumerator OpeningShotCoroutine(CameraController.CameraState shotState, float duration)
	{
		yield return new WaitForSeconds(duration);

		if(CameraController.GetSharedInstance().GetCameraState() == shotState)
		{
			CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Run);
		}
	}

	public void SetTwist(float xValue, float yValue)
	{
		_playerObjectController.SetTwist(xValue, yValue);
	}

	/// <summary>
	/// Past a stage's end line (called every frame there) the fever truck and the sky boost end,
	/// so no ride carries the bike on through the closing wall or tunnel.
	/// </summary>
	public void CrashToWall()
	{
		if(_isFeverTruck)
		{
			TimerManager.GetSharedInstance().RemoveTimer("PlayerFeverTruck");
			FeverTruckOff();
		}

		if(_isSkyBoost)
		{
			TimerManager.GetSharedInstance().RemoveTimer("PlayerSkyBoost");
			SkyBoostOff();
		}
	}

	/// <summary>
	/// The tornado at the end of the snow storm lifts the bike and carries it into the next stage.
	/// </summary>
	public void SetInToTheTornado()
	{
		BoostOff();
		EndAllItems();

		_isInToTheTornado = true;
		_isInAir = false;
		_moveDirection = 0;
		_playerState = PlayerState.ThemeChangeStart;
		_playerObjectController.SetOnOffWheelDust(false, false);
	}

// ==================================================================================== //
// bike.
// ==================================================================================== //

	public int GetBikeIndex()
	{
		return _bikeIndex;
	}

	/// <summary>
	/// The bike the run was started with, kept when a trial bike replaces it.
	/// </summary>
	public int GetOriginBikeIndex()
	{
		return _originBikeIndex;
	}

	/// <summary>
	/// Rebuilds the bike model and takes on that bike's HP, speed and handling.
	/// </summary>
	public void ChangeBike(int bikeIndex)
	{
		_bikeIndex = bikeIndex;
		_playerObjectController.CreatePlayerObject(bikeIndex);

		_maxHp = Constants._playerMaxHp[bikeIndex];
		_hp = _maxHp;
		_maxVelocity = Constants._playerMaxVelocity[bikeIndex];
		_handling = Constants._playerHandle[bikeIndex];

		_playerObjectController.SetWheelDustColor(_theme);
		_playerObjectController.SetOnTronEffectCycle();
		_currentRunAnimation = null;

		GameUIController.GetSharedInstance().SetHealthPointGaugeValue(_hp, _maxHp);
	}

	/// <summary>
	/// The rider's pelvis: it follows the bike while riding and the ragdoll after a crash, so
	/// the run's distance and the camera follow it.
	/// </summary>
	public Transform GetCharacterTransform()
	{
		return _playerObjectController.GetCharacterRootTransform();
	}

// ==================================================================================== //
// HP.
// ==================================================================================== //

	public int GetPlayerHp()
	{
		return _hp;
	}

	/// <summary>
	/// Adds amount (negative for damage). A hit that empties HP crashes the rider, who flies off
	/// with flyingVelocity; isFlame leaves a rider killed by fire glowing.
	/// </summary>
	public void SetPlusMinusPlayerHp(int amount, Vector3 flyingVelocity, bool isFlame)
	{
		if(_playerState == PlayerState.Crashed || _playerState == PlayerState.Fall)
		{
			return;
		}

		if(amount < 0)
		{
			GameUIController.GetSharedInstance().SetOnCrashedWarningSprite();

			// The tutorial shows the hit and restarts its step instead; its HP never runs out.
			if(GameManager.GetSharedInstance()._isTutorial)
			{
				return;
			}

			CharacterInfoManager.GetSharedInstance()._earnedDamage[(int)BackgroundManager.GetSharedInstance().GetBackgroundTheme()] += -amount;
		}

		_hp = Mathf.Clamp(_hp + amount, 0, _maxHp);
		GameUIController.GetSharedInstance().SetHealthPointGaugeValue(_hp, _maxHp);

		if(_hp == 0)
		{
			Crash(flyingVelocity, isFlame);
		}
	}

	/// <summary>
	/// A potion raises the HP limit by its amount as well as the HP.
	/// </summary>
	public void AddPotionHP(int amount)
	{
		_maxHp += amount;
		_hp += amount;
		GameUIController.GetSharedInstance().SetHealthPointGaugeValue(_hp, _maxHp);
	}

	void Crash(Vector3 flyingVelocity, bool isFlame)
	{
		BoostOff();
		EndAllItems();

		_playerObjectController.SetOnOffWheelDust(false, false);
		_playerObjectController.SetOnOffFallWarningEffect(PlayerObjectController.OnFloorState.OnFloor);
		_playerObjectController.SetCrash(flyingVelocity);
		if(isFlame)
		{
			_playerObjectController.SetPlayerEmissionColor(new Color(0.6f, 0.2f, 0f, 1f));
		}

		StopRiding(PlayerState.Crashed);
		CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Crashed);
	}

	/// <summary>
	/// The volcano track fell away under both wheels: the bike drops into the lava.
	/// </summary>
	void FallDown()
	{
		BoostOff();
		EndAllItems();

		_playerObjectController.SetOnOffWheelDust(false, false);
		_playerObjectController.SetOnOffFallWarningEffect(PlayerObjectController.OnFloorState.Fall);
		// SetFall reads the state, so it runs before the state changes.
		_playerObjectController.SetFall(new Vector3(0f, -8.0f, _velocity * 0.7f));

		_hp = 0;
		GameUIController.GetSharedInstance().SetHealthPointGaugeValue(_hp, _maxHp);

		StopRiding(PlayerState.Fall);
		CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Fall);
	}

	void StopRiding(PlayerState state)
	{
		_playerState = state;
		_velocity = 0f;
		_isInAir = false;
		_jumpVelocityY = 0f;
		_moveDirection = 0;
		_reactionTime = 0f;
		_unbeatableTime = 0f;
		_floorState = PlayerObjectController.OnFloorState.OnFloor;

		// GameManager waits, then offers the revive or ends the run.
		GameManager.GetSharedInstance().SetWaitRevive();
	}

	/// <summary>
	/// Back on the bike with full HP where the rider fell, with a short blinking shield and the
	/// revive trucks clearing the road.
	/// </summary>
	public void Revive(bool isHoverStarTrial)
	{
		_playerObjectController.Revive();
		_playerObjectController.SetPlayerEmissionColor(Color.black);
		_playerObjectController.SetOnOffWheelDust(true, true);

		_hp = _maxHp;
		GameUIController.GetSharedInstance().SetHealthPointGaugeValue(_hp, _maxHp);

		_playerState = PlayerState.Run;
		_velocity = 0f;
		_moveDirection = 0;
		_currentRunAnimation = null;

		CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Run);
		SetUnbeatable(3.0f, true);
		ReviveTraillerManager.GetSharedInstance().SetOnReviveTrailler();

		// The free trial of the hover bike is not a revive the player chose to pay for.
		if(!isHoverStarTrial && GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.Revive)
		{
			GameUIController.GetSharedInstance().MissionSuccess(1);
		}
	}

	/// <summary>
	/// Obstacles and hazards pass through the rider for duration seconds; isBlink flashes the rider
	/// meanwhile.
	/// </summary>
	public void SetUnbeatable(float duration, bool isBlink)
	{
		_unbeatableTime = Mathf.Max(_unbeatableTime, duration);
		_isBlink = isBlink;
		_blinkTime = 0f;

		if(!isBlink)
		{
			_playerObjectController.SetPlayerEmissionColor(Color.black);
		}
	}

	/// <summary>
	/// The boost itself is not unbeatable: its Fever state knocks obstacles away instead.
	/// </summary>
	public bool GetIsUnbeatable()
	{
		return _unbeatableTime > 0f || _isSkyBoost || _isFeverTruck;
	}

// ==================================================================================== //
// boost.
// ==================================================================================== //

	/// <summary>
	/// Fills the boost gauge (0 to 1); a full gauge starts the boost once the bike rides on the
	/// road. It does not fill while boosting.
	/// </summary>
	public void AddBoosterGauge(float amount)
	{
		if(_isBoost || _playerState == PlayerState.Crashed || _playerState == PlayerState.Fall)
		{
			return;
		}

		SetBoosterGauge(_boosterGauge + amount);
		_playerObjectController.PlayGetBoostEffect();
	}

	public void SetBoosterGauge(float value)
	{
		_boosterGauge = Mathf.Clamp01(value);
		GameUIController.GetSharedInstance().SetBoostGauge(_boosterGauge);
	}

	public bool GetIsBoost()
	{
		return _isBoost;
	}

	public bool GetIsFeverTruckAndBoost()
	{
		return _isFeverTruckBoarding && _isBoost;
	}

	void BoostOn()
	{
		_isBoost = true;
		_boostTime = Constants._playerBoostDuration[_bikeIndex];
		_playerState = PlayerState.Fever;

		CameraController.GetSharedInstance().SetCameraState(_isFeverTruckBoarding ? CameraController.CameraState.FeverTruckAndBoost : CameraController.CameraState.Fever);
		CameraController.GetSharedInstance().SetOnFeverCameraEffect(true);

		_playerObjectController.SetOnOffBoostEffect(true);
		_playerObjectController.SetOnOffFeverSonicBoomEffect(true);
		_playerObjectController.SetOnOffBike5GroundEffect(true);
		_playerObjectController.SetOnTronEffect(1.0f);

		if(GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.GetBoostX4 ||
		   GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.GetBoostX8)
		{
			GameUIController.GetSharedInstance().MissionSuccess(1);
		}
	}

	/// <summary>
	/// Ends the boost at once: the gauge empties, the rider gets a second of shield, and the gold
	/// gathered during the boost is paid out.
	/// </summary>
	public void BoostOff()
	{
		if(!_isBoost)
		{
			return;
		}

		_isBoost = false;
		SetBoosterGauge(0f);

		if(_playerState == PlayerState.Fever)
		{
			_playerState = PlayerState.Run;
		}

		CameraController.CameraState cameraState = CameraController.GetSharedInstance().GetCameraState();
		if(cameraState == CameraController.CameraState.Fever || cameraState == CameraController.CameraState.FeverTruckAndBoost)
		{
			CameraController.GetSharedInstance().SetCameraState(_isFeverTruckBoarding ? CameraController.CameraState.FeverTruck : CameraController.CameraState.Run);
		}
		CameraController.GetSharedInstance().SetOnFeverCameraEffect(false);

		_playerObjectController.SetOnOffBoostEffect(false);
		_playerObjectController.SetOnOffFeverSonicBoomEffect(false);
		_playerObjectController.SetOnOffBike5GroundEffect(false);
		_playerObjectController.SetOffTronEffect();
		_playerObjectController.SetOnTronEffectCycle();

		_unbeatableTime = Mathf.Max(_unbeatableTime, 1.0f);

		int rushTimeGold = GameManager.GetSharedInstance().GetRushTimeGold();
		if(rushTimeGold > 0)
		{
			GameManager.GetSharedInstance().SetRushTimeGold(0);
			PayGold(rushTimeGold);
		}
	}

	/// <summary>
	/// Gold flies to the counter as up to 10 coins that pay on arrival; what does not divide
	/// evenly is added at once.
	/// </summary>
	void PayGold(int amount)
	{
		int count = Mathf.Min(amount, 10);
		EffectManager.GetSharedInstance().PlayGetCoinsEffect(GameUIController.GetSharedInstance().GetUICenterPosition(), count, amount / count, true, false);
		if(amount % count > 0)
		{
			GameManager.GetSharedInstance().AddGold(amount % count);
		}
		GameUIController.GetSharedInstance().PlayGetGoldUIEffect(amount, 2.0f);
	}

// ==================================================================================== //
// items.
// ==================================================================================== //

	/// <summary>
	/// A bag of gold; during the boost it goes to the boost's gold instead.
	/// </summary>
	public void GetCoinSack(int amount)
	{
		amount *= CharacterInfoManager.GetSharedInstance()._isGadgetUse[3] ? 3 : 1;

		if(_isBoost)
		{
			GameManager.GetSharedInstance().AddRushTimeGold(amount);
		}
		else
		{
			PayGold(amount);
		}

		AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold_InGame");

		if(GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.BagOfGoldX5 ||
		   GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.BagOfGoldX10)
		{
			GameUIController.GetSharedInstance().MissionSuccess(1);
		}
	}

	public void PlayGetBigGoldEffect()
	{
		_playerObjectController.PlayGetBigGoldEffect();
	}

	public void GetMysteryBox(ItemType type)
	{
		if(_playerState == PlayerState.Crashed || _playerState == PlayerState.Fall)
		{
			return;
		}

		if(type == ItemType.RandomItem)
		{
			type = (ItemType)Random.Range(0, (int)ItemType.RandomItem);
		}

		int theme = (int)BackgroundManager.GetSharedInstance().GetBackgroundTheme();

		switch(type)
		{
			case ItemType.Magnet:
				CharacterInfoManager.GetSharedInstance()._magnet[theme]++;
				_isMagnet = true;
				EffectManager.GetSharedInstance().PlayMagnetEffect();
				EffectManager.GetSharedInstance().PlayMagnetIconEffect();
				StartItemTimer("PlayerMagnet", 10.0f, MagnetOff);
				break;

			case ItemType.FeverTruck:
				CharacterInfoManager.GetSharedInstance()._trailler[theme]++;
				if(!_isFeverTruck && !_isSkyBoost)
				{
					// The truck drives in and calls BoardingFeverTrailer when it is ready.
					_isFeverTruck = true;
					FeverTrailerController.GetSharedInstance().SetFeverTruckStart();
				}
				break;

			case ItemType.Shackles:
				CharacterInfoManager.GetSharedInstance()._shackles[theme]++;
				_isShackles = true;
				_playerObjectController.SetOnOffShackles(true);
				StartItemTimer("PlayerShackles", 5.0f, ShacklesOff);
				break;

			case ItemType.SkyBoost:
				CharacterInfoManager.GetSharedInstance()._skyBoost[theme]++;
				if(!_isSkyBoost && !_isFeverTruck)
				{
					SkyBoostOn();
				}
				break;

			case ItemType.Curse:
				GetCurse(3.0f);
				break;

			case ItemType.Ruby:
				EffectManager.GetSharedInstance().PlayGetBuckEffect();
				EffectManager.GetSharedInstance().PlayGetBucksEffect(GameUIController.GetSharedInstance().GetUICenterPosition(), 1, 1, false);
				break;
		}
	}

	public bool GetIsMagnet()
	{
		return _isMagnet;
	}

	/// <summary>
	/// The curse turns the steering around for duration seconds.
	/// </summary>
	public void GetCurse(float duration)
	{
		if(_playerState == PlayerState.Crashed || _playerState == PlayerState.Fall)
		{
			return;
		}

		CharacterInfoManager.GetSharedInstance()._curse[(int)BackgroundManager.GetSharedInstance().GetBackgroundTheme()]++;
		_isCurse = true;
		EffectManager.GetSharedInstance().PlayCurseEffect();
		StartItemTimer("PlayerCurse", duration, CurseOff);

		if(GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.CurseX2 ||
		   GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.CurseX5)
		{
			GameUIController.GetSharedInstance().MissionSuccess(1);
		}
	}

	/// <summary>
	/// Called by the fever truck once its entrance ends: the rider drafts behind it at the
	/// truck's speed while it clears the road.
	/// </summary>
	public void BoardingFeverTrailer()
	{
		if(!_isFeverTruck)
		{
			return;
		}

		_isFeverTruckBoarding = true;
		CameraController.GetSharedInstance().SetCameraState(_isBoost ? CameraController.CameraState.FeverTruckAndBoost : CameraController.CameraState.FeverTruck);
		StartItemTimer("PlayerFeverTruck", 10.0f, FeverTruckOff);
	}

	void SkyBoostOn()
	{
		_isSkyBoost = true;
		_isInAir = false;
		_jumpVelocityY = 0f;
		if(_playerState == PlayerState.Jump)
		{
			_playerState = PlayerState.Run;
		}

		_playerObjectController.SkyBoosterOn();
		_playerObjectController.SetOnOffWheelDust(false, false);
		CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.SkyFever);

		// 150 coins 3 apart from 50 ahead: at the sky speed the line lasts about 10 s.
		ObjectManager.GetSharedInstance().LoadSkyFeverCoin(new Vector3(0f, 0f, transform.position.z + 50.0f));
		StartItemTimer("PlayerSkyBoost", 10.0f, SkyBoostOff);
	}

	void StartItemTimer(string key, float duration, Timer.EventHandler endHandler)
	{
		// A second pickup of the same item starts its time again.
		TimerManager.GetSharedInstance().RemoveTimer(key);
		TimerManager.GetSharedInstance().AddTimer(key, duration, endHandler, null, false);
	}

	// The item end handlers run inside TimerManager's update, so they add no timers.
	void MagnetOff()
	{
		_isMagnet = false;
		EffectManager.GetSharedInstance().RemoveMagnetEffect();
		EffectManager.GetSharedInstance().RemoveMagnetIconEffect();
	}

	void ShacklesOff()
	{
		_isShackles = false;
		_playerObjectController.SetOnOffShackles(false);
	}

	void CurseOff()
	{
		_isCurse = false;
		EffectManager.GetSharedInstance().StopCurseEffect();
	}

	void SkyBoostOff()
	{
		_isSkyBoost = false;
		_playerObjectController.SkyBoosterOff();

		// The bike drops back to the road under gravity, with a second of shield after landing.
		_isInAir = true;
		_jumpVelocityY = 0f;
		if(_playerState == PlayerState.Run)
		{
			_playerState = PlayerState.Jump;
		}
		_unbeatableTime = Mathf.Max(_unbeatableTime, 1.5f);
		CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Jump);
	}

	void FeverTruckOff()
	{
		bool isBoarding = _isFeverTruckBoarding;
		_isFeverTruck = false;
		_isFeverTruckBoarding = false;
		FeverTrailerController.GetSharedInstance().GetOutFeverTruck();
		_unbeatableTime = Mathf.Max(_unbeatableTime, 1.0f);

		if(isBoarding)
		{
			CameraController.GetSharedInstance().SetCameraState(_isBoost ? CameraController.CameraState.Fever : CameraController.CameraState.Run);
		}
	}

	/// <summary>
	/// A crash, a fall or a new stage ends every running item.
	/// </summary>
	void EndAllItems()
	{
		TimerManager timerManager = TimerManager.GetSharedInstance();

		if(_isMagnet)
		{
			timerManager.RemoveTimer("PlayerMagnet");
			MagnetOff();
		}
		if(_isShackles)
		{
			timerManager.RemoveTimer("PlayerShackles");
			ShacklesOff();
		}
		if(_isCurse)
		{
			timerManager.RemoveTimer("PlayerCurse");
			CurseOff();
		}
		if(_isFeverTruck)
		{
			timerManager.RemoveTimer("PlayerFeverTruck");
			FeverTruckOff();
		}
		if(_isSkyBoost)
		{
			timerManager.RemoveTimer("PlayerSkyBoost");
			_isSkyBoost = false;
			_playerObjectController.SkyBoosterOff();
		}
	}

// ==================================================================================== //
// reactions.
// ==================================================================================== //

	bool GetIsRiding()
	{
		return _playerState != PlayerState.Crashed && _playerState != PlayerState.Fall;
	}

	/// <summary>
	/// Plays a reaction clip and holds the run animation back until Recovery; a hit also takes
	/// speed off the bike, which then speeds up again.
	/// </summary>
	void PlayReaction(string aniName, float duration, float velocityRate)
	{
		_playerObjectController.CrossfadeAnimation(aniName, 0.1f);
		_reactionTime = duration;
		_currentRunAnimation = aniName;
		_velocity *= velocityRate;
	}

	public void SetStrumble()
	{
		if(GetIsRiding())
		{
			PlayReaction(Constants._aniNameDamage, 0.8f, 0.7f);
		}
	}

	/// <summary>
	/// A heavy hit spins the bike; isUnbeatable shields the rider while it spins.
	/// </summary>
	public void SetSpin(bool isUnbeatable)
	{
		if(!GetIsRiding())
		{
			return;
		}

		PlayReaction(Constants._aniNameSpin, 1.0f, 0.5f);
		if(isUnbeatable)
		{
			SetUnbeatable(1.5f, true);
		}
	}

	public void SetBurn()
	{
		if(GetIsRiding())
		{
			PlayReaction(Constants._aniNameBurn, 1.0f, 0.7f);
		}
	}

	/// <summary>
	/// Water, oil or a light knock makes the bike slide; in the air or off the road it does
	/// nothing.
	/// </summary>
	public void SetSlideOnWaterHarard()
	{
		if(_playerState != PlayerState.Run || _isInAir || _isSkyBoost)
		{
			return;
		}

		PlayReaction(Random.Range(0, 2) == 0 ? Constants._aniNameLeftStagger : Constants._aniNameRightStagger, 0.6f, 0.8f);
	}

	/// <summary>
	/// A stunt-success cheer; -1 picks one of the three at random.
	/// </summary>
	public void SetCheer(int index)
	{
		if(!GetIsRiding() || _isInAir)
		{
			return;
		}

		if(index < 0)
		{
			index = Random.Range(0, Constants._aniNameCheer.Length);
		}

		PlayReaction(Constants._aniNameCheer[index], 1.5f, 1.0f);
	}

	/// <summary>
	/// The rider glances back toward the side a ghost rider comes from.
	/// </summary>
	public void SetLookBack(bool isLeft)
	{
		if(_playerState != PlayerState.Run || _isInAir || _reactionTime > 0f)
		{
			return;
		}

		PlayReaction(isLeft ? Constants._aniNameLookLeft : Constants._aniNameLookRight, 1.0f, 1.0f);
	}

	/// <summary>
	/// The end of a reaction clip (its animation event) hands the rider back to the run
	/// animation.
	/// </summary>
	public void Recovery()
	{
		_reactionTime = 0f;
		_currentRunAnimation = null;
	}

// ==================================================================================== //
// update.
// ==================================================================================== //

	/// <summary>
	/// Moves value toward target by at most maxDelta.
	/// </summary>
	static float StepTowards(float value, float target, float maxDelta)
	{
		return Mathf.Clamp(target, value - maxDelta, value + maxDelta);
	}

	float GetTargetVelocity()
	{
		if(_isBoost)
		{
			return Constants._playerFeverVelocity;
		}
		if(_isSkyBoost)
		{
			return Constants._playerSkyFeverVelocity;
		}
		if(_isFeverTruckBoarding)
		{
			return Constants._playerFeverTruckVelocity;
		}

		return _isShackles ? _maxVelocity * 0.6f : _maxVelocity;
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;

		if(_unbeatableTime > 0f)
		{
			_unbeatableTime -= deltaTime;
			if(_isBlink)
			{
				// The rider flashes five times a second until the shield ends.
				_blinkTime += deltaTime;
				bool isLight = _unbeatableTime > 0f && ((int)(_blinkTime * 10f)) % 2 == 0;
				_playerObjectController.SetPlayerEmissionColor(isLight ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.black);
			}
		}

		if(!GetIsRiding())
		{
			return;
		}

		if(_reactionTime > 0f)
		{
			_reactionTime -= deltaTime;
			if(_reactionTime <= 0f)
			{
				Recovery();
			}
		}

		// Boost: the gauge drains over the bike's boost time.
		if(_isBoost)
		{
			_boostTime -= deltaTime;
			if(_boostTime <= 0f)
			{
				BoostOff();
			}
			else
			{
				SetBoosterGauge(_boostTime / Constants._playerBoostDuration[_bikeIndex]);
			}
		}
		else if(_boosterGauge >= 1f && _playerState == PlayerState.Run && !_isInAir && !_isSkyBoost)
		{
			BoostOn();
		}

		_velocity = StepTowards(_velocity, GetTargetVelocity(), _acceleration * deltaTime);

		Vector3 position = transform.position;
		position.z += GetVelocity() * deltaTime;

		int direction = _isCurse ? -_moveDirection : _moveDirection;
		position.x = Mathf.Clamp(position.x + direction * _handling * 0.4f * deltaTime, -_roadHalfWidth, _roadHalfWidth);

		bool isLanded = false;
		if(_isSkyBoost)
		{
			position.y = StepTowards(position.y, _skyHeight, 10.0f * deltaTime);
		}
		else if(_isInToTheTornado)
		{
			position.x = StepTowards(position.x, 0f, 2.0f * deltaTime);
			position.y = StepTowards(position.y, 15.0f, 5.0f * deltaTime);
		}
		else if(_isInAir)
		{
			_jumpVelocityY -= _gravity * deltaTime;
			position.y += _jumpVelocityY * deltaTime;
			if(position.y <= 0f)
			{
				position.y = 0f;
				isLanded = true;
			}
		}

		transform.position = position;

		if(isLanded)
		{
			Land();
		}
		else if(!_isInAir && !_isSkyBoost && CameraController.GetSharedInstance().GetCameraState() == CameraController.CameraState.Jump)
		{
			// A stage's opening shot can end in the jump framing while the bike is on the road.
			CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Run);
		}

		UpdateLavaTrackFloor();
		UpdateRunAnimation();
		UpdateTruck();
	}

	/// <summary>
	/// On the volcano track the floor can break away: one side gone makes the bike stagger, both
	/// wheels over lava make it fall.
	/// </summary>
	void UpdateLavaTrackFloor()
	{
		if(_theme != BackgroundManager.BackgroundTheme.VolcanoTunnel || _isInAir || _isSkyBoost || GameManager.GetSharedInstance()._isTutorial)
		{
			return;
		}

		PlayerObjectController.OnFloorState floorState = _playerObjectController.GetIsLavaTrackFloor();
		if(floorState == PlayerObjectController.OnFloorState.Fall)
		{
			FallDown();
			return;
		}

		if(floorState != _floorState)
		{
			_floorState = floorState;
			_playerObjectController.SetOnOffFallWarningEffect(floorState);
		}
	}

	void UpdateRunAnimation()
	{
		if(_reactionTime > 0f || _isInAir || _isInToTheTornado)
		{
			return;
		}

		int direction = _isCurse ? -_moveDirection : _moveDirection;
		string aniName = Constants._aniNameRun;
		if(_floorState == PlayerObjectController.OnFloorState.LeftStagger)
		{
			aniName = Constants._aniNameLeftStagger;
		}
		else if(_floorState == PlayerObjectController.OnFloorState.RightStagger)
		{
			aniName = Constants._aniNameRightStagger;
		}
		else if(direction < 0)
		{
			aniName = Constants._aniNameLeftRun;
		}
		else if(direction > 0)
		{
			aniName = Constants._aniNameRightRun;
		}

		if(aniName != _currentRunAnimation)
		{
			_currentRunAnimation = aniName;
			_playerObjectController.CrossfadeAnimation(aniName, 0.2f);
		}
	}

	/// <summary>
	/// Every 10 s on the wheat field, until 4000, trucks come down a side lane.
	/// </summary>
	void UpdateTruck()
	{
		if(_truckController == null || _theme != BackgroundManager.BackgroundTheme.WheatField)
		{
			return;
		}

		_truckRegenTime -= Time.deltaTime;
		if(_truckRegenTime < 0f && transform.position.z < 4000.0f)
		{
			_truckController.SetOnTruck(transform.position.z);
			_truckRegenTime = 10.0f;
		}
	}
}
