/*
 * Drives the lobby's bike info panel for whichever bike ShopUIController reports as selected.
 * Awake finds every child widget by fixed path, wires the button handlers, clones one page dot per
 * bike and loads each bike's saved color choice. SetBikeUI runs on every bike or color change: it
 * redraws the dots, the name, the color picker and the grade badge, then uses SetBikeUnlockUI to
 * choose between the owned view and the locked or buy view. Those views set flags and timers that
 * Update and LateUpdate consume to animate the stat gauges, the master progress bar, the starter
 * pack countdown and the color picker. The unlock and buy handlers write new state to
 * GameDataManager, charge currency through ShopUIController and call SetBikeUI again.
 */
using UnityEngine;
using System.Collections;

public class LobbyBikeUIController : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so other classes reach the controller through this field only after Awake
	/// has run.
	/// </summary>
	public static LobbyBikeUIController _sharedInstance;
	
	GameObject _topUIAnchor;
	GameObject _bottomUIAnchor;
	GameObject _centerUIAnchor;
	
	GameObject _bikeUIAnchor;
	GameObject _ownBikeUIAnchor;
	
	/// <summary>
	/// One grade object per bike, indexed by bike index and named GradeSprite0 up to
	/// GradeSprite(N-1). SetBikeUI activates only the selected bike's entry.
	/// </summary>
	GameObject[] _bikeGradeSprite;
	
	// gauge UI
	GameObject _healthGaugeUI;
	GameObject _speedGaugeUI;
	GameObject _boostGaugeUI;
	GameObject _handlingGaugeUI;
	
	/// <summary>
	/// Four entries in the fixed order health, speed, boost and handling, and _chargingSprite is
	/// parallel to it. All four receive the same value, the bike's Constants._playerMaxHp divided
	/// by 500.
	/// </summary>
	UISlider[] _statGaugeSlider;
	UISprite[] _chargingSprite;
	
	UILabel _gadgetPlusLabel;
	UISprite _gadgetPlusGaugeSprite;
	
	/// <summary>
	/// Bonus set by SetGadgetPlusUI. While it is above 0, the bonus foreground is scaled to (max HP
	/// + amount) / 500, which runs past the end of the normal gauge.
	/// </summary>
	int _gadgetPlusAmount = 0;
	
	UIButton _leftBikeButton;
	UIButton _rightBikeButton;
	
	GameObject _bikeBuyUIAnchor;
	
	GameObject _bikeUnlockUIAnchor;
		
	GameObject _unlockInfoAnchor;
	UISlider _unlockLineSlider;
	
	UIButton _moveToStarterPackButton;
	GameObject _exposeTimeUIAnchor;
	UILabel _exposeTimeLabel;
	
	/// <summary>
	/// Both values are in seconds. _exposeTime is parsed from the stored starter pack time and
	/// _currTime comes from DateTime.Now ticks, so their difference is the time left.
	/// </summary>
	double _exposeTime = 0;
	double _currTime = 0;
	/// <summary>
	/// Counts down to the next timer label refresh. Update resets it to 0.1, so the label is
	/// redrawn about ten times a second.
	/// </summary>
	float _exposeTimeRefreshTime = 0.1f;
	
	UISprite[] _circleSprite;
	
	UILabel _bikeNameLabel;
	/// <summary>
	/// One page dot per bike. Entry 0 comes from the scene and the rest are clones made in Awake.
	/// </summary>
	UISprite[] _pageControllDotSprite;
	
	/// <summary>
	/// Second phase of the gauge animation, which moves the slider values. It runs after the
	/// charging phase and shares _chargingTime with it.
	/// </summary>
	bool _isGaugeAction = false;
	
	/// <summary>
	/// First phase, which grows the charging foreground for one second. BikeUnlockStateUIOff arms
	/// it and BikeUnlockStateUIOn clears it.
	/// </summary>
	bool _isChargingGaugeAction = false;
	float _chargingTime = 0;
	
	// master progress UI
	GameObject _masterUIAnchor;
	UISprite _masterProgressSprite;
	UISprite _masterKeySprite;
	UISprite _presentSprite;
	UISprite _masterArrowSprite;
	UILabel _masterProgressLabel;
	UILabel _masterPercentTextLabel;
	UILabel _masterProgressDistanceLabel;
	UISprite _masterNextBikeSprite;
	UISprite _masterNextBikeLockSprite;
	UISprite _masterRewardSprite;
	UILabel _masterRewardLabel;
	/// <summary>
	/// The displayed master distance, eased from 0 to the stored distance while
	/// _masterProgressCurrentChargingTime climbs to _masterProgressChargingTime.
	/// SetMasterProgressUI sets that duration to 2 seconds.
	/// </summary>
	float _currentMasterProgress;
	float _masterProgressCurrentChargingTime;
	float _masterProgressChargingTime;
	bool _isMasterProgressAction = false;
	

	// [Color Change UI ]
	Transform _colorChangeUI;

	UIButton _paintButton;
	UIButton[] _colorButton;
	
	/// <summary>
	/// Set by a paint or color button click. LateUpdate then skips its collapse check for that
	/// frame and clears the flag, so the click that opened the picker does not immediately close
	/// it.
	/// </summary>
	bool _isSelectColorUI = false;

	/// <summary>
	/// Indexed by bike index from 0 to Constants._bikeCount - 1 in Awake and SetBikeUI, so its
	/// fixed length of 6 bounds the bike count.
	/// </summary>
	int[] _selectedBikeColorIndex = new int[6];

	/// <summary>
	/// Seconds the expanded picker (level 2) stays open before LateUpdate collapses it. Every paint
	/// or color click resets it to 3.
	/// </summary>
	float _colorUIExposeTime = 3f;
	public int _colorChangeUIExposeLevel = 0;	// 0 = none, 1 = on,  2 = show for a while

	/// <summary>
	/// Every lookup uses a fixed child path. If a child is missing, Transform.Find returns null and
	/// the chained .gameObject or GetComponent call throws, so renaming scene objects requires
	/// matching edits here.
	/// </summary>
	void Awake() {
		
		_sharedInstance = GetComponent<LobbyBikeUIController>();
		
		_topUIAnchor = transform.Find("TopUIAnchor").gameObject;
		_bottomUIAnchor = transform.Find("BottomUIAnchor").gameObject;
		_centerUIAnchor = transform.Find("CenterAnchor").gameObject;
		
		_bikeUIAnchor = _topUIAnchor.transform.Find("BikeUIAnchor").gameObject;
		_ownBikeUIAnchor = _bottomUIAnchor.transform.Find("OwnBikeUIAnchor").gameObject;
		
		_bikeUnlockUIAnchor = _centerUIAnchor.transform.Find("BikeUnlockUIAnchor").gameObject;
		_bikeBuyUIAnchor = _bottomUIAnchor.transform.Find("BikeBuyUIAnchor").gameObject;

		LandScapeUIUtility.Set_IMAX_UIAlignment(_topUIAnchor, LandScapeUIUtility.AlignmentType.Alignment_Top);
		LandScapeUIUtility.Set_IMAX_UIAlignment(_bottomUIAnchor, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		
		_unlockInfoAnchor = _bikeUnlockUIAnchor.transform.Find("UnlockInfoAnchor").gameObject;
		UILabel titleLabel = _unlockInfoAnchor.transform.Find("RequiredTextLabel").GetComponent<UILabel>();
		UILabel bikeNameLabel = _unlockInfoAnchor.transform.Find("BikeNameLabel").GetComponent<UILabel>();
		// Places the "required" title above the bike name using the name's rendered height: y =
		// name y + printed height + 16. For example, a name at y 10 that renders 30 high puts the
		// title at y 56. UnlockUIAction repeats this after it changes the name text.
		titleLabel.transform.localPosition = new Vector3(-129, bikeNameLabel.transform.localPosition.y + bikeNameLabel.printedSize.y + 16, 0);
		
		_moveToStarterPackButton = _bikeUnlockUIAnchor.transform.Find("Button_BlackStorm_StarterPack").GetComponent<UIButton>();
		UIEventListener.Get(_moveToStarterPackButton.gameObject).onClick += ProcessMoveToStarterPackButton;

		_exposeTimeUIAnchor = _moveToStarterPackButton.transform.Find("Timer").gameObject;
		_exposeTimeLabel = _moveToStarterPackButton.transform.Find("Timer/TimeLeft/ExposeTimeLabel").GetComponent<UILabel>();

		_unlockLineSlider = _bikeUnlockUIAnchor.transform.Find("Circle/LineSlider").GetComponent<UISlider>();
		
		_circleSprite = new UISprite[3];
		for(int i=0;i<3;i++) {
			_circleSprite[i] = _bikeUnlockUIAnchor.transform.Find("Circle/Circle" + i).GetComponent<UISprite>();
		}
		
		// Sized from Constants._bikeCount, so the scene must contain a GradeSprite child for every
		// bike.
		_bikeGradeSprite = new GameObject[Constants._bikeCount];
		for(int i=0;i<_bikeGradeSprite.Length;i++) {
			_bikeGradeSprite[i] = _bikeUIAnchor.transform.Find("GradeSprite" + i).gameObject;
		}
		
		_healthGaugeUI = _bikeUIAnchor.transform.Find("HealthGaugeUI").gameObject;
		_speedGaugeUI = _bikeUIAnchor.transform.Find("VelocityGaugeUI").gameObject;
		_boostGaugeUI = _bikeUIAnchor.transform.Find("BoostGaugeUI").gameObject;
		_handlingGaugeUI = _bikeUIAnchor.transform.Find("HandlingGaugeUI").gameObject;
		
		// All four gauges follow the same ProgressBar/ChargingForeground layout. The gadget bonus
		// foreground exists only under the health slider, entry 0.
		_statGaugeSlider = new UISlider[4];
		_chargingSprite = new UISprite[4];
		_statGaugeSlider[0] = _healthGaugeUI.transform.Find("Progress Bar").GetComponent<UISlider>();
		_statGaugeSlider[1] = _speedGaugeUI.transform.Find("Progress Bar").GetComponent<UISlider>();
		_statGaugeSlider[2] = _boostGaugeUI.transform.Find("Progress Bar").GetComponent<UISlider>();
		_statGaugeSlider[3] = _handlingGaugeUI.transform.Find("Progress Bar").GetComponent<UISlider>();
		
		for(int i=0;i<_chargingSprite.Length;i++) {
			_chargingSprite[i] = _statGaugeSlider[i].transform.Find("ChargingForeground").GetComponent<UISprite>();
		}

		_gadgetPlusLabel = _healthGaugeUI.transform.Find("GadgetPlusLabel").GetComponent<UILabel>();
		_gadgetPlusGaugeSprite = _statGaugeSlider[0].transform.Find("GadgetBonusForeground").GetComponent<UISprite>();
		
		UIButton unlockButton = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite/BuyButton").GetComponent<UIButton>();
		// Assigned with =, which replaces any handler already on the button rather than adding to
		// it.
		UIEventListener.Get(unlockButton.gameObject).onClick = ProcessUnlockButton;
		
		
		_masterUIAnchor = _ownBikeUIAnchor.transform.Find("MasterProgressUI").gameObject;
		_masterProgressSprite = _masterUIAnchor.transform.Find("ForegroundSprite").GetComponent<UISprite>();
		_masterKeySprite = _masterUIAnchor.transform.Find("MasterReward_Icon/Sprite_key").GetComponent<UISprite>();
		_presentSprite = _masterUIAnchor.transform.Find("MasterReward_Icon/Sprite_Presentbox").GetComponent<UISprite>();
		_masterArrowSprite = _masterProgressSprite.transform.Find("ArrowSprite").GetComponent<UISprite>();
		_masterProgressLabel = _masterArrowSprite.transform.Find("MasterLabel").GetComponent<UILabel>();
		_masterPercentTextLabel = _masterArrowSprite.transform.Find("PercentLabel").GetComponent<UILabel>();
		_masterProgressDistanceLabel = _masterUIAnchor.transform.Find("ProgressDistanceLabel").GetComponent<UILabel>();
		_masterNextBikeSprite = _masterUIAnchor.transform.Find("NextBikeSprite").GetComponent<UISprite>();
		_masterNextBikeLockSprite = _masterUIAnchor.transform.Find("LockSprite").GetComponent<UISprite>();
		_masterRewardSprite = _masterUIAnchor.transform.Find("RewardSprite").GetComponent<UISprite>();
		_masterRewardLabel = _masterUIAnchor.transform.Find("RewardLabel").GetComponent<UILabel>();		
		
		
		_bikeNameLabel = _bikeUIAnchor.transform.Find("BikeNameLabel").GetComponent<UILabel>();

		// color change UI
		_colorChangeUI = _centerUIAnchor.transform.Find("ChangeColorUI");
		_paintButton = _colorChangeUI.Find("PaintButton").GetComponent<UIButton>();
		UIEventListener.Get(_paintButton.gameObject).onClick += ProcessPaintButton;
		

		// The buttons must be named ColorButton_0 and ColorButton_1, because
		// ProcessBikeColorSelectButton parses the number after the underscore as the color index.
		_colorButton = new UIButton[2];
		for(int i=0;i<_colorButton.Length;i++) {
			_colorButton[i] = _colorChangeUI.Find("ColorButton_" + i).GetComponent<UIButton>();
			UIEventListener.Get(_colorButton[i].gameObject).onClick += ProcessBikeColorSelectButton;
		}
		

		_pageControllDotSprite = new UISprite[Constants._bikeCount];
		_pageControllDotSprite[0] = _bikeUIAnchor.transform.Find("PageControllDotSprite").GetComponent<UISprite>();
		
		
		for(int i=1;i<Constants._bikeCount;i++) {
			// Clones dot 0 and places each clone 19 units further right. For example, dot 3 sits
			// at the first dot's x + 57. Setting the parent keeps the world transform, so local
			// scale is reset to one afterwards.
			GameObject tempGO = (GameObject)Instantiate(_pageControllDotSprite[0].gameObject);

			_pageControllDotSprite[i] = tempGO.GetComponent<UISprite>();
			_pageControllDotSprite[i].transform.parent = _pageControllDotSprite[0].transform.parent;
			_pageControllDotSprite[i].transform.localPosition = _pageControllDotSprite[0].transform.localPosition + new Vector3(i*19, 0, 0);
			_pageControllDotSprite[i].transform.localScale = Vector3.one;
		}
		
		// Loads each bike's saved color. For bikes not yet owned (Locked or Unlock) whose color 1
		// is already unlocked, the selection is forced to 1 and written back, so the override
		// persists.
		for(int i=0;i<Constants._bikeCount;i++) {
			_selectedBikeColorIndex[i] = GameDataManager.GetBikeColorSelectedIndex(i);

			if(GameDataManager.GetBikeUnlockState(i) == ShopUIController.BikeUnlockState.Locked
			|| GameDataManager.GetBikeUnlockState(i) == ShopUIController.BikeUnlockState.Unlock) {
				
				// if gold bike not unlocked, set default color is Blue
				if(GameDataManager.GetBikeColorUnlockState(i, 1) == true) {
					_selectedBikeColorIndex[i] = 1;
					GameDataManager.SetBikeColorSelectedIndex(i, 1);
				}
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		
		// Registered in Start, which Unity runs after all Awake calls of objects present at load.
		// Purchases made in the in-app popup therefore refresh this panel even when the popup was
		// opened elsewhere.
		GoldAndCashUIPanelController.GetSharedInstance().AddInAppPopupCloseEvent(SetGoldAndCashFromInAppPopup);
		
	}
	
	
	/// <summary>
	/// No bounds check; bikeIndex must be within the array.
	/// </summary>
	public int GetSelectedBikeColorIndex(int bikeIndex) {
		
		return _selectedBikeColorIndex[bikeIndex];
		
	}

	/// <summary>
	/// Changes only the in-memory choice. It neither saves to GameDataManager nor redraws, so
	/// callers must call SetBikeUI to see the change.
	/// </summary>
	public void SetSelectedBikeColorIndex(int bikeIndex, int colorIndex) {
		
		_selectedBikeColorIndex[bikeIndex] = colorIndex;
		
	}
	
	/// <summary>
	/// The order matters: dots, name, color picker, check marks and grade badge are set first, and
	/// SetBikeUnlockUI runs last because it reads _selectedBikeColorIndex and starts the gauge and
	/// master progress animations.
	/// </summary>
	public void SetBikeUI() {
		
		int currSelectedBikeIndex = ShopUIController.GetSharedInstance().GetSelectedBikeIndex();
		int currSelectedColorIndex = _selectedBikeColorIndex[currSelectedBikeIndex];

		for(int i=0; i<Constants._bikeCount; i++) {	
			_pageControllDotSprite[i].spriteName = (currSelectedBikeIndex == i) ? "pagecontrol_active" : "pagecontrol_dim";
			// Stopping and restarting inside the loop leaves a single running BikeDotSpriteTween.
			// Each call therefore restarts the fade-in and the one-second hold.
			StopCoroutine("BikeDotSpriteTween");
			StartCoroutine("BikeDotSpriteTween");
		}

		LocalizationManager.GetSharedInstance().SetBikeNameLocalization(currSelectedBikeIndex, currSelectedColorIndex, ref _bikeNameLabel);

		// The level is reset to 0 just before the check below, so for any multi-color bike the
		// entrance animation always plays.
		_colorChangeUIExposeLevel = 0;
		
		// color change button UI action
		if(Constants._bikeColorCount[currSelectedBikeIndex] > 1) {
			if(_colorChangeUIExposeLevel == 0) {
				_colorChangeUIExposeLevel = 1;
				
				TweenManager.GetSharedInstance().PositionEaseStop(_colorChangeUI.gameObject);
				// Pops the picker out to x -486 over 0.3 s. The 1f passed as the callback argument
				// reaches ColorChangeUIEntranceEvent, which retracts the picker to x -655 after
				// one second.
				TweenManager.GetSharedInstance().PositionEase(_colorChangeUI.gameObject, TweenManager.EaseType.EaseOutBack
				                                              , new Vector3(-486,128,0), 0.3f, true, false, ColorChangeUIEntranceEvent
				                                              , 1f);
			}
		}
		else {
			_colorChangeUIExposeLevel = 0;
			TweenManager.GetSharedInstance().PositionEaseStop(_colorChangeUI.gameObject);
			// A single-color bike gets the picker moved to x -860 and stays at level 0.
			TweenManager.GetSharedInstance().PositionEase(_colorChangeUI.gameObject, TweenManager.EaseType.EaseOutQuad
			                                              , new Vector3(-860,128,0), 0.3f, true);
		}

		SetBikeColorUI(currSelectedColorIndex);

		for(int i=0;i<Constants._bikeCount;i++) {
			if(i == currSelectedBikeIndex) {
				_bikeGradeSprite[i].SetActive(true);	
			}
			else {
				_bikeGradeSprite[i].SetActive(false);	
			}
		}

		SetBikeUnlockUI(currSelectedBikeIndex, currSelectedColorIndex);
	}
	
	/// <summary>
	/// obj must be a boxed float, as passed from SetBikeUI; any other type makes the cast throw.
	/// </summary>
	void ColorChangeUIEntranceEvent(object obj) {
		_colorChangeUIExposeLevel = 1;
		float delayTime = (float)obj;

		TweenManager.GetSharedInstance().PositionEaseDelay(_colorChangeUI.gameObject, TweenManager.EaseType.EaseInOutQuad
		                                                   , new Vector3(-655,128,0), 0.25f, delayTime, true);
	}
	
	/// <summary>
	/// For color 0, the owned view appears only in the Own or Master state, so a bike in the Unlock
	/// state still shows the buy view. For other colors, only that color's unlock flag decides.
	/// </summary>
	public void SetBikeUnlockUI(int bikeIndex, int colorIndex) {
			
		if(colorIndex == 0) {	// Yellow

			if(GameDataManager.GetBikeUnlockState(bikeIndex) == ShopUIController.BikeUnlockState.Master
			|| GameDataManager.GetBikeUnlockState(bikeIndex) == ShopUIController.BikeUnlockState.Own) {
				
				BikeUnlockStateUIOn(bikeIndex);
			}
			else {
				BikeUnlockStateUIOff(bikeIndex, colorIndex);
			}
		}
		else {					// Blue
			
			if(GameDataManager.GetBikeColorUnlockState(bikeIndex, colorIndex) == true) {
				BikeUnlockStateUIOn(bikeIndex);
			}
			else {
				BikeUnlockStateUIOff(bikeIndex, colorIndex);
			}
		}
	}
	
	/// <summary>
	/// Snaps every gauge to its final value with no animation and clears both animation flags. For
	/// example, a max HP of 400 gives 400 / 500 = 0.8. It then swaps the bottom panels, enables the
	/// next button and starts the master progress animation.
	/// </summary>
	void BikeUnlockStateUIOn(int bikeIndex) {
		
		for(int i=0;i<_statGaugeSlider.Length;i++) {
			_chargingSprite[i].transform.localScale = new Vector3(Constants._playerMaxHp[bikeIndex]/500.0f, 1, 1);
			_statGaugeSlider[i].value = Constants._playerMaxHp[bikeIndex]/500.0f;
		}

		if(_gadgetPlusAmount > 0) {
			// Adds the gadget bonus on top of the base value. For example, max HP 400 and a bonus
			// of 50 give 0.8 + 0.1 = 0.9.
			float gaugeAmount = Constants._playerMaxHp[bikeIndex]/500.0f + (_gadgetPlusAmount/500.0f);

			_gadgetPlusGaugeSprite.enabled = true;
			_gadgetPlusLabel.enabled = true;
			_gadgetPlusGaugeSprite.transform.localScale = new Vector3(gaugeAmount, 1, 1);
		}
		else {
			_gadgetPlusGaugeSprite.enabled = false;
			_gadgetPlusLabel.enabled = false;
		}
		
		_isChargingGaugeAction = false;
		_isGaugeAction = false;
		
		// Stopping each tween first keeps a half-finished slide from fighting the new one when the
		// bike changes quickly. The buy panel drops to y -300 and the owned panel rises to y 0
		// after 0.1 s.
		TweenManager.GetSharedInstance().PositionEaseStop(_bikeBuyUIAnchor);
		TweenManager.GetSharedInstance().PositionEase(_bikeBuyUIAnchor, TweenManager.EaseType.EaseOutQuad, new Vector3(0, -300, 0), 0.3f);
		_bikeUnlockUIAnchor.SetActive(false);
		
		TweenManager.GetSharedInstance().PositionEaseStop(_ownBikeUIAnchor);
		TweenManager.GetSharedInstance().PositionEaseDelay(_ownBikeUIAnchor, TweenManager.EaseType.EaseOutQuint, Vector3.zero, 0.3f, 0.1f);
		ShopUIController.GetSharedInstance().SetOnOffNextButton(true);
	
		SetMasterProgressUI();
		

		_moveToStarterPackButton.gameObject.SetActive(false);
		
		if(_gadgetPlusAmount > 0) {
			float gaugeAmount = Constants._playerMaxHp[bikeIndex]/500.0f + (_gadgetPlusAmount/500.0f);

			_gadgetPlusGaugeSprite.enabled = true;
			_gadgetPlusLabel.enabled = true;
			_gadgetPlusGaugeSprite.transform.localScale = new Vector3(gaugeAmount, 1, 1);
		}
		else {
			_gadgetPlusGaugeSprite.enabled = false;
			_gadgetPlusLabel.enabled = false;
		}
	}
	
	/// <summary>
	/// Starts the gauges at the previous bike's max HP (bikeIndex - 1), so Update can animate them
	/// up to this bike's value. It therefore expects bikeIndex to be at least 1.
	/// </summary>
	void BikeUnlockStateUIOff(int bikeIndex, int colorIndex) {
		
		for(int i=0;i<_statGaugeSlider.Length;i++) {
			_chargingSprite[i].transform.localScale = new Vector3(Constants._playerMaxHp[bikeIndex-1]/500.0f, 1, 1);
			_statGaugeSlider[i].value = Constants._playerMaxHp[bikeIndex-1]/500.0f;
		}
		
		_gadgetPlusGaugeSprite.enabled = false;
		_gadgetPlusLabel.enabled = false;
		
		// Arms the charging phase. Update runs it for one second and then hands over to the gauge
		// phase.
		_isChargingGaugeAction = true;
		_isGaugeAction = false;
		_chargingTime = 0;
		
		TweenManager.GetSharedInstance().PositionEaseStop(_ownBikeUIAnchor);
		TweenManager.GetSharedInstance().PositionEase(_ownBikeUIAnchor, TweenManager.EaseType.EaseOutQuad, new Vector3(0, -300, 0), 0.3f);
		TweenManager.GetSharedInstance().PositionEaseStop(_bikeBuyUIAnchor);
		TweenManager.GetSharedInstance().PositionEaseDelay(_bikeBuyUIAnchor, TweenManager.EaseType.EaseOutQuint, Vector3.zero, 0.3f, 0.1f);
		
		// A Locked bike, or a locked paint color, gets the unlock panel with its requirement
		// animation. Otherwise the bike can be bought, so the buy button shows and the requirement
		// panel is hidden.
		if(colorIndex == 0) {
			if(GameDataManager.GetBikeUnlockState(bikeIndex) == ShopUIController.BikeUnlockState.Locked) {
				SetBikeUnlockAndBuyUI(false);
				
				_bikeUnlockUIAnchor.SetActive(true);
				_unlockInfoAnchor.SetActive(false);
				
				// Resets the line to empty so that UnlockUIAction grows it from 0 each time the
				// panel opens.
				_unlockLineSlider.value=0;
				StartCoroutine(UnlockUIAction(bikeIndex));
			}
			else {
				SetBikeUnlockAndBuyUI(true);
	
				_bikeUnlockUIAnchor.SetActive(false);
			}
		}
		else {
			if(GameDataManager.GetBikeColorUnlockState(bikeIndex, colorIndex) == false) {
				SetBikeUnlockAndBuyUI(false);
			
				_bikeUnlockUIAnchor.SetActive(true);
				_unlockInfoAnchor.SetActive(false);
				
				_unlockLineSlider.value=0;
				StartCoroutine(UnlockUIAction(bikeIndex));
			}
			else {
				SetBikeUnlockAndBuyUI(true);
			
				_bikeUnlockUIAnchor.SetActive(false);
			}
		}
		
		// The next button stays off while the selected bike is not owned.
		ShopUIController.GetSharedInstance().SetOnOffNextButton(false);

		// The starter pack shortcut appears only for bike index 3 when the expose flag is set.
		// SetExposeTime hides the button again if the time has already run out.
		if(bikeIndex == 3 && GameDataManager.GetIsStarterPackExpose() == true) {
			_moveToStarterPackButton.gameObject.SetActive(true);
			SetExposeTime();
		}
		else {
			_moveToStarterPackButton.gameObject.SetActive(false);
		}
		
		
		_gadgetPlusGaugeSprite.enabled = false;
		_gadgetPlusLabel.enabled = false;
		
		_isChargingGaugeAction = true;
		_isGaugeAction = false;
		_chargingTime = 0;
	}
	
	/// <summary>
	/// Reads the selected bike from ShopUIController instead of taking it as a parameter. It looks
	/// up its widgets on every call. Color 0 turns the button into a gold buy button or a cash
	/// unlock button, and other colors turn it into a "go" button that opens the daily quest.
	/// </summary>
	void SetBikeUnlockAndBuyUI(bool isUnlock) {
		int currSelectedBikeIndex = ShopUIController.GetSharedInstance().GetSelectedBikeIndex();
		
		UISprite buyButtonSprite = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite").GetComponent<UISprite>();
		UISprite cartSprite = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite/CartSprite").GetComponent<UISprite>();
		UISprite unlockSprite = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite/UnLockSprite").GetComponent<UISprite>();
		
		UILabel buyNowTextLabel = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite/BuyNowTextLabel").GetComponent<UILabel>();
		UIButton buyButton = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite/BuyButton").GetComponent<UIButton>();
		UILabel priceLabel = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite/BuyButton/PriceLabel").GetComponent<UILabel>();
		UISprite coinSprite = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite/BuyButton/CoinSprite").GetComponent<UISprite>();
		UISprite cashSprite = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite/BuyButton/BucksSprite").GetComponent<UISprite>();
		UISprite giftBoxSprite = _bikeBuyUIAnchor.transform.Find("BikeBuyBackgroundSprite/BuyButton/GiftBoxSprite").GetComponent<UISprite>();
	
		
		if(_selectedBikeColorIndex[currSelectedBikeIndex] == 0) {
			cartSprite.spriteName = "img_icon_cart";
			cartSprite.MakePixelPerfect();
			
			buyButtonSprite.spriteName = "img_sprite_bike_info";
			
			buyButton.normalSprite = "shop_bike_item_bt";
			buyButton.transform.Find("Background").GetComponent<UISprite>().SetDimensions(180, 64);
			// Assigned with =, so switching colors swaps this handler with
			// ProcessDailyQuestGoButton rather than stacking both.
			UIEventListener.Get(buyButton.gameObject).onClick = ProcessUnlockButton;
			
			priceLabel.transform.localPosition = new Vector3(-20, -2.5f, 0);
			priceLabel.color = Color.white;
			
			if(isUnlock == true) {
				LocalizationManager.GetSharedInstance().SetLabelLocalization("BUY_NOW", ref buyNowTextLabel);
				
				priceLabel.text = Util.NumberToRestNumber(Constants._bikeBuyPrice[currSelectedBikeIndex]);
				
				cartSprite.enabled = true;
				unlockSprite.enabled = false;
				coinSprite.enabled = true;
				cashSprite.enabled = false;
				priceLabel.enabled = true;
				giftBoxSprite.enabled = false;
			}
			else {
				LocalizationManager.GetSharedInstance().SetLabelLocalization("UNLOCK_NOW", ref buyNowTextLabel);
		
				cartSprite.enabled = false;
				unlockSprite.enabled = true;
				
				// The last bike has no cash price here. It shows a question box, and
				// ProcessUnlockButton opens the special unlock popup for it instead.
				if(currSelectedBikeIndex == Constants._bikeCount-1) {
					priceLabel.enabled = false;
					coinSprite.enabled = false;
					cashSprite.enabled = false;
					
					giftBoxSprite.spriteName = "img_icon_questionbox";
					giftBoxSprite.MakePixelPerfect();
					giftBoxSprite.enabled = true;
				}
				else {
					priceLabel.enabled = true;
					priceLabel.text = Util.NumberToRestNumber(Constants._bikeUnlockPrice[currSelectedBikeIndex]);
					
					coinSprite.enabled = false;
					cashSprite.enabled = true;
	
					giftBoxSprite.enabled = false;
				}
			}
		}
		else {
			
			// A locked paint color turns the panel into a daily quest prompt with a trophy icon
			// and hides all price widgets.
			buyButtonSprite.spriteName = "img_bike_color_lock_frame";
			
			cartSprite.spriteName = "img_dailycard_normal_locked_icon";
			cartSprite.MakePixelPerfect();
			
			buyButton.normalSprite = "bt_yellow_go";
			buyButton.transform.Find("Background").GetComponent<UISprite>().SetDimensions(135, 64);
			UIEventListener.Get(buyButton.gameObject).onClick = ProcessDailyQuestGoButton;
			

			giftBoxSprite.enabled = true;
			giftBoxSprite.spriteName = "img_dailyquest_button_trophy";
			giftBoxSprite.MakePixelPerfect();

			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_ALLCLEAR_1", ref buyNowTextLabel);
			
			cartSprite.enabled = true;
			unlockSprite.enabled = false;
			priceLabel.enabled = false;
			coinSprite.enabled = false;
			cashSprite.enabled = false;
		}
	}
	
	/// <summary>
	/// Each frame adds 5 × deltaTime to the line slider until it reaches 0.682, clamped there. At
	/// 60 fps that is about 0.083 per step, so about 9 frames or 0.14 s. It then shows the info
	/// text and re-places the title, because the new text can change the name label's printed
	/// height.
	/// </summary>
	IEnumerator UnlockUIAction(int bikeIndex) {
		
		UILabel requiredTextLabel = _unlockInfoAnchor.transform.Find("RequiredTextLabel").GetComponent<UILabel>();
		UILabel bikeNameLabel = _unlockInfoAnchor.transform.Find("BikeNameLabel").GetComponent<UILabel>();
		
		while(_unlockLineSlider.value < 0.682f) {
			_unlockLineSlider.value += 5 * Time.deltaTime;
			
			if(_unlockLineSlider.value > 0.682f) {
				_unlockLineSlider.value = 0.682f;
			}
			
			// Waits about one frame, using the previous frame's duration.
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		_unlockInfoAnchor.SetActive(true);

		// Color 0 shows the mastery requirement text and other colors show the daily quest
		// requirement.
		if(_selectedBikeColorIndex[bikeIndex] == 0) {
			LocalizationManager.GetSharedInstance().SetLabelLocalization("MASTER", ref bikeNameLabel);
		}
		else {
			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_ALLCLEAR_2", ref bikeNameLabel);
		}
	
		requiredTextLabel.transform.localPosition = new Vector3(-129, bikeNameLabel.transform.localPosition.y + bikeNameLabel.printedSize.y + 16, 0);
	}
	
	/// <summary>
	/// Fades every dot in over 0.2 s, holds for one second, then fades them out over 0.2 s.
	/// </summary>
	IEnumerator BikeDotSpriteTween() {
		for(int i=0;i<Constants._bikeCount;i++) {
			TweenAlpha.Begin(_pageControllDotSprite[i].gameObject, 0.2f, 1);
		}
		
		yield return new WaitForSeconds(1);
		
		for(int i=0;i<Constants._bikeCount;i++) {
			TweenAlpha.Begin(_pageControllDotSprite[i].gameObject, 0.2f, 0);
		}
	}
	
	/// <summary>
	/// Toggles the picker: level 1 expands to level 2 at x -486 and restarts the 3-second timer,
	/// and any other level collapses to level 1 at x -655.
	/// </summary>
	void ProcessPaintButton(GameObject go) {
		
		if(_colorChangeUIExposeLevel == 1) {
			_colorChangeUIExposeLevel = 2;
			
			TweenManager.GetSharedInstance().PositionEaseStop(_colorChangeUI.gameObject);
			TweenManager.GetSharedInstance().PositionEase(_colorChangeUI.gameObject, TweenManager.EaseType.EaseOutBack
			                                              , new Vector3(-486,128,0), 0.3f, true);
			
			_colorUIExposeTime = 3f;
		}
		else {
			_colorChangeUIExposeLevel = 1;
			
			TweenManager.GetSharedInstance().PositionEaseStop(_colorChangeUI.gameObject);
			TweenManager.GetSharedInstance().PositionEase(_colorChangeUI.gameObject, TweenManager.EaseType.EaseOutQuad
			                                              , new Vector3(-655, 128, 0), 0.25f, true);
		}

		PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "BikeColor", "Lobby_UI");
		
		// Stops this frame's LateUpdate from reading the same mouse release as a tap outside the
		// picker.
		_isSelectColorUI = true;
	}
	
	/// <summary>
	/// Takes the color from the button name: "ColorButton_1" splits into ["ColorButton", "1"] and
	/// parses to 1. The choice changes only in memory here. ShopUIController then swaps the bike
	/// and character models before SetBikeUI redraws the panel.
	/// </summary>
	void ProcessBikeColorSelectButton(GameObject go) {
		
		string[] splitName = go.name.Split('_');
		int colorIndex = int.Parse(splitName[1]);

		_selectedBikeColorIndex[ShopUIController.GetSharedInstance().GetSelectedBikeIndex()] = colorIndex;

		ShopUIController.GetSharedInstance().SetBike(true, true, ShopUIController.GetSharedInstance().GetSelectedBikeIndex(), colorIndex);
		ShopUIController.GetSharedInstance().SetCharacter(ShopUIController.GetSharedInstance().GetSelectedBikeIndex(), colorIndex, false);
		
		SetBikeUI();

		_isSelectColorUI = true;
		_colorUIExposeTime = 3f;
	}

	void SetBikeColorUI(int index) {

		// The paint icon is yellow for color 0 and blue for any other color. The check mark is
		// shown only on the button whose position matches the index.
		_paintButton.normalSprite = (index == 0) ? "img_paint_icon_yellow" : "img_paint_icon_blue";
		
		for(int i=0; i < _colorButton.Length; i++) {
			UISprite checkSprite = _colorButton[i].transform.Find("Sprite_Check").GetComponent<UISprite>();
			if(i == index) {
				checkSprite.spriteName = "img_paint_on";
				checkSprite.MakePixelPerfect();
			}
			else {
				checkSprite.spriteName = "img_paint_off";
				checkSprite.MakePixelPerfect();
			}
		}
	}
	
	/// <summary>
	/// Opens the in-app popup on its starter tab, with SetGoldAndCashFromInAppPopup as the close
	/// callback so a purchase refreshes this panel. It logs analytics events before and after.
	/// </summary>
	void ProcessMoveToStarterPackButton(GameObject uiObject) {
		
		PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "BlackStormStarterPack", "Lobby_UI");
		
		InAppPopupUIController.GetSharedInstance().SetOnUI(InAppPopupUIController.PurchaseRoute.LobbyBlackStorm
		                                                   , InAppPopupUIController.IAP_TabState.StarterTab
		                                                   , SetGoldAndCashFromInAppPopup
		                                                  );
		
		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", "LobbyBlackStorm", "StarterPackOpen");
	}

	/// <summary>
	/// Disables the currency panel while the daily quest UI is open. The close callback re-enables
	/// it, while the go callback only calls SetOnOff.
	/// </summary>
	void ProcessDailyQuestGoButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(false);
		DailyQuestUIController.GetSharedInstance().SetScrollViewUI(ShopUIController.GetSharedInstance().transform);
		DailyQuestUIController.GetSharedInstance().SetOnOffDailyQuestUI(true, DailyQuestGoButtonEvent, DailyQuestUICloseEvent);
		PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "DailyQuest", "Lobby_UI");
	}

	void DailyQuestGoButtonEvent(object obj) {
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, false);
	}

	void DailyQuestUICloseEvent(object obj) {
		GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(true);
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, false);
	}
	
	/// <summary>
	/// Advances the selected bike one step. Locked moves to Unlock for cash, except the last bike,
	/// which opens a special popup. Unlock moves to Own or Master for gold. Too little money opens
	/// a popup that leads to the matching in-app tab.
	/// </summary>
	void ProcessUnlockButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		int currBikeIndex = ShopUIController.GetSharedInstance().GetSelectedBikeIndex();
		
		if(GameDataManager.GetBikeUnlockState(currBikeIndex) == ShopUIController.BikeUnlockState.Locked) {
			
			if(currBikeIndex == Constants._bikeCount-1) {
				// show popup for unlocking last bike

				SpecialBikeUnlockUIController._sharedInstance.SetOnOffSpecialBikeUI(true);
				
				PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "HoverStarButton", "Lobby_UI");
			}
			else {
				if(Constants._bikeUnlockPrice[currBikeIndex] <= GameDataManager.GetCash()) {
					GameDataManager.SetBikeUnlockState(currBikeIndex, ShopUIController.BikeUnlockState.Unlock);

					// Unlocking a bike promotes the previous bike from Own to Master and restarts
					// its master distance at 0. For example, unlocking bike 2 while bike 1 is Own
					// makes bike 1 Master.
					if(currBikeIndex > 0) {
						if(GameDataManager.GetBikeUnlockState(currBikeIndex-1) == ShopUIController.BikeUnlockState.Own) {
							GameDataManager.SetBikeUnlockState(currBikeIndex-1, ShopUIController.BikeUnlockState.Master);
							GameDataManager.SetBikeMasterDistance(currBikeIndex-1, 0);
						}
					}
					
					// A negative amount deducts the price. The state is saved before SetBikeUI so
					// the redraw shows the new state.
					ShopUIController.GetSharedInstance().AddCash(-Constants._bikeUnlockPrice[currBikeIndex]);
					
					SetBikeUI();

					// Loads the UnlockUI prefab from Resources, parents it under the center anchor
					// and resets its local transform. Its OK callback,
					// ProcessUnlockDirectionOKButton, brings back the currency panel hidden below.
					GameObject unlockUIGO = (GameObject)Instantiate(Resources.Load("Prefab/UI/UnlockUI"));
					unlockUIGO.transform.parent = _centerUIAnchor.transform;
					unlockUIGO.transform.localPosition = Vector3.zero;
					unlockUIGO.transform.localScale = Vector3.one;
					
					UnlockUIController unlockUIController = unlockUIGO.GetComponent<UnlockUIController>();
					unlockUIController.SetBikeUnlock(currBikeIndex, 0, UnlockUIController.UnlockType.Unlock, ProcessUnlockDirectionOKButton);
					
					GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false);
					AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
					
					
					PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "UnlockBike", "Lobby_UI");
					PlugInManager.GetInstance().FlurryLogEventSend("Bike", Constants._bikeName[currBikeIndex], "BikeCashUnlock");

				}
				else {
					PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("NO_CASH"
					                                                                             , "NO_CASH_INFO"
					                                                                             , SetOnInAppCashUI
					                                                                             , null
					                                                                             , null);
				}
			}
		}
		else if(GameDataManager.GetBikeUnlockState(currBikeIndex) == ShopUIController.BikeUnlockState.Unlock) {
			
			if(Constants._bikeBuyPrice[currBikeIndex] <= GameDataManager.GetGold()) {
				ShopUIController.GetSharedInstance().AddGold(-Constants._bikeBuyPrice[currBikeIndex]);
				
				// A bought bike becomes Master right away if it is the last bike or if the next
				// bike is already past Locked. Otherwise it becomes Own. For example, buying bike
				// 2 while bike 3 is still Locked gives Own.
				if(currBikeIndex == Constants._bikeCount-1) {
					GameDataManager.SetBikeUnlockState(currBikeIndex, ShopUIController.BikeUnlockState.Master);
				}
				else {
					if(GameDataManager.GetBikeUnlockState(currBikeIndex+1) != ShopUIController.BikeUnlockState.Locked) {
						GameDataManager.SetBikeUnlockState(currBikeIndex, ShopUIController.BikeUnlockState.Master);
					}
					else {
						GameDataManager.SetBikeUnlockState(currBikeIndex, ShopUIController.BikeUnlockState.Own);
					}
				}
				
				ShopUIController.GetSharedInstance().SetOnOffFallingPaper(true);
				
				AudioManager.GetSharedInstance().PlayAudioSource("BikeBuy");
				
				// Buying the last bike while GameDataManager.GetStageUnlockIndex() returns 6 also
				// opens a stage unlock popup for index 6.
				if(currBikeIndex == Constants._bikeCount-1 && GameDataManager.GetStageUnlockIndex() == 6) {
					GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, false);
					
					GameObject unlockUIGO = (GameObject)Instantiate(Resources.Load("Prefab/UI/UnlockUI"));
					unlockUIGO.transform.parent = _centerUIAnchor.transform;
					unlockUIGO.transform.localPosition = Vector3.zero;
					unlockUIGO.transform.localScale = Vector3.one;
					
					UnlockUIController unlockUIController = unlockUIGO.GetComponent<UnlockUIController>();
					unlockUIController.SetStageUnlock(6, ProcessStageUnlockOKButton);
					
					AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
				}

				SetBikeUI();
				ShopUIController.GetSharedInstance().SetCharacterLobbyAnimation();
				
		
				AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
				
				PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "BuyBike", "Lobby_UI");
				PlugInManager.GetInstance().FlurryLogEventSend("Bike", Constants._bikeName[currBikeIndex], "BikeGoldPurchase");
			}
			else {
				PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("NO_GOLD"
				                                                                             , "NO_GOLD_INFO"
				                                                                             , SetOnInAppGoldUI
				                                                                             , null
				                                                                             , null);
			}
		}
	}
	
	/// <summary>
	/// Confirm callback of the NO_CASH popup. It opens the in-app shop on the cash tab with the
	/// same refresh callback as the other purchase paths.
	/// </summary>
	void SetOnInAppCashUI(object obj) {

		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Money", "BikeUnlock", "MoneyShopOpen");

		InAppPopupUIController.GetSharedInstance().SetOnUI(InAppPopupUIController.PurchaseRoute.BikeUnlock
		                                                   , InAppPopupUIController.IAP_TabState.CashTab
		                                                   , SetGoldAndCashFromInAppPopup);
	}
	
	/// <summary>
	/// Confirm callback of the NO_GOLD popup. It opens the in-app shop on the gold tab.
	/// </summary>
	void SetOnInAppGoldUI(object obj) {

		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Money", "BikeBuy", "MoneyShopOpen");
		
		InAppPopupUIController.GetSharedInstance().SetOnUI(InAppPopupUIController.PurchaseRoute.BikeBuy
	                                                       , InAppPopupUIController.IAP_TabState.GoldTab
	                                                       , SetGoldAndCashFromInAppPopup);
	}
	
	/// <summary>
	/// A nonzero stored index means a purchase in the popup unlocked that bike, so bike 0 can never
	/// be reported this way. The stored value is cleared first so a later close does not repeat the
	/// work. The bike is then selected with color 0 and redrawn, and buy effects play if it is Own
	/// or Master.
	/// </summary>
	void SetGoldAndCashFromInAppPopup(object obj) {
		
		// check bike unlock when userbuy bike from InAppPopupUI
		int newUnlockedBikeIndex = GameDataManager.GetNewUnlockedBikeIndex();
		if(newUnlockedBikeIndex != 0) {
			GameDataManager.SetNewUnlockedBikeIndex(0, 0);	// init default value
			
			ShopUIController.GetSharedInstance().SetSelectedBikeIndex(newUnlockedBikeIndex);
			ShopUIController.GetSharedInstance().SetBike(true, false, newUnlockedBikeIndex, 0);
			SetBikeUI();
			
			ShopUIController.GetSharedInstance().SetCharacter(newUnlockedBikeIndex, 0, true);
			
			ShopUIController.BikeUnlockState newUnlockState = GameDataManager.GetBikeUnlockState(ShopUIController.GetSharedInstance().GetSelectedBikeIndex());
			if(newUnlockState == ShopUIController.BikeUnlockState.Own
				|| newUnlockState == ShopUIController.BikeUnlockState.Master) {
					
				AudioManager.GetSharedInstance().PlayAudioSource("BikeBuy");
				ShopUIController.GetSharedInstance().SetOnOffFallingPaper(true);	
			}
		}
	}
	
	void ProcessStageUnlockOKButton(object obj) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, false);
	}
	
	void ProcessUnlockDirectionOKButton(object obj) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, false);
	}
	
	/// <summary>
	/// Stores the bonus so later calls to BikeUnlockStateUIOn can show it. A bonus of 30 gives the
	/// label "+ 30". The bar scale is computed from the selected bike even when isOn is false.
	/// </summary>
	public void SetGadgetPlusUI(bool isOn, int amount = 0) {
		
		_gadgetPlusLabel.enabled = isOn;
		_gadgetPlusGaugeSprite.enabled = isOn;
		
		_gadgetPlusAmount = amount;
		
		_gadgetPlusLabel.text = "+ " + amount;
		
		float gaugeAmount = Constants._playerMaxHp[ShopUIController.GetSharedInstance().GetSelectedBikeIndex()] / 500.0f + (_gadgetPlusAmount / 500.0f);
		_gadgetPlusGaugeSprite.transform.localScale = new Vector3(gaugeAmount, 1, 1);
	}

	/// <summary>
	/// A failed parse leaves _exposeTime at 0, so the remaining time is negative and the button
	/// hides. Update refreshes this only while the button is active, so once hidden the countdown
	/// stops.
	/// </summary>
	public void SetExposeTime() {
		double.TryParse(GameDataManager.GetStarterPackExposeTime(), out _exposeTime);
		
		System.TimeSpan timeSpan = System.TimeSpan.FromTicks(System.DateTime.Now.Ticks);
		_currTime = timeSpan.TotalSeconds;
		
		double restTime = _exposeTime - _currTime;
		
		if(restTime < 0) {
			_moveToStarterPackButton.gameObject.SetActive(false);
		}
		else {
			_exposeTimeUIAnchor.SetActive(true);
		}
		
		// Calculate the time
		int hour = (int)(restTime) / 3600;
		int minute = (int)((restTime) - (hour * 3600)) / 60;
		int second = (int)(restTime) % 60;

		_exposeTimeLabel.text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", minute) + ":" + string.Format("{0:D2}", second);
	}
	
	/// <summary>
	/// Resets the progress tween to run from 0 to the stored distance over 2 s, and sets the static
	/// parts: the distance label and either the locked next-bike picture with a key icon, or the
	/// reward amount with a present icon.
	/// </summary>
	void SetMasterProgressUI() {
		
		int currBikeIndex = ShopUIController.GetSharedInstance().GetSelectedBikeIndex();
		
		_currentMasterProgress= 0;
		_masterProgressCurrentChargingTime = 0;
		_masterProgressChargingTime = 2f;
		
		float maxMasterDistance = Constants._bikeRequiredMasterDistance[currBikeIndex];
		// The last-bike test comes first, so the short circuit prevents reading the state at index
		// + 1 past the last bike. If the next bike is already past Locked, the goal switches from
		// the required distance to the re-master distance.
		if(currBikeIndex == Constants._bikeCount-1
			|| GameDataManager.GetBikeUnlockState(currBikeIndex+1) != ShopUIController.BikeUnlockState.Locked) {
			
			maxMasterDistance = Constants._reMasterDistance[currBikeIndex];
		}
		
		_masterProgressDistanceLabel.text = GameDataManager.GetBikeMasterDistance(currBikeIndex).ToString()
		                                    + " / "  + maxMasterDistance + " m";

		if(_selectedBikeColorIndex[currBikeIndex] == 0) {

			// For color 0, the next-bike picture appears until the bike itself reaches Master. For
			// other colors, the next bike's own lock state decides instead.
			if(GameDataManager.GetBikeUnlockState(currBikeIndex) != ShopUIController.BikeUnlockState.Master) {
				_masterNextBikeSprite.enabled = true;
				_masterNextBikeLockSprite.enabled = true;
				_masterRewardLabel.enabled = false;
				_masterRewardSprite.enabled = false;
	
				// The picture name uses index + 2. For example, bike index 1 loads
				// "img_bike_locked_3".
				_masterNextBikeSprite.spriteName = "img_bike_locked_" + (currBikeIndex+2);
				_masterNextBikeSprite.MakePixelPerfect();
				
				if(currBikeIndex == Constants._bikeCount-1) {
					_masterNextBikeSprite.transform.localPosition = new Vector3(460, -274, 0);
				}
				else {
					_masterNextBikeSprite.transform.localPosition = new Vector3(460, -262, 0);
				}
				
				_masterKeySprite.enabled = true;
				_presentSprite.enabled = false;
			}
			else {
				_masterNextBikeSprite.enabled = false;
				_masterNextBikeLockSprite.enabled = false;
				_masterRewardLabel.enabled = true;
				_masterRewardSprite.enabled = true;
				
				// A true reward type shows the coin icon and false shows the cash icon.
				_masterRewardSprite.spriteName = (Constants._reMasterRewardType[currBikeIndex] == true) ? "icon_goods_coin_dummy" : "icon_goods_cash_large";
				
				_masterRewardLabel.text = Util.NumberToRestNumber(Constants._reMasterReward[currBikeIndex]);
				
				_masterKeySprite.enabled = false;
				_presentSprite.enabled = true;
			}
		}
		else {

			if(currBikeIndex < Constants._bikeCount-1
			   && GameDataManager.GetBikeUnlockState(currBikeIndex+1) == ShopUIController.BikeUnlockState.Locked) {

				_masterNextBikeSprite.enabled = true;
				_masterNextBikeLockSprite.enabled = true;
				_masterRewardLabel.enabled = false;
				_masterRewardSprite.enabled = false;
	
				_masterNextBikeSprite.spriteName = "img_bike_locked_" + (currBikeIndex+2);
				_masterNextBikeSprite.MakePixelPerfect();
				
				if(currBikeIndex == Constants._bikeCount-1) {
					_masterNextBikeSprite.transform.localPosition = new Vector3(460, -274, 0);
				}
				else {
					_masterNextBikeSprite.transform.localPosition = new Vector3(460, -262, 0);
				}
				
				_masterKeySprite.enabled = true;
				_presentSprite.enabled = false;
			}
			else {
				_masterNextBikeSprite.enabled = false;
				_masterNextBikeLockSprite.enabled = false;
				_masterRewardLabel.enabled = true;
				_masterRewardSprite.enabled = true;
		
				_masterRewardSprite.spriteName = (Constants._reMasterRewardType[currBikeIndex] == true) ? "icon_goods_coin_dummy" : "icon_goods_cash_large";
		
				_masterRewardLabel.text = Util.NumberToRestNumber(Constants._reMasterReward[currBikeIndex]);
				
				_masterKeySprite.enabled = false;
				_presentSprite.enabled = true;
			}
		}
	
		// Update consumes this flag and calls SetBikeProgress every frame until the tween
		// finishes.
		_isMasterProgressAction = true;
	}
	
	/// <summary>
	/// Converts the distance to a percentage of the goal, capped at 100. For example, 350 of 1000
	/// gives 35. The arrow then moves to x 22 + 708 × 0.35 = 269.8 and the bar width becomes
	/// (int)(28 + 247.8) = 275.
	/// </summary>
	void SetBikeProgress(int masterDistance) {

		int currBikeIndex = ShopUIController.GetSharedInstance().GetSelectedBikeIndex();
		float maxMasterDistance = Constants._bikeRequiredMasterDistance[currBikeIndex];
		if(currBikeIndex == Constants._bikeCount-1
			|| GameDataManager.GetBikeUnlockState(currBikeIndex+1) != ShopUIController.BikeUnlockState.Locked) {
			
			maxMasterDistance = Constants._reMasterDistance[currBikeIndex];
		}
		
		float percentValue = (1.0f * masterDistance / maxMasterDistance) * 100;
		if(percentValue > 100) {
			percentValue = 100f;
		}
		
		_masterProgressLabel.text = ((int)percentValue).ToString();

		// Places the number and the percent sign on either side of the arrow, each offset by half
		// the other label's printed width plus 2.
		_masterProgressLabel.transform.localPosition = new Vector3(_masterPercentTextLabel.printedSize.x*-0.5f-2
		                                                              , 26f, 0);
		
		_masterPercentTextLabel.transform.localPosition = new Vector3(_masterProgressLabel.printedSize.x*0.5f+2
		                                                               , 21f, 0);
		
		_masterArrowSprite.transform.localPosition = new Vector3(22 + (708 * percentValue * 0.01f), 18, 0);
		_masterProgressSprite.SetDimensions((int)(28 + (708 * percentValue * 0.01f)), 13);
		
		_masterProgressDistanceLabel.text = masterDistance.ToString()
		                                   + " / " + maxMasterDistance.ToString() + " m";		
	}
	
	/// <summary>
	/// Reads the selected bike every frame. The charging phase eases the charging foreground from
	/// the previous bike's value to the current one over one second. The gauge phase then restarts
	/// _chargingTime at 0 and eases the slider values the same way, so both phases read index - 1.
	/// </summary>
	void Update() {

		int currBikeIndex = ShopUIController.GetSharedInstance().GetSelectedBikeIndex();

		if(_isChargingGaugeAction == true) {
			_chargingTime += Time.deltaTime;

			// Once past one second, the foreground snaps to its final size and the gauge phase
			// takes over with _chargingTime back at 0.
			if(_chargingTime > 1) {
				_chargingTime = 0;
				
				_isChargingGaugeAction = false;
				_isGaugeAction = true;
				
				for(int i=0;i<_statGaugeSlider.Length;i++) {
					_chargingSprite[i].transform.localScale = new Vector3(Constants._playerMaxHp[currBikeIndex]/500.0f, 1, 1);
				}
			}
			else {
				// _chargingTime stays at or below 1 in this branch and serves as the easing
				// progress.
				float gaugeValue = TweenManager.easeOutQuint(Constants._playerMaxHp[currBikeIndex-1]/500.0f, Constants._playerMaxHp[currBikeIndex]/500.0f, _chargingTime);
				for(int i=0;i<_statGaugeSlider.Length;i++) {
					_chargingSprite[i].transform.localScale = new Vector3(gaugeValue, 1, 1);
				}
			}
		}
		
		if(_isGaugeAction == true) {
			_chargingTime += Time.deltaTime;
			
			if(_chargingTime < 1) {
				for(int i=0;i<_statGaugeSlider.Length;i++) {
					_statGaugeSlider[i].value = TweenManager.easeOutQuint(Constants._playerMaxHp[currBikeIndex-1]/500.0f, Constants._playerMaxHp[currBikeIndex]/500.0f, _chargingTime);
				}
			}
			else {
				_isGaugeAction = false;
				for(int i=0;i<_statGaugeSlider.Length;i++) {
					_statGaugeSlider[i].value = Constants._playerMaxHp[currBikeIndex]/500.0f;
				}
			}
		}
		
		// Refreshes the countdown every 0.1 s, only while the starter pack button is visible in
		// the hierarchy.
		if(_moveToStarterPackButton.gameObject.activeInHierarchy == true) {
			_exposeTimeRefreshTime -= Time.deltaTime;
			if(_exposeTimeRefreshTime < 0) {
				_exposeTimeRefreshTime = 0.1f;
				SetExposeTime();
			}
		}
		
		// Eases from 0 to the stored distance with easeOutQuart over _masterProgressChargingTime.
		// The final frame snaps to the exact stored value before the flag clears, and
		// SetBikeProgress redraws on every frame of the run, including the last.
		if(_isMasterProgressAction == true) {
			if(_masterProgressCurrentChargingTime < _masterProgressChargingTime) {
				_currentMasterProgress = TweenManager.easeOutQuart(0, GameDataManager.GetBikeMasterDistance(currBikeIndex), _masterProgressCurrentChargingTime/_masterProgressChargingTime);
				_masterProgressCurrentChargingTime += Time.deltaTime;
			}
			else {
				_currentMasterProgress = GameDataManager.GetBikeMasterDistance(currBikeIndex);
				_isMasterProgressAction = false;
			}
			
			SetBikeProgress((int)_currentMasterProgress);
		}
	}

	/// <summary>
	/// While the picker is at level 2, it collapses to level 1 at x -655 on any release of mouse
	/// button 0 or when the 3-second timer runs out. If a paint or color click set _isSelectColorUI
	/// before this runs, the check is skipped for that frame and the flag is cleared.
	/// </summary>
	void LateUpdate () {
		// color change UI exposed
		if(_isSelectColorUI == false) {
			if(_colorChangeUIExposeLevel == 2) {
				if(Input.GetKeyUp(KeyCode.Mouse0) == true) {
					_colorChangeUIExposeLevel = 1;
					TweenManager.GetSharedInstance().PositionEaseStop(_colorChangeUI.gameObject);
					TweenManager.GetSharedInstance().PositionEase(_colorChangeUI.gameObject, TweenManager.EaseType.EaseOutQuad
					                                              , new Vector3(-655, 128, 0), 0.3f, true);
				}
				
				_colorUIExposeTime -= Time.deltaTime;
				if(_colorUIExposeTime < 0) {
					_colorChangeUIExposeLevel = 1;
					
					TweenManager.GetSharedInstance().PositionEaseStop(_colorChangeUI.gameObject);
					TweenManager.GetSharedInstance().PositionEase(_colorChangeUI.gameObject, TweenManager.EaseType.EaseOutQuad
					                                              , new Vector3(-655, 128, 0), 0.3f, true);
				}
			}
		}
		else {
			_isSelectColorUI = false;
		}
	}
}
