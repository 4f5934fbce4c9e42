/*
 * Drives the bike shop lobby screen. Start looks up the UI anchors, buttons and the scene's bike
 * and character objects, wires click, drag and press events to handlers, and then runs a start-up
 * popup sequence: the daily reward when it is due, then gadgets that ran out, then a newly
 * unlocked bike. Bike browsing revolves around one index, _bikeIndex, which arrow buttons, swipes
 * and unlock callbacks change; each change stops the outgoing bike's effects, rearranges the bikes
 * over the position nodes through SetBike, refreshes LobbyBikeUIController and replays the
 * character animation. Entrance and exit tweens slide the anchors on and off screen, and Update
 * runs the idle emotion timer, the tap-guide circles and the Escape key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopUIController : MonoBehaviour
{
	#region Enum
	/// <summary>
	/// Unlock state of a bike as returned by GameDataManager.GetBikeUnlockState; MoveUnlockedBike
	/// plays the purchase celebration for Own and Master.
	/// </summary>
	public enum BikeUnlockState
	{
		Locked,
		Unlock,
		Own,
		Master
	}
	public enum BikeType { BlackStorm = 3, LightMagic = 4, Starhover = 5 }
	#endregion

	#region Private variable
	/// <summary>
	/// Set in Awake, so GetSharedInstance returns null until this component has woken.
	/// </summary>
	private static ShopUIController _sharedInstance;

	private UIPanel  _lobbyPanel;

	private GameObject _centerUIAnchor;
	private GameObject _commonUIAnchor;
	private GameObject _bikeUIAnchor;
	private GameObject _bikeUnlockUIAnchor;
	private GameObject _bikeBuyUIAnchor;
	private GameObject _ownBikeUIAnchor;

	private UIButton _backButton;
	private UIButton _leftBikeButton;
	private UIButton _rightBikeButton;
	private Transform _colorChangeUI;
	private UIButton[] _instantItemButton;
	private UIButton _vungleGiftButton;
	private UIButton _nextButton;

	private GameObject[] _bikeObject;
	private GameObject[] _bikePositionNode;

	/// <summary>
	/// Index of the bike currently shown in front, kept in the range 0 to Constants._bikeCount - 1
	/// by the prev/next handlers.
	/// </summary>
	private int _bikeIndex;

	private GameObject _characterObj;

	private UIButton _bikeSwipeButton;

	private UISprite[] _tapGuideCircleSprite;
	private UISprite _nextButtonBackgroundSprite;

	/// <summary>
	/// Confetti-style particle system under the center anchor, played on purchases and toggled
	/// through SetOnOffFallingPaper.
	/// </summary>
	private ParticleSystem _fallingPaper;
	private bool _isLobbyTutorialClear;

	private Camera _mainCam;
	private Camera _uiCam;

	/// <summary>
	/// Horizontal drag distance summed during one press on the swipe button; reset on press and
	/// read on release.
	/// </summary>
	private float _swipeLength;
	/// <summary>
	/// Time since the last tap-guide circle was launched; Update starts a new circle once it passes
	/// 0.8 seconds.
	/// </summary>
	private float _tweenDuration;
	/// <summary>
	/// Which of the three tap-guide circles is launched next, cycling 0, 1, 2.
	/// </summary>
	private int _currGuideSpriteIndex;
	private float _tapToPlayAnimationTime;
	private bool _isPopupOpen;

	/// <summary>
	/// Countdown to the next idle emotion animation; SetCharacter and SetCharacterLobbyAnimation
	/// reset it to 30 seconds so an emotion never interrupts a fresh walk or buy animation.
	/// </summary>
	private float _waitAnimationTime = 30.0f;
	#endregion

	#region Constructor
	public ShopUIController()
	{
	}
	#endregion

	#region SharedInstance
	/// <summary>
	/// Returns the instance stored in Awake; other controllers use it to call back into the shop
	/// screen.
	/// </summary>
	public static ShopUIController GetSharedInstance()
	{
		return _sharedInstance;
	}
	#endregion

	#region Unity Event Method
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Flags the character manager that the menu scene, not a race, is active.
		CharacterInfoManager.GetSharedInstance()._isMainMenu = true;

		// Stored here rather than in Start so other objects' Start methods can already reach the
		// shop controller.
		_sharedInstance = gameObject.GetComponent<ShopUIController>();

		// Applies the saved volume settings before any clip is registered or played.
		AudioManager.GetSharedInstance().SetBgmVolume(GameDataManager.GetBGM_Volume());
		AudioManager.GetSharedInstance().SetSfxVolume(GameDataManager.GetSFX_Volume());

		AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/00_Store", true);

		// Each clip is registered under a key; handlers later play them by that key through
		// PlayAudioSource, so the keys here and there must match exactly.
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_Button_01", "ButtonSound");
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_UnlockPopup_01", "Unlock Popup");
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_NewRecord_01", "BikeBuy");
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_NotiPopup_01", "Noti Popup");
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_TaptoPlay_01", "Tap To Play");
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Event/SFX_Event_BagofGoldGet_02", "Get BagOfGold");
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_CashBuy", "Get Cash");
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/Event/SFX_Event_CollectionDone_01", "Ad Reward Effect");
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Caps the frame rate at 60 for the lobby.
		UnityEngine.Application.targetFrameRate = 60;

		_mainCam = Camera.main;
		_uiCam = transform.Find("Camera").camera;
		// Field of view is derived from the UI's manual height so the 3D scene scales with the
		// landscape layout; for a manual height of 692 this gives 692 / 17.3 = 40 degrees.
		Camera.main.fieldOfView = LandScapeUIUtility.GetManualHeight() / 17.3f;
		gameObject.GetComponent<UIRoot>().manualHeight = LandScapeUIUtility.GetManualHeight();

		_lobbyPanel = transform.Find("LobbyUIPanel").GetComponent<UIPanel>();

		// Starts on the bike the player last confirmed, as persisted by SetOnStageUI.
		_bikeIndex = GameDataManager.GetSelectedBikeIndex();

		_centerUIAnchor		 = _lobbyPanel.transform.Find("CenterAnchor").gameObject;
		_commonUIAnchor 	 = _lobbyPanel.transform.Find("TopUIAnchor/CommonUIAnchor").gameObject;
		_bikeUIAnchor   	 = _lobbyPanel.transform.Find("TopUIAnchor/BikeUIAnchor").gameObject;
		_bikeUnlockUIAnchor  = _centerUIAnchor.transform.Find("BikeUnlockUIAnchor").gameObject;
		_bikeBuyUIAnchor 	 = _lobbyPanel.transform.Find("BottomUIAnchor/BikeBuyUIAnchor").gameObject;
		_ownBikeUIAnchor 	 = _lobbyPanel.transform.Find("BottomUIAnchor/OwnBikeUIAnchor").gameObject;

		_backButton = _commonUIAnchor.transform.Find("BackButton").GetComponent<UIButton>();

		_fallingPaper = _centerUIAnchor.transform.Find("FX_Falling_Paper").particleSystem;

		_leftBikeButton = _centerUIAnchor.transform.Find("LeftBikeButton").GetComponent<UIButton>();
		_rightBikeButton = _centerUIAnchor.transform.Find("RightBikeButton").GetComponent<UIButton>();

		_colorChangeUI = _centerUIAnchor.transform.Find("ChangeColorUI");
		
		_bikeSwipeButton = _centerUIAnchor.transform.Find("BikeSwipeButton").GetComponent<UIButton>();
		
		// The ad gift button sits beside the instant item buttons and is repositioned after they
		// are created below.
		_vungleGiftButton = _lobbyPanel.transform.Find("BottomUIAnchor/OwnBikeUIAnchor/bt_Vungle").GetComponent<UIButton>();
		UIEventListener.Get(_vungleGiftButton.gameObject).onClick += ProcessVunbleGiftButton;

		// Five slots are allocated, but only indices 0 to 3 are filled: slot 0 comes from the
		// scene and slots 1 to 3 are cloned from it.
		_instantItemButton = new UIButton[5];
		_instantItemButton[0] = _lobbyPanel.transform.Find("BottomUIAnchor/OwnBikeUIAnchor/InstantItemButton0").GetComponent<UIButton>();
		UIEventListener.Get(_instantItemButton[0].gameObject).onClick += ProcessInstantItem;
		
		for(int i = 1; i < 4; i++)
		{
			// Each clone copies slot 0, is parented beside it and shifted 95 units right per step,
			// so slot i sits at x0 + 95 * i; its sprite is switched to img_instant_item_(i + 1),
			// giving the clones sprites 2 to 4.
			GameObject instantItem = ((GameObject)(Instantiate(_instantItemButton[0].gameObject)));
			_instantItemButton[i] = instantItem.GetComponent<UIButton>();
			_instantItemButton[i].name = "InstantItemButton"+i;
			_instantItemButton[i].transform.parent = _instantItemButton[0].transform.parent;
			_instantItemButton[i].transform.localPosition = new Vector3(_instantItemButton[0].transform.localPosition.x + 95 * i, _instantItemButton[0].transform.localPosition.y, 0.0f);
			_instantItemButton[i].transform.localScale = Vector3.one;
			_instantItemButton[i].transform.Find("ItemSprite").GetComponent<UISprite>().spriteName = "img_instant_item_" + (i + 1);
			_instantItemButton[i].transform.Find("ItemSprite").GetComponent<UISprite>().MakePixelPerfect();

			// Clones get their own listener; every slot opens the same gadget shop.
			UIEventListener.Get(_instantItemButton[i].gameObject).onClick += ProcessInstantItem;
		}

		// Places the ad gift button one more 95-unit step right of slot 3, ending the row.
		_vungleGiftButton.transform.localPosition = new Vector3(_instantItemButton[3].transform.localPosition.x + 95, _instantItemButton[3].transform.localPosition.y, 0.0f);
		_vungleGiftButton.gameObject.SetActive(true);

		// Needs the quantity labels of all four slots, so it can only run after the loop above.
		SetGadgetSlotUI();
		
		_nextButton = _centerUIAnchor.transform.Find("NextButton").GetComponent<UIButton>();

		// The three guide circles start fully transparent; Update fades them in one by one while
		// the next button is active.
		_tapGuideCircleSprite = new UISprite[3];
		_nextButtonBackgroundSprite = _nextButton.transform.Find("Background").GetComponent<UISprite>();
		_tapGuideCircleSprite[0] = _nextButtonBackgroundSprite.transform.Find("TapGuideCircle0").GetComponent<UISprite>();
		_tapGuideCircleSprite[1] = _nextButtonBackgroundSprite.transform.Find("TapGuideCircle1").GetComponent<UISprite>();
		_tapGuideCircleSprite[2] = _nextButtonBackgroundSprite.transform.Find("TapGuideCircle2").GetComponent<UISprite>();
		_tapGuideCircleSprite[0].alpha = 0.0f;
		_tapGuideCircleSprite[1].alpha = 0.0f;
		_tapGuideCircleSprite[2].alpha = 0.0f;

		UIEventListener.Get(_backButton.gameObject).onClick += ProgressBackButton;
		UIEventListener.Get(_leftBikeButton.gameObject).onClick += ProgressPrevBikeButton;
		UIEventListener.Get(_rightBikeButton.gameObject).onClick += ProgressNextBikeButton;
		UIEventListener.Get(_nextButton.gameObject).onClick += ProgressNextButton;
		UIEventListener.Get(_bikeSwipeButton.gameObject).onDrag += ProcessBikeSwipeButtonDrag;
		UIEventListener.Get(_bikeSwipeButton.gameObject).onPress += ProcessBikeSwipeButtonUp;

		// The character and the bikes are found by scene object name, so renaming Amanda, Bike_i
		// or BikePointi in the scene breaks this lookup.
		_characterObj = GameObject.Find("Amanda");

		_bikeObject = new GameObject[Constants._bikeCount];
		_bikePositionNode = new GameObject[Constants._bikeCount];

		for(int i = 0; i < Constants._bikeCount; i++)
		{
			_bikeObject[i] = GameObject.Find("Bike_"+i);
			_bikePositionNode[i] = GameObject.Find("BikePoint"+i);
		}

		// Bike 5's idle animation is played but frozen at speed 0 so it holds its first pose until
		// ShopBikeAction unfreezes it when bike 5 is selected.
		_bikeObject[5].animation.Play("lobby_idle_00");
		_bikeObject[5].animation["lobby_idle_00"].speed = 0.0f;

		StageSelectUIController.GetSharedInstance();

		// The entrance tweens run first, then the bikes are placed instantly without tweening at
		// the saved bike and color before the UI and character are updated to match.
		StartUIEntrance();
		SetBike(false, false, _bikeIndex, GameDataManager.GetBikeColorSelectedIndex(_bikeIndex));
		LobbyBikeUIController._sharedInstance.SetBikeUI();
		SetCharacter(_bikeIndex, GameDataManager.GetBikeColorSelectedIndex(_bikeIndex), false);
		SetCharacterColor();

		StartCoroutine(ShopBikeAction());
		
		// The BGM starts with a fade and is skipped 2 seconds into the clip.
		AudioSource bgmAudioSource = AudioManager.GetSharedInstance().PlayBgmWithFadeIn(0, 0.1f);
		bgmAudioSource.time = 2.0f;

		AdCompletedViewRewardUIController.GetSharedInstance().AddRewardView(transform);
		InAppPopupUIController.GetSharedInstance().AddInAppUIPanel(transform);
		StageSelectUIController.GetSharedInstance().AddCloseUIEvent(StageSelectUICloseEvent);

		GoldAndCashUIPanelController.GetSharedInstance().SetGold(GameDataManager.GetGold());
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(GameDataManager.GetCash());

		DailyQuestManager.GetSharedInstance().CheckIsActive();
		DailyQuestUIController.GetSharedInstance().SetScrollViewUI(transform);

		// Cached so OnApplicationPause and GetIsLobbyTutorialClear need not reread saved data.
		_isLobbyTutorialClear = GameDataManager.GetIsLobbyTutorialClear();

		if(!_isLobbyTutorialClear)
		{
			// Owning either purchase pack skips the tutorial entirely; otherwise the tutorial
			// opens after a short delay with the next button hidden and the new-available popup
			// suppressed.
			if(GameDataManager.GetIsPurchaseStarterPack() || GameDataManager.GetIsPurchaseMasterPack())
			{
				SetLobbyTutorialClear();
			}
			else
			{
				LobbyTutorialUIController.GetSharedInstance();
				StartCoroutine(TutorialUIOpen());
				_nextButton.gameObject.SetActive(false);
				GameDataManager.SetIsNewAvailablePopup(false);
			}
		}

		// Checked again rather than using else, so a tutorial just cleared by a pack purchase
		// above proceeds straight to the daily reward check.
		if(_isLobbyTutorialClear)
		{
			// The stored refresh time is a count of seconds since DateTime's zero tick; if parsing
			// fails, result stays 0, the date becomes the earliest DateTime and the reward is
			// treated as due.
			double result = 0;
			double.TryParse(GameDataManager.GetDailyRewardRefreshTime(), out result);
			
			System.TimeSpan timeSpan = TimeSpan.FromSeconds(result);
			DateTime dateTime = new DateTime(timeSpan.Ticks);
			DateTime nowTime = DateTime.Now;

			// When the refresh time has passed, the next one is set to noon of the following day,
			// stored in the same seconds format, and the daily reward UI is parented under this
			// panel; CheckStartPopup runs as its callback once it is done.
			if(DateTime.Compare(nowTime, dateTime) >= 0)
			{
				TimeSpan ts = TimeSpan.FromTicks(DateTime.Today.AddHours(12).AddDays(1).Ticks);
				GameDataManager.SetDailyRewardRefreshTime(ts.TotalSeconds.ToString());
				DailyRewardUIController.GetSharedInstance().transform.parent = transform;
				DailyRewardUIController.GetSharedInstance().transform.localPosition = Vector3.zero;
				DailyRewardUIController.GetSharedInstance().transform.localScale = Vector3.one;

				LocalNotificationManager.GetSharedInstance().RegistNotification();

				DailyRewardUIController.GetSharedInstance().SetOnDailyRewardUI(CheckStartPopup);
			}
			else
			{
				// No reward due, so the remaining start popups are checked directly.
				CheckStartPopup(null);
			}
		}
		else
		{
			CheckStartPopup(null);
		}
	}
	#endregion

	#region Public Method
	/// <summary>
	/// Sets the on off action camera.
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void SetOnOffActionCamera(bool isOn)
	{
		// Turning the action camera on hides the 3D scene, clears the UI camera to black and
		// shifts the lobby panel 5000 units right, off screen; turning it off reverses all three.
		if(isOn)
		{
			_mainCam.enabled = false;
			_uiCam.clearFlags = CameraClearFlags.SolidColor;
			_uiCam.backgroundColor = Color.black;
			_lobbyPanel.transform.localPosition = new Vector3(5000.0f, 0.0f, 0.0f);
		}
		else
		{
			_mainCam.enabled = true;
			_uiCam.clearFlags = CameraClearFlags.Depth;
			_lobbyPanel.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Sets the lobby tutorial clear.
	/// </summary>
	public void SetLobbyTutorialClear()
	{
		// Persists the flag, updates the cached copy and reveals the next button hidden during the
		// tutorial.
		GameDataManager.SetIsLobbyTutorialClear(true);
		_isLobbyTutorialClear = true;
		_nextButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Sets the on off next button.
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void SetOnOffNextButton(bool isOn)
	{
		if(isOn)
		{
			// Zero-length alpha tweens reset all guide circles to transparent so the next button
			// reappears without leftover circles.
			_nextButton.gameObject.SetActive(true);
			TweenAlpha.Begin(_tapGuideCircleSprite[0].gameObject, 0.0f, 0.0f);
			TweenAlpha.Begin(_tapGuideCircleSprite[1].gameObject, 0.0f, 0.0f);
			TweenAlpha.Begin(_tapGuideCircleSprite[2].gameObject, 0.0f, 0.0f);
		}
		else
		{
			_nextButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Retextures only the bike at _bikeIndex, so _bikeIndex must already point at the bike being
	/// colored.
	/// </summary>
	private void SetBikeColor(int index)
	{
		_bikeObject[_bikeIndex].GetComponent<BikeColorController>().SetBikeTexture(index);
	}

	/// <summary>
	/// Return SelectedBike index.
	/// </summary>
	/// <returns>The selected bike index.</returns>
	public int GetSelectedBikeIndex()
	{
		return _bikeIndex;
	}

	/// <summary>
	/// set SelectedBike index.
	/// </summary>
	/// <param name="index">Index.</param>
	public void SetSelectedBikeIndex(int bikeIndex)
	{
		_bikeIndex = bikeIndex;
	}

	/// <summary>
	/// Sets the character lobby animation.
	/// </summary>
	public void SetCharacterLobbyAnimation()
	{
		// Restarts the purchase animation for the current bike from its first frame and postpones
		// the idle emotion.
		_characterObj.animation["Lobby_buy_"+_bikeIndex].time = 0.0f;
		_characterObj.animation.CrossFade("Lobby_buy_"+_bikeIndex);
		_waitAnimationTime = 30.0f;
	}

	/// <summary>
	/// Refreshes the currency display, then defers the popup checks by a coroutine.
	/// </summary>
	private void CheckStartPopup(object obj)
	{
		GoldAndCashUIPanelController.GetSharedInstance().SetGold(GameDataManager.GetGold());
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(GameDataManager.GetCash());

		StartCoroutine(CheckStartPopupCoroutine());
	}

	/// <summary>
	/// The short wait lets the previous UI settle before any popup opens.
	/// </summary>
	private IEnumerator CheckStartPopupCoroutine()
	{
		yield return new WaitForSeconds(0.3f);

		// textCnt counts names from slots 0 and 1 only; when both ran out, later names start on a
		// new line. With all four slots run out the list becomes "A, B, " then a line break then
		// "C, D".
		int textCnt = 0;
		string strText = string.Empty;
		string restStr = string.Empty;
		
		if(CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[0])
		{
			strText += LocalizationManager.GetSharedInstance().GetScript("POTION_S", false);
			restStr = ", ";
			textCnt++;
			// Each run-out flag is cleared as it is read, so the notice is shown once per
			// occurrence.
			CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[0] = false;
		}

		if(CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[1])
		{
			strText = strText + restStr + LocalizationManager.GetSharedInstance().GetScript("POTION_L", false);
			restStr = ", ";
			textCnt++;
			CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[1] = false;
		}

		if(CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[2])
		{
			// After the line break textCnt is reset to 0, so slot 3 then stays on the same line as
			// slot 2.
			if(textCnt >= 2)
			{
				textCnt = 0;
				strText = strText + restStr + '\n' + LocalizationManager.GetSharedInstance().GetScript("REBIRTH_WING", false);
				restStr = ", ";
			}
			else
			{
				strText = strText + restStr + LocalizationManager.GetSharedInstance().GetScript("REBIRTH_WING", false);
				restStr = ", ";
			}

			CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[2] = false;
		}

		if(CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[3])
		{
			if(textCnt >= 2)
			{
				strText = strText + restStr + '\n' + LocalizationManager.GetSharedInstance().GetScript("GOLD_BOOST", false);
			}
			else
			{
				strText = strText + restStr + LocalizationManager.GetSharedInstance().GetScript("GOLD_BOOST", false);
			}

			CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[3] = false;
		}

		// 0 means no newly unlocked bike; 1000 opens the unlock UI through the overload without a
		// bike index or callback; any other value opens it for that bike and calls
		// MoveUnlockedBike with it.
		int bikeIndex = GameDataManager.GetNewUnlockedBikeIndex();

		// When a gadget notice is shown, the unlock check waits until that popup closes, through
		// RanoutPopupCloseEvent, so the two popups never open together.
		if(strText != string.Empty)
		{
			string ranoutText = LocalizationManager.GetSharedInstance().GetScript("NO_ITEM_INFO", false);
			// The localized notice contains a "#" placeholder that is replaced by the
			// comma-separated gadget names.
			ranoutText = ranoutText.Replace("#", strText);

			PopupWindowController.GetSharedInstance().SetOnSystemPopup(LocalizationManager.GetSharedInstance().GetScript("NOTICE", false), ranoutText, RanoutPopupCloseEvent, null, null, null, true);
		}
		else if(bikeIndex != 0)	{
			if(bikeIndex == 1000)
			{
				UnlockedBikeUIController.GetSharedInstance().SetOnOffUI(true);
			}
			else
			{
				UnlockedBikeUIController.GetSharedInstance().SetOnOffUI(true, bikeIndex, GameDataManager.GetNewUnlockedBikeColor(), MoveUnlockedBike, bikeIndex);
			}
		}
	}

	/// <summary>
	/// Close callback of the ran-out notice; continues with the unlocked bike check that was held
	/// back.
	/// </summary>
	private void RanoutPopupCloseEvent(object obj)
	{
		StartCoroutine(CheckUnlockedBikeCoroutine());
	}

	/// <summary>
	/// Same unlock branching as in CheckStartPopupCoroutine, run after a 0.3 second delay.
	/// </summary>
	private IEnumerator CheckUnlockedBikeCoroutine()
	{
		yield return new WaitForSeconds(0.3f);

		int bikeIndex = GameDataManager.GetNewUnlockedBikeIndex();

		if(bikeIndex != 0)
		{
			if(bikeIndex == 1000)
			{
				UnlockedBikeUIController.GetSharedInstance().SetOnOffUI(true);
			}
			else
			{
				UnlockedBikeUIController.GetSharedInstance().SetOnOffUI(true, bikeIndex, GameDataManager.GetNewUnlockedBikeColor(), MoveUnlockedBike, bikeIndex);
			}
		}
	}

	/// <summary>
	/// Gets the is lobby tutorial clear.
	/// </summary>
	/// <returns><c>true</c>, if is lobby tutorial clear, <c>false</c> otherwise.</returns>
	public bool GetIsLobbyTutorialClear()
	{
		return _isLobbyTutorialClear;
	}
	#endregion

	#region Private Method
	/// <summary>
	/// Delay before the tutorial opens so it appears after the entrance tweens begin.
	/// </summary>
	private IEnumerator TutorialUIOpen()
	{
		yield return new WaitForSeconds(0.3f);

		LobbyTutorialUIController.GetSharedInstance().SetOnOff(true);
	}

	/// <summary>
	/// Replays the entrance tweens when the stage-select screen closes, undoing StartUIExit.
	/// </summary>
	private void StageSelectUICloseEvent(object obj)
	{
		StartUIEntrance();
	}

	/// <summary>
	/// Sets the gadget slot UI.
	/// </summary>
	public void SetGadgetSlotUI()
	{
		// For each of the four slots the label shows the saved count, and the background sprite
		// switches to the "use" look when at least one is held.
		for(int i = 0; i < 4; i++)
		{
			UILabel quantityLabel = _instantItemButton[i].transform.Find("QuantityLabel").GetComponent<UILabel>();
			quantityLabel.text = GameDataManager.GetGadgetCount(i).ToString();

			if(GameDataManager.GetGadgetCount(i) == 0)
			{
				_instantItemButton[i].normalSprite = "shop_instant_item_bg_default";
			}
			else
			{
				_instantItemButton[i].normalSprite = "shop_instant_item_bg_use";
			}
		}

		// The value passed depends on which of slots 0 and 1 hold gadgets: 50 for slot 0 alone,
		// 200 for slot 1 alone and 250, their sum, for both.
		if(GameDataManager.GetGadgetCount(0) > 0 && GameDataManager.GetGadgetCount(1) > 0)
		{
			LobbyBikeUIController._sharedInstance.SetGadgetPlusUI(true, 250);
		}
		else if(GameDataManager.GetGadgetCount(0) > 0)
		{
			LobbyBikeUIController._sharedInstance.SetGadgetPlusUI(true, 50);
		}
		else if(GameDataManager.GetGadgetCount(1) > 0)
		{
			LobbyBikeUIController._sharedInstance.SetGadgetPlusUI(true, 200);
		}
		else
		{
			LobbyBikeUIController._sharedInstance.SetGadgetPlusUI(false, 0);
		}
	}

	/// <summary>
	/// Shows a loading overlay, logs the ad analytics events and plays a video ad with start and
	/// completion callbacks, pausing the BGM meanwhile.
	/// </summary>
	private void ProcessVunbleGiftButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, true);
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle_All");
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle_Lobby");
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle", "LobbyAd", "Portion");
		PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "LobbyAd", "Lobby_UI");
		PlugInManager.GetInstance().PlayVungleAd(VungleStartViewCallback, VungleCompletedViewCallback);
		AudioManager.GetSharedInstance().PauseBGM();
	}

	private void VungleStartViewCallback(object obj)
	{
		AudioManager.GetSharedInstance().PauseBGM();
	}

	/// <summary>
	/// The completion callback receives the string "true" only for a completed view; then the
	/// reward UI opens, otherwise an ad-unavailable popup is shown. Any other value, including
	/// null, counts as not completed.
	/// </summary>
	private void VungleCompletedViewCallback(object obj)
	{
		AudioManager.GetSharedInstance().ResumeBGM();
		
		string isCompleted = (string)obj;
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, false);

		if(isCompleted == "true")
		{
			AdCompletedViewRewardUIController.GetSharedInstance().SetOnOff(true);
		}
		else
		{
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("AD_NO_CONTENT", "AD_NO_CONTENT_INFO");
		}
		
		AudioManager.GetSharedInstance().ResumeBGM();
	}

	private void ProcessInstantItem(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		GadgetShopUIController.GetSharedInstance().SetOnOffItemShop(true);
	}

	/// <summary>
	/// Adds the gold.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void AddGold(int amount)
	{
		// Updates the display and the saved total from the same sum; a negative amount subtracts.
		int gold = GameDataManager.GetGold() + amount;
		GoldAndCashUIPanelController.GetSharedInstance().SetGold(gold);
		GameDataManager.SetGold(gold);
	}

	/// <summary>
	/// Adds the cash.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void AddCash(int amount)
	{
		int cash = GameDataManager.GetCash() + amount;
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(cash);
		GameDataManager.SetCash(cash);
	}

	/// <summary>
	/// Sets _Color to black on the shared materials of the character and of every bike; because
	/// sharedMaterial is the material asset, every renderer using it changes too.
	/// </summary>
	private void SetCharacterColor()
	{
		SkinnedMeshRenderer[] smrList = _characterObj.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach(SkinnedMeshRenderer smr in smrList)
		{
			smr.sharedMaterial.SetColor("_Color", Color.black);
		}
		
		for(int i = 0; i < _bikeObject.Length; i++)
		{
			smrList = _bikeObject[i].GetComponentsInChildren<SkinnedMeshRenderer>();
			
			foreach(SkinnedMeshRenderer smr in smrList)
			{
				smr.sharedMaterial.SetColor("_Color", Color.black);
			}
		}
	}

	/// <summary>
	/// Sets the on off falling paper.
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void SetOnOffFallingPaper(bool isOn)
	{
		// Play and Stop act on the particle system found once in Start.
		if(isOn)
		{
			_fallingPaper.Play();
		}
		else
		{
			_fallingPaper.Stop();
		}
	}

	private void StartUIEntrance()
	{
		// Slides each anchor to its on-screen position with EaseOutBack over 0.3 seconds after a
		// 0.1 or 0.3 second delay; the targets mirror the off-screen ones used in StartUIExit.
		TweenManager.GetSharedInstance().PositionEaseDelay(_commonUIAnchor, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   Vector3.zero, 
		                                                   0.3f,
		                                                   0.1f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		TweenManager.GetSharedInstance().PositionEaseDelay(_bikeUIAnchor, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   Vector3.zero, 
		                                                   0.3f,
		                                                   0.1f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, true);

		TweenManager.GetSharedInstance().PositionEaseDelay(_nextButton.gameObject, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(265.0f, 68.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		TweenManager.GetSharedInstance().PositionEaseDelay(_bikeUnlockUIAnchor.gameObject, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(340.0f, 114.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		TweenManager.GetSharedInstance().PositionEaseDelay(_ownBikeUIAnchor, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   Vector3.zero, 
		                                                   0.3f,
		                                                   0.1f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		TweenManager.GetSharedInstance().PositionEaseDelay(_leftBikeButton.gameObject, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(-558.0f, 0.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		TweenManager.GetSharedInstance().PositionEaseDelay(_rightBikeButton.gameObject, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(558.0f, 0.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		// Resets the color change UI exposure to its first level before the bike UI is rebuilt.
		LobbyBikeUIController._sharedInstance._colorChangeUIExposeLevel = 0;
		LobbyBikeUIController._sharedInstance.SetBikeUI();
	}

	/// <summary>
	/// Starts the UI exit.
	/// </summary>
	public void StartUIExit()
	{
		// Moves top anchors up 300, bottom anchors down 300 and side elements outward, all over
		// 0.3 seconds; the longest delay is 0.3 seconds, so everything is off screen about 0.6
		// seconds after the call.
		TweenManager.GetSharedInstance().PositionEaseDelay(_commonUIAnchor, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(0, 300.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f, 
		                                                   true, 
		                                                   false, 
		                                                   null);
		
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false, true);

		TweenManager.GetSharedInstance().PositionEaseDelay(_nextButton.gameObject, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(786.0f, 68.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		TweenManager.GetSharedInstance().PositionEaseDelay(_bikeUnlockUIAnchor.gameObject, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(900.0f, 114.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		TweenManager.GetSharedInstance().PositionEaseDelay(_bikeUIAnchor, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(0, 300.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f, 
		                                                   true, 
		                                                   false, 
		                                                   null);

		TweenManager.GetSharedInstance().PositionEaseDelay(_ownBikeUIAnchor, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(0, -300.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f, 
		                                                   true, 
		                                                   false, 
		                                                   null);
		
		TweenManager.GetSharedInstance().PositionEaseDelay(_bikeBuyUIAnchor, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(0, -300.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.3f,
		                                                   true, 
		                                                   false, 
		                                                   null);

		TweenManager.GetSharedInstance().PositionEaseDelay(_leftBikeButton.gameObject, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(-658.0f, 0.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.1f, 
		                                                   true, 
		                                                   false, 
		                                                   null);
		
		TweenManager.GetSharedInstance().PositionEaseDelay(_rightBikeButton.gameObject, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(658.0f, 0.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.1f, 
		                                                   true, 
		                                                   false, 
		                                                   null);
		
		TweenManager.GetSharedInstance().PositionEaseDelay(_colorChangeUI.gameObject, 
		                                                   TweenManager.EaseType.EaseOutBack, 
		                                                   new Vector3(-860.0f, 128.0f, 0.0f), 
		                                                   0.3f,
		                                                   0.1f, 
		                                                   true, 
		                                                   false, 
		                                                   null);
	}

	/// <summary>
	/// Moves the unlocked bike.
	/// </summary>
	/// <param name="index">Index.</param>
	public void MoveUnlockedBike(object index)
	{
		// The callback argument arrives boxed and must be an int bike index.
		_bikeIndex = (int)index;
		
		StartCoroutine(ShopBikeActionStop());
		StartCoroutine(ShopBikeAction());

		// The newly unlocked color becomes the selected color for that bike before the bikes are
		// tweened into place.
		LobbyBikeUIController._sharedInstance.SetSelectedBikeColorIndex(_bikeIndex, GameDataManager.GetNewUnlockedBikeColor());
		SetBike(true, false, _bikeIndex, GameDataManager.GetNewUnlockedBikeColor());
		LobbyBikeUIController._sharedInstance.SetBikeUI();

		BikeUnlockState unlockState = GameDataManager.GetBikeUnlockState(_bikeIndex);

		// A purchased bike, or a newly unlocked color on any bike, gets the purchase sound,
		// confetti and the buy animation; a merely unlocked bike gets the walk animation.
		if(unlockState == BikeUnlockState.Own || unlockState == BikeUnlockState.Master || GameDataManager.GetNewUnlockedBikeColor() > 0)
		{
			AudioManager.GetSharedInstance().PlayAudioSource("BikeBuy");
			_fallingPaper.Play();
			SetCharacter(_bikeIndex, LobbyBikeUIController._sharedInstance.GetSelectedBikeColorIndex(_bikeIndex), true);
		}
		else
		{
			SetCharacter(_bikeIndex, LobbyBikeUIController._sharedInstance.GetSelectedBikeColorIndex(_bikeIndex), false);
		}
	}

	/// <summary>
	/// Sets the bike.
	/// </summary>
	/// <param name="isTween">If set to <c>true</c> is tween.</param>
	/// <param name="isColorChange">If set to <c>true</c> is color change.</param>
	/// <param name="bikeIndex">Bike index.</param>
	/// <param name="bikeColorIndex">Bike color index.</param>
	public void SetBike(bool isTween, bool isColorChange, int bikeIndex, int bikeColorIndex = 0)
	{
		// Without tweening, the bikes are placed at once: the selected bike goes to node 0 and the
		// following indices fill the next nodes, wrapping to 0. With six bikes and bikeIndex 4,
		// bikes 4, 5, 0, 1, 2, 3 land on nodes 0 to 5.
		if(!isTween)
		{
			int index = bikeIndex;

			for(int i = 0; i < Constants._bikeCount; i++)
			{
				_bikeObject[index].transform.position = _bikePositionNode[i].transform.position;
				index++;
				
				if(index >= Constants._bikeCount)
				{
					index = 0;
				}
				
				// Rotation is applied by loop index, so every bike is turned to 130 degrees around
				// Y regardless of its new node.
				_bikeObject[i].transform.rotation = Quaternion.Euler(0.0f, 130.0f, 0.0f);
			}

			SetBikeColor(bikeColorIndex);
		}
		else
		{
			if(!isColorChange)
			{
				int index = bikeIndex;
				// The tweened path applies the color first, then eases each bike to its node over
				// 0.6 seconds with the same wrapping order, stopping any running position tween on
				// it first so a rapid second click retargets cleanly.
				SetBikeColor(bikeColorIndex);

				for(int i = 0; i < Constants._bikeCount; i++)
				{
					TweenManager.GetSharedInstance().PositionEaseStop(_bikeObject[index]);
					TweenManager.GetSharedInstance().PositionEase(_bikeObject[index], TweenManager.EaseType.EaseOutQuart, _bikePositionNode[i].transform.position, 0.6f);
					index++;
					
					if(index >= Constants._bikeCount)
					{
						index = 0;
					}
					
					_bikeObject[i].transform.rotation = Quaternion.Euler(0.0f, 120.0f, 0.0f);
				}
			}
			else
			{
				// A color change moves only the selected bike: it eases to node 5 over 0.4 seconds
				// with ColorChange and the color index passed to the tween, then a second, delayed
				// tween with nodes 1 and 0 returns it.
				TweenManager.GetSharedInstance().PositionEase(_bikeObject[bikeIndex], TweenManager.EaseType.EaseOutQuart, _bikePositionNode[5].transform.position, 0.4f, false, false, ColorChange, bikeColorIndex);

				TweenManager.GetSharedInstance().PositionEaseDelay(_bikeObject[bikeIndex], TweenManager.EaseType.EaseOutQuart, _bikePositionNode[1].transform.position, _bikePositionNode[0].transform.position, 0.4f, 0.4f);
			}
		}
	}

	/// <summary>
	/// Tween callback; the boxed argument must be the int color index.
	/// </summary>
	private void ColorChange(object colorIndex)
	{
		SetBikeColor((int)colorIndex);
	}

	/// <summary>
	/// Plaies the bike action.
	/// </summary>
	public void PlayBikeAction()
	{
		// The stop coroutine reads _bikeIndex before its first yield, so both calls act on the
		// same current bike.
		StartCoroutine(ShopBikeActionStop());
		StartCoroutine(ShopBikeAction());
	}

	/// <summary>
	/// Only bikes 4 and 5 have a lobby action: after 0.5 seconds their glow effect cycles, and bike
	/// 5 also unfreezes its idle animation, starts its ground effect and 0.4 seconds later
	/// crossfades to lobby_idle_01. Other indices do nothing.
	/// </summary>
	private IEnumerator ShopBikeAction()
	{
		if(_bikeIndex == 4)
		{
			yield return new WaitForSeconds(0.5f);
			_bikeObject[4].transform.Find("Body_0").GetComponent<TronEffectController>().SetOnTronEffectCycle(2.0f, 0.1f, 2.0f);
		}
		else if(_bikeIndex == 5)
		{
			yield return new WaitForSeconds(0.5f);
			_bikeObject[5].transform.Find("Body_0").GetComponent<TronEffectController>().SetOnTronEffectCycle(2.0f, 0.1f, 2.0f);
			_bikeObject[5].animation["lobby_idle_00"].time = 0;
			_bikeObject[5].animation["lobby_idle_00"].speed = 1.0f;
			_bikeObject[5].animation.Play("lobby_idle_00");
			_bikeObject[5].transform.Find("Bike5_GroundEffect").particleSystem.Play();

			yield return new WaitForSeconds(0.4f);
			_bikeObject[5].animation.CrossFade("lobby_idle_01", 0.3f);
		}
	}

	/// <summary>
	/// Plaies the bike action stop.
	/// </summary>
	private IEnumerator ShopBikeActionStop()
	{
		// The branch is chosen from _bikeIndex when the coroutine starts, so callers start it
		// before changing the index in order to stop the outgoing bike.
		if(_bikeIndex == 4)
		{
			_bikeObject[4].transform.Find("Body_0").GetComponent<TronEffectController>().SetOffTronEffect(false);
			yield return new WaitForSeconds(0.5f);
		}
		else if(_bikeIndex == 5)
		{
			_bikeObject[5].transform.Find("Body_0").GetComponent<TronEffectController>().SetOffTronEffect(false);
			// After the wait, bike 5 is returned to its frozen first pose and its ground effect
			// stops, matching the state set in Start.
			yield return new WaitForSeconds(0.5f);

			_bikeObject[5].animation["lobby_idle_00"].time = 0;
			_bikeObject[5].animation.Play("lobby_idle_00");
			_bikeObject[5].animation["lobby_idle_00"].speed = 0.0f;
			_bikeObject[5].transform.Find("Bike5_GroundEffect").particleSystem.Stop();
		}
	}

	/// <summary>
	/// Plaies the kiss effect.
	/// </summary>
	public void PlayKissEffect()
	{
		// The effect is parented under the center anchor at a fixed offset and destroyed after one
		// second.
		GameObject effect = (GameObject)Instantiate(Resources.Load("Prefab/Effect/Fx_Amanda_Kiss"));
		effect.transform.parent = _centerUIAnchor.transform;
		effect.transform.localScale = Vector3.one;
		effect.transform.localPosition = new Vector3(-253.0f, 69.0f, 0.0f);
		Destroy(effect, 1.0f);
	}

	/// <summary>
	/// Sets the character.
	/// </summary>
	/// <param name="bikeIndex">Bike index.</param>
	/// <param name="isBuyAni">If set to <c>true</c> is buy ani.</param>
	public void SetCharacter(int bikeIndex, int colorIndex, bool isBuyAni = false)
	{
		// A normal selection plays the walk from its start; a purchase crossfades into the buy
		// animation for that bike index, which must exist as Lobby_buy_ plus the index.
		if(!isBuyAni)
		{
			_characterObj.animation["Lobby_walk"].time = 0.0f;
			_characterObj.animation.Play("Lobby_walk");
		}
		else
		{
			_characterObj.animation["Lobby_buy_"+bikeIndex].time = 0.0f;
			_characterObj.animation.CrossFade("Lobby_buy_"+bikeIndex);
		}

		_waitAnimationTime = 30.0f;

		CharacterColorController characterColorController = _characterObj.GetComponent<CharacterColorController>();
		characterColorController.SetCharacterColor(bikeIndex, colorIndex);
	}

	/// <summary>
	/// Runs the exit tweens and the loading overlay, then loads the main menu one second later,
	/// after the tweens finish.
	/// </summary>
	private void ProgressBackButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		StartUIExit();
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, true);

		StartCoroutine(LoadMainMenuSceneCoroutine());
	}

	private IEnumerator LoadMainMenuSceneCoroutine()
	{
		yield return new WaitForSeconds(1.0f);
		UnityEngine.Application.LoadLevelAsync("MainMenuScene");
	}

	/// <summary>
	/// Sets the unlock UI on restore purchased items.
	/// </summary>
	/// <param name="isStarterPack">If set to <c>true</c> is starter pack.</param>
	/// <param name="isMasterPack">If set to <c>true</c> is master pack.</param>
	public void SetBikeUIFromRestore(bool isStarterPack, bool isMasterPack)
	{
		// With both packs restored the generic unlock UI opens and the current bike is reset to
		// color 0; with one pack the unlock UI opens for bike 3 or bike 5 and moves to it through
		// MoveUnlockedBike.
		if(isStarterPack && isMasterPack)
		{
			UnlockedBikeUIController.GetSharedInstance().SetOnOffUI(true);

			SetBike(true, false, _bikeIndex, 0);
			LobbyBikeUIController._sharedInstance.SetBikeUI();
			SetCharacter(_bikeIndex, 0, false);
		}
		else if(isStarterPack)
		{
			UnlockedBikeUIController.GetSharedInstance().SetOnOffUI(true, 3, 0, MoveUnlockedBike, 3);
		}
		else if(isMasterPack)
		{
			UnlockedBikeUIController.GetSharedInstance().SetOnOffUI(true, 5, 0, MoveUnlockedBike, 5);
		}

		// Clears the pending unlock so the start popup check does not show it again.
		GameDataManager.SetNewUnlockedBikeIndex(0, 0);

		GoldAndCashUIPanelController.GetSharedInstance().SetGold(GameDataManager.GetGold());
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(GameDataManager.GetCash());
	}

	private void ProgressPrevBikeButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		// Started before the index changes so the outgoing bike's effects are stopped.
		StartCoroutine(ShopBikeActionStop());
		
		_bikeIndex -= 1;
		// Stepping back from 0 wraps to the last bike.
		if(_bikeIndex < 0)
		{
			_bikeIndex = Constants._bikeCount - 1;
		}

		StartCoroutine(ShopBikeAction());

		SetBike(true, false, _bikeIndex, LobbyBikeUIController._sharedInstance.GetSelectedBikeColorIndex(_bikeIndex));
		LobbyBikeUIController._sharedInstance.SetBikeUI();
		SetCharacter(_bikeIndex, LobbyBikeUIController._sharedInstance.GetSelectedBikeColorIndex(_bikeIndex), false);
	}

	private void ProgressNextBikeButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		StartCoroutine(ShopBikeActionStop());

		_bikeIndex += 1;
		StartCoroutine(ShopBikeAction());

		// Stepping past the last bike wraps to 0.
		if(_bikeIndex >= Constants._bikeCount)
		{
			_bikeIndex = 0;
		}

		SetBike(true, false, _bikeIndex, LobbyBikeUIController._sharedInstance.GetSelectedBikeColorIndex(_bikeIndex));
		LobbyBikeUIController._sharedInstance.SetBikeUI();
		SetCharacter(_bikeIndex, LobbyBikeUIController._sharedInstance.GetSelectedBikeColorIndex(_bikeIndex), false);
	}

	private void ProgressNextButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("Tap To Play");
		PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "Play", "Lobby_UI");
		// Passes null because SetOnStageUI is also shaped as an object callback.
		SetOnStageUI(null);
	}

	private void SetOnStageUI(object obj)
	{
		// The selected bike and its color are persisted before the exit tweens, so the stage
		// select and later sessions start from this choice.
		GameDataManager.SetSelectedBikeIndex(_bikeIndex);
		GameDataManager.SetBikeColorSelectedIndex(_bikeIndex, LobbyBikeUIController._sharedInstance.GetSelectedBikeColorIndex(_bikeIndex));
		StartUIExit();

		StartCoroutine(DelayStageUIOn());
	}

	/// <summary>
	/// Opens stage select after 0.3 seconds, when the exit tweens are under way.
	/// </summary>
	private IEnumerator DelayStageUIOn()
	{
		yield return new WaitForSeconds(0.3f);

		StageSelectUIController.GetSharedInstance().SetOnOff(true);
	}

	private void ProcessBikeSwipeButtonDrag(GameObject uiObject, Vector2 delta)
	{
		_swipeLength += delta.x;
	}

	/// <summary>
	/// state is true on press and false on release; on release a net drag beyond 30 units picks the
	/// bike: a drag left (for example summing to -45) shows the next bike, a drag right the
	/// previous one, and anything between -30 and 30 changes nothing.
	/// </summary>
	private void ProcessBikeSwipeButtonUp(GameObject uiObject, bool state)
	{
		if(state == true)
		{
			_swipeLength = 0;
		}
		else if(state == false)
		{
			if(_swipeLength < -30)
			{
				ProgressNextBikeButton(null);
			}
			else if(_swipeLength > 30)
			{
				ProgressPrevBikeButton(null);
			}
		}
	}

	/// <summary>
	/// Lobbies the tutorial setting.
	/// </summary>
	public void LobbyTutorialSetting()
	{
		// Disables the back button during the lobby tutorial.
		_backButton.isEnabled = false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// When the countdown drops below zero it restarts at 30 seconds and crossfades to
		// Lobby_emotion_1, 2 or 3, since Random.Range with ints excludes the upper bound.
		if(_waitAnimationTime > 0)
		{
			_waitAnimationTime -= Time.deltaTime;

			if(_waitAnimationTime < 0.0f)
			{
				_waitAnimationTime = 30.0f;
				_characterObj.animation.CrossFade("Lobby_emotion_"+UnityEngine.Random.Range(1, 4), 0.3f);
			}
		}

		_tweenDuration += Time.deltaTime;

		// Every 0.8 seconds while the next button is visible, one guide circle is made opaque,
		// scaled from 1 to 2 and faded out over 1.5 seconds; because a circle lasts longer than
		// the interval, two circles overlap at times.
		if(_nextButton.gameObject.activeInHierarchy && _tweenDuration > 0.8f)
		{
			_tapGuideCircleSprite[_currGuideSpriteIndex].alpha = 1.0f;
			TweenManager.GetSharedInstance().ScaleEase(_tapGuideCircleSprite[_currGuideSpriteIndex].gameObject, 
			                                           TweenManager.EaseType.Linear, 
			                                           Vector3.one, 
			                                           new Vector3(2.0f, 2.0f, 2.0f), 
			                                           1.5f);

			TweenAlpha.Begin(_tapGuideCircleSprite[_currGuideSpriteIndex].gameObject, 1.5f, 0.0f);

			_currGuideSpriteIndex++;

			if(_currGuideSpriteIndex > 2)
			{
				_currGuideSpriteIndex = 0;
			}

			_tweenDuration = 0.0f;
		}

		_tapToPlayAnimationTime += Time.deltaTime * 4.0f;

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Debug.Log("BackButton");
			
			// The back button manager is asked to close its last open item first; only when that
			// call returns false does Escape leave the lobby like the back button.
			if(!BackButtonEventManager.GetSharedInstance().SetOffLastIndex())
			{
				ProgressBackButton(null);
			}
		}
	}

	/// <summary>
	/// Quits the application.
	/// </summary>
	private void ExitOkButtonEvent(object obj)
	{
		UnityEngine.Application.Quit();
	}

	/// <summary>
	/// Clears the popup flag and re-enables the unlock direction camera when that controller
	/// exists.
	/// </summary>
	private void ExitCancelButtonEvent(object obj)
	{
		_isPopupOpen = false;

		if(BikeUnlockDirectionController.GetSharedInstance() != null)
		{
			BikeUnlockDirectionController.GetSharedInstance().GetCamera().enabled = true;
		}
	}
	#endregion

	#region Application Pause Event Method
	//Flurry Event
	private void OnApplicationPause(bool isPause)
	{
		// Logs an analytics event when the app is paused while the lobby tutorial is not yet
		// cleared.
		if(isPause && !_isLobbyTutorialClear)
		{
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "ItemTutorial_Exit", "ItemTutorial");
		}
	}
	#endregion
}
