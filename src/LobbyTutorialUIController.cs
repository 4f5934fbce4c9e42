/*
 * Drives the lobby item tutorial overlay, a lazily created singleton panel that shows a gadget
 * button, then a next button with pulsing tap-guide rings, and finally hands off to stage
 * selection. SetOnOff toggles visibility, parks the panel off-screen when hidden and registers a
 * back-button handler when shown. Back and skip both end the tutorial through BackButtonEvent.
 * _isLobbyTutorialStart records whether the gadget step was reached, so only an early exit is
 * logged as a full skip.
 */
using UnityEngine;
using System.Collections;

public class LobbyTutorialUIController : MonoBehaviour
{
	private static LobbyTutorialUIController _sharedInstance = null;

	private UIButton _lobbyTutorialGadgetButton;
	private UIButton _lobbyTutorialNextButton;
	private UISprite[] _tapGuideCircleSprite;

	private UIButton _skipButton;

	private float _tweenDuration;
	private int _currGuideSpriteIndex;

	private bool _isLobbyTutorialStart;

	/// <summary>
	/// On first call, creates the panel from the LobbyTutorialUI prefab, parented under the shop
	/// UI, parked at x = 3000 and inactive. Unity defers Awake on an inactive object, so the button
	/// fields are filled only once SetOnOff(true) first activates it.
	/// </summary>
	public static LobbyTutorialUIController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject lobbyTutorialPrefab = (GameObject)Instantiate(Resources.Load("Prefab/UI/LobbyTutorialUI"));
			lobbyTutorialPrefab.transform.parent = ShopUIController.GetSharedInstance().transform;
			lobbyTutorialPrefab.transform.localPosition = new Vector3(3000.0f, 0.0f, 0.0f);
			lobbyTutorialPrefab.transform.localScale = Vector3.one;

			lobbyTutorialPrefab.SetActive(false);

			_sharedInstance = lobbyTutorialPrefab.AddComponent<LobbyTutorialUIController>();
		}

		return _sharedInstance;
	}

	void Awake()
	{
		_lobbyTutorialGadgetButton = transform.Find("LobbyTutorialGadgetButton").GetComponent<UIButton>();
		LandScapeUIUtility.Set_IMAX_UIAlignment(_lobbyTutorialGadgetButton.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		UIEventListener.Get(_lobbyTutorialGadgetButton.gameObject).onClick += ProcessLobbyTutorialGadgetButton;

		_lobbyTutorialNextButton = transform.Find("LobbyTutorialNextButton").GetComponent<UIButton>();
		UIEventListener.Get(_lobbyTutorialNextButton.gameObject).onClick += ProcessLobbyTutorialNextButton;

		_skipButton = transform.Find("Button_Skip").GetComponent<UIButton>();
		LandScapeUIUtility.Set_IMAX_UIAlignment(_skipButton.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		UIEventListener.Get(_skipButton.gameObject).onClick += ProcessSkipButton;

		// These are TapGuideCircle0 to TapGuideCircle2 under the next button, which Update cycles
		// through by index.
		_tapGuideCircleSprite = new UISprite[3];
		for(int i=0; i<3; i++)
		{
			_tapGuideCircleSprite[i] = _lobbyTutorialNextButton.transform.Find("Background/TapGuideCircle" + i).GetComponent<UISprite>();
		}
	}

	/// <summary>
	/// Showing moves the panel to the origin and registers BackButtonEvent. Hiding only deactivates
	/// the panel and moves it to x = 5000, leaving handler removal to the callers.
	/// </summary>
	public void SetOnOff(bool isOn)
	{
		if(isOn == true)
		{
			gameObject.SetActive(true);
			transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

			BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonEvent);
		}
		else
		{
			gameObject.SetActive(false);
			transform.localPosition = new Vector3(5000.0f, 0.0f, 0.0f);
		}
	}

	private void BackButtonEvent(object obj)
	{
		ShopUIController.GetSharedInstance().SetLobbyTutorialClear();
		SetOnOff(false);
		GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(true);

		// Only the gadget button sets _isLobbyTutorialStart, so the all-skip event is logged only
		// when the tutorial is left before that first step.
		if(_isLobbyTutorialStart == false)
		{
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "ItemTutorial_AllSkip", "ItemTutorial");
		}
	}

	private void ProcessSkipButton(GameObject uiObject)
	{
		BackButtonEvent(null);
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonEvent);
	}

	private void ProcessLobbyTutorialNextButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		transform.Find("BackgroundButton/Background").localScale = Vector3.zero;
		_lobbyTutorialNextButton.gameObject.SetActive(false);

		GameDataManager.SetSelectedBikeIndex(0);
		ShopUIController.GetSharedInstance().StartUIExit();

		PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "ItemTutorial4_PlayButton", "ItemTutorial");

		// Stage selection opens 0.3 s after the shop exit starts, and this panel hides itself only
		// after the stage and shop tutorial settings are applied.
		StartCoroutine(DelayStageUIOn());
	}

	IEnumerator DelayStageUIOn()
	{
		yield return new WaitForSeconds(0.3f);

		StageSelectUIController.GetSharedInstance().SetOnOff(true);
		StageSelectUIController.GetSharedInstance().LobbyTutorialSetting();
		ShopUIController.GetSharedInstance().LobbyTutorialSetting();
		SetOnOff(false);
	}

	private void ProcessLobbyTutorialGadgetButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		_lobbyTutorialGadgetButton.gameObject.SetActive(false);
		SetOnOff(false);

		_lobbyTutorialNextButton.gameObject.SetActive(true);
		GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(false);
		GadgetShopUIController.GetSharedInstance().SetOnOffItemShop(true);

		_isLobbyTutorialStart = true;

		PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "ItemTutorial1_TapItem", "ItemTutorial");

		// Once the item shop is open, the back button no longer ends the tutorial.
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonEvent);
	}

	void Update()
	{
		if(_lobbyTutorialNextButton.gameObject.activeInHierarchy == true)
		{
			_tweenDuration += Time.deltaTime;
			// Every 0.8 s the next ring is reset to full alpha and scale 0.9, then grown to 3.0
			// and faded out over 1.5 s. With three rings in rotation, each ring restarts every 2.4
			// s, after its 1.5 s tween has ended.
			if(_tweenDuration > 0.8f)
			{
				_tapGuideCircleSprite[_currGuideSpriteIndex].alpha = 1.0f;
				_tapGuideCircleSprite[_currGuideSpriteIndex].transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				TweenManager.GetSharedInstance().ScaleEase(_tapGuideCircleSprite[_currGuideSpriteIndex].gameObject,
				                                           TweenManager.EaseType.Linear,
				                                           new Vector3(0.9f, 0.9f, 0.9f),
				                                           new Vector3(3.0f, 3.0f, 3.0f),
				                                           1.5f);
				TweenAlpha.Begin(_tapGuideCircleSprite[_currGuideSpriteIndex].gameObject, 1.5f, 0f);

				_currGuideSpriteIndex++;
				if(_currGuideSpriteIndex > 2)
				{
					_currGuideSpriteIndex = 0;
				}

				_tweenDuration = 0.0f;
			}
		}
	}
}
