/*
 * Pauses the game by setting Time.timeScale to 0 and shows the run's distance and the current
 * stage's collection progress. SetOnOff(true) fills the labels, lays out the slots, slides them
 * in, silences the listener and music, and registers a back-button handler. The resume button,
 * back button and SetOnOff(false) all lead to CloseUI, which starts the ResumeGame countdown.
 * Timing uses RealTime because scaled time is frozen. The exit button confirms through a popup,
 * then waits 0.2 s, restores the time scale and loads the loading scene.
 */
using UnityEngine;
using System.Collections;

public class PauseUIController : MonoBehaviour {

	private static PauseUIController _sharedInstance;
	
	private GameObject _uiAnchor;

	private UIButton _resumeButton;
	private UIButton _mainButton;
	private UIButton _soundSettingButton;

	private UILabel _currentDistanceLabel;
	
	private UILabel _meterLabel;

	private GameObject _collectionUIAnchor;

	private UISprite _collectionBgSprite;
	private UISprite[] _slotSprite;
	private UISprite[] _collectionSprite;
	private UISprite[] _collectionCircleSprite;
	private UISprite _collectionRewardSprite;
	private UILabel _collectionRewardLabel;

	private UILabel _resumeCountLabel;

	/// <summary>
	/// Goes true in SetOnOff(true) and false in CloseUI, so GetIsPause already reports false while
	/// the countdown still holds time frozen.
	/// </summary>
	private bool _isPause = false;

	/// <summary>
	/// Unscaled seconds elapsed in the current countdown step; reset to zero at each step.
	/// </summary>
	private float _delay = 0f;

	/// <summary>
	/// Returns null until Awake has run on the pause object in the scene; nothing is created here.
	/// </summary>
	public static PauseUIController GetSharedInstance()
	{
		return _sharedInstance;
	}
	
	void Awake()
	{
		_sharedInstance = gameObject.GetComponent<PauseUIController>();

		_uiAnchor = transform.Find("PauseUIAnchor").gameObject;
		
		_resumeButton = _uiAnchor.transform.Find("ResumeButton").GetComponent<UIButton>();
		_mainButton = _uiAnchor.transform.Find("BottomUIAnchor/HomeButton").GetComponent<UIButton>();
		_soundSettingButton = _uiAnchor.transform.Find("BottomUIAnchor/SoundSettingButton").GetComponent<UIButton>();

		_currentDistanceLabel = _uiAnchor.transform.Find("CurrentDistanceLabel").GetComponent<UILabel>();
		_meterLabel = _uiAnchor.transform.Find("CurrentDistanceMeter").GetComponent<UILabel>();

		_collectionUIAnchor = _uiAnchor.transform.Find("BottomUIAnchor/CollectionUIAnchor").gameObject;

		_collectionBgSprite = _collectionUIAnchor.transform.Find("CollectionBackgroundSprite").GetComponent<UISprite>();

		_resumeCountLabel = transform.Find("ResumeTimeLabel").GetComponent<UILabel>();
		
		// Five slots cover the largest theme, ChallengeRoad, whose items use indices 0 to 4.
		_slotSprite = new UISprite[5];
		_collectionSprite = new UISprite[5];
		_collectionCircleSprite = new UISprite[5];
		for(int i = 0; i < 5; i++)
		{
			_slotSprite[i] = _collectionBgSprite.transform.Find("SlotSprite" + i).GetComponent<UISprite>();
			_collectionSprite[i] = _slotSprite[i].transform.Find("CollectionSprite").GetComponent<UISprite>();
			_collectionCircleSprite[i] = _slotSprite[i].transform.Find("CollectingCircleSprite").GetComponent<UISprite>();
		}

		_collectionRewardSprite = _collectionBgSprite.transform.Find("RewardSprite").GetComponent<UISprite>();
		_collectionRewardLabel = _collectionBgSprite.transform.Find("RewardAmoutLabel").GetComponent<UILabel>();

		LandScapeUIUtility.Set_IMAX_UIAlignment(_uiAnchor.transform.Find("BottomUIAnchor").gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		
		UIEventListener.Get(_resumeButton.gameObject).onClick += ProcessResumeButton;
		UIEventListener.Get(_mainButton.gameObject).onClick += ProcessMainButton;
		UIEventListener.Get(_soundSettingButton.gameObject).onClick += ProcessSoundSettingButton;
		
		// Deactivated right after wiring, so the overlay stays hidden until SetOnOff(true).
		gameObject.SetActive(false);
	}
	
	void ProcessResumeButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		// CloseUI removes the back button handler.
		CloseUI(null);
	}
	
