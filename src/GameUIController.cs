/*
 * Drives the in-run heads-up display of a landscape NGUI game. Awake finds every widget by its
 * child path, wires the button listeners and lays out the gadget icons; other game systems then
 * push state in through the public setters for health, boost, distance, gold, cash and mission
 * progress. Timed effects such as mission rewards, the stacked notification feed, the cinematic
 * bars and the gold pop-ups run as coroutines on this component. Update animates the revive
 * countdown, the low-health blink and the boost flash, and handles the Escape key. The revive flow
 * shares _reviveTime, _isReviveWait and _isInAppShopOpen between the setters, button handlers, ad
 * callbacks and Update.
 */
using ArabicSupport;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameUIController : MonoBehaviour
{
	/// <summary>
	/// Each value's integer position is used as an index into Constants._missionClearCount,
	/// _reward, _isGoldReward and _missionText, so the order of these eleven values must match
	/// those arrays.
	/// </summary>
	public enum MissionType
	{
		JumpX10,
		JumpX30,
		BagOfGoldX5,
		BagOfGoldX10,
		CurseX2,
		CurseX5,
		GetBoostX4,
		GetBoostX8,
		GetGoldX1000,
		GetGoldX5000,
		Revive
	}

	/// <summary>
	/// Set in Awake and never reassigned here, so GetSharedInstance returns null until this object
	/// has woken.
	/// </summary>
	private static GameUIController _sharedInstance;
	private Camera _uiCamera;
	private GameObject _uiAnchor;
	private Transform _gameUIAnchor;
	private Transform _topUIAnchor;
	private UISlider _hpGauge;
	private UILabel _hpLabel;
	private UISprite _hpWarningSprite;
	private UISprite _heartSprite;
	private UISprite _heartChargeEffectSprite;
	private UISlider _feverGauge;
	private UILabel _feverPercentageLabel;
	private UISprite _boostEffectGauge;
	private UILabel _distanceLabel;
	private UILabel _meterLabel;
	private UILabel _goldLabel;
	private UISprite _goldSprite;
	private UISprite _cashSprite;
	private UISprite _leftArrowSprite;
	private UISprite _rightArrowSprite;
	private GameObject _reviveUIObject;
	private UIButton _reviveButton;
	private UIButton _reviveVungleButton;
	private UILabel _reviveCountLabel;
	private UILabel _reviveCostLabel;
	private UIButton _reviveSkipButton;
	private UILabel _reviveGadgetQuantityLabel;
	private UISprite _reviveProgressSprite;
	/// <summary>
	/// Seconds left on the revive countdown. Every reset sets it to 5.9, Update subtracts scaled
	/// frame time, and the back-button and skip handlers each subtract a whole second.
	/// </summary>
	private float _reviveTime;
	/// <summary>
	/// True while the revive offer is on screen. It gates the countdown in Update and stops
	/// SetOnOffGameUI from restoring the top bar and arrows.
	/// </summary>
	private bool _isReviveWait;
	private UISprite _crashedWarningSprite;
	private UIButton _pauseButton;
	private UILabel _cashCountLabel;
	/// <summary>
	/// Next slot of the eight-row notification pool to reuse; each notification advances it and it
	/// wraps from 8 back to 0.
	/// </summary>
	private int _nextInteractionUIIndex;
	private GameObject _interactionUIEffect;
	/// <summary>
	/// Notification rows now stacked on screen, oldest first. The duration list below is added to
	/// and removed from in step with it, so their indexes match.
	/// </summary>
	private List<GameObject> _interactionList = new List<GameObject>();
	private List<float> _interactionUIDurationList = new List<float>();
	/// <summary>
	/// Pool of notification rows that InitInteractionUI builds once; rows are reused in rotation
	/// and never destroyed here.
	/// </summary>
	private GameObject[] _interactionUIItem = new GameObject[8];
	/// <summary>
	/// Low-health blink state. _isFadeIn sets the direction of the overlay's alpha ramp,
	/// _heartReverseTime counts down to the next heart icon swap, and _isHeartReverse chooses which
	/// icon shows.
	/// </summary>
	private bool _isHealthPointLowWarning;
	private bool _isFadeIn;
	private float _heartReverseTime;
	private bool _isHeartReverse;
	private Transform _cinematicUIAnchor;
	private UISprite _topCinematicSprite;
	private UISprite _bottomCinematicSprite;
	private UISprite _centerCinematicSprite;
	private UILabel _cinematicStageLabel;
	private UILabel _cinematicStageNameLabel;
	private UIButton _leftMoveButton;
	private UIButton _rightMoveButton;
	private Transform _missionAnchor;
	private GameObject _actionAnchor;
	private UILabel _missionNameLabel;
	private UISprite _missionRewardTypeSprite;
	private UILabel _missionRewardAmountLabel;
	private UISprite _missionRewardCircleSprite;
	private UILabel _missionCountLeftLabel;
	private UILabel _missionCountRightLabel;
	private UISprite _successSprite;
	private UISprite _successBackSprite;
	private GameObject _missionClearFX;
	/// <summary>
	/// _isMissionSuccess latches once progress reaches the clear target, and after that
	/// MissionSuccess stops counting; _missionSuccessCount is clamped to that target.
	/// </summary>
	private bool _isMissionSuccess;
	private int _missionSuccessCount;
	/// <summary>
	/// While true, Update skips the revive countdown, so the timer holds while the shop is open.
	/// </summary>
	private bool _isInAppShopOpen;
	private GameObject _collectionUIAnchor;
	private GameUIController.MissionType _missionType;
	/// <summary>
	/// Remembers that the collection panel should be visible, so SetOnOffGameUI(true) slides it
	/// back in after the game UI was hidden.
	/// </summary>
	private bool _isOnCollectionUI;
	/// <summary>
	/// Set once a gold mission passes half its target, so the halfway effect plays only once.
	/// </summary>
	private bool _isGetGoldHalf;
	private UISprite[] _gadgetSprite;
	private UILabel _frameRateLabel;
	private int frameCount;
	/// <summary>
	/// Held state of each move button, used to fall back to the other direction when one button is
	/// released.
	/// </summary>
	private bool _isLeftPress;
	private bool _isRightPress;
	private float _fpsRefreshTime;
	private float _frameCount;
	private bool _isOpenPopup;
	public static GameUIController GetSharedInstance()
	{
		return GameUIController._sharedInstance;
	}

	private void Awake()
	{
		// Registered before anything else, so later calls find this instance, including calls made
		// while the rest of Awake runs.
		GameUIController._sharedInstance = base.GetComponent<GameUIController>();
		// Every widget is found by a fixed child path. If a prefab child is renamed or moved, Find
		// returns null, the chained GetComponent throws, and the rest of Awake is aborted.
		this._uiCamera = base.transform.Find("Camera").GetComponent<Camera>();
		this._uiAnchor = base.transform.Find("Panel/UIAnchor").gameObject;
		this._frameRateLabel = this._uiAnchor.transform.Find("FPSLabel").GetComponent<UILabel>();
		this._frameRateLabel.enabled = false;
		LandScapeUIUtility.Set_IMAX_UIAlignment(this._frameRateLabel.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		this._gameUIAnchor = this._uiAnchor.transform.Find("GameUIAnchor");
		this._topUIAnchor = this._uiAnchor.transform.Find("GameUIAnchor/TopUIAnchor");
		// The root's manual height comes from LandScapeUIUtility; the crash overlay below is sized
		// from the same value.
		base.gameObject.GetComponent<UIRoot>().manualHeight = LandScapeUIUtility.GetManualHeight();
		LandScapeUIUtility.Set_IMAX_UIAlignment(this._topUIAnchor.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
		this._hpGauge = this._topUIAnchor.Find("HealthPointGauge").GetComponent<UISlider>();
		this._feverGauge = this._topUIAnchor.Find("FeverPointGauge").GetComponent<UISlider>();
		this._hpWarningSprite = this._hpGauge.transform.Find("HealthPointWarningSprite").GetComponent<UISprite>();
		this._heartSprite = this._hpGauge.transform.Find("HeartSprite").GetComponent<UISprite>();
		this._heartChargeEffectSprite = this._heartSprite.transform.Find("EffectSprite").GetComponent<UISprite>();
		this._hpLabel = this._hpGauge.transform.Find("HealthPointLabel").GetComponent<UILabel>();
		this._feverPercentageLabel = this._feverGauge.transform.Find("FeverPercentageLabel").GetComponent<UILabel>();
		this._boostEffectGauge = this._feverGauge.transform.Find("BoostGaugeSprite").GetComponent<UISprite>();
		this._distanceLabel = this._topUIAnchor.Find("DistanceLabel").GetComponent<UILabel>();
		this._meterLabel = this._topUIAnchor.Find("MeterLabel").GetComponent<UILabel>();
		this._goldLabel = this._topUIAnchor.Find("CoinLabel").GetComponent<UILabel>();
		this._goldLabel.text = "0";
		this._leftArrowSprite = this._uiAnchor.transform.Find("GameUIAnchor/LeftArrowSprite").GetComponent<UISprite>();
		this._rightArrowSprite = this._uiAnchor.transform.Find("GameUIAnchor/RightArrowSprite").GetComponent<UISprite>();
		this._reviveUIObject = this._uiAnchor.transform.Find("ReviveUI").gameObject;
		this._reviveSkipButton = this._reviveUIObject.transform.Find("BackgroundButton").GetComponent<UIButton>();
		this._reviveButton = this._reviveUIObject.transform.Find("ReviveButton").GetComponent<UIButton>();
		this._reviveVungleButton = this._reviveUIObject.transform.Find("ReviveVungleButton").GetComponent<UIButton>();
		this._reviveCountLabel = this._reviveUIObject.transform.Find("TimeLabel").GetComponent<UILabel>();
		this._reviveCostLabel = this._reviveButton.transform.Find("Label").GetComponent<UILabel>();
		this._reviveProgressSprite = this._reviveUIObject.transform.Find("ProgressForegroundSprite").GetComponent<UISprite>();
		this._reviveGadgetQuantityLabel = this._reviveUIObject.transform.Find("Item_Rebirth_On/Label_Rebirth/Label_Quantity").GetComponent<UILabel>();
		// The revive button handlers are wired once here; SetOnOffReviveUI only shows and hides
		// the panel.
		UIEventListener.Get(this._reviveButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.ProcessReviveButton);
		UIEventListener.Get(this._reviveVungleButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.ProcessReviveVungleButton);
		UIEventListener.Get(this._reviveSkipButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.ProcessReviveSkipButton);
		this._crashedWarningSprite = this._uiAnchor.transform.Find("GameUIAnchor/CrashSprite").GetComponent<UISprite>();
		this._crashedWarningSprite.SetDimensions(1136, LandScapeUIUtility.GetManualHeight());
		this._pauseButton = this._topUIAnchor.Find("PauseButton").GetComponent<UIButton>();
		this._cashCountLabel = this._topUIAnchor.Find("BuckCountLabel").GetComponent<UILabel>();
		this._cashCountLabel.text = "0";
		this._goldSprite = this._topUIAnchor.Find("CoinSprite").GetComponent<UISprite>();
		this._cashSprite = this._topUIAnchor.Find("BuckSprite").GetComponent<UISprite>();
		// Gadget icons are laid out from right to left. The loop walks slots 3 down to 0, places
		// each slot that is in use at the current x, and steps 56 to the left. With slots 3 and 1
		// in use, slot 3 sits at x 538 and slot 1 at x 482. Unused slots are hidden and keep their
		// prefab position.
		this._gadgetSprite = new UISprite[4];
		float gadgetPosX = 538f;
		for (int i = 3; i >= 0; i--)
		{
			this._gadgetSprite[i] = this._gameUIAnchor.Find("TopUIAnchor/GadgetSprite" + i).GetComponent<UISprite>();
			if (CharacterInfoManager.GetSharedInstance()._isGadgetUse[i])
			{
				this._gadgetSprite[i].enabled = true;
				this._gadgetSprite[i].transform.localPosition = new Vector3(gadgetPosX, 96f, 0f);
				gadgetPosX -= 56f;
			}
			else
			{
				this._gadgetSprite[i].enabled = false;
			}
		}
		UIEventListener.Get(this._pauseButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.ProcessPauseButton);
		// Builds the notification pool here, before SetInteractionUI can be called.
		this.InitInteractionUI();
		this._cinematicUIAnchor = this._uiAnchor.transform.Find("CinematicUIAnchor");
		this._topCinematicSprite = this._cinematicUIAnchor.Find("TopCinematicSprite").GetComponent<UISprite>();
		this._bottomCinematicSprite = this._cinematicUIAnchor.Find("BottomCinematicSprite").GetComponent<UISprite>();
		this._centerCinematicSprite = this._cinematicUIAnchor.Find("CenterCinematicSprite").GetComponent<UISprite>();
		this._cinematicStageLabel = this._cinematicUIAnchor.Find("StageLabel").GetComponent<UILabel>();
		this._cinematicStageNameLabel = this._cinematicUIAnchor.Find("StageNameLabel").GetComponent<UILabel>();
		LandScapeUIUtility.Set_IMAX_UIAlignment(this._topCinematicSprite.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
		LandScapeUIUtility.Set_IMAX_UIAlignment(this._bottomCinematicSprite.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		// The cinematic anchor starts inactive; SetOnOffCinematicUI activates it and
		// CinematicUIOffEvent turns it off again.
		this._cinematicUIAnchor.gameObject.SetActive(false);
		// Sets the fever gauge to empty. This also enables the boost flash sprite, which Update
		// then fades out.
		this.SetBoostGauge(0f);
		this._leftMoveButton = base.transform.Find("Panel/LeftMoveButton").GetComponent<UIButton>();
		this._rightMoveButton = base.transform.Find("Panel/RightMoveButton").GetComponent<UIButton>();
		// onPress sends true on touch down and false on release, and the move handlers turn that
		// into a direction.
		UIEventListener.Get(this._leftMoveButton.gameObject).onPress += new UIEventListener.BoolDelegate(this.ProcessLeftMoveButton);
		UIEventListener.Get(this._rightMoveButton.gameObject).onPress += new UIEventListener.BoolDelegate(this.ProcessRightMoveButton);
		this._missionAnchor = this._topUIAnchor.Find("MissionUIAnchor");
		this._actionAnchor = this._missionAnchor.Find("ActionAnchor").gameObject;
		this._missionRewardTypeSprite = this._missionAnchor.transform.Find("MissionRewardSprite").GetComponent<UISprite>();
		this._missionRewardAmountLabel = this._missionAnchor.transform.Find("MissionRewardLabel").GetComponent<UILabel>();
		this._missionRewardCircleSprite = this._missionAnchor.transform.Find("MissionRewardCircleSprite").GetComponent<UISprite>();
		this._missionNameLabel = this._actionAnchor.transform.Find("MissionNameLabel").GetComponent<UILabel>();
		this._missionCountLeftLabel = this._actionAnchor.transform.Find("MissionCountLabel_Left").GetComponent<UILabel>();
		this._missionCountRightLabel = this._actionAnchor.transform.Find("MissionCountLabel_Right").GetComponent<UILabel>();
		this._successSprite = this._actionAnchor.transform.Find("MissionCheckSprite/CheckOKSprite").GetComponent<UISprite>();
		this._successBackSprite = this._actionAnchor.transform.Find("MissionCheckSprite").GetComponent<UISprite>();
		this._missionClearFX = this._missionAnchor.transform.Find("Fx_Mission_Circle/Fx").gameObject;
		// The stored mission index is cast straight to MissionType and then used as an index into
		// the Constants arrays, so it must be one of the enum's eleven values.
		this._missionType = (GameUIController.MissionType)CharacterInfoManager.GetSharedInstance()._missionIndex;
		this.SetMissionUI();
		this._collectionUIAnchor = this._uiAnchor.transform.Find("CollectionUIAnchor").gameObject;
		LandScapeUIUtility.Set_IMAX_UIAlignment(this._collectionUIAnchor, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		// In tutorial runs the tutorial controllers are fetched up front, the move buttons start
		// disabled and the game UI anchor is forced active.
		if (GameManager.GetSharedInstance()._isTutorial)
		{
			TutorialUIController.GetSharedInstance();
			TutorialCompleteUIController.GetSharedInstance();
			this.SetOnOffController(false);
			this._gameUIAnchor.gameObject.SetActive(true);
		}
	}

	private void Start()
	{
		// Registers sound clips under the keys that handlers later pass to PlayAudioSource. The
		// same file is registered under two keys.
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_Button_01", "ButtonSound", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_NewRecord_01", "HighScore", 1f, false);
		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_NewRecord_01", "BikeBuy", 1f, false);
		InAppPopupUIController.GetSharedInstance();
		InAppPopupUIController.GetSharedInstance().AddInAppUIPanel(base.transform);
	}

	/// <summary>
	/// Enables or disables both move buttons together; Awake uses this to lock steering in tutorial
	/// runs.
	/// </summary>
	public void SetOnOffController(bool isOn)
	{
		this._leftMoveButton.isEnabled = isOn;
		this._rightMoveButton.isEnabled = isOn;
	}

	/// <summary>
	/// Applies gadget effects to health. Slot 0 restores 50 HP and slot 1 restores 200; if both are
	/// in use, both charges run for 250 in total. Each one plays its item effect and the gauge
	/// burst animation, and the item effect object is destroyed 3 seconds later.
	/// </summary>
	public void PlayGadgetUIAction()
	{
		if (CharacterInfoManager.GetSharedInstance()._isGadgetUse[0])
		{
			this._gadgetSprite[0].transform.Find("Fx_Health_Item").gameObject.SetActive(true);
			GameUIController.GetSharedInstance().PotionCharge(50);
			this._hpGauge.transform.Find("Fx_HealthBBomBBu").animation.Play("fx_health_bbombbu");
			UnityEngine.Object.Destroy(this._gadgetSprite[0].transform.Find("Fx_Health_Item").gameObject, 3f);
		}
		if (CharacterInfoManager.GetSharedInstance()._isGadgetUse[1])
		{
			this._gadgetSprite[1].transform.Find("Fx_Health_Item").gameObject.SetActive(true);
			GameUIController.GetSharedInstance().PotionCharge(200);
			this._hpGauge.transform.Find("Fx_HealthBBomBBu").animation.Play("fx_health_bbombbu");
			UnityEngine.Object.Destroy(this._gadgetSprite[1].transform.Find("Fx_Health_Item").gameObject, 3f);
		}
	}

	public void PotionCharge(int amount)
	{
		base.StartCoroutine(this.PotionChargeCoroutine(amount));
	}

	/// <summary>
	/// HP is added at once. The heart and the HP label then grow to 1.5 scale over 0.15 s while the
	/// charge glow is set to alpha 3. After that wait, both shrink back to normal size and the glow
	/// fades to 0 over 0.2 s.
	/// </summary>
	private IEnumerator PotionChargeCoroutine(int amount)
	{
		PlayerController.GetSharedInstance().AddPotionHP(amount);
		TweenScale.Begin(this._heartSprite.gameObject, 0.15f, new Vector3(1.5f, 1.5f, 1f));
		this._heartChargeEffectSprite.alpha = 3f;
		TweenScale.Begin(this._hpLabel.gameObject, 0.15f, new Vector3(1.5f, 1.5f, 1.5f));
		yield return new WaitForSeconds(0.15f);
		TweenScale.Begin(this._heartSprite.gameObject, 0.15f, Vector3.one);
		TweenScale.Begin(this._hpLabel.gameObject, 0.15f, Vector3.one);
		TweenAlpha.Begin(this._heartChargeEffectSprite.gameObject, 0.2f, 0f);
	}

	public Vector3 GetHeartSpritePosition()
	{
		return this._heartSprite.transform.position;
	}

	public Vector3 GetUICenterPosition()
	{
		return this._gameUIAnchor.position;
	}

	public Transform GetGameUITransform()
	{
		return this._gameUIAnchor.transform;
	}

	/// <summary>
	/// Records the wanted state before starting the slide, so SetOnOffGameUI can restore the panel
	/// even while the delayed slide has not yet begun.
	/// </summary>
	public void SetOnOffCollectionUI(bool isOn)
	{
		this._isOnCollectionUI = isOn;
		base.StartCoroutine(this.SetOnOffCollectionUICoroutine(isOn));
	}

	/// <summary>
	/// After a 0.1 s delay, showing slides the panel up from 200 units below its bottom-aligned
	/// rest position to that position, easing out over 0.5 s. Hiding tweens it from wherever it is
	/// now back down to 200 below.
	/// </summary>
	private IEnumerator SetOnOffCollectionUICoroutine(bool isOn)
	{
		yield return new WaitForSeconds(0.1f);
		if (isOn)
		{
			Vector3 startPos = LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0f, -200f, 0f), LandScapeUIUtility.AlignmentType.Alignment_Bottom);
			Vector3 targetPos = LandScapeUIUtility.GetConvertedIMaxPosition(Vector3.zero, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
			TweenManager.GetSharedInstance().PositionEase(this._collectionUIAnchor, TweenManager.EaseType.EaseOutQuad, startPos, targetPos, 0.5f, true, true, null, null);
		}
		else
		{
			Vector3 hidePos = LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0f, -200f, 0f), LandScapeUIUtility.AlignmentType.Alignment_Bottom);
			TweenManager.GetSharedInstance().PositionEase(this._collectionUIAnchor, TweenManager.EaseType.EaseOutQuad, hidePos, 0.5f, true, true, null, null);
		}
	}

	public Camera GetUICamera()
	{
		return this._uiCamera;
	}

	/// <summary>
	/// Makes the UI camera clear to solid black. Update calls this when the revive timer runs out
	/// and the game camera is switched off.
	/// </summary>
	public void SetUICameraSolidColor()
	{
		this._uiCamera.clearFlags = CameraClearFlags.SolidColor;
		this._uiCamera.backgroundColor = Color.black;
	}

	public GameUIController.MissionType GetMissionType()
	{
		return this._missionType;
	}

	/// <summary>
	/// Refreshes the mission row from the current type and count. The name is localised by mission
	/// index, the left label shows progress, and the right label shows a slash and the clear
	/// target. The right label is placed 3 units after the end of the left label's printed width,
	/// so a left label 40 wide at x 100 puts it at x 143, at the fixed row height of 261. The
	/// reward icon is a coin or cash icon depending on Constants._isGoldReward, and the check mark
	/// is hidden.
	/// </summary>
	public void SetMissionUI()
	{
		int missionIndex = (int)this._missionType;
		LocalizationManager.GetSharedInstance().SetMissionNameLabelLocalization(missionIndex, ref this._missionNameLabel);
		this._missionCountLeftLabel.text = string.Empty + this._missionSuccessCount;
		this._missionCountRightLabel.text = "/" + Constants._missionClearCount[(int)this._missionType];
		float rightLabelPosX = this._missionCountLeftLabel.transform.localPosition.x + this._missionCountLeftLabel.printedSize.x + 3f;
		this._missionCountRightLabel.transform.localPosition = new Vector3(rightLabelPosX, 261f, 0f);
		this._missionRewardTypeSprite.spriteName = ((!Constants._isGoldReward[missionIndex]) ? "icon_goods_cash_medium" : "img_play_icon_coin_xlarge");
		this._missionRewardAmountLabel.text = string.Empty + Constants._reward[missionIndex];
		this._successSprite.enabled = false;
	}

	/// <summary>
	/// Adds count to mission progress. The counting happens right inside this call, before the
	/// coroutine's first yield; the effects and rewards follow over later frames.
	/// </summary>
	public void MissionSuccess(int count = 1)
	{
		base.StartCoroutine(this.MissionSuccessCoroutine(count));
	}

	private IEnumerator MissionSuccessCoroutine(int count)
	{
		int missionIndex = (int)this._missionType;
		bool isMissionClear = false;
		// No progress is added once the mission has cleared. The count is clamped to the target,
		// so the label never shows more than the target.
		if (!this._isMissionSuccess && this._missionSuccessCount < Constants._missionClearCount[missionIndex])
		{
			this._missionSuccessCount += count;
			if (this._missionSuccessCount >= Constants._missionClearCount[missionIndex])
			{
				this._missionSuccessCount = Constants._missionClearCount[missionIndex];
				this._isMissionSuccess = true;
				isMissionClear = true;
				// The analytics event carries the mission text followed by the final count.
				PlugInManager.GetInstance().FlurryLogEventSend("Mission", Constants._missionText[missionIndex] + this._missionSuccessCount, "MissionComplete");
			}
			this._missionCountLeftLabel.text = string.Empty + this._missionSuccessCount;
			this._missionCountRightLabel.text = "/" + Constants._missionClearCount[(int)this._missionType];
			float posX = this._missionCountLeftLabel.transform.localPosition.x + this._missionCountLeftLabel.printedSize.x + 3f;
			this._missionCountRightLabel.transform.localPosition = new Vector3(posX, 261f, 0f);
			// Non-gold missions show the flying star on every increment. Gold missions show it
			// only when the count first reaches half the target (integer division) and again when
			// it reaches the target exactly. With a target of 1000, going from 480 to 520 plays
			// the halfway effect, and later increments stay silent until 1000. A single jump past
			// both points plays it only once.
			bool isEffect = false;
			if (this._missionType != GameUIController.MissionType.GetGoldX1000 && this._missionType != GameUIController.MissionType.GetGoldX5000)
			{
				isEffect = true;
			}
			else if (!this._isGetGoldHalf && this._missionSuccessCount >= Constants._missionClearCount[missionIndex] / 2)
			{
				this._isGetGoldHalf = true;
				isEffect = true;
			}
			else if (this._missionSuccessCount == Constants._missionClearCount[missionIndex])
			{
				isEffect = true;
			}
			// Waits 0.02 s, then holds the effect for as long as the player is boosting, plus 0.3
			// s after the boost ends if one was active.
			yield return new WaitForSeconds(0.02f);
			bool isBoost = false;
			while (PlayerController.GetSharedInstance().GetIsBoost())
			{
				isBoost = true;
				yield return null;
			}
			if (isBoost)
			{
				yield return new WaitForSeconds(0.3f);
			}
			if (isEffect)
			{
				GameObject missionClearEffect = null;
				GameObject getEffect = null;
				// Reaching the target spawns the completion star plus a burst at the UI centre;
				// any other increment spawns only the smaller star. Both are parented to the game
				// UI anchor at its origin.
				if (this._missionSuccessCount == Constants._missionClearCount[missionIndex])
				{
					missionClearEffect = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Effect/Fx_Mission_Complete_Star")) as GameObject;
					missionClearEffect.transform.parent = this._gameUIAnchor.transform;
					missionClearEffect.transform.localScale = Vector3.one;
					missionClearEffect.transform.localPosition = Vector3.zero;
					getEffect = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Effect/MissionSuccessEffect0")) as GameObject;
					getEffect.transform.parent = this._gameUIAnchor.transform;
					getEffect.transform.localPosition = Vector3.zero;
					getEffect.transform.localScale = Vector3.one;
					UnityEngine.Object.Destroy(getEffect, 1f);
				}
				else
				{
					missionClearEffect = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Effect/Fx_Mission_Clear_Star")) as GameObject;
					missionClearEffect.transform.parent = this._gameUIAnchor.transform;
					missionClearEffect.transform.localScale = Vector3.one;
					missionClearEffect.transform.localPosition = Vector3.zero;
				}
				// The star flies to the check mark's world position over 0.6 s. Once it arrives,
				// its particles stop and it is destroyed a second later, and a hit effect and a
				// sound play on the check mark.
				TweenManager.GetSharedInstance().PositionEase(missionClearEffect, TweenManager.EaseType.EaseInQuad, this._successSprite.transform.position, 0.6f, false, false, null, null);
				yield return new WaitForSeconds(0.6f);
				missionClearEffect.particleSystem.Stop();
				UnityEngine.Object.Destroy(missionClearEffect, 1f);
				getEffect = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Effect/MissionSuccessEffect1")) as GameObject;
				getEffect.transform.parent = this._successSprite.transform;
				getEffect.transform.localPosition = Vector3.zero;
				getEffect.transform.localScale = Vector3.one;
				AudioManager.GetSharedInstance().PlayAudioSource("Mission Point Get");
				UnityEngine.Object.Destroy(getEffect, 1f);
			}
			// On clear, the check mark pops in; the reward icon, amount and circle are hidden; and
			// the mission row slides 80 units to the left.
			if (isMissionClear)
			{
				this._successSprite.enabled = true;
				this._successBackSprite.enabled = false;
				this._missionClearFX.animation.Play();
				TweenManager.GetSharedInstance().ScaleEase(this._successSprite.gameObject, TweenManager.EaseType.EaseOutBack, Vector3.zero, Vector3.one, 0.2f, true, null);
				this._missionRewardTypeSprite.enabled = false;
				this._missionRewardAmountLabel.enabled = false;
				this._missionRewardCircleSprite.enabled = false;
				TweenManager.GetSharedInstance().PositionEase(this._actionAnchor, TweenManager.EaseType.EaseInOutQuart, new Vector3(-80f, 0f, 0f), 0.5f, true, false, null, null);
				AudioManager.GetSharedInstance().PlayAudioSource("Collection Done");
				// A gold reward passes 10 and a tenth of the reward to the coin effect, so a
				// reward of 500 passes 10 and 50. In either branch a highlighted notification
				// names the reward and its full amount.
				if (Constants._isGoldReward[(int)this._missionType])
				{
					EffectManager.GetSharedInstance().PlayGetCoinsEffect(this._missionRewardTypeSprite.transform.position, 10, Constants._reward[missionIndex] / 10, true, true);
					string script = LocalizationManager.GetSharedInstance().GetScript("GET_MISSION", false) + " " + LocalizationManager.GetSharedInstance().GetScript("GET_GOLD", false);
					this.SetInteractionUI(script + " +" + Constants._reward[(int)this._missionType], true);
				}
				else
				{
					// A cash reward above 30 is split into 2 parts, otherwise 1. A reward of 40
					// passes 20 and 2; a reward of 20 passes 20 and 1.
					int amount = (Constants._reward[missionIndex] > 30) ? 2 : 1;
					EffectManager.GetSharedInstance().PlayGetBucksEffect(this._missionRewardTypeSprite.transform.position, Constants._reward[missionIndex] / amount, amount, true);
					string script = LocalizationManager.GetSharedInstance().GetScript("GET_MISSION", false) + " " + LocalizationManager.GetSharedInstance().GetScript("GET_CASH", false);
					this.SetInteractionUI(script + " +" + Constants._reward[(int)this._missionType], true);
				}
			}
		}
	}

	/// <summary>
	/// A press sets this button's direction. A release falls back to the other button if that one
	/// is still held, and otherwise stops. For example, holding left and then pressing right moves
	/// right; letting go of right resumes moving left.
	/// </summary>
	private void ProcessLeftMoveButton(GameObject uiObject, bool state)
	{
		if (state)
		{
			this._isLeftPress = true;
			PlayerController.GetSharedInstance().SetMoveDirection(-1);
		}
		else
		{
			this._isLeftPress = false;
			if (this._isRightPress)
			{
				PlayerController.GetSharedInstance().SetMoveDirection(1);
			}
			else
			{
				PlayerController.GetSharedInstance().SetMoveDirection(0);
			}
		}
	}

	/// <summary>
	/// Same as the left handler, with the directions swapped.
	/// </summary>
	private void ProcessRightMoveButton(GameObject uiObject, bool state)
	{
		if (state)
		{
			this._isRightPress = true;
			PlayerController.GetSharedInstance().SetMoveDirection(1);
		}
		else
		{
			this._isRightPress = false;
			if (this._isLeftPress)
			{
				PlayerController.GetSharedInstance().SetMoveDirection(-1);
			}
			else
			{
				PlayerController.GetSharedInstance().SetMoveDirection(0);
			}
		}
	}

	/// <summary>
	/// Builds the eight pooled notification rows once, parked at (-460, 182) under
	/// InteractionAnchor. InteractionUIPopTweenEnd returns a row to this same spot after it leaves
	/// the screen.
	/// </summary>
	private void InitInteractionUI()
	{
		for (int i = 0; i < 8; i++)
		{
			this._interactionUIItem[i] = UnityEngine.Object.Instantiate(Resources.Load("Prefab/UI/InteractionUIItem0")) as GameObject;
			this._interactionUIItem[i].transform.parent = this._topUIAnchor.transform.Find("InteractionAnchor");
			this._interactionUIItem[i].transform.localPosition = new Vector3(-460f, 182f, 0f);
			this._interactionUIItem[i].transform.localScale = Vector3.one;
			this._interactionUIItem[i].name = "InteractionUIItem" + i;
		}
		this._interactionUIEffect = this._topUIAnchor.transform.Find("InteractionAnchor/Fx_Situation_Script").gameObject;
	}

	/// <summary>
	/// Shows a notification from a raw script string; isColor chooses a fixed highlight colour
	/// instead of white.
	/// </summary>
	public void SetInteractionUI(string str, bool isColor)
	{
		base.StartCoroutine(this.SetInteractionUICoroutine(str, isColor));
	}

	private IEnumerator SetInteractionUICoroutine(string str, bool isColor)
	{
		this._interactionUIEffect.animation.Play("fx_situation_noti");
		// The next pool row eases up to the top slot at y 202 and is appended to the on-screen
		// list; the pool index wraps after 8.
		TweenManager.GetSharedInstance().PositionEase(this._interactionUIItem[this._nextInteractionUIIndex], TweenManager.EaseType.EaseOutQuad, new Vector3(0f, 202f, 0f), 0.3f, true, false, null, null);
		this._interactionUIItem[this._nextInteractionUIIndex].transform.localScale = Vector3.one;
		UILabel positiveLabel = this._interactionUIItem[this._nextInteractionUIIndex].transform.Find("PositiveLabel").GetComponent<UILabel>();
		LocalizationManager.GetSharedInstance().SetLabelLocalizationFromScript(str, ref positiveLabel);
		positiveLabel.color = ((!isColor) ? Color.white : new Color(0.93333f, 0.831f, 0.008f, 1f));
		this._interactionList.Add(this._interactionUIItem[this._nextInteractionUIIndex]);
		this._interactionUIDurationList.Add(5f);
		this._nextInteractionUIIndex++;
		if (this._nextInteractionUIIndex >= 8)
		{
			this._nextInteractionUIIndex = 0;
		}
		// Every older row is pushed down one step, newest first, with 0.05 s between moves. Row i
		// lands at y = 202 - 38 * (Count - 1 - i). With three rows on screen, row 1 goes to 164
		// and row 0 to 126, under the new row at 202.
		for (int i = this._interactionList.Count - 2; i >= 0; i--)
		{
			GameObject uiObject = this._interactionList[i];
			TweenManager.GetSharedInstance().PositionEaseStop(uiObject);
			float posY = 202 - 38 * (this._interactionList.Count - 2 - (i - 1));
			TweenManager.GetSharedInstance().PositionEase(uiObject, TweenManager.EaseType.EaseOutQuad, new Vector3(0f, posY, 0f), 0.2f, true, false, null, null);
			yield return new WaitForSeconds(0.05f);
		}
		// Once more than four rows are listed, the oldest fades from alpha 2 to 0, doubles in
		// scale around a centred pivot and slides 460 units left. It leaves both lists at once,
		// and the tween callback restores its layout for reuse. This check runs after the
		// staggered waits, so overlapping calls each test the list as it stands at that moment.
		if (this._interactionList.Count > 4)
		{
			UILabel label = this._interactionList[0].transform.Find("PositiveLabel").GetComponent<UILabel>();
			label.pivot = UIWidget.Pivot.Center;
			label.alpha = 2f;
			TweenAlpha.Begin(label.gameObject, 0.5f, 0f);
			TweenManager.GetSharedInstance().ScaleEase(label.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3(2f, 2f, 2f), 0.5f, false, null);
			TweenManager.GetSharedInstance().PositionEase(this._interactionList[0], TweenManager.EaseType.EaseInQuint, this._interactionList[0].transform.localPosition + new Vector3(-460f, 0f, 0f), 0.6f, true, false, new EventHandler(this.InteractionUIPopTweenEnd), this._interactionList[0]);
			this._interactionList.RemoveAt(0);
			this._interactionUIDurationList.RemoveAt(0);
		}
	}

	/// <summary>
	/// Same flow as the string overload, except the text is localised from an id and strValue is
	/// appended after a space.
	/// </summary>
	public void SetInteractionUI(string strActionLocalId, string strValue, bool isColor = false)
	{
		base.StartCoroutine(this.SetInteractionUICoroutine(strActionLocalId, strValue, isColor));
	}

	private IEnumerator SetInteractionUICoroutine(string strActionLocalId, string strValue, bool isColor)
	{
		this._interactionUIEffect.animation.Play("fx_situation_noti");
		TweenManager.GetSharedInstance().PositionEase(this._interactionUIItem[this._nextInteractionUIIndex], TweenManager.EaseType.EaseOutQuad, new Vector3(0f, 202f, 0f), 0.3f, true, false, null, null);
		this._interactionUIItem[this._nextInteractionUIIndex].transform.localScale = Vector3.one;
		UILabel positiveLabel = this._interactionUIItem[this._nextInteractionUIIndex].transform.Find("PositiveLabel").GetComponent<UILabel>();
		LocalizationManager.GetSharedInstance().SetLabelLocalization(strActionLocalId, ref positiveLabel);
		positiveLabel.text = positiveLabel.text + " " + strValue;
		positiveLabel.color = ((!isColor) ? Color.white : new Color(0.93333f, 0.831f, 0.008f, 1f));
		this._interactionList.Add(this._interactionUIItem[this._nextInteractionUIIndex]);
		this._interactionUIDurationList.Add(5f);
		this._nextInteractionUIIndex++;
		if (this._nextInteractionUIIndex >= 8)
		{
			this._nextInteractionUIIndex = 0;
		}
		for (int i = this._interactionList.Count - 2; i >= 0; i--)
		{
			GameObject uiObject = this._interactionList[i];
			TweenManager.GetSharedInstance().PositionEaseStop(uiObject);
			float posY = 202 - 38 * (this._interactionList.Count - 2 - (i - 1));
			TweenManager.GetSharedInstance().PositionEase(uiObject, TweenManager.EaseType.EaseOutQuad, new Vector3(0f, posY, 0f), 0.2f, true, false, null, null);
			yield return new WaitForSeconds(0.05f);
		}
		if (this._interactionList.Count > 4)
		{
			UILabel label = this._interactionList[0].transform.Find("PositiveLabel").GetComponent<UILabel>();
			label.pivot = UIWidget.Pivot.Center;
			label.alpha = 2f;
			TweenAlpha.Begin(label.gameObject, 0.5f, 0f);
			TweenManager.GetSharedInstance().ScaleEase(label.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3(2f, 2f, 2f), 0.5f, false, null);
			TweenManager.GetSharedInstance().PositionEase(this._interactionList[0], TweenManager.EaseType.EaseInQuint, this._interactionList[0].transform.localPosition + new Vector3(-460f, 0f, 0f), 0.6f, true, false, new EventHandler(this.InteractionUIPopTweenEnd), this._interactionList[0]);
			this._interactionList.RemoveAt(0);
			this._interactionUIDurationList.RemoveAt(0);
		}
	}

	public void SetCashCountLabel(int cash)
	{
		this._cashCountLabel.text = string.Empty + cash;
	}

	/// <summary>
	/// Opens the pause panel with the current distance text and moves the HUD off screen.
	/// </summary>
	private void ProcessPauseButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		PauseUIController.GetSharedInstance().SetOnOff(true, this._distanceLabel.text);
		this.SetOnOffUIPanel(false);
	}

	/// <summary>
	/// Turning the warning on restarts the blink at alpha 0.7, fading out, with the warning heart
	/// shown and the next swap 0.1 s away. SetHealthPointGaugeValue calls this on every update, so
	/// each low-health update restarts the cycle.
	/// </summary>
	public void SetOnOffHealthPointLowWarning(bool isOn)
	{
		this._isHealthPointLowWarning = isOn;
		if (this._isHealthPointLowWarning)
		{
			this._isFadeIn = false;
			this._hpWarningSprite.enabled = true;
			this._hpWarningSprite.alpha = 0.7f;
			this._heartSprite.spriteName = "img_play_icon_health_warning";
			this._heartReverseTime = 0.1f;
			this._isHeartReverse = false;
		}
		else
		{
			this._hpWarningSprite.enabled = false;
			this._hpWarningSprite.alpha = 0f;
			this._heartSprite.spriteName = "img_play_icon_health";
		}
	}

	/// <summary>
	/// Flashes the crash overlay from alpha 0.7 down to 0 over 0.3 s; the coroutine disables it
	/// after that same 0.3 s.
	/// </summary>
	public void SetOnCrashedWarningSprite()
	{
		this._crashedWarningSprite.enabled = true;
		this._crashedWarningSprite.alpha = 0.7f;
		TweenAlpha.Begin(this._crashedWarningSprite.gameObject, 0.3f, 0f);
		base.StartCoroutine(this.SetOnCrashedWarningSpriteCoroutine());
	}

	private IEnumerator SetOnCrashedWarningSpriteCoroutine()
	{
		yield return new WaitForSeconds(0.3f);
		this._crashedWarningSprite.enabled = false;
	}

	/// <summary>
	/// The distance is truncated to an integer. The number and the unit are then each offset by
	/// half of the other's printed width around x 0: a number 80 wide with a unit 30 wide puts the
	/// number at x -15 and the unit at x 40.
	/// </summary>
	public void SetDistanceUI(float distance)
	{
		this._distanceLabel.text = string.Empty + (int)distance;
		this._distanceLabel.transform.localPosition = new Vector3(-this._meterLabel.printedSize.x * 0.5f, 273f, 0f);
		this._meterLabel.transform.localPosition = new Vector3(this._distanceLabel.printedSize.x * 0.5f, 263f, 0f);
	}

	public void SetGoldUI(int gold)
	{
		this._goldLabel.text = string.Empty + gold;
	}

	/// <summary>
	/// The HP ratio drives both the slider and the warning: 30 of 100 gives 0.3 and turns the
	/// warning on, while 31 of 100 turns it off.
	/// </summary>
	public void SetHealthPointGaugeValue(int value, int maxValue)
	{
		this._hpLabel.text = value + "/" + maxValue;
		this._hpGauge.value = (float)value / (float)maxValue;
		if (this._hpGauge.value <= 0.3f)
		{
			this.SetOnOffHealthPointLowWarning(true);
		}
		else
		{
			this.SetOnOffHealthPointLowWarning(false);
		}
	}

	/// <summary>
	/// The percentage is truncated, so 0.456 reads as 45%. Each call restarts the flash at alpha 2
	/// and sets its width with TweenManager.linear from 48, 314 and the gauge value. Update fades
	/// the flash by 4 per second and disables it once alpha is below zero.
	/// </summary>
	public void SetBoostGauge(float value)
	{
		this._feverGauge.value = value;
		this._feverPercentageLabel.text = (int)(value * 100f) + "%";
		this._boostEffectGauge.enabled = true;
		this._boostEffectGauge.alpha = 2f;
		int width = (int)TweenManager.linear(48f, 314f, this._feverGauge.value);
		this._boostEffectGauge.SetDimensions(width, 60);
	}

	/// <summary>
	/// Hides the HUD by shifting the whole anchor to x 3000 instead of deactivating it, so its
	/// objects stay active; showing moves it back to 0.
	/// </summary>
	public void SetOnOffUIPanel(bool isOn)
	{
		this._uiAnchor.transform.localPosition = new Vector3((float)((!isOn) ? 3000 : 0), 0f, 0f);
	}

	/// <summary>
	/// Hiding with a tween slides the top bar 300 up and the arrows out to ±668, but leaves the
	/// game UI anchor active. Hiding without a tween snaps them into place and also deactivates the
	/// anchor. In both cases the collection panel snaps far below the screen and an open revive
	/// panel is hidden. Showing re-opens the collection panel if it was on and reactivates the
	/// anchor. The top bar and the arrows at ±512 are restored only when no revive is pending.
	/// </summary>
	public void SetOnOffGameUI(bool isOn, bool isTween)
	{
		if (!isOn)
		{
			if (isTween)
			{
				Vector3 topHidePos = LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0f, 300f, 0f), LandScapeUIUtility.AlignmentType.Alignment_Top);
				TweenManager.GetSharedInstance().PositionEase(this._topUIAnchor.gameObject, TweenManager.EaseType.EaseOutQuad, topHidePos, 0.5f, true, false, null, null);
				TweenManager.GetSharedInstance().PositionEase(this._leftArrowSprite.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3(-668f, 0f, 0f), 0.5f, true, false, null, null);
				TweenManager.GetSharedInstance().PositionEase(this._rightArrowSprite.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3(668f, 0f, 0f), 0.5f, true, false, null, null);
			}
			else
			{
				Vector3 topHidePos = LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0f, 300f, 0f), LandScapeUIUtility.AlignmentType.Alignment_Top);
				this._topUIAnchor.localPosition = topHidePos;
				this._leftArrowSprite.transform.localPosition = new Vector3(-668f, 0f, 0f);
				this._rightArrowSprite.transform.localPosition = new Vector3(668f, 0f, 0f);
				this._gameUIAnchor.gameObject.SetActive(false);
			}
			TweenManager.GetSharedInstance().PositionEaseStop(this._collectionUIAnchor);
			this._collectionUIAnchor.transform.localPosition = LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0f, -1000f, 0f), LandScapeUIUtility.AlignmentType.Alignment_Bottom);
			if (this._isReviveWait)
			{
				this._reviveUIObject.SetActive(false);
			}
		}
		else
		{
			if (this._isOnCollectionUI)
			{
				this.SetOnOffCollectionUI(true);
			}
			this._gameUIAnchor.gameObject.SetActive(true);
			if (!this._isReviveWait)
			{
				if (isTween)
				{
					Vector3 topShowPos = LandScapeUIUtility.GetConvertedIMaxPosition(Vector3.zero, LandScapeUIUtility.AlignmentType.Alignment_Top);
					TweenManager.GetSharedInstance().PositionEase(this._topUIAnchor.gameObject, TweenManager.EaseType.EaseOutQuad, topShowPos, 0.5f, true, false, null, null);
					TweenManager.GetSharedInstance().PositionEase(this._leftArrowSprite.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3(-512f, 0f, 0f), 0.5f, true, false, null, null);
					TweenManager.GetSharedInstance().PositionEase(this._rightArrowSprite.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3(512f, 0f, 0f), 0.5f, true, false, null, null);
				}
				else
				{
					Vector3 topShowPos = LandScapeUIUtility.GetConvertedIMaxPosition(Vector3.zero, LandScapeUIUtility.AlignmentType.Alignment_Top);
					this._topUIAnchor.localPosition = topShowPos;
					this._leftArrowSprite.transform.localPosition = new Vector3(-512f, 0f, 0f);
					this._rightArrowSprite.transform.localPosition = new Vector3(512f, 0f, 0f);
				}
			}
		}
	}

	/// <summary>
	/// Hides the arrows, the distance label and every top-bar child, then re-enables the fever
	/// gauge, which is one of those children, so it is the only one left visible.
	/// </summary>
	public void SetTutorialGameUI()
	{
		this._leftArrowSprite.enabled = false;
		this._rightArrowSprite.enabled = false;
		this._distanceLabel.enabled = false;
		for (int i = 0; i < this._topUIAnchor.childCount; i++)
		{
			GameObject child = this._topUIAnchor.GetChild(i).gameObject;
			child.SetActive(false);
		}
		this._feverGauge.gameObject.SetActive(true);
	}

	/// <summary>
	/// Swaps the HUD for the cinematic bars and sets up stage labels using the theme from
	/// BackgroundManager. Theme 6 shows the final-stage text; any other theme shows the stage word
	/// and the theme plus one, so theme 2 reads as stage 3. The labels start hidden at full alpha
	/// for the coroutine to reveal.
	/// </summary>
	public void SetOnCinematicUI(BackgroundManager.BackgroundTheme theme)
	{
		this.SetOnOffGameUI(false, false);
		this.SetOnOffCinematicUI(true);
		this._cinematicStageLabel.enabled = false;
		this._cinematicStageNameLabel.enabled = false;
		this._cinematicStageLabel.alpha = 1f;
		this._cinematicStageNameLabel.alpha = 1f;
		int backgroundTheme = (int)BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		if (backgroundTheme == 6)
		{
			LocalizationManager.GetSharedInstance().SetLabelLocalization("FINAL_STAGE", ref this._cinematicStageLabel);
		}
		else
		{
			LocalizationManager.GetSharedInstance().SetLabelLocalization("STAGE", ref this._cinematicStageLabel);
			this._cinematicStageLabel.text = this._cinematicStageLabel.text + " " + (backgroundTheme + 1);
		}
		LocalizationManager.GetSharedInstance().SetStageNameLabelLocalization(backgroundTheme, ref this._cinematicStageNameLabel);
		base.StartCoroutine(this.SetOnCinematicUICoroutine());
	}

	/// <summary>
	/// Outside the tutorial: the labels appear at 1 s, fade from 3 s to 4 s, the bars retract at 4
	/// s, the HUD and collection panel return at 5 s, and the panel hides again at 7 s. In the
	/// tutorial the labels stay hidden, TitleLabelAction runs at 13 s, and at 18 s the bars retract
	/// and the tutorial layout is applied.
	/// </summary>
	private IEnumerator SetOnCinematicUICoroutine()
	{
		yield return new WaitForSeconds(1f);
		if (!GameManager.GetSharedInstance()._isTutorial)
		{
			this._cinematicStageLabel.enabled = true;
			this._cinematicStageNameLabel.enabled = true;
		}
		yield return new WaitForSeconds(2f);
		if (!GameManager.GetSharedInstance()._isTutorial)
		{
			TweenAlpha.Begin(this._cinematicStageLabel.gameObject, 1f, 0f);
			TweenAlpha.Begin(this._cinematicStageNameLabel.gameObject, 1f, 0f);
			yield return new WaitForSeconds(1f);
		}
		else
		{
			yield return new WaitForSeconds(10f);
			TutorialUIController.GetSharedInstance().TitleLabelAction();
			yield return new WaitForSeconds(5f);
		}
		this.SetOnOffCinematicUI(false);
		if (!GameManager.GetSharedInstance()._isTutorial)
		{
			yield return new WaitForSeconds(1f);
			this.SetOnOffGameUI(true, true);
			this.SetOnOffCollectionUI(true);
		}
		else
		{
			this.SetTutorialGameUI();
			this._gameUIAnchor.gameObject.SetActive(true);
		}
		yield return new WaitForSeconds(2f);
		if (!GameManager.GetSharedInstance()._isTutorial)
		{
			this.SetOnOffCollectionUI(false);
		}
	}

	/// <summary>
	/// The bars ease linearly over 1 s to ±321 when turning on and out to ±420 when turning off.
	/// Only the bottom bar's off tween carries the callback that deactivates the anchor.
	/// </summary>
	public void SetOnOffCinematicUI(bool isOn)
	{
		if (isOn)
		{
			this._cinematicUIAnchor.gameObject.SetActive(true);
			Vector3 targetPos = LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0f, 321f, 0f), LandScapeUIUtility.AlignmentType.Alignment_Top);
			TweenManager.GetSharedInstance().PositionEase(this._topCinematicSprite.gameObject, TweenManager.EaseType.Linear, targetPos, 1f, true, false, null, null);
			targetPos = LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0f, -321f, 0f), LandScapeUIUtility.AlignmentType.Alignment_Bottom);
			TweenManager.GetSharedInstance().PositionEase(this._bottomCinematicSprite.gameObject, TweenManager.EaseType.Linear, targetPos, 1f, true, false, null, null);
		}
		else
		{
			Vector3 targetPos = LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0f, 420f, 0f), LandScapeUIUtility.AlignmentType.Alignment_Top);
			TweenManager.GetSharedInstance().PositionEase(this._topCinematicSprite.gameObject, TweenManager.EaseType.Linear, targetPos, 1f, true, false, null, null);
			targetPos = LandScapeUIUtility.GetConvertedIMaxPosition(new Vector3(0f, -420f, 0f), LandScapeUIUtility.AlignmentType.Alignment_Bottom);
			TweenManager.GetSharedInstance().PositionEase(this._bottomCinematicSprite.gameObject, TweenManager.EaseType.Linear, targetPos, 1f, true, false, new EventHandler(this.CinematicUIOffEvent), null);
		}
	}

	private void CinematicUIOffEvent(object obj)
	{
		this._cinematicUIAnchor.gameObject.SetActive(false);
	}

	public void SetOnOffSceneChangeCinematic(bool isOn)
	{
		base.StartCoroutine(this.SceneChangeCinemaicCoroutine(isOn));
	}

	/// <summary>
	/// Showing fades the centre cover in over 0.1 s right away. Hiding waits 0.5 s, fades it out,
	/// jumps the mission circle animation to its last frame, and disables the sprite 0.1 s later.
	/// </summary>
	private IEnumerator SceneChangeCinemaicCoroutine(bool isOn)
	{
		if (isOn)
		{
			this._centerCinematicSprite.enabled = true;
			TweenAlpha.Begin(this._centerCinematicSprite.gameObject, 0.1f, 1f);
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
			TweenAlpha.Begin(this._centerCinematicSprite.gameObject, 0.1f, 0f);
			this._missionClearFX.animation["fx_Mission_Circle"].time = this._missionClearFX.animation["fx_Mission_Circle"].length;
			yield return new WaitForSeconds(0.1f);
			this._centerCinematicSprite.enabled = false;
		}
	}

	/// <summary>
	/// Spawns a "+value" label at the UI centre, scaled uniformly by scale, and hands it to the arc
	/// coroutine, which later destroys it.
	/// </summary>
	public void PlayGetGoldUIEffect(int goldValue, float scale = 2f)
	{
		GameObject coinLabel = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Effect/GetCoinLabel")) as GameObject;
		coinLabel.transform.parent = this._gameUIAnchor.transform;
		coinLabel.transform.localScale = new Vector3(scale, scale, scale);
		coinLabel.transform.localPosition = new Vector3(0f, -50f, -50f);
		coinLabel.GetComponent<UILabel>().text = "+" + goldValue;
		base.StartCoroutine(this.GetGoldUICoroutine(coinLabel));
	}

	/// <summary>
	/// Moves the label along a ballistic arc, x = V cos(a) t and y = V sin(a) t - 1250 t², for 1.5
	/// s of scaled time, then destroys it. Random.Range with ints never returns 10, so a is 95 to
	/// 104 degrees (drifting left) or 75 to 84 (drifting right). For a = 75 at t = 0.5, x is about
	/// 142 and y about 219; the peak comes near t = 0.43, and by t = 1.5 y is about -1219.
	/// </summary>
	private IEnumerator GetGoldUICoroutine(GameObject uiObj)
	{
		float V = 1100f;
		Vector3 startPos = new Vector3(0f, -50f, -50f);
		float time = 0f;
		float angle = (UnityEngine.Random.value <= 0.5f) ? (95f + UnityEngine.Random.Range(0, 10)) : (75f + UnityEngine.Random.Range(0, 10));
		while (time < 1.5f)
		{
			float posX = V * Mathf.Cos(angle * Mathf.Deg2Rad) * time;
			float posY = V * Mathf.Sin(angle * Mathf.Deg2Rad) * time - 1250f * time * time;
			uiObj.transform.localPosition = new Vector3(startPos.x + posX, startPos.y + posY, -50f);
			time += Time.deltaTime;
			yield return null;
		}
		UnityEngine.Object.Destroy(uiObj);
	}

	public void PlayGetGoldCashEffect(bool isGold)
	{
		base.StartCoroutine(this.PlayGetGoldCashEffectCoroutine(isGold));
	}

	/// <summary>
	/// Pulses the coin or cash icon to 1.3 scale and back, 0.15 s each way. The grow tween is
	/// stopped before the shrink starts, so the two never run together.
	/// </summary>
	private IEnumerator PlayGetGoldCashEffectCoroutine(bool isGold)
	{
		GameObject go = (!isGold) ? this._cashSprite.gameObject : this._goldSprite.gameObject;
		TweenManager.GetSharedInstance().ScaleEase(go, TweenManager.EaseType.EaseOutQuad, new Vector3(1.3f, 1.3f, 1.3f), 0.15f, false, null);
		yield return new WaitForSeconds(0.15f);
		TweenManager.GetSharedInstance().ScaleEaseStop(go);
		TweenManager.GetSharedInstance().ScaleEase(go, TweenManager.EaseType.EaseOutQuad, Vector3.one, 0.15f, false, null);
	}

	/// <summary>
	/// If the bike at unlock index 5 is in the Master state, the trial flag is set first, which
	/// skips the trial branch below. Otherwise, when the theme index is 4 or higher and the flag is
	/// unset, this call sets the flag, brings up the trial controller and hides the game UI instead
	/// of touching the revive panel, whether isOn is true or false.
	/// </summary>
	public void SetOnOffReviveUI(bool isOn, bool isSetTime = true)
	{
		if (GameDataManager.GetBikeUnlockState(5) == ShopUIController.BikeUnlockState.Master)
		{
			GameDataManager.SetIsHoverStarTrial(true);
		}
		int themeIndex = (int)BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		if (themeIndex >= 4 && !GameDataManager.GetIsHoverStarTrial())
		{
			GameDataManager.SetIsHoverStarTrial(true);
			HoverStarTrialUIController.GetSharedInstance();
			this.SetOnOffGameUI(false, false);
		}
		else
		{
			// A fresh offer restarts the timer at 5.9 s (the label shows 5) and registers the
			// back-button handler. It shows the cost for the current revive count, and shows the
			// revive gadget stock only when gadget 2 is held.
			if (isOn && isSetTime)
			{
				this._reviveTime = 5.9f;
				this._reviveCountLabel.text = string.Empty + (int)this._reviveTime;
				BackButtonEventManager.GetSharedInstance().AddEventHandler(new EventHandler(this.BackButtonReviveEvent));
				this._reviveCostLabel.text = string.Empty + Constants._reviveCost[CharacterInfoManager.GetSharedInstance()._reviveCount];
				if (GameDataManager.GetGadgetCount(2) > 0)
				{
					this._reviveUIObject.transform.Find("Item_Rebirth_On").gameObject.SetActive(true);
					this._reviveGadgetQuantityLabel.text = GameDataManager.GetGadgetCount(2).ToString();
				}
				else
				{
					this._reviveUIObject.transform.Find("Item_Rebirth_On").gameObject.SetActive(false);
				}
			}
			// _isReviveWait is set before SetOnOffGameUI runs, so that call sees the new state and
			// keeps the top bar hidden while the offer is up.
			this._isReviveWait = isOn;
			this.SetOnOffGameUI(!isOn, false);
			this._reviveUIObject.SetActive(isOn);
			this._reviveUIObject.transform.localPosition = Vector3.zero;
			// The first revive offers both the cash and the ad buttons. Later revives centre the
			// cash button horizontally and hide the ad button, which also makes Update start
			// pulsing the cash button.
			if (CharacterInfoManager.GetSharedInstance()._reviveCount == 0)
			{
				this._reviveButton.gameObject.SetActive(true);
				this._reviveVungleButton.gameObject.SetActive(true);
			}
			else
			{
				this._reviveButton.gameObject.SetActive(true);
				this._reviveButton.transform.localPosition = new Vector3(0f, this._reviveButton.transform.localPosition.y, 0f);
				this._reviveVungleButton.gameObject.SetActive(false);
			}
			// The shop open and close handlers are added on every call, whether showing or hiding.
			GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(isOn, false);
			GoldAndCashUIPanelController.GetSharedInstance().AddInAppPopupOpenEvent(new EventHandler(this.InAppOpenDelegate));
			GoldAndCashUIPanelController.GetSharedInstance().AddInAppPopupCloseEvent(new EventHandler(this.InAppCloseDelegate));
		}
	}

	public bool GetIsReviveWait()
	{
		return this._isReviveWait;
	}

	/// <summary>
	/// If cash is short, the timer resets to 5.9 s and _isInAppShopOpen pauses it until the shop's
	/// close callback clears the flag. Otherwise the cost is paid, the panel closes, the game
	/// revives and the back-button handlers are cleared. _reviveCount is incremented last, so the
	/// cost, the button layout and the first-revive analytics all see the count from before this
	/// revive.
	/// </summary>
	private void ProcessReviveButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		if (GameDataManager.GetCash() < Constants._reviveCost[CharacterInfoManager.GetSharedInstance()._reviveCount])
		{
			this._reviveTime = 5.9f;
			this._reviveCountLabel.text = string.Empty + (int)this._reviveTime;
			this._isInAppShopOpen = true;
			PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Money", "GameContinueTry", "MoneyShopOpen");
			InAppPopupUIController.GetSharedInstance().SetOnUI(InAppPopupUIController.PurchaseRoute.GameContinueTry, InAppPopupUIController.IAP_TabState.CashTab, new EventHandler(this.InAppCloseDelegate));
		}
		else
		{
			GameDataManager.SetCash(GameDataManager.GetCash() - Constants._reviveCost[CharacterInfoManager.GetSharedInstance()._reviveCount]);
			this.SetOnOffReviveUI(false, true);
			GameManager.GetSharedInstance().Revive(false);
			BackButtonEventManager.GetSharedInstance().ClearEventHandler();
			if (CharacterInfoManager.GetSharedInstance()._reviveCount == 0)
			{
				PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle", "Cash", "ReviveAd");
			}
			CharacterInfoManager.GetSharedInstance()._reviveCount++;
		}
	}

	/// <summary>
	/// Resets the timer and freezes game time while the ad plays. Update counts down with scaled
	/// delta time, so a time scale of 0 also holds the revive countdown.
	/// </summary>
	private void ProcessReviveVungleButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		this._reviveTime = 5.9f;
		this._reviveCountLabel.text = string.Empty + (int)this._reviveTime;
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(base.transform, true);
		Time.timeScale = 0f;
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle_All");
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle_Revive");
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle", "ReviveAd", "ReviveAd");
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle", "ReviveAd", "Portion");
		PlugInManager.GetInstance().PlayVungleAd(new EventHandler(this.ProcessStartView), new EventHandler(this.ProcessCompletedView));
	}

	private void ProcessStartView(object obj)
	{
		AudioManager.GetSharedInstance().PauseBGM();
		CameraController.GetSharedInstance().SetOnOffListenerNode(false);
	}

	/// <summary>
	/// The ad plugin reports its result as a string, and only "true" revives the player and
	/// restores normal time. Any other result keeps time frozen and shows a no-content popup; that
	/// popup's close handler sets the time scale back to 1, so the countdown resumes from 5.9 s.
	/// </summary>
	private void ProcessCompletedView(object obj)
	{
		string text = (string)obj;
		AudioManager.GetSharedInstance().ResumeBGM();
		CameraController.GetSharedInstance().SetOnOffListenerNode(true);
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(base.transform, false);
		if (text == "true")
		{
			Time.timeScale = 1f;
			this.SetOnOffReviveUI(false, true);
			GameManager.GetSharedInstance().Revive(false);
			CharacterInfoManager.GetSharedInstance()._reviveCount++;
			BackButtonEventManager.GetSharedInstance().ClearEventHandler();
		}
		else
		{
			Time.timeScale = 0f;
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("AD_NO_CONTENT", "AD_NO_CONTENT_INFO", new EventHandler(this.NoContentsPopupCloseEvent), null, null, null, true);
		}
	}

	private void NoContentsPopupCloseEvent(object obj)
	{
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Shop callbacks: the close callback here clears the pause flag so the countdown resumes, and
	/// the open callback below resets the timer to 5.9 s and pauses it.
	/// </summary>
	private void InAppCloseDelegate(object obj)
	{
		this._isInAppShopOpen = false;
	}

	private void InAppOpenDelegate(object obj)
	{
		this._reviveTime = 5.9f;
		this._reviveCountLabel.text = string.Empty + (int)this._reviveTime;
		this._isInAppShopOpen = true;
	}

	/// <summary>
	/// Each back press removes one second and re-registers this handler while time remains, so
	/// repeated presses keep shortening the offer. Once time is at or below zero the handler is not
	/// re-registered, and Update ends the offer when the time falls below zero.
	/// </summary>
	private void BackButtonReviveEvent(object obj)
	{
		this._reviveTime -= 1f;
		if (this._reviveTime > 0f)
		{
			BackButtonEventManager.GetSharedInstance().AddEventHandler(new EventHandler(this.BackButtonReviveEvent));
		}
	}

	/// <summary>
	/// Tapping the background takes one second off the timer; starting from 5.9, three taps leave
	/// 2.9.
	/// </summary>
	private void ProcessReviveSkipButton(GameObject uiObject)
	{
		this._reviveTime -= 1f;
	}

	/// <summary>
	/// Returns a popped notification row to its parked position and resets its label's pivot,
	/// alpha, scale and offset, undoing the pop animation so the pool can show the row again.
	/// </summary>
	private void InteractionUIPopTweenEnd(object obj)
	{
		GameObject uiObject = obj as GameObject;
		uiObject.transform.localPosition = new Vector3(-460f, 182f, 0f);
		UILabel positiveLabel = uiObject.transform.Find("PositiveLabel").GetComponent<UILabel>();
		positiveLabel.pivot = UIWidget.Pivot.Left;
		positiveLabel.alpha = 1f;
		positiveLabel.transform.localScale = Vector3.one;
		positiveLabel.transform.localPosition = new Vector3(88f, 2f, 0f);
	}

	public Vector3 GetGoldUIPos()
	{
		return this._goldSprite.transform.position;
	}

	public Vector3 GetCashUIPos()
	{
		return this._cashSprite.transform.position;
	}

	/// <summary>
	/// When the app is suspended outside the tutorial, an active run is paused as if the pause
	/// button were pressed, with the music paused too. The stage-exit analytics event is sent
	/// whatever the game state; with a theme value of 2 the label is "Stage_3_" followed by the
	/// theme's enum name.
	/// </summary>
	private void OnApplicationPause(bool isOn)
	{
		if (!GameManager.GetSharedInstance()._isTutorial && isOn)
		{
			if (GameManager.GetSharedInstance().GetGameState() == GameManager.GameState.Playing)
			{
				AudioManager.GetSharedInstance().PauseBGM();
				PauseUIController.GetSharedInstance().SetOnOff(true, this._distanceLabel.text);
				this.SetOnOffUIPanel(false);
			}
			BackgroundManager.BackgroundTheme backgroundTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
			PlugInManager.GetInstance().FlurryLogEventSend("StagePlay", string.Concat(new object[]
			{
				"Stage_",
				(int)(backgroundTheme + 1),
				"_",
				backgroundTheme
			}), "Stage_Exit");
		}
	}

	private void Update()
	{
		// Revive countdown: the label shows the whole seconds left before this frame's decrement,
		// and the ring fills by the fraction of 5.9 s remaining. Once time drops below zero, the
		// offer closes, the game UI is hidden, the game camera is turned off, and the results
		// screen receives the run's distance, gold and cash.
		if (this._isReviveWait && !this._isInAppShopOpen)
		{
			this._reviveCountLabel.text = string.Empty + (int)this._reviveTime;
			this._reviveTime -= Time.deltaTime;
			this._reviveProgressSprite.fillAmount = this._reviveTime / 5.9f;
			if (this._reviveTime < 0f)
			{
				this.SetOnOffReviveUI(false, true);
				this.SetOnOffGameUI(false, false);
				CameraController.GetSharedInstance().camera.enabled = false;
				GameUIController.GetSharedInstance().SetUICameraSolidColor();
				GameManager.GetSharedInstance().SetGameState(GameManager.GameState.ResultAction);
				ResultUIController.GetSharedInstance().SetResultInfo((int)GameManager.GetSharedInstance().GetRunDistance(), GameManager.GetSharedInstance().GetEarnedGold(), GameManager.GetSharedInstance().GetEarnedCash());
			}
			// With the ad button hidden, as on every revive after the first, the cash button
			// pulses: its scale is 1.1 + 0.1 sin(5t), swinging between 1.0 and 1.2.
			if (!this._reviveVungleButton.gameObject.activeInHierarchy)
			{
				this._reviveButton.transform.localScale = new Vector3(1f + Mathf.Sin(this._reviveTime * 5f) * 0.1f + 0.1f, 1f + Mathf.Sin(this._reviveTime * 5f) * 0.1f + 0.1f, 1f);
			}
		}
		// Low-health blink: the overlay ramps between alpha 0 and 0.7 at 3 per second, about 0.23
		// s each way, and the heart icon swaps every 0.1 s.
		if (this._isHealthPointLowWarning)
		{
			if (!this._isFadeIn)
			{
				this._hpWarningSprite.alpha -= 3f * Time.deltaTime;
				if (this._hpWarningSprite.alpha < 0f)
				{
					this._isFadeIn = true;
				}
			}
			else
			{
				this._hpWarningSprite.alpha += 3f * Time.deltaTime;
				if (this._hpWarningSprite.alpha > 0.7f)
				{
					this._isFadeIn = false;
				}
			}
			if (this._heartReverseTime < 0f)
			{
				this._heartReverseTime = 0.1f;
				this._isHeartReverse = !this._isHeartReverse;
				this._heartSprite.spriteName = ((!this._isHeartReverse) ? "img_play_icon_health" : "img_play_icon_health_warning");
			}
			else
			{
				this._heartReverseTime -= Time.deltaTime;
			}
		}
		if (this._boostEffectGauge.enabled)
		{
			this._boostEffectGauge.alpha -= Time.deltaTime * 4f;
			if (this._boostEffectGauge.alpha < 0f)
			{
				this._boostEffectGauge.enabled = false;
			}
		}
		// Escape first lets BackButtonEventManager handle the press through SetOffLastIndex. Only
		// when that returns false does the tutorial ask whether to quit, or a normal run open the
		// pause panel.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (GameManager.GetSharedInstance()._isTutorial)
			{
				if (!BackButtonEventManager.GetSharedInstance().SetOffLastIndex())
				{
					PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("ANDROID_EXIT", "ANDROID_EXIT_INFO", new EventHandler(this.ExitOkButtonEvent), null, new EventHandler(this.ExitCancelButtonEvent), null, false);
				}
			}
			else if (!BackButtonEventManager.GetSharedInstance().SetOffLastIndex())
			{
				AudioManager.GetSharedInstance().PauseBGM();
				PauseUIController.GetSharedInstance().SetOnOff(true, this._distanceLabel.text);
				this.SetOnOffUIPanel(false);
			}
		}
	}

	private void ExitOkButtonEvent(object obj)
	{
		Application.Quit();
	}

	/// <summary>
	/// Cancelling the quit prompt restores the time scale outside the tutorial when no run is in
	/// play, and re-enables the bike unlock camera if that controller exists.
	/// </summary>
	private void ExitCancelButtonEvent(object obj)
	{
		if (!GameManager.GetSharedInstance()._isTutorial && GameManager.GetSharedInstance().GetGameState() != GameManager.GameState.Playing)
		{
			Time.timeScale = 1f;
		}
		if (BikeUnlockDirectionController.GetSharedInstance() != null)
		{
			BikeUnlockDirectionController.GetSharedInstance().GetCamera().enabled = true;
		}
		this._isOpenPopup = false;
	}
}
