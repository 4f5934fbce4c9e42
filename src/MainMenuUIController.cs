/*
 * Drives the landscape main menu: Awake looks up every widget under this object's hierarchy by
 * path, sizes the camera and UI root to the screen, wires each button's click handler and then
 * starts an intro chain. The chain is the daily reward panel (when its stored refresh time has
 * passed), then an optional one-time update popup, and ends in the daily quest progress animation.
 * Update runs the idle animations of the tap-to-play button and polls two countdowns, the starter
 * pack expiry and the next daily quest, each stored as a string of seconds since
 * DateTime.MinValue. Tapping play, or leaving from the daily quest panel, slides the menu away and
 * loads the shop scene.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class MainMenuUIController : MonoBehaviour {
	/// <summary>
	/// Set in Awake and returned by GetSharedInstance, so other scripts get null until this
	/// component has awoken.
	/// </summary>
	private static MainMenuUIController _sharedInstance								= null;

	private Transform _topUIAnchor													= null;
	private Transform _bottomUIAnchor												= null;

	private GameObject _settingAnchor												= null;
	private UIButton _settingButton													= null;
	private UIButton _detailSettingButton											= null;
	private UIButton _facebookButton												= null;
	private UIButton _creditButton													= null;
	private UIButton _restoreButton													= null;
		
	private UIButton _quickStartButton												= null;
	private UISprite _tapToStartSprite												= null;
	private UISprite _lineSprite													= null;
	private UILabel _tapToPlayLabel													= null;

	private UIButton _gameCenterButton												= null;
	/// <summary>
	/// Three ripple circles around the tap-to-start sprite, pulsed in turn by Update; they start
	/// fully transparent.
	/// </summary>
	private UISprite[] _tapGuideCircleSprite										= null;

	private bool _isSettingUIOn														= false;
	/// <summary>
	/// Whether the settings fan-out is open; toggled by ProcessSettingButton and forced false when
	/// the menu is hidden.
	/// </summary>
	private bool _isSettingOn														= false;

	/// <summary>
	/// Which of the three guide circles pulses next; cycles 0, 1, 2, 0.
	/// </summary>
	private int _currGuideSpriteIndex												= 0;

	private bool _isNotiAction														= false;
	private float _notiDelay														= 0f;

	//temp start
	private UIButton _tempUnlockButton												= null;
	private UIButton _tempResetButton												= null;
	//temp end

	//coupon Event
	private UIButton _couponButton													= null;
	private UIButton _packButton													= null;
	private UILabel _exposeTimeLabel												= null;
	public BackgroundManager.BackgroundTheme _tempTheme;
	/// <summary>
	/// Countdown in seconds until the starter pack timer label is refreshed again; Update counts it
	/// down only while the pack button is active.
	/// </summary>
	private float _exposeTimeRefreshTime											= 0.1f;

	//Local Noti Regist
	private bool _isNotiRegist														= false;

	//Daily Quest
	private GameObject _dailyQuestUI												= null;
	private UISlider _slider														= null;
	private Transform _thumbTransform												= null;
	private GameObject _speechBubbleUIAnchor										= null;
	private UISprite _speechBubbleSprite											= null;
	private UISprite _speechBubbleAnchorSprite										= null;
	private UILabel _titleLabel														= null;
	private UILabel _percentLabel													= null;
	private UILabel _scriptLabel													= null;
	private UIButton _questUIOnButton												= null;
	private UISprite _timeBackgroundSprite											= null;
	private UILabel _timeLabel														= null;
	private UILabel _nextTextLabel													= null;
	private UISprite _clockSprite													= null;

	private Camera _mainCamera														= null;
	private Camera _uiCamera														= null;

	/// <summary>
	/// Starter pack expiry, in seconds since DateTime.MinValue; stays 0 when the stored string is
	/// empty or unparseable.
	/// </summary>
	private double _exposeTime														= 0;
	/// <summary>
	/// Current time in the same seconds-since-DateTime.MinValue scale, so it can be subtracted
	/// directly from _exposeTime.
	/// </summary>
	private double _currTime														= 0;

	/// <summary>
	/// Seconds since the last guide circle pulse; Update fires a new pulse once this passes 0.8.
	/// </summary>
	private float _tweenDuration													= 0f;
	/// <summary>
	/// Phase of the tap-to-play bobbing; advanced at four radians per second, so one full bob lasts
	/// about 1.57 seconds.
	/// </summary>
	private float _tapToPlayAnimationTime											= 0f;
	private bool isPopupOpen														= false;

	/// <summary>
	/// Countdown until the next daily quest timer refresh; starts at 0.1 but is reset to 0.2 after
	/// each refresh.
	/// </summary>
	private float _activeTimeRefreshTime											= 0.1f;
	
	/// <summary>
	/// Everything the other methods use is found and cached here, so each child path must exist or
	/// the Find chain throws before any handler is wired.
	/// </summary>
	void Awake() {	
		_mainCamera																	= Camera.main;
		_uiCamera																	= transform.Find("Camera").camera;

		CharacterInfoManager.GetSharedInstance()._isMainMenu						= true;

		_sharedInstance																= GetComponent<MainMenuUIController>();
		
	    // Widens the field of view as the UI root gets taller, 0.047 degrees per unit above 640; a
	    // manual height of 720 gives 45 + 80 * 0.047 = 48.76.
	    Camera.main.fieldOfView														= 45f + (LandScapeUIUtility.GetManualHeight() - 640) * 0.047f;
		
		Application.targetFrameRate													= 60;
		
		gameObject.GetComponent<UIRoot>().manualHeight								= LandScapeUIUtility.GetManualHeight();
		
		_topUIAnchor																= transform.Find("TopUIAnchor");
		_bottomUIAnchor																= transform.Find("BottomUIAnchor");
		
		// Pins the top and bottom anchors to the screen edges, which is also the frame
		// SetOnOffMainMenuUI converts its slide targets into.
		LandScapeUIUtility.Set_IMAX_UIAlignment(_topUIAnchor.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
		LandScapeUIUtility.Set_IMAX_UIAlignment(_bottomUIAnchor.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);

		_quickStartButton															= transform.Find("QuickStartButton").GetComponent<UIButton>();
		_tapToStartSprite															= _quickStartButton.transform.Find("Background").GetComponent<UISprite>();
		_tapToPlayLabel																= _quickStartButton.transform.Find("PlayLabel").GetComponent<UILabel>();
		_lineSprite																	= _quickStartButton.transform.Find("LineSprite").GetComponent<UISprite>();

		_gameCenterButton															= _bottomUIAnchor.Find("GameCenterButton").GetComponent<UIButton>();
		
		// Scans from the highest bike index down and keeps the first one that is owned or
		// mastered, so the medal shows the best bike; with none it stays 0 and gives
		// "medal_1_vector", and bike index 2 gives "medal_3_vector".
		int medalIndex = 0;
		for(int i = Constants._bikeCount - 1; i >= 0; --i) {
			if(GameDataManager.GetBikeUnlockState(i) == ShopUIController.BikeUnlockState.Own || GameDataManager.GetBikeUnlockState(i) == ShopUIController.BikeUnlockState.Master) {
				medalIndex															= i;
				break;
			}
		}
		
		_gameCenterButton.normalSprite												= string.Format("medal_{0}_vector", medalIndex + 1);
		
		_settingAnchor																= _bottomUIAnchor.Find("SettingAnchor").gameObject;

		_settingButton																= _settingAnchor.transform.Find("SettingButton").GetComponent<UIButton>();
		_detailSettingButton														= _settingAnchor.transform.Find("DetailSettingButton").GetComponent<UIButton>();		
		_facebookButton																= _settingAnchor.transform.Find("FacebookButton").GetComponent<UIButton>();
		_creditButton																= _settingAnchor.transform.Find("InfoButton").GetComponent<UIButton>();
		_restoreButton																= _settingAnchor.transform.Find("RestoreButton").GetComponent<UIButton>();
				
		// The three guide circles start invisible; Update makes each one opaque only at the moment
		// it pulses.
		_tapGuideCircleSprite														= new UISprite[3];
		
		_tapGuideCircleSprite[0]													= _tapToStartSprite.transform.Find("TapGuideCircle0").GetComponent<UISprite>();
		_tapGuideCircleSprite[1]													= _tapToStartSprite.transform.Find("TapGuideCircle1").GetComponent<UISprite>();
		_tapGuideCircleSprite[2]													= _tapToStartSprite.transform.Find("TapGuideCircle2").GetComponent<UISprite>();
		
		_tapGuideCircleSprite[0].alpha												= 0f;
		_tapGuideCircleSprite[1].alpha												= 0f;
		_tapGuideCircleSprite[2].alpha												= 0f;


		//temp start
		_tempUnlockButton															= _bottomUIAnchor.Find("UnlockButton").GetComponent<UIButton>();
		_tempResetButton															= _bottomUIAnchor.Find("ResetButton").GetComponent<UIButton>();
		//temp end

		//coupon Event
		_couponButton																= _topUIAnchor.transform.Find("Event_Facebook").GetComponent<UIButton>();
		_packButton																	= _topUIAnchor.transform.Find("Event_Gold").GetComponent<UIButton>();
		// The pack button is shown only while the starter pack is exposed, and hidden again below
		// if bike 3 is already owned or mastered; the coupon button then moves to (482, 251). The
		// same check is repeated after in-app purchases and restores.
		_packButton.gameObject.SetActive(GameDataManager.GetIsStarterPackExpose());
		_exposeTimeLabel															= _packButton.transform.Find("Timer/ExposeTimeLabel").GetComponent<UILabel>();
		if(!GameDataManager.GetIsStarterPackExpose()
		   || GameDataManager.GetBikeUnlockState(3) == ShopUIController.BikeUnlockState.Own
		   || GameDataManager.GetBikeUnlockState(3) == ShopUIController.BikeUnlockState.Master) {
			_couponButton.transform.localPosition									= new Vector3(482, 251, 0);
			_packButton.gameObject.SetActive(false);
		}
		
		// The coupon button stays visible only when the lobby tutorial is cleared and the coupon
		// UI flag is set.
		if(!GameDataManager.GetIsLobbyTutorialClear()) {
			_couponButton.gameObject.SetActive(false);
		}
		else {
			if(!GameDataManager.GetIsCouponUIActive()) {
				_couponButton.gameObject.SetActive(false);
			}
		}
		
		//Daily Quest
		_dailyQuestUI																= _bottomUIAnchor.transform.Find("DailyQuestButton").gameObject;
		_slider																		= _dailyQuestUI.transform.Find("Slider").GetComponent<UISlider>();
		_thumbTransform																= _slider.transform.Find("Thumb");
		_speechBubbleUIAnchor														= _dailyQuestUI.transform.Find("Frame").gameObject;
		_speechBubbleSprite															= _speechBubbleUIAnchor.transform.Find("Sprite_Frame").GetComponent<UISprite>();
		_speechBubbleAnchorSprite													= _speechBubbleUIAnchor.transform.Find("Sprite_Center").GetComponent<UISprite>();
		_titleLabel																	= _dailyQuestUI.transform.Find("Label_Title").GetComponent<UILabel>();
		_percentLabel																= _dailyQuestUI.transform.Find("Label_Percent").GetComponent<UILabel>();
		_scriptLabel																= _dailyQuestUI.transform.Find("Label_Script").GetComponent<UILabel>();
		_questUIOnButton															= _dailyQuestUI.transform.Find("Button").GetComponent<UIButton>();
		_timeBackgroundSprite														= _dailyQuestUI.transform.Find("Time/Sprite_bg").GetComponent<UISprite>();
		_timeLabel																	= _dailyQuestUI.transform.Find("Time/Label_NextTime").GetComponent<UILabel>();
		_nextTextLabel																= _dailyQuestUI.transform.Find("Time/Label_Next").GetComponent<UILabel>();
		_clockSprite																= _dailyQuestUI.transform.Find("Time/ClockSprite").GetComponent<UISprite>();
		
		// Every click handler is attached once here; the temporary unlock and reset buttons are
		// wired the same way as the others.
		UIEventListener.Get(_questUIOnButton.gameObject).onClick					+= ProcessDailyQuestButton;
		UIEventListener.Get(_tempUnlockButton.gameObject).onClick					+= ProcessUnlockButton;	
		UIEventListener.Get(_tempResetButton.gameObject).onClick					+= ProcessResetButton;	
		UIEventListener.Get(_quickStartButton.gameObject).onClick					+= ProcessQuickStartButton;
		UIEventListener.Get(_settingButton.gameObject).onClick						+= ProcessSettingButton;
		UIEventListener.Get(_facebookButton.gameObject).onClick						+= ProcessFacebookButton;
		UIEventListener.Get(_detailSettingButton.gameObject).onClick				+= ProcessDetailSettingButton;
		UIEventListener.Get(_creditButton.gameObject).onClick						+= ProcessCreditButton;
		UIEventListener.Get(_restoreButton.gameObject).onClick						+= ProcessRestoreButton;
		UIEventListener.Get(_couponButton.gameObject).onClick						+= ProcessCouponButton;
		UIEventListener.Get(_packButton.gameObject).onClick							+= ProcessPackButton;
		UIEventListener.Get(_gameCenterButton.gameObject).onClick					+= ProcessGameCenterButton;
		
		MainMenuUIBackgroundController.GetSharedInstance();

		MainMenuCharacterController.GetSharedInstance();

		// The daily quest state must be checked before the intro chain runs, because
		// DailyQuestUIAction reads today's quest position and active flag.
		DailyQuestManager.GetSharedInstance().CheckIsActive();
		DailyQuestUIController.GetSharedInstance().SetScrollViewUI(transform);

		// Players who have not cleared the lobby tutorial skip the daily reward and update popup
		// and go straight to the daily quest animation.
		if(GameDataManager.GetIsLobbyTutorialClear()) {

			// The stored refresh time is seconds since DateTime.MinValue; an unparseable string
			// leaves 0, which becomes DateTime.MinValue, so the reward counts as due.
			double compareTime = 0.0;
			double.TryParse(GameDataManager.GetDailyRewardRefreshTime(), out compareTime);

			TimeSpan lastTimeSinceRefTime = TimeSpan.FromSeconds(compareTime);
			DateTime compareDateTime = new DateTime(lastTimeSinceRefTime.Ticks);

			DateTime currentDateTime = DateTime.Now;
			
			// When the refresh time has been reached, the next one is stored as noon tomorrow
			// (today's midnight plus one day plus 12 hours), whatever the current hour is, and the
			// reward panel is shown.
			if(DateTime.Compare(currentDateTime, compareDateTime) >= 0) {
				TimeSpan currTimeSpan = TimeSpan.FromTicks(DateTime.Today.AddHours(12).AddDays(1).Ticks);
				GameDataManager.SetDailyRewardRefreshTime(currTimeSpan.TotalSeconds.ToString());

				// The reward panel is parented under this UI root at zero offset and unit scale so
				// it lays out in this root's coordinates.
				DailyRewardUIController.GetSharedInstance().transform.parent			= transform;
				DailyRewardUIController.GetSharedInstance().transform.localPosition	= Vector3.zero;
				DailyRewardUIController.GetSharedInstance().transform.localScale		= Vector3.one;
				
				LocalNotificationManager.GetSharedInstance().RegistNotification();
				// OnAppUpdatePopup is the reward panel's close callback, so the update popup and
				// the quest animation wait until the reward is dismissed.
				DailyRewardUIController.GetSharedInstance().SetOnDailyRewardUI(OnAppUpdatePopup);
			}
			else {
				// No reward due, so the chain goes straight on to the update popup or quest
				// animation.
				OnAppUpdatePopup(null);
			}
		}
		else {
			StartCoroutine(DailyQuestUIAction());
		}
		
		AudioManager.GetSharedInstance().SetBgmVolume(GameDataManager.GetBGM_Volume());
		AudioManager.GetSharedInstance().SetSfxVolume(GameDataManager.GetSFX_Volume());
		
		// Registers the clips by the names that the handlers below pass to PlayAudioSource.
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_UnlockPopup_01", "Unlock Popup", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_NotiPopup_01", "Noti Popup", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Event/SFX_Event_BagofGoldGet_02", "Get BagOfGold", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_CashBuy", "Get Cash", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_TaptoPlay_01", "Tap To Play", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_Button_01", "ButtonSound", 1f, false);

		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_NewRecord_01", "BikeBuy", 1f, false);

		InAppPopupUIController.GetSharedInstance().AddInAppUIPanel(transform);

		// Fills the starter pack timer at once, and hides the pack if it has already expired,
		// instead of waiting for the first poll in Update.
		SetExposeTime();

		// A saved flag asks for local notification registration; play is disabled until the
		// coroutine has made the request.
		if(PlayerPrefs.GetInt("LocalNotiRegist", 0) == 1) {
			_isNotiRegist															= true;
			_quickStartButton.isEnabled												= false;
			StartCoroutine(RegisterForLocalNotificationCoroutine());
		}
	}

	/// <summary>
	/// Waits 0.1 seconds, requests notification registration, clears the saved flag so the request
	/// is not repeated next launch, and then re-enables play.
	/// </summary>
	private IEnumerator RegisterForLocalNotificationCoroutine() {
		yield return new WaitForSeconds(0.1f);
		LocalNotificationManager.GetSharedInstance().RegisterForLocalNotification();
		PlayerPrefs.SetInt("LocalNotiRegist", 0);

		_quickStartButton.isEnabled													= true;
	}

	/// <summary>
	/// Slides the daily quest panel in, grows its speech bubble, then fills the progress slider
	/// over one second while the percent label and bubble pointer follow it. Progress is today's
	/// quest position out of 30, so position 15 ends at 0.5 and "50%".
	/// </summary>
	private IEnumerator DailyQuestUIAction() {
		float sliderValue															= DailyQuestManager.GetSharedInstance().GetTodayQuestPos() / 30f;

		TweenManager.GetSharedInstance().PositionEase(_dailyQuestUI, TweenManager.EaseType.EaseOutQuad,
		                                              new Vector3(0f, -293f, 0f), 0.3f, true, false, null, null);
		// Each wait matches the length of the tween before it, so the steps play one after
		// another.
		yield return new WaitForSeconds(0.3f);

		TweenManager.GetSharedInstance().ScaleEase(_speechBubbleUIAnchor, TweenManager.EaseType.EaseOutBack, Vector3.one, 0.2f, false, null);
		yield return new WaitForSeconds(0.25f);

		float duration																= 0f;
		float aniDuration															= 0.3f;

		// Widens the bubble from 44 to 630 pixels at a fixed height of 74 over 0.3 seconds, easing
		// out.
		while(duration < aniDuration) {
			float val																= TweenManager.easeOutQuart(44f, 630f, duration / aniDuration);
			_speechBubbleSprite.SetDimensions((int)val, 74);
			duration																+= Time.deltaTime;
			yield return null;
		}

		duration																	= 0f;

		// Picks the script text by two-digit day number, so quest position 0 uses
		// "DAILY_QUEST_01".
		LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" +
		     string.Format("{0:00}", DailyQuestManager.GetSharedInstance().GetTodayQuestPos() + 1), ref _scriptLabel);
		_percentLabel.text															= "0%";

		// Places the percent label 15 units right of the title's printed width, so the title text
		// must already be set when this runs.
		_percentLabel.transform.localPosition										= new Vector3(_titleLabel.transform.localPosition.x + _titleLabel.printedSize.x + 15f, 72f, 0f);

		TweenAlpha.Begin(_titleLabel.gameObject, 0.2f, 1f);
		TweenAlpha.Begin(_scriptLabel.gameObject, 0.2f, 1f);
		TweenAlpha.Begin(_percentLabel.gameObject, 0.2f, 1f);
		TweenAlpha.Begin(_questUIOnButton.transform.Find("Background").gameObject, 0.2f, 1f);
		TweenAlpha.Begin(_questUIOnButton.transform.Find("Sprite").gameObject, 0.2f, 1f);

		// The next-quest timer widgets fade in only when no quest is active and fewer than 30 days
		// are done; once visible, Update starts polling SetActiveTime.
		if(!DailyQuestManager.GetSharedInstance().GetIsDailyQuestActive() && DailyQuestManager.GetSharedInstance().GetTodayQuestPos() < 30) {
			TweenAlpha.Begin(_timeBackgroundSprite.gameObject, 0.2f, 1f);
			TweenAlpha.Begin(_timeLabel.gameObject, 0.2f, 1f);
			TweenAlpha.Begin(_nextTextLabel.gameObject, 0.2f, 1f);
			TweenAlpha.Begin(_clockSprite.gameObject, 0.2f, 1f);
		}

		while(duration < 1f) {
			duration																+= Time.deltaTime;

			// Clamping to 1 makes the last frame land exactly on the target value instead of
			// stopping short.
			if(duration > 1f) {
				duration															= 1f;
			}

			_slider.value															= TweenManager.easeOutQuart(0f, sliderValue, duration);
			// The percent is truncated, so a slider at 0.499 shows "49%".
			_percentLabel.text														= (int)(_slider.value * 100f) + "%";

			// The bubble pointer copies the thumb's world position, then is clamped to a local x
			// of -280 to 280 and fixed at y -37, so it never leaves the bubble.
			_speechBubbleAnchorSprite.transform.position							= _thumbTransform.position;
			float posX																= _speechBubbleAnchorSprite.transform.localPosition.x < -280 ? -280 : 
				(_speechBubbleAnchorSprite.transform.localPosition.x > 280 ? 280 : _speechBubbleAnchorSprite.transform.localPosition.x);
			_speechBubbleAnchorSprite.transform.localPosition						= new Vector3(posX, -37f, 0f);
			yield return null;
		}

		// The quest button's default color is set to white only after the fill finishes.
		_questUIOnButton.defaultColor												= Color.white;

		yield return new WaitForSeconds(0.5f);
	}
	
	void Start() {
		// The last played stage index is cast straight to a background theme, so the two
		// enumerations must share numbering.
		BackgroundManager.BackgroundTheme theme										= (BackgroundManager.BackgroundTheme)GameDataManager.GetLastPlayingStageIndex();
		MainMenuUIBackgroundController.GetSharedInstance().SetAdventure(theme);
		CharacterInfoManager.GetSharedInstance();

		// Makes the close delegate run when the gold and cash panel closes its in-app popup, as
		// well as when the pack button opens it.
		GoldAndCashUIPanelController.GetSharedInstance().AddInAppPopupCloseEvent(InAppUICloseDelegate);
	}
	
	/// <summary>
	/// Called either with null directly or as the reward panel's close callback. The new-version
	/// flag is cleared before the popup, so the popup appears only once; both popup buttons go on
	/// to the quest animation.
	/// </summary>
	private void OnAppUpdatePopup(object obj) {
		if(GameDataManager.GetIsNewAvailablePopup()) {
			GameDataManager.SetIsNewAvailablePopup(false);
			StartCoroutine(NewAvailableVersionPopup());
		}
		else {
			StartCoroutine(DailyQuestUIAction());
		}
	}
	
	private IEnumerator NewAvailableVersionPopup() {
		// The half-second wait gives the previous panel time to close before the popup opens.
		yield return new WaitForSeconds(0.5f);
		PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("UPDATE", "UPDATE_INFO", UpdatePopupOkCallback, null, UpdatePopupCancelCallback, null, false);
	}
	
	/// <summary>
	/// Logs an analytics event, opens the store page and then still runs the quest animation, so
	/// the menu is ready if the player returns.
	/// </summary>
	private void UpdatePopupOkCallback(object obj) {
		PlugInManager.GetInstance().FlurryLogEventSend("UserBehavior", "OK", "UpdateNoti");
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.briverio.RushStar");
		StartCoroutine(DailyQuestUIAction());
	}
	
	private void UpdatePopupCancelCallback(object obj) {
		PlugInManager.GetInstance().FlurryLogEventSend("UserBehavior", "Cancel", "UpdateNoti");
		StartCoroutine(DailyQuestUIAction());
	}

	/// <summary>
	/// Opens the coupon panel and logs an analytics event.
	/// </summary>
	private void ProcessCouponButton(GameObject uiObject) {
		CouponUIController.GetSharedInstance().SetOnOff(true);
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "Coupon", "Main_UI");
	}
	
	/// <summary>
	/// Shows the currency panel and opens the in-app popup on the starter tab, with
	/// InAppUICloseDelegate as its close callback.
	/// </summary>
	private void ProcessPackButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "StarterPack", "Main_UI");
		
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, false);
		GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(true);
		InAppPopupUIController.GetSharedInstance().SetOnUI(InAppPopupUIController.PurchaseRoute.MainUpperRight,
		                                                   InAppPopupUIController.IAP_TabState.StarterTab, InAppUICloseDelegate);
		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", "MainUpperRight", "StarterPackOpen");
	}

	/// <summary>
	/// Hides the currency panel and applies the starter pack visibility check again, since a
	/// purchase during the popup may have changed bike 3's state.
	/// </summary>
	private void InAppUICloseDelegate(object obj) {
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false, false);

		if(!GameDataManager.GetIsStarterPackExpose()
		   || GameDataManager.GetBikeUnlockState(3) == ShopUIController.BikeUnlockState.Own
		   || GameDataManager.GetBikeUnlockState(3) == ShopUIController.BikeUnlockState.Master) {
			_couponButton.transform.localPosition									= new Vector3(482, 251, 0);
			_packButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sets every bike to Master, the loop covering all but the last and the line after it covering
	/// the last, and sets the stage unlock index to 6.
	/// </summary>
	private void ProcessUnlockButton(GameObject uiObject) {
		for (int i = 0; i < Constants._bikeCount - 1; ++i) {
			GameDataManager.SetBikeUnlockState (i, ShopUIController.BikeUnlockState.Master);
		}
		
		GameDataManager.SetBikeUnlockState (Constants._bikeCount - 1, ShopUIController.BikeUnlockState.Master);
		GameDataManager.SetStageUnlockIndex (6);
		
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
	}
	
	/// <summary>
	/// Clears the saved game data, selects bike 6 and reloads through the loading scene, so the
	/// menu is rebuilt from the reset data.
	/// </summary>
	private void ProcessResetButton(GameObject uiObject) {
		GameDataManager.ResetGameData();
		GameDataManager.SetSelectedBikeIndex(6);
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		Application.LoadLevel("GameLoadingScene");
	}
	
	/// <summary>
	/// The half-second delay lets the menu's 0.3-second slide-out finish before the scene load
	/// starts. A notification registration requested at launch is sent once here, and the flag is
	/// cleared first.
	/// </summary>
	IEnumerator LoadShopScene() {
		yield return new WaitForSeconds(0.5f);

		if(_isNotiRegist) {
			_isNotiRegist															= false;
			LocalNotificationManager.GetSharedInstance().RegistNotification();
		}

		Application.LoadLevelAsync("ShopScene");
	}

	/// <summary>
	/// Given to the daily quest panel as its shop callback; it turns the main camera back on, since
	/// opening the quest panel turned it off, and then leaves the same way the play button does.
	/// </summary>
	private void LoadShopSceneEvent(object obj) {
		_mainCamera.enabled															= true;
		SetOnOffMainMenuUI(false);
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, true);
		StartCoroutine(LoadShopScene());
	}
	
	/// <summary>
	/// Hiding slides the top anchor 200 units up and the bottom anchor 200 down in edge-aligned
	/// coordinates, folds the settings buttons and marks settings closed; showing slides both back
	/// to zero. The play button is shown or hidden with the menu.
	/// </summary>
	public void SetOnOffMainMenuUI(bool isOn) {
		if(!isOn) {
			Vector3 posVec 																= LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0, 200, 0), LandScapeUIUtility.AlignmentType.Alignment_Top);
			TweenManager.GetSharedInstance().PositionEase(_topUIAnchor.gameObject, TweenManager.EaseType.EaseInQuad, posVec, 0.3f, true, false, null, null);	

			posVec																		= LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0, -200, 0), LandScapeUIUtility.AlignmentType.Alignment_Bottom);
			TweenManager.GetSharedInstance().PositionEase(_bottomUIAnchor.gameObject, TweenManager.EaseType.EaseInQuad, posVec, 0.3f, true, false, null, null);	

			StartCoroutine(SettingOff());

			_isSettingOn															= false;
		}
		else {	
			Vector3 posVec 																= LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0, 0, 0), LandScapeUIUtility.AlignmentType.Alignment_Top);
			TweenManager.GetSharedInstance().PositionEase(_topUIAnchor.gameObject, TweenManager.EaseType.EaseOutQuad, posVec, 0.3f, true, false, null, null);	
			
			posVec																		= LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0, 0, 0), LandScapeUIUtility.AlignmentType.Alignment_Bottom);
			TweenManager.GetSharedInstance().PositionEase(_bottomUIAnchor.gameObject, TweenManager.EaseType.EaseOutQuad, posVec, 0.3f, true, false, null, null);	
		}

		_quickStartButton.gameObject.SetActive(isOn);
	}
	
	/// <summary>
	/// Hides the menu and shows the loading overlay before LoadShopScene's delay, so the play
	/// button cannot be tapped twice.
	/// </summary>
	private void ProcessQuickStartButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("Tap To Play");
		SetOnOffMainMenuUI(false);
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, true);

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "Play", "Main_UI");
		StartCoroutine(LoadShopScene());
	}
	
	/// <summary>
	/// Flips between the open and close animations; the setting button is disabled while either
	/// runs, so clicks during an animation are ignored.
	/// </summary>
	private void ProcessSettingButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "Settings", "Main_UI");
	
		if(!_isSettingOn) {	
			StartCoroutine(SettingOn());
		}
		else {
			StartCoroutine(SettingOff());
		}
		
		_isSettingOn																= !_isSettingOn;
	}
	
	/// <summary>
	/// Spins the setting button to 203 degrees and fans the credit, Facebook and sound buttons out
	/// 87 units apart, at y 29, -58 and -145. Each button is activated just after its tween starts,
	/// and the setting button is re-enabled 0.2 seconds after the start.
	/// </summary>
	private IEnumerator SettingOn() {
		_settingButton.isEnabled													= false;
		
		float startPosY																= 29f;
		TweenManager.GetSharedInstance().RotationEase(_settingButton.gameObject, TweenManager.EaseType.EaseInOutQuad, Quaternion.Euler(0, 0, 203), 0.4f, true, false, null);

		TweenManager.GetSharedInstance().PositionEase(_creditButton.gameObject, TweenManager.EaseType.EaseOutBack,
		                                              new Vector3(-496, (int)startPosY, 0), 0.18f, true, false, null, null);
		yield return new WaitForSeconds(0.02f);
		_creditButton.gameObject.SetActive(true);

		TweenManager.GetSharedInstance().PositionEase(_facebookButton.gameObject, TweenManager.EaseType.EaseOutBack,
		                                              new Vector3(-496, (int)startPosY - 87, 0), 0.18f, true, false, null, null);
		yield return new WaitForSeconds(0.03f);
		_facebookButton.gameObject.SetActive(true);

		TweenManager.GetSharedInstance().PositionEase(_detailSettingButton.gameObject, TweenManager.EaseType.EaseOutBack,
		                                              new Vector3(-496, (int)startPosY - 87 - 87, 0), 0.18f, true, false, null, null);
		yield return new WaitForSeconds(0.03f);
		_detailSettingButton.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(0.12f);
		
		_settingButton.isEnabled													= true;
	}
	
	/// <summary>
	/// Spins the setting button back to 0 and drops all three buttons to y -245, deactivating them
	/// at 0.05, 0.09 and 0.12 seconds, roughly bottom first; the button is re-enabled 0.27 seconds
	/// after the start.
	/// </summary>
	private IEnumerator SettingOff() {
		_settingButton.isEnabled													= false;
		
		TweenManager.GetSharedInstance().RotationEase(_settingButton.gameObject, TweenManager.EaseType.EaseInOutQuad, Quaternion.Euler(0, 0, 0), 0.4f, true, false, null);

		float delay																	= 0f;
		
		TweenManager.GetSharedInstance().PositionEaseDelay(_detailSettingButton.gameObject, TweenManager.EaseType.EaseInQuad,
		                                                   new Vector3(-496, -245, 0), 0.1f, delay, true, false, null);
		TweenManager.GetSharedInstance().PositionEaseDelay(_facebookButton.gameObject, TweenManager.EaseType.EaseInQuad,
		                                                   new Vector3(-496, -245, 0), 0.15f, 0.03f, true, false, null);
		TweenManager.GetSharedInstance().PositionEaseDelay(_creditButton.gameObject, TweenManager.EaseType.EaseInQuad,
		                                                   new Vector3(-496, -245, 0), 0.2f, 0.03f, true, false, null);

		yield return new WaitForSeconds(0.05f);
		_detailSettingButton.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.04f);
		_facebookButton.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.03f);
		_creditButton.gameObject.SetActive(false);
	
		yield return new WaitForSeconds(0.15f);
		
		_settingButton.isEnabled													= true;
	}
	
	/// <summary>
	/// Plays the click, logs an analytics event and passes an app URI and a web URL for the game's
	/// page to the plugin.
	/// </summary>
	private void ProcessFacebookButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "Facebook", "Settings");
		PlugInManager.GetInstance().FacebookPageOpen ("fb://profile/000000000000000", "https://www.facebook.com/pages/Rush-Star/000000000000000");
	}
	
	/// <summary>
	/// Opens the sound settings panel.
	/// </summary>
	private void ProcessDetailSettingButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		SoundSettingUIController.GetSharedInstance().SetOnOffSoundSettingUI(true);

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "Sound", "Settings");
	}
	
	/// <summary>
	/// Opens the credits panel.
	/// </summary>
	private void ProcessCreditButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		CreditUIController.GetSharedInstance().SetOnOffCreditUI(true);

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "Credits", "Settings");
	}
	
	/// <summary>
	/// The loading overlay stays up until RestoreCallback hides it.
	/// </summary>
	private void ProcessRestoreButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "Restore", "Settings");
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, true);
		PlugInManager.GetInstance().IAP_RestoreProducts(RestoreCallback);
	}
	
	/// <summary>
	/// The result is cast to a string array with "as", so any other type arrives as null. After the
	/// restore is processed, the starter pack visibility check runs again, because a restored
	/// purchase may unlock bike 3.
	/// </summary>
	private void RestoreCallback(object obj) {
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(null, false);

		string[] productIDs															= obj as string[];
		InAppPopupUIController.ProcessRestore(productIDs, null);

		if(!GameDataManager.GetIsStarterPackExpose()
		   || GameDataManager.GetBikeUnlockState(3) == ShopUIController.BikeUnlockState.Own
		   || GameDataManager.GetBikeUnlockState(3) == ShopUIController.BikeUnlockState.Master) {
			_couponButton.transform.localPosition									= new Vector3(482f, 251f, 0);
			_packButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Opens the weekly ranking when the platform game service login is authenticated, and
	/// otherwise shows a notice popup.
	/// </summary>
	private void ProcessGameCenterButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "Ranking", "Main_UI");
		if(PlugInManager.GetInstance().GetIsAuthenticatedGameCenterLogin()) {
			RankingUIController.GetSharedInstance().SetOnOffRankUI(true, RankingUIController.RankTabType.Weekly);
		}
		else {
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("NOTICE", "ANDROID_NOTICE_PLAY_GAMES", null, null, null, null, true);
		}
	}

	/// <summary>
	/// Turns off the main camera while the daily quest panel is open. One of the two callbacks
	/// turns it back on: DailyQuestUICloseEvent on close, LoadShopSceneEvent on leaving to the
	/// shop.
	/// </summary>
	private void ProcessDailyQuestButton(GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		_mainCamera.enabled															= false;

		DailyQuestUIController.GetSharedInstance().SetOnOffDailyQuestUI(true, LoadShopSceneEvent, DailyQuestUICloseEvent);

		PlugInManager.GetInstance().FlurryLogEventSend("Main", "DailyQuest", "Main_UI");
	}

	private void DailyQuestUICloseEvent(object obj) {
		_mainCamera.enabled															= true;
	}

	/// <summary>
	/// Shows the timer only when an expiry time is stored and hides the pack once the expiry has
	/// passed. Remaining seconds are cast to int before dividing, so 3725.4 seconds gives 1 hour,
	/// (3725.4 - 3600) = 125.4 cast to 125 / 60 = 2 minutes, 3725 % 60 = 5 seconds, shown as
	/// "01:02:05".
	/// </summary>
	private void SetExposeTime() {
		double.TryParse(GameDataManager.GetStarterPackExposeTime(), out _exposeTime);

		if(_exposeTime == 0) {
			_exposeTimeLabel.transform.parent.gameObject.SetActive(false);
		}
		else {
			_exposeTimeLabel.transform.parent.gameObject.SetActive(true);
		}
		
		TimeSpan currTimeSpan														= TimeSpan.FromTicks(DateTime.Now.Ticks);
		_currTime																	= currTimeSpan.TotalSeconds;

		double elapsedTime															= _exposeTime - _currTime;

		if (elapsedTime < 0) {
			_couponButton.transform.localPosition									= new Vector3(482, 251, 0);
			_packButton.gameObject.SetActive(false);
		}
		
		int Hours																	= (int)elapsedTime / 3600;
		int Minutes																	= (int)(elapsedTime - Hours * 3600) / 60;
		int Seconds																	= (int)elapsedTime % 60;
		_exposeTimeLabel.text														= string.Format("{0:D2}", Hours) + ":" + string.Format("{0:D2}", Minutes) + ":" + string.Format("{0:D2}", Seconds);
	}

	/// <summary>
	/// Counts down to the stored daily quest activation time, using the same seconds scale and
	/// hours:minutes:seconds format as SetExposeTime. Once the time passes, the timer widgets fade
	/// out, and as their alpha falls to 0 Update stops calling this.
	/// </summary>
	private void SetActiveTime() {
		double compareTime															= 0;
		double currentTime															= 0;
		
		double.TryParse(GameDataManager.GetDailyQuestActiveTime(), out compareTime);
		
		TimeSpan currTimeSpan														= TimeSpan.FromTicks(DateTime.Now.Ticks);
		currentTime																	= currTimeSpan.TotalSeconds;
		
		double elapsedTime															= compareTime - currentTime;

		if (elapsedTime < 0) {
			TweenAlpha.Begin(_timeLabel.gameObject, 0.2f, 0f);
			TweenAlpha.Begin(_timeBackgroundSprite.gameObject, 0.2f, 0f);
			TweenAlpha.Begin(_nextTextLabel.gameObject, 0.2f, 0f);
			TweenAlpha.Begin(_clockSprite.gameObject, 0.2f, 0f);
		}
		else {
			int Hours																= (int)elapsedTime / 3600;
			int Minutes																= (int)(elapsedTime - Hours * 3600) / 60;
			int Seconds																= (int)elapsedTime % 60;
			_timeLabel.text															= string.Format("{0:D2}", Hours) + ":" + string.Format("{0:D2}", Minutes) + ":" + string.Format("{0:D2}", Seconds);
		}
	}
	
	/// <summary>
	/// Runs the per-frame idle animations, polls the two countdowns and handles the back key.
	/// </summary>
	void Update() {
		_tweenDuration																+= Time.deltaTime;
		
		// Every 0.8 seconds the next guide circle becomes opaque, grows from 0.9 to 3 times its
		// size and fades out over 1.5 seconds, so up to two circles are animating at once.
		if(_tweenDuration > 0.8f) {
			_tapGuideCircleSprite[_currGuideSpriteIndex].alpha						= 1f;
			TweenManager.GetSharedInstance().ScaleEase(_tapGuideCircleSprite[_currGuideSpriteIndex].gameObject, TweenManager.EaseType.Linear, new Vector3(0.9f, 0.9f, 0.9f), new Vector3(3f, 3f, 3f), 1.5f, false, null);
			TweenAlpha.Begin(_tapGuideCircleSprite[_currGuideSpriteIndex].gameObject, 1.5f, 0f);
			
			_currGuideSpriteIndex													+=1;
			
			if(_currGuideSpriteIndex > 2) {
				_currGuideSpriteIndex												= 0;
			}
			
			_tweenDuration															= 0;
		}
		
		_tapToPlayAnimationTime														+= Time.deltaTime * 4;

		// A single sine value drives the bob of the tap sprite (plus or minus 10 units around y
		// 101), the line's tilt (plus or minus 4.2 degrees) and its width (plus or minus 6%), and
		// the label's scale (plus or minus 5%), keeping them in step.
		float sinVal = Mathf.Sin(_tapToPlayAnimationTime);

		_tapToStartSprite.transform.localPosition									= new Vector3(197, 101 + sinVal * 10,  0);
		_lineSprite.transform.localRotation											= Quaternion.Euler(0, 0, sinVal * 4.2f);
		_lineSprite.transform.localScale											= new Vector3(1 + sinVal * 0.06f, 1, 1);

		float scaleValue															= sinVal * 0.05f;
		_tapToPlayLabel.transform.localScale										= new Vector3(1 + scaleValue, 1 + scaleValue, 1);

		MainMenuUIBackgroundController.GetSharedInstance().SetBackgroundTwist(20, -10);
		MainMenuObjectTileManager.GetSharedInstance().SetTwist(20, -10);

		// Polled only while the pack button is active, so hiding the pack when it expires also
		// stops the polling.
		if(_packButton.gameObject.activeInHierarchy) {
			_exposeTimeRefreshTime													-= Time.deltaTime;
			if(_exposeTimeRefreshTime < 0f) {
				_exposeTimeRefreshTime												= 0.1f;
				SetExposeTime();
			}
		}

		// The back key first closes the most recently opened panel; only when the back button
		// manager reports nothing to close does the exit confirmation open.
		if(Input.GetKeyUp(KeyCode.Escape)) {
			if(!BackButtonEventManager.GetSharedInstance().SetOffLastIndex()) {
				PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("ANDROID_EXIT", "ANDROID_EXIT_INFO", ExitOkButtonEvent, null, ExitCancelButtonEvent, null, false);
			}
		}

		// The quest timer label's alpha shows whether the countdown is on screen, so it serves as
		// the switch for polling.
		if(_timeLabel.alpha > 0f) {
			_activeTimeRefreshTime													-= Time.deltaTime;
			
			if(_activeTimeRefreshTime < 0f) {
				_activeTimeRefreshTime												= 0.2f;
				SetActiveTime();
			}
		}
	}

	private void ExitOkButtonEvent(object obj) {
		Application.Quit();
	}
	
	/// <summary>
	/// Resets the popup flag and, when a bike unlock direction controller exists, turns its camera
	/// back on.
	/// </summary>
	private void ExitCancelButtonEvent(object obj) {
		isPopupOpen																	= false;
		
		if(BikeUnlockDirectionController.GetSharedInstance() != null) {
			BikeUnlockDirectionController.GetSharedInstance().GetCamera().enabled	= true;
		}
	}

	/// <summary>
	/// Returns the instance stored in Awake; it is null before the menu has awoken.
	/// </summary>
	public static MainMenuUIController GetSharedInstance() {
		return _sharedInstance;
	}
}