	void ProcessMainButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("EXIT", "EXIT_INFO", new EventHandler(GoToMain));
	}

	void GoToMain(object obj)
	{
		BackgroundManager.BackgroundTheme bgTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		PlugInManager.GetInstance().FlurryLogEventSend("StageClear", "Exit", ((int)bgTheme + 1) + "_" + bgTheme.ToString());
		
		StartCoroutine(GoToMainCoroutine());
	}

	IEnumerator GoToMainCoroutine()
	{
		float duration = 0f;
		// The 0.2 s is counted in unscaled time because the time scale is still 0 here; a scaled
		// wait would never finish.
		while(duration < 0.2f)
		{
			duration += RealTime.deltaTime;
			yield return null;
		}
		
		// Time.timeScale is global and survives scene loads, so the next scene would start frozen
		// without this.
		Time.timeScale = 1f;
		
		Application.LoadLevel("MainLoadingScene");
	}
	
	void ProcessSoundSettingButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		SoundSettingUIController.GetSharedInstance().SetOnOffSoundSettingUI(true);
	}

	public void SetOnOff(bool isOn, string distance)
	{
		// Stops a countdown still running from an earlier close, so pausing again mid-countdown
		// cannot be undone by it. The name form matches the StartCoroutine("ResumeGame") in
		// CloseUI.
		StopCoroutine("ResumeGame");

		if(isOn)
		{
			_currentDistanceLabel.text = distance;
			
			_currentDistanceLabel.transform.localPosition = new Vector3(-30f, -25f, 0f);
			
			// Puts the unit label just right of the distance text: a printed width of 120 gives x
			// = 63.
			float labelWidth = _currentDistanceLabel.printedSize.x * 0.5f;
			_meterLabel.transform.localPosition = new Vector3(labelWidth + 3f, -28f, 0f);
			
			_isPause = true;
			_resumeCountLabel.enabled = false;
			Time.timeScale = 0f;

			_uiAnchor.SetActive(true);

			transform.localPosition = Vector3.zero;
			gameObject.SetActive(true);

			SetCollectionUI();

			// Slides the collection strip up from y = -200 to its rest position over 0.3 s.
			TweenManager.GetSharedInstance().PositionEase(_collectionUIAnchor, TweenManager.EaseType.EaseOutQuint, new Vector3(0f, -200f, 0f), 
			                                              Vector3.zero, 0.3f, true, true);
			
			CameraController.GetSharedInstance().SetOnOffListenerNode(false);
			
			AudioManager.GetSharedInstance().PauseBGM();
			
			// Each pause adds a handler; CloseUI removes it.
			BackButtonEventManager.GetSharedInstance().AddEventHandler(new EventHandler(CloseUI));
		}
		else
		{
			// Closing goes through CloseUI, so it also removes the back-button handler and starts
			// the countdown.
			CloseUI(null);
		}
	}

	/// <summary>
	/// Hides only the anchor. The root stays active and the time scale stays 0 until ResumeGame
	/// finishes.
	/// </summary>
	void CloseUI(object obj)
	{
		_isPause = false;
		_uiAnchor.SetActive(false);
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(new EventHandler(CloseUI));

		// Started by name so SetOnOff can stop it with StopCoroutine.
		StartCoroutine("ResumeGame");
	}
	
	public bool GetIsPause()
	{
		return _isPause;
	}
	
	/// <summary>
	/// Shows 3, 2 and 1, each for one second of unscaled time, then restores time, audio and UI.
	/// </summary>
	IEnumerator ResumeGame()
	{
		_delay = 0f;
		_resumeCountLabel.enabled = true;
		_resumeCountLabel.text = "3";
		while(_delay < 1f)
		{
			_delay += RealTime.deltaTime;
			yield return null;
		}
		
		_delay = 0f;
		_resumeCountLabel.text = "2";
		while(_delay < 1f)
		{
			_delay += RealTime.deltaTime;
			yield return null;
		}
		
		_delay = 0f;
		_resumeCountLabel.text = "1";
		while(_delay < 1f)
		{
			_delay += RealTime.deltaTime;
			yield return null;
		}
		
		_delay = 0f;
		_resumeCountLabel.text = "0";

		Time.timeScale = 1f;
		CameraController.GetSharedInstance().SetOnOffListenerNode(true);
		AudioManager.GetSharedInstance().ResumeBGM();
		
		// A revive prompt pending at pause time is shown again only now that time runs.
		if(GameUIController.GetSharedInstance().GetIsReviveWait()) {
			GameUIController.GetSharedInstance().SetOnOffReviveUI(true, false);
		}

		_resumeCountLabel.enabled = false;
		// Moved off-screen to x = 3000 and deactivated; SetOnOff(true) moves it back to zero.
		transform.localPosition = new Vector3(3000f, 0f, 0f);
		gameObject.SetActive(false);

		GameUIController.GetSharedInstance().SetOnOffUIPanel(true);

		
	}

	/// <summary>
	/// Fills the slots with the current theme's items and sizes the strip to fit. Any theme not
	/// listed keeps collCount at 0, which hides every slot and leaves a 90-wide background.
	/// </summary>
	void SetCollectionUI()
	{
		int collCount = 0;

		BackgroundManager.BackgroundTheme bgTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();

		switch(bgTheme)
		{
		case BackgroundManager.BackgroundTheme.WheatField:

			collCount = 2;

			SetSlotUI(bgTheme, 0, CollectionItemController.CollectionItemType.Cow);
			SetSlotUI(bgTheme, 1, CollectionItemController.CollectionItemType.Hippo);
	
			break;
		case BackgroundManager.BackgroundTheme.JungleForest:

			collCount = 2;

			SetSlotUI(bgTheme, 0, CollectionItemController.CollectionItemType.Banana);
			SetSlotUI(bgTheme, 1, CollectionItemController.CollectionItemType.Mask);
		
			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			
			collCount = 3;
			
			SetSlotUI(bgTheme, 0, CollectionItemController.CollectionItemType.Crab);
			SetSlotUI(bgTheme, 1, CollectionItemController.CollectionItemType.Hat);
			SetSlotUI(bgTheme, 2, CollectionItemController.CollectionItemType.Pincers);

			break;
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:

			collCount = 3;

			SetSlotUI(bgTheme, 0, CollectionItemController.CollectionItemType.Crystal);
			SetSlotUI(bgTheme, 1, CollectionItemController.CollectionItemType.Dragon);
			SetSlotUI(bgTheme, 2, CollectionItemController.CollectionItemType.TNT);

			break;
		case BackgroundManager.BackgroundTheme.SnowStorm:

			collCount = 4;

			SetSlotUI(bgTheme, 0, CollectionItemController.CollectionItemType.Rudolf);
			SetSlotUI(bgTheme, 1, CollectionItemController.CollectionItemType.Santa_Hat);
			SetSlotUI(bgTheme, 2, CollectionItemController.CollectionItemType.Santa_Stocking);
			SetSlotUI(bgTheme, 3, CollectionItemController.CollectionItemType.Snowman);

			break;
		case BackgroundManager.BackgroundTheme.HalloweenFestival:

			collCount = 4;

			SetSlotUI(bgTheme, 0, CollectionItemController.CollectionItemType.Candy);
			SetSlotUI(bgTheme, 1, CollectionItemController.CollectionItemType.Scream);
			SetSlotUI(bgTheme, 2, CollectionItemController.CollectionItemType.Turkey);
			SetSlotUI(bgTheme, 3, CollectionItemController.CollectionItemType.Witch_Hat);

			break;
		case BackgroundManager.BackgroundTheme.ChallengeRoad:

			collCount = 5;
			SetSlotUI(bgTheme, 0, CollectionItemController.CollectionItemType.Flashlight);
			SetSlotUI(bgTheme, 1, CollectionItemController.CollectionItemType.Handcuffs);
			SetSlotUI(bgTheme, 2, CollectionItemController.CollectionItemType.Hotdog);
			SetSlotUI(bgTheme, 3, CollectionItemController.CollectionItemType.Map);
			SetSlotUI(bgTheme, 4, CollectionItemController.CollectionItemType.Megaphone);

			break;
		}

		// The background is 90 plus 82 per slot: 3 slots give 336.
		_collectionBgSprite.SetDimensions(90 + collCount * 82, 86);
		for(int i = 0; i < 5; i++)
		{
			if(i < collCount)
			{
				_slotSprite[i].gameObject.SetActive(true);
				// Slots are 82 apart starting half the row to the left; for 3 slots x = -123, -41
				// and 41.
				_slotSprite[i].transform.localPosition = new Vector3(collCount * 82 * -0.5f + i * 82, 0f, 0f);
			}
			else
			{
				_slotSprite[i].gameObject.SetActive(false);
			}
		}
		
		// The reward sits 3 units past half the row: 126 for 3 slots.
		_collectionRewardSprite.transform.localPosition = new Vector3(collCount * 82 * 0.5f + 3f, 0f, 0f);
		_collectionRewardLabel.transform.localPosition = new Vector3(collCount * 82 * 0.5f + 3f, -24f, 0f);

		// Both Constants arrays are indexed by the theme's integer value, so each needs an entry
		// for every theme. True shows the coin icon, false the cash icon.
		_collectionRewardSprite.spriteName = (Constants._isCollectionRewardType[(int)bgTheme]) ? "img_play_icon_coin_xlarge" : "img_play_icon_cash_xlarge";
		_collectionRewardLabel.text = Constants._collectionReward[(int)bgTheme].ToString();
	}

	void SetSlotUI(BackgroundManager.BackgroundTheme theme, int slotIndex, CollectionItemController.CollectionItemType collType)
	{
		// The name is the theme value plus one and the item name; value 4 with Crystal gives
		// "Coll_Stage5_Crystal".
		_collectionSprite[slotIndex].spriteName = "Coll_Stage" + ((int)theme + 1) + "_" + collType.ToString();
		_collectionSprite[slotIndex].MakePixelPerfect();

		bool isCollecting = CharacterInfoManager.GetSharedInstance().GetIsCollecting(theme, collType);
		// Uncollected items are drawn black and collected ones white with their circle shown.
		_collectionSprite[slotIndex].color = (isCollecting) ? Color.white : Color.black;
		
		_collectionCircleSprite[slotIndex].enabled = isCollecting;
	}
}
