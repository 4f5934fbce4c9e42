/*
 * Drives the end-of-run result screen. It builds itself from a prefab on first request and caches
 * its child widgets in Awake. When SetResultInfo receives the run's distance and earnings, it
 * saves progress, sends analytics events and starts the ResultUIAction coroutine. That coroutine
 * saves bike mastery and best score first, then animates the distance count, mastery gauge, unlock
 * popups, coin and cash fly-ins, the new-record banner and the daily-quest clear, before sliding
 * in the bottom buttons and possibly opening a purchase, bonus or rating popup. Popup waits rely
 * on OK callbacks clearing shared flag fields, and the skip inputs set Time.timeScale to 20 until
 * the coroutine resets it to 1.
 */
using UnityEngine;
using System.Collections;
using System;

public class ResultUIController : MonoBehaviour
{
	/// <summary>
	/// Assigned only in GetSharedInstance, which creates the screen the first time it is requested.
	/// </summary>
	private static ResultUIController	_sharedInstance;
	
	
	private GameObject					_topUIAnchor;
	private GameObject					_centerUIAnchor;
	private GameObject					_bottomUIAnchor;
	
	private GameObject					_centerTopAnchor;
	private GameObject					_centerBottomAnchor;
	
	private UIButton					_backgroundButton;
	
	private UILabel						_distanceLabel;
	private UILabel						_meterTextLabel;
	
	private UISprite					_nextBikeLockSprite;
	private UISprite					_nextBikeSprite;
	
	private UISprite					_rewardSprite;
	private UILabel						_rewardLabel;
	private UISprite					_masterGaugeForegroundSprite;
	private UILabel						_masterPercentageLabel;
	private UISprite					_arrowSprite;
	private UILabel						_masterPercentTextLabel;
	
	private UILabel						_masterDistanceLabel;
	
	private UILabel						_runDistanceLabel;
	private ParticleSystem				_gaugeParticle;
	
	private UILabel						_bestDistanceLabel;
	private UISprite					_bestDistanceSprite;
	
	private UILabel						_earnedGoldLabel;
	private UISprite					_earnedGoldSprite;
	private UILabel						_earnedCashLabel;
	private UISprite					_earnedCashSprite;
	
	private UIButton					_mainButton;
	private UIButton					_retryButton;
	private UIButton					_vungleButton;
	
	private GameObject					_vungleButtonArrowObject;
	private UISprite					_toneDownButtonArrowSprite;
	
	
	/// <summary>
	/// Metres covered in this run only; SetResultInfo subtracts _currDistance from the reported
	/// total distance.
	/// </summary>
	private int							_runDistance;
	private int 						_earnedGold;
	private int							_earnedCash;
	
	/// <summary>
	/// Balances before this run's earnings. Reward steps add to them as rewards are counted, so
	/// AddGoldCoroutine can finish on the running total.
	/// </summary>
	private int							_gold;
	private int							_cash;
	
	/// <summary>
	/// Start distance of the selected stage, _selectedStageIndex * 5000; on stage 2 the run starts
	/// at 10000, and every displayed total adds it back.
	/// </summary>
	private int							_currDistance;
	/// <summary>
	/// Mastery distance stored before this run; the gauge animates up from this value.
	/// </summary>
	private int							_masterDistance;
	/// <summary>
	/// Distance that fills the gauge: the bike's master distance, or its re-master distance for the
	/// Starhover or once the next bike is no longer locked.
	/// </summary>
	private int							_requiredMasterDistance;
	
	private int							_bikeIndex;
	
	/// <summary>
	/// Unlock state read in Awake, before ResultUIAction may save Master; this old value decides
	/// between the unlock popup and the re-master reward.
	/// </summary>
	private ShopUIController.BikeUnlockState _unlockState;
	
	/// <summary>
	/// Best score read in Awake. It is not updated after SetBestScore, so every new-record check in
	/// ResultUIAction compares against the previous best and all of them agree.
	/// </summary>
	private int							_bestScore;
	
	private GameObject					_newRecordUIAnchor;
	
	private GameObject					_unlockDirectionObj;
	private GameObject					_stageSelectUIObj;
	
	private UIButton					_postingButton;
	
	/// <summary>
	/// _isBikeUnlock lets the unlock popup open once; _isBikeUnlockAction is true while it is open
	/// and freezes the gauge timer until ProcessBikeUnlockOKButton clears it.
	/// </summary>
	private bool						_isBikeUnlock, _isBikeUnlockAction;
	/// <summary>
	/// Ensures the re-master reward is paid once, even though the gauge loop stays past the
	/// threshold on many frames.
	/// </summary>
	private bool						_isReMasterRewardGet;
	
	/// <summary>
	/// Set by SetResultInfo when a new stage was reached; during the popup loop it also serves as
	/// the "popup open" flag that ProcessStageUnlockOKButton clears.
	/// </summary>
	private bool						_isNewStageUnlockAction;
	/// <summary>
	/// First stage index to announce: the stored unlock index plus one.
	/// </summary>
	private int							_stageUnlockStartIndex;
	

	private UISprite					_masterKeySprite;
	private UISprite					_presentSprite;
	
	private GameObject					_bikeUnlockEffectObj;
	
	// Daily Quest
	private GameObject					_dailyQuestUI;
	private GameObject					_speechBubbleUIAnchor;
	private UISprite					_speechBubbleSprite;
	private UILabel						_titleLabel;
	private UILabel						_percentLabel;
	private UILabel						_scriptLabel;
	private UISprite					_timeBackgroundSprite;
	private UILabel						_timeLabel;
	private UILabel						_nextTextLabel;
	private UISprite					_clockSprite;
	
	/// <summary>
	/// Countdown to the next SetActiveTime refresh; the first refresh comes after 0.1 s, later ones
	/// every 0.2 s.
	/// </summary>
	private float						_activeTimeRefreshTime = 0.1f;
	
	#region ------------------------------------------------------------------	// Public Fuction
	/// <summary>
	/// Builds the screen from the ResultUIAnchor prefab on first call, parents it under the game
	/// UI's Panel with unit scale and zero offset, and adds this component. Unity runs Awake inside
	/// AddComponent on an active object, so the widgets are cached before the instance is returned.
	/// </summary>
	public static ResultUIController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject newResultUIAnchor = GameObject.Instantiate(Resources.Load("Prefab/UI/ResultUIAnchor")) as GameObject;
			newResultUIAnchor.transform.parent = GameUIController.GetSharedInstance().transform.Find("Panel");
			newResultUIAnchor.transform.localScale = Vector3.one;
			newResultUIAnchor.transform.localPosition = Vector3.zero;
			_sharedInstance = newResultUIAnchor.AddComponent<ResultUIController>();
		}
		return _sharedInstance;
	}
	

	
	/// <summary>
	/// Finds every widget by child path, so renaming a prefab child breaks the lookup here. It also
	/// wires the clicks, reads the bike's mastery data and the stage start distance, and draws the
	/// first distance and gauge before SetResultInfo supplies the run's numbers.
	/// </summary>
	void Awake()
	{
		_topUIAnchor = gameObject.transform.Find("TopUIAnchor").gameObject;
		_centerUIAnchor = gameObject.transform.Find("CenterUIAnchor").gameObject;
		_bottomUIAnchor = gameObject.transform.Find("BottomUIAnchor").gameObject;

		_centerTopAnchor = _centerUIAnchor.transform.Find("TopAnchor").gameObject;
		_centerBottomAnchor = _centerUIAnchor.transform.Find("BottomAnchor").gameObject;

		LandScapeUIUtility.Set_IMAX_UIAlignment(_topUIAnchor, LandScapeUIUtility.AlignmentType.Alignment_Top);
		LandScapeUIUtility.Set_IMAX_UIAlignment(_bottomUIAnchor, LandScapeUIUtility.AlignmentType.Alignment_Bottom);

		_backgroundButton = _centerUIAnchor.transform.Find("BackgroundButton").GetComponent<UIButton>();
		UIEventListener.Get(_backgroundButton.gameObject).onClick += ProcessBackBackgroundButton;
		
		_distanceLabel = _centerTopAnchor.transform.Find("DistanceLabel").GetComponent<UILabel>();
		_meterTextLabel = _centerTopAnchor.transform.Find("MeterLabel").GetComponent<UILabel>();
		
		_postingButton = _centerTopAnchor.transform.Find("PostingButton").GetComponent<UIButton>();
		UIEventListener.Get(_postingButton.gameObject).onClick += ProcessPostingButton;
		// The posting button stays hidden until ResultUIAction reveals it after a new record.
		_postingButton.gameObject.SetActive(false);
		
		_nextBikeSprite = _centerBottomAnchor.transform.Find("MasterProgressUI/NextBikeSprite").GetComponent<UISprite>();
		_nextBikeLockSprite = _centerBottomAnchor.transform.Find("MasterProgressUI/LockSprite").GetComponent<UISprite>();
		
		_rewardSprite = _centerBottomAnchor.transform.Find("MasterProgressUI/RewardSprite").GetComponent<UISprite>();
		_rewardLabel = _centerBottomAnchor.transform.Find("MasterProgressUI/RewardLabel").GetComponent<UILabel>();
		
		_masterGaugeForegroundSprite = _centerBottomAnchor.transform.Find("MasterProgressUI/ForegroundSprite").GetComponent<UISprite>();
		
		_arrowSprite = _masterGaugeForegroundSprite.transform.Find("ArrowSprite").GetComponent<UISprite>();
		
		_masterPercentageLabel = _arrowSprite.transform.Find("MasterLabel").GetComponent<UILabel>();
		_masterPercentTextLabel = _arrowSprite.transform.Find("PercentLabel").GetComponent<UILabel>();
		
		_runDistanceLabel = _masterPercentTextLabel.transform.Find("RunDistanceLabel").GetComponent<UILabel>();
		// The "+N m" label stays hidden until the gauge animation ends.
		_runDistanceLabel.enabled = false;
		
		_gaugeParticle = _arrowSprite.transform.Find("Guage_fx/Particle").particleSystem;
		
		_masterDistanceLabel = _centerBottomAnchor.transform.Find("MasterProgressUI/ProgressDistanceLabel").GetComponent<UILabel>();
		
		_masterKeySprite = _centerBottomAnchor.transform.Find("MasterProgressUI/MasterReward_Icon/Sprite_key").GetComponent<UISprite>();
		_presentSprite = _centerBottomAnchor.transform.Find("MasterProgressUI/MasterReward_Icon/Sprite_Presentbox").GetComponent<UISprite>();
		
		_bestDistanceSprite = _centerBottomAnchor.transform.Find("BestScoreSprite").GetComponent<UISprite>();
		_bestDistanceLabel = _centerBottomAnchor.transform.Find("BestScoreLabel").GetComponent<UILabel>();
		
		_earnedGoldLabel = _centerBottomAnchor.transform.Find("GoldLabel").GetComponent<UILabel>();
		_earnedGoldSprite = _centerBottomAnchor.transform.Find("GoldSprite").GetComponent<UISprite>();
		_earnedCashLabel = _centerBottomAnchor.transform.Find("CashLabel").GetComponent<UILabel>();
		_earnedCashSprite = _centerBottomAnchor.transform.Find("CashSprite").GetComponent<UISprite>();
		
		_mainButton = _bottomUIAnchor.transform.Find("GoToMainButton").GetComponent<UIButton>();
		_retryButton = _bottomUIAnchor.transform.Find("RetryButton").GetComponent<UIButton>();
		_vungleButton = _bottomUIAnchor.transform.Find("bt_Vungle").GetComponent<UIButton>();
		_vungleButtonArrowObject = _vungleButton.transform.Find("Fx_VungleArrow").gameObject;
		
		_toneDownButtonArrowSprite = _centerUIAnchor.transform.Find("ToneDownSprite").GetComponent<UISprite>();
		
		AdCompletedViewRewardUIController.GetSharedInstance().AddRewardView(transform);
		DailyQuestUIController.GetSharedInstance().SetResultActionUI(transform.parent);
		
		// Fixed layout: the main, retry and ad buttons sit 132 units apart on one row.
		_mainButton.transform.localPosition = new Vector3(-132.0f, -238.0f, 0.0f);
		_retryButton.transform.localPosition = new Vector3(0.0f, -238.0f, 0.0f);
		
		_vungleButton.transform.localPosition = new Vector3(132.0f, -238.0f, 0.0f);
		_vungleButton.gameObject.SetActive(true);
		
		_newRecordUIAnchor = _centerUIAnchor.transform.Find("New_Record").gameObject;
		
		UIEventListener.Get(_mainButton.gameObject).onClick += ProcessGoToMainButton;
		UIEventListener.Get(_retryButton.gameObject).onClick += ProcessRetryButton;
		UIEventListener.Get(_vungleButton.gameObject).onClick += ProcessVungleButton;
		
		// Index into the per-bike arrays in Constants; the next bike is _bikeIndex + 1.
		_bikeIndex = PlayerController.GetSharedInstance().GetOriginBikeIndex();
		
		_requiredMasterDistance = Constants._bikeRequiredMasterDistance[_bikeIndex];
		
		// When the next bike is already available, or this is the Starhover, filling the gauge
		// pays a re-master reward instead of unlocking, so the re-master distance applies.
		if(_bikeIndex == (int)ShopUIController.BikeType.Starhover || GameDataManager.GetBikeUnlockState(_bikeIndex + 1) != ShopUIController.BikeUnlockState.Locked)
		{
			_requiredMasterDistance = Constants._reMasterDistance[_bikeIndex];
		}
		
		_masterDistance = GameDataManager.GetBikeMasterDistance(_bikeIndex);
		_unlockState = GameDataManager.GetBikeUnlockState(_bikeIndex);
		_bestScore = GameDataManager.GetBestScore();
		// Each stage begins 5000 m further along, so the label starts from the stage start rather
		// than zero.
		_currDistance = CharacterInfoManager.GetSharedInstance()._selectedStageIndex * 5000;
		
		SetDistanceLabel(_currDistance);
		SetMasterProgress(_masterDistance, _requiredMasterDistance);
		
		// Daily Quest
		_dailyQuestUI = _topUIAnchor.transform.Find("DailyQuestButton").gameObject;
		_speechBubbleUIAnchor = _dailyQuestUI.transform.Find("Frame").gameObject;
		_speechBubbleSprite = _speechBubbleUIAnchor.transform.Find("Sprite_Frame").GetComponent<UISprite>();
		_titleLabel = _dailyQuestUI.transform.Find("Label_Title").GetComponent<UILabel>();
		_percentLabel = _dailyQuestUI.transform.Find("Label_Percent").GetComponent<UILabel>();
		// Places the percent label 15 units right of the title's printed width, at fixed height
		// 72.
		_percentLabel.transform.localPosition = new Vector3(_titleLabel.transform.localPosition.x + _titleLabel.printedSize.x + 15.0f, 72.0f, 0.0f);
		_scriptLabel = _dailyQuestUI.transform.Find("Label_Script").GetComponent<UILabel>();
		_timeBackgroundSprite = _dailyQuestUI.transform.Find("Time/Sprite_bg").GetComponent<UISprite>();
		_timeLabel = _dailyQuestUI.transform.Find("Time/Label_NextTime").GetComponent<UILabel>();
		_nextTextLabel = _dailyQuestUI.transform.Find("Time/Label_Next").GetComponent<UILabel>();
		_clockSprite = _dailyQuestUI.transform.Find("Time/ClockSprite").GetComponent<UISprite>();
		
		// While the animation runs, the back button speeds it up; see BackButtonActionSkipEvent.
		BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonActionSkipEvent);
	}
	
	/// <summary>
	/// Slides the quest button in, pops the speech bubble, widens it and fades in the quest text.
	/// Runs alongside ResultUIAction and is started only when today's quest is not cleared.
	/// </summary>
	IEnumerator DailyQuestUIAction()
	{
		TweenManager.GetSharedInstance().PositionEase(_dailyQuestUI, TweenManager.EaseType.EaseOutQuad, new Vector3(-220.0f, 215.0f, 0.0f), 0.3f, true, false, null);
		yield return new WaitForSeconds(0.3f);
		
		TweenManager.GetSharedInstance().ScaleEase(_speechBubbleUIAnchor, TweenManager.EaseType.EaseOutBack, Vector3.one, 0.2f, false);
		yield return new WaitForSeconds(0.25f);
		
		float duration = 0.0f;
		// Widens the bubble from 44 to 408 pixels with ease-out-quart over 0.3 s; the explicit 408
		// after the loop covers a last frame that stops short of full width.
		while(duration < 0.3f)
		{
			float width = TweenManager.easeOutQuart(44.0f, 408.0f, duration / 0.3f);
			_speechBubbleSprite.SetDimensions((int)width, 74);
			
			duration += Time.deltaTime;
			yield return null;
		}
		_speechBubbleSprite.SetDimensions(408, 74);
		
		duration = 0.0f;
        // The key uses the one-based quest position padded to two digits: position 0 gives
        // DAILY_QUEST_01.
        LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" + string.Format("{0:00}", DailyQuestManager.GetSharedInstance().GetTodayQuestPos() + 1), ref _scriptLabel);
		// Progress over a 30-quest cycle: position 9 gives (9 / 30) * 100 = 30%.
		_percentLabel.text = (int)((DailyQuestManager.GetSharedInstance().GetTodayQuestPos() / 30.0f) * 100.0f) + "%";
        

		TweenAlpha.Begin(_titleLabel.gameObject, 0.2f, 1.0f);
		TweenAlpha.Begin(_scriptLabel.gameObject, 0.2f, 1.0f);
		TweenAlpha.Begin(_percentLabel.gameObject, 0.2f, 1.0f);
		
		// The next-quest countdown is shown only when no quest is active; Update then keeps it
		// fresh while its label is visible.
		if(!DailyQuestManager.GetSharedInstance().GetIsDailyQuestActive())
		{
			TweenAlpha.Begin(_timeBackgroundSprite.gameObject, 0.2f, 1.0f);
			TweenAlpha.Begin(_timeLabel.gameObject, 0.2f, 1.0f);
			TweenAlpha.Begin(_nextTextLabel.gameObject, 0.2f, 1.0f);
			TweenAlpha.Begin(_clockSprite.gameObject, 0.2f, 1.0f);
		}
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Computes the seconds left until the stored activation time, reading the current time as
	/// total seconds of DateTime.Now ticks. If parsing fails, activeTime stays 0 and the result is
	/// negative, so the countdown fades out; once the label alpha reaches 0, Update stops calling
	/// this.
	/// </summary>
	private void SetActiveTime()
	{
		double activeTime = 0.0;
		double currTime = 0.0;
		
		double.TryParse(GameDataManager.GetDailyQuestActiveTime(), out activeTime);
		TimeSpan t = TimeSpan.FromTicks(System.DateTime.Now.Ticks);
		currTime = t.TotalSeconds;
		
		double newActiveTime = activeTime - currTime;
		if(newActiveTime < 0.0)
		{
			TweenAlpha.Begin(_timeLabel.gameObject, 0.2f, 0.0f);
			TweenAlpha.Begin(_timeBackgroundSprite.gameObject, 0.2f, 0.0f);
			TweenAlpha.Begin(_nextTextLabel.gameObject, 0.2f, 0.0f);
			TweenAlpha.Begin(_clockSprite.gameObject, 0.2f, 0.0f);
		}
		else
		{
			// Splits into h:m:s. Example: 3725 s gives hour 1, min (3725 - 3600) / 60 = 2, sec
			// 3725 % 60 = 5, shown as 01:02:05.
			int hour = (int)(newActiveTime / 3600);
			int min = (int)(newActiveTime - hour * 3600) / 60;
			int sec = (int)newActiveTime % 60;
			
			_timeLabel.text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", sec);
		}
	}
	
	/// <summary>
	/// Builds the share text by putting the displayed distance in place of "@" in the localized
	/// template. With network, it shows the loading overlay and hands off to the plugin with
	/// PostingCallback, which hides the overlay. Without network, it shows an error popup. The
	/// analytics event is sent in both cases.
	/// </summary>
	void ProcessPostingButton(GameObject uiObject)
	{
		string returnText = LocalizationManager.GetSharedInstance().GetScript("FACEBOOK_POSTING");
		returnText = returnText.Replace("@", _distanceLabel.text);
		
		if(PlugInManager.GetInstance().GetIsNetworkAvailable())
		{
			string caption = LocalizationManager.GetSharedInstance().GetScript("TITLE", true);

			string clipboardText = LocalizationManager.GetSharedInstance().GetScript("FACEBOOK_CLIPBOARD");
			
			
			SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, true);
			PlugInManager.GetInstance().AndroidPosting(caption, returnText, clipboardText, "https://play.google.com/store/apps/details?id=com.briverio.RushStar", new EventHandler(PostingCallback));
		}
		else
		{
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("ERROR", "ERROR_INFO", null, null, null, null, true);	
		}
		
		
		PlugInManager.GetInstance().FlurryLogEventSend("StageResult", "SocialShare", "StageResult_UI");
	}
	
	/// <summary>
	/// Posts the given string payload through the plugin and shows the loading overlay until
	/// PostingCallback hides it.
	/// </summary>
	void iOSFacebookPopupOkEvent(object obj)
	{
		string payload = obj as string;
		PlugInManager.GetInstance().Post(payload, new EventHandler(PostingCallback));
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, true);
	}
	
	/// <summary>
	/// Hides the loading overlay and logs a cancel when the result is the string "Cancelled"; any
	/// other result, null included, is logged as a share.
	/// </summary>
	void PostingCallback(object obj)
	{
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(null, false);
		
		string result = obj as string;
		if(result == "Cancelled")
		{
			PlugInManager.GetInstance().FlurryLogEventSend("StageResult", "Cancel", "SocialShare");
		}
		else
		{
			PlugInManager.GetInstance().FlurryLogEventSend("StageResult", "Share", "SocialShare");
		}	
	}
	
	/// <summary>
	/// While the background button is enabled (during the animations), back runs the sequence at
	/// 20x speed. The handler adds itself again each time it runs.
	/// </summary>
	void BackButtonActionSkipEvent(object obj)
	{
		if(_backgroundButton.isEnabled == true)
		{
			Time.timeScale = 20.0f;
		}
		BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonActionSkipEvent);
	}
	
	/// <summary>
	/// Registered only at the end of ResultUIAction, so back leaves the screen only after the
	/// sequence has finished.
	/// </summary>
	void BackButtonGoToMainEvent(object obj)
	{
		ProcessGoToMainButton(null);
	}
	
	/// <summary>
	/// ResultUIAction resets Time.timeScale to 1 after the distance count and again after the
	/// gauge, then disables this button, so the skip only affects those stretches.
	/// </summary>
	void ProcessBackBackgroundButton(GameObject uiObject)
	{
		Time.timeScale = 20.0f;
	}

	#endregion
	
	#region ------------------------------------------------------------------	// Pulbic Function
	/// <summary>
	/// Entry point after a run, given the total distance and the run's earnings. It updates play
	/// counters and stage unlock progress, sends analytics events, saves gold, cash and collection
	/// flags, sets up the reward panel, and then starts the coroutines.
	/// </summary>
	public void SetResultInfo(int distance, int earnedGold, int earnedCash)
	{
		RenderSettings.fog = false;
		CameraController.GetSharedInstance().SetOnOffListenerNode(false);

		AudioManager.GetSharedInstance().SetBgmVolume(AudioManager.GetSharedInstance()._bgmVolume * 0.2f);

		GameDataManager.SetGamePlayingCount(GameDataManager.GetGamePlayingCount() + 1);
		GameDataManager.SetCurrentVersionPlayCount(GameDataManager.GetCurrentVersionPlayCount() + 1);

		BackgroundManager.BackgroundTheme theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		int stageIndex = (int)theme;
		
		GameDataManager.SetLastPlayingStageIndex(stageIndex);
		
		_stageUnlockStartIndex = GameDataManager.GetStageUnlockIndex();
		// The stage index comes from the background theme. If it passes the stored unlock index,
		// the start becomes old+1 so each newly reached stage gets a popup: stored 1 and played
		// stage 3 announces 2 and 3.
		if(stageIndex > 0 && stageIndex > _stageUnlockStartIndex)
		{
			_isNewStageUnlockAction = true;
			_stageUnlockStartIndex++;
			GameDataManager.SetStageUnlockIndex(stageIndex);
		}
		
		// Score 보고
		PlugInManager.GetInstance().ReportMyScore(distance, null);

		// Flurry Game Over Log
		PlugInManager.GetInstance().FlurryLogEventSend("StageClear", "GameOver", (stageIndex + 1) + "_" + theme.ToString());
		
		// Flurry Coin Earned Log
		for(int i = 0; i < CharacterInfoManager.GetSharedInstance()._earnedCoins.Length; i++)
		{
			if(CharacterInfoManager.GetSharedInstance()._earnedCoins[i] > 0)
			{
				// Groups each stage's earned coins into 500-wide ranges for the event value.
				string goldEventValue = GetEarnedGoldRange(CharacterInfoManager.GetSharedInstance()._earnedCoins[i]);
				
				PlugInManager.GetInstance().FlurryLogEventSend("StageGold", goldEventValue, "StageGold_" + (i + 1) + "_" + ((BackgroundManager.BackgroundTheme)i).ToString());
			}
		}
		
		// Flurry Cash Earned Log
		for(int i = 0; i < CharacterInfoManager.GetSharedInstance()._earnedBucks.Length; i++)
		{
			if(CharacterInfoManager.GetSharedInstance()._earnedBucks[i] > 0)
			{
				PlugInManager.GetInstance().FlurryLogEventSend("StageCash", CharacterInfoManager.GetSharedInstance()._earnedBucks[i].ToString(), "StageCash_" + (i + 1) + "_" + ((BackgroundManager.BackgroundTheme)i).ToString());
			}
		}
		
		// Flurry Play Count Log
		PlugInManager.GetInstance().FlurryLogEventSend("StagePlay", "Stage_" + ((int)theme + 1) + "_" + theme.ToString(), "StageGameOver");
		
		// Flurry Revive Log
		int reviveCount = CharacterInfoManager.GetSharedInstance()._reviveCount;
		PlugInManager.GetInstance().FlurryLogEventSend("StagePlay", reviveCount == 0 ? "No_Revive" : "Revive_" + reviveCount, "AllRevive");
		
		// The run distance excludes the stage start: a total of 12300 on stage 2 gives 12300 -
		// 10000 = 2300.
		_runDistance = distance - _currDistance;
		_earnedGold = earnedGold;
		_earnedCash = earnedCash;
		
		// Earnings are added to the saved balances right here, before any animation; the panel
		// below keeps showing the pre-run values.
		_gold = GameDataManager.GetGold();
		_cash = GameDataManager.GetCash();
		
		// Result Data Saving
		GameDataManager.SetGold(_earnedGold + _gold);
		GameDataManager.SetCash(_earnedCash + _cash);
		
		// Gold,Cash PanelUI Setting
		GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(false);
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true);
		// The panel starts at pre-run balances; the reward coroutines count it up.
		GoldAndCashUIPanelController.GetSharedInstance().SetGold(_gold);
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(_cash);
		
		_earnedGoldLabel.text = _earnedGold.ToString();
		_earnedCashLabel.text = _earnedCash.ToString();
		_bestDistanceLabel.text = _bestScore.ToString();
		
		// Daily Quest
		DailyQuestManager.GetSharedInstance().ClearQuestInResult(stageIndex, distance, _earnedGold);
		
		// masterProgressUI
		if(_unlockState == ShopUIController.BikeUnlockState.Own)
		{
			// Owned bike: filling the gauge unlocks the next bike, shown with its locked sprite
			// and a key icon.
			_nextBikeSprite.enabled = true;
			_nextBikeLockSprite.enabled = true;

			_rewardLabel.enabled = false;
			_rewardSprite.enabled = false;

			// Bike sprite names are one-based, so the bike after index 1 uses suffix 3.
			_nextBikeSprite.spriteName = "img_bike_locked_" + (_bikeIndex + 2);
			_nextBikeSprite.MakePixelPerfect();

			_masterKeySprite.enabled = true;
			_presentSprite.enabled = false;
		}
		else
		{
			// Any other state: filling the gauge pays the re-master reward, coin or cash depending
			// on _reMasterRewardType.
			_nextBikeSprite.enabled = false;
			_nextBikeLockSprite.enabled = false;

			_rewardLabel.enabled = true;
			_rewardSprite.enabled = true;
			
			_rewardSprite.spriteName = (Constants._reMasterRewardType[_bikeIndex] == true ? "icon_goods_coin_dummy" : "icon_goods_cash_large");
			_rewardLabel.text = Constants._reMasterReward[_bikeIndex].ToString();

			_masterKeySprite.enabled = false;
			_presentSprite.enabled = true;
		}
		
		// Collection 데이터 저장
		int index = 0;
		
		// Collection types are numbered continuously across stages: if stage 0 has 3 items, stage
		// 1's first item is type 3, while _collectionList stays indexed per stage.
		for(int i = 0; i < Constants._stageCount; i++)
		{
			for(int ii = 0; ii < Constants._collectionCount[i]; ii++)
			{
				GameDataManager.SetIsCollection(i, (CollectionItemController.CollectionItemType)index, CharacterInfoManager.GetSharedInstance()._collectionList[i][ii]);
				index++;
			}
		}
		
		// Daily Quest
		if(!DailyQuestManager.GetSharedInstance().GetIsClear() && DailyQuestManager.GetSharedInstance().GetTodayQuestPos() < 29)
		{
			// The quest intro is skipped once the day's quest is cleared, or from position 29 on.
			StartCoroutine(DailyQuestUIAction());
		}
		
		StartCoroutine(ResultUIAction());
	}

	/// <summary>
	/// Saves all progress first (mastery distance, unlock states, best score) and only then plays
	/// the timed sequence. The saved outcome therefore does not wait on the animation, and popups
	/// pause the sequence through flag fields that their OK callbacks clear.
	/// </summary>
	private IEnumerator ResultUIAction()
	{
		BackgroundManager.BackgroundTheme theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		
		// Example: 3000 stored + 2300 run = 5300. Against a requirement of 5000 the bike is
		// mastered and its stored distance resets to 0; otherwise 5300 is stored.
		int targetDistance = _masterDistance + _runDistance;
		if(targetDistance >= _requiredMasterDistance)
		{
			// For every bike but the last, mastering also unlocks the next bike if it is still
			// locked, and records it as newly unlocked when none is pending.
			if(_bikeIndex < Constants._bikeCount - 1)
			{
				GameDataManager.SetBikeMasterDistance(_bikeIndex, 0);
				GameDataManager.SetBikeUnlockState(_bikeIndex, ShopUIController.BikeUnlockState.Master);
				
				if(GameDataManager.GetBikeUnlockState(_bikeIndex + 1) == ShopUIController.BikeUnlockState.Locked)
				{
					GameDataManager.SetBikeUnlockState(_bikeIndex + 1, ShopUIController.BikeUnlockState.Unlock);
					
					if(GameDataManager.GetNewUnlockedBikeIndex() == 0)
					{
						GameDataManager.SetNewUnlockedBikeIndex(_bikeIndex + 1, 0);	
					}
				}
			}
			else
			{
				GameDataManager.SetBikeUnlockState(_bikeIndex, ShopUIController.BikeUnlockState.Master);
				GameDataManager.SetBikeMasterDistance(_bikeIndex, 0);
			}
		}
		else
		{
			GameDataManager.SetBikeMasterDistance(_bikeIndex, targetDistance);	
		}
		
		if(_runDistance + _currDistance > _bestScore)
		{
			// Picks the theme for the best-record event from the total: 12300 / 5000 = 2; anything
			// above 6 uses 6.
			int stateImageIndex = (_runDistance + _currDistance) / 5000;
			if(stateImageIndex > 6)
			{
				stateImageIndex = 6;
			}
			
			BackgroundManager.BackgroundTheme newRecordTheme = (BackgroundManager.BackgroundTheme)stateImageIndex;
			
			PlugInManager.GetInstance().FlurryLogEventSend("StagePlay", "Stage" +  (stateImageIndex + 1) + "_" + newRecordTheme.ToString(), "StageBestRecord");
			
			GameDataManager.SetBestScore(_runDistance + _currDistance);
		}
		
		yield return new WaitForSeconds(1.0f);
		
		float duration = 1.0f;
		float currTime = 0.0f;
		// Counts the label from the stage start to the final total with ease-out-quad over one
		// second, redrawn every 0.02 s. The last pass writes the exact total in case easing
		// stopped short.
		while(currTime < duration)
		{
			int tempRunDist = (int)TweenManager.easeOutQuad(_currDistance, _runDistance + _currDistance, currTime / duration);
			SetDistanceLabel(tempRunDist);
			currTime += Time.deltaTime;
			
			if(currTime >= duration)
			{
				SetDistanceLabel(_runDistance + _currDistance);
			}
			
			yield return new WaitForSeconds(0.02f);
		}
		
		// Ends any skip speed-up so the gauge and popups run at normal pace.
		Time.timeScale = 1.0f;
		
		duration = 2.0f;
		currTime = 0.0f;
				
		if(_runDistance + _currDistance > _bestScore)
		{
			_bestDistanceSprite.transform.Find("NewHighScore").gameObject.SetActive(true);
			yield return new WaitForSeconds(0.15f);

			_bestDistanceLabel.text = (_runDistance + _currDistance).ToString();
		}
		
		// The gauge runs for 2 s from the stored to the new mastery distance, redrawn every 0.02
		// s.
		while(currTime < duration)
		{
			// Time only advances while no bike unlock popup is open
			if(_isBikeUnlockAction == false)
			{
				currTime += Time.deltaTime;
			}
		
			int tempDist = (int)TweenManager.easeOutQuad(_masterDistance, targetDistance, currTime / duration);
			SetMasterProgress(tempDist, _requiredMasterDistance);
			
			// The threshold is checked against the animated value, so the popup or reward appears
			// when the gauge visibly reaches full.
			if(tempDist >= _requiredMasterDistance)
			{
				if(_unlockState == ShopUIController.BikeUnlockState.Own)
				{
					// Opens the unlock popup once, cancels the speed-up and disables the
					// background skip until ProcessBikeUnlockOKButton re-enables it.
					if(_isBikeUnlock == false && _isBikeUnlockAction == false)
					{
						AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
						GameObject unlockUIObj = GameObject.Instantiate(Resources.Load("Prefab/UI/UnlockUI")) as GameObject;
						unlockUIObj.transform.parent = _centerUIAnchor.transform;
						unlockUIObj.transform.localPosition = Vector3.zero;
						unlockUIObj.transform.localScale = Vector3.one;
						
						UnlockUIController ctrl = unlockUIObj.GetComponent<UnlockUIController>();
						ctrl.SetBikeUnlock(_bikeIndex + 1, 0, UnlockUIController.UnlockType.Unlock,
											new EventHandler(ProcessBikeUnlockOKButton));
						
						PlugInManager.GetInstance().FlurryLogEventSend("Bike", Constants._bikeName[_bikeIndex], "BikeMasterUnlock");
						
						// Particle On/Off
						_gaugeParticle.gameObject.SetActive(false);
						
						_isBikeUnlock = true;
						_isBikeUnlockAction = true;
						
						Time.timeScale = 1.0f;
						_backgroundButton.isEnabled = false;
					}
				}
				// Already mastered: re-master reward
				else
				{
					if(_isReMasterRewardGet == false)
					{
						// The reward is saved at once and shown with a fly-in starting at the old
						// balance; _gold or _cash then advances so later count-ups start from the
						// new value.
						if(Constants._reMasterRewardType[_bikeIndex] == true)
						{
							GameDataManager.SetGold(GameDataManager.GetGold() + Constants._reMasterReward[_bikeIndex]);
							PlayGetGoldRewardEffect(_rewardSprite.transform.position, _gold, Constants._reMasterReward[_bikeIndex]);
							_gold += Constants._reMasterReward[_bikeIndex];
						}
						else
						{
							GameDataManager.SetCash(GameDataManager.GetCash() + Constants._reMasterReward[_bikeIndex]);
							PlayGetCashRewardEffect(_rewardSprite.transform.position, _cash, Constants._reMasterReward[_bikeIndex]);
							_cash += Constants._reMasterReward[_bikeIndex];
						}
						
						PlugInManager.GetInstance().FlurryLogEventSend("Bike", Constants._bikeName[_bikeIndex], "BikeMasterReward");
						_isReMasterRewardGet = true;
					}
				}
			}
			
			if(currTime >= duration)
			{
				SetMasterProgress(targetDistance, _requiredMasterDistance);
				
				// If the popup is still open when time runs out, holding currTime just under the
				// end keeps the loop running until the OK callback clears the flag.
				if(_isBikeUnlockAction == true)
				{
					currTime = duration - 0.1f;
				}
			}
			
			yield return new WaitForSeconds(0.02f);
		}
		
		_runDistanceLabel.enabled = true;
		_runDistanceLabel.text = "+" + _runDistance + "m";
		_runDistanceLabel.alpha = 4.0f;

		TweenManager.GetSharedInstance().ScaleEase(_runDistanceLabel.gameObject, TweenManager.EaseType.EaseOutBack,
											Vector3.zero, Vector3.one, 0.2f);
		TweenAlpha.Begin(_runDistanceLabel.gameObject, 3.0f, 0.0f);
		
		Time.timeScale = 1.0f;
		// From here on, the background button no longer speeds anything up.
		_backgroundButton.isEnabled = false;
		
		yield return new WaitForSeconds(1.0f);
		
		// Each coroutine gets the balance before this reward; the field then holds the total that
		// AddGoldCoroutine writes as its final value.
		if(_earnedGold > 0)
		{
			StartCoroutine(PlayGetGoldAction(_gold));
			_gold += _earnedGold;
		}
		
		if(_earnedCash > 0)
		{
			StartCoroutine(PlayGetCashAction(_cash));
			_cash += _earnedCash;
		}

		if(_isNewStageUnlockAction == true)
		{
			yield return new WaitForSeconds(1.0f);

			// Shows one stage unlock popup at a time and waits each frame until
			// ProcessStageUnlockOKButton clears the flag; the last stage is skipped while the last
			// bike is not mastered.
			for(int i = _stageUnlockStartIndex; i <= GameDataManager.GetStageUnlockIndex(); i++)
			{
				// No popup for the last stage while the last bike is not mastered
				if(i == Constants._stageCount - 1 && GameDataManager.GetBikeUnlockState(Constants._bikeCount - 1) != ShopUIController.BikeUnlockState.Master)
				{
                    
				}
				else
				{	
					// Set again for each popup, because the previous OK cleared it.
					_isNewStageUnlockAction = true;
					
					AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
					GameObject unlockUIObj = GameObject.Instantiate(Resources.Load("Prefab/UI/UnlockUI")) as GameObject;
					unlockUIObj.transform.parent = _centerUIAnchor.transform;
					unlockUIObj.transform.localPosition = Vector3.zero;
					unlockUIObj.transform.localScale = Vector3.one;
					
					UnlockUIController ctrl = unlockUIObj.GetComponent<UnlockUIController>();
					ctrl.SetStageUnlock(i, new EventHandler(ProcessStageUnlockOKButton));
	
					// Particle On/Off
					_gaugeParticle.gameObject.SetActive(false);

					PlugInManager.GetInstance().FlurryLogEventSend("Bike_UnlockStage", Constants._bikeName[GameDataManager.GetSelectedBikeIndex()],
						(i + 1) + "_" + ((BackgroundManager.BackgroundTheme)i).ToString());
					
					while(_isNewStageUnlockAction == true)
					{
						yield return null;
					}
				}

				yield return new WaitForSeconds(0.5f);
			}
		}
		
		// New record: moves the centre blocks apart and scales in the banner with a sound.
		if(_runDistance + _currDistance > _bestScore)
		{
			yield return new WaitForSeconds(1.0f);
			
			TweenManager.GetSharedInstance().PositionEase(_centerTopAnchor.gameObject, TweenManager.EaseType.EaseOutQuad,
				new Vector3(0.0f, 41.0f, 0.0f), 0.3f, true, false, null);
			TweenManager.GetSharedInstance().PositionEase(_centerBottomAnchor.gameObject, TweenManager.EaseType.EaseOutQuad,
				new Vector3(0.0f, -28.0f, 0.0f), 0.3f, true, false, null);
			
			_newRecordUIAnchor.SetActive(true);
			AudioManager.GetSharedInstance().PlayAudioSource("HighScore");
			TweenManager.GetSharedInstance().ScaleEase(_newRecordUIAnchor, TweenManager.EaseType.EaseOutQuad,
				Vector3.zero, Vector3.one, 0.3f, false);
		
			yield return new WaitForSeconds(0.5f);
		}
		
		yield return new WaitForSeconds(1.0f);
		
		// DailyQuest Clear Animation
		if(DailyQuestManager.GetSharedInstance().GetIsClear())
		{
			// The daily-quest clear sequence takes over. Its fade-out and close callbacks move
			// this screen out of view and back, and the loop waits until the controller reports it
			// has finished before the clear flag is reset.
			DailyQuestUIController.GetSharedInstance().StartClearAction(_gold, _cash, new EventHandler(DailyQuestFadeOutEvent), new EventHandler(DailyQuestCloseEvent));
			
			while(DailyQuestUIController.GetSharedInstance().GetIsResultAction())
			{
				yield return null;
			}
			
			DailyQuestManager.GetSharedInstance().SetIsClear(false);
		}
		
		// Slides the bottom buttons into their aligned position.
		Vector3 targetPos = LandScapeUIUtility.GetConvertedIMaxPosition(Vector3.zero, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		TweenManager.GetSharedInstance().PositionEase(_bottomUIAnchor, TweenManager.EaseType.EaseOutQuint,
			targetPos, 0.4f, true, false, null);
		
		if(_runDistance + _currDistance > _bestScore)
		{
			_postingButton.gameObject.SetActive(true);
			TweenManager.GetSharedInstance().ScaleEase(_postingButton.gameObject, TweenManager.EaseType.EaseOutBack,
				Vector3.zero, Vector3.one, 0.3f, false);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// From now on, back goes home through ProcessGoToMainButton.
		BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonGoToMainEvent);
		
		// Trial bikes
		if(_bikeIndex == (int)ShopUIController.BikeType.BlackStorm || _bikeIndex == (int)ShopUIController.BikeType.LightMagic)
		{
			// Bike is owned or mastered
			if(GameDataManager.GetBikeUnlockState(_bikeIndex) == ShopUIController.BikeUnlockState.Own || GameDataManager.GetBikeUnlockState(_bikeIndex) == ShopUIController.BikeUnlockState.Master)
			{
				// Mastered now or past half of the required distance
				if(targetDistance >= _requiredMasterDistance || (GameDataManager.GetBikeMasterDistance(_bikeIndex) > (Constants._bikeRequiredMasterDistance[_bikeIndex] * 0.5f)))
				{
					// Master pack not shown yet and the last bike still locked
					if(GameDataManager.GetIsMasterPackExpose() == false && GameDataManager.GetBikeUnlockState((int)ShopUIController.BikeType.Starhover) == ShopUIController.BikeUnlockState.Locked)
					{
						// Exposure is saved before the popup opens, so the pack is offered once;
						// closing it goes through SetGoldAndCash, which loads the main scene.
						GameDataManager.SetIsMasterPackExpose(true);
						
						InAppPopupUIController.GetSharedInstance().SetOnUI(_bikeIndex == (int)ShopUIController.BikeType.BlackStorm ?InAppPopupUIController.PurchaseRoute.BlackStormMaster : InAppPopupUIController.PurchaseRoute.LightMagicMaster, InAppPopupUIController.IAP_TabState.MasterTab, new EventHandler(SetGoldAndCash));
						PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", _bikeIndex == (int)ShopUIController.BikeType.BlackStorm ? "BlackStormMaster" : "LightMagicMaster", "MasterPackOpen");

						_gaugeParticle.gameObject.SetActive(false);
					}
				}
			}
		}

		// Vungle Ad Arrow, Bonus Coin, Market Rating
		if(GameDataManager.GetGamePlayingCount() == 1)
		{
			// First play only: highlights the ad button.
			_vungleButtonArrowObject.SetActive(true);
			_toneDownButtonArrowSprite.enabled = true;
		}
		else if(GameDataManager.GetGamePlayingCount() == 2)
		{
			// The second play opens the bonus popup with true and the fourth with false.
			BonusPopupUIController.GetSharedInstance().SetOnUI(true);
			_gaugeParticle.gameObject.SetActive(false);
		}
		else if(GameDataManager.GetGamePlayingCount() == 4)
		{
			BonusPopupUIController.GetSharedInstance().SetOnUI(false);
			_gaugeParticle.gameObject.SetActive(false);
		}
		// MarketRating is not the BonusReward
		else if(GameDataManager.GetRatingVersion() != PlugInManager.GetInstance().GetBundleVersion() &&
				GameDataManager.GetGamePlayingCount() % 3 == 0)
		{
			// Other plays divisible by 3 (3, 6, 9...) show the rating prompt while the stored
			// rating version differs from the bundle version.
			RateMeUIController.GetSharedInstance().SetOnOff(true);
			_gaugeParticle.gameObject.SetActive(false);
			_newRecordUIAnchor.transform.Find("FX_Falling_Paper").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Moves this screen 5000 units right while the daily-quest clear action plays;
	/// DailyQuestCloseEvent puts it back at the origin.
	/// </summary>
	void DailyQuestFadeOutEvent(object obj)
	{
		transform.localPosition = new Vector3(5000.0f, 0.0f, 0.0f);
	}
	void DailyQuestCloseEvent(object obj)
	{
		transform.localPosition = Vector3.zero;
	}
	/// <summary>
	/// Runs when a purchase popup closes: refreshes the panel from the saved balances, hides it and
	/// loads the main loading scene asynchronously.
	/// </summary>
	void SetGoldAndCash(object obj)
	{
		// 재화 갱신
		GoldAndCashUIPanelController.GetSharedInstance().SetGold(GameDataManager.GetGold());
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(GameDataManager.GetCash());
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false);
		
		Application.LoadLevelAsync("MainLoadingScene");
	}
	
	/// <summary>
	/// Pulses the gold icon to 1.3x, starts the coin fly-in from it, then scales it back.
	/// </summary>
	private IEnumerator PlayGetGoldAction(int startGold)
	{
		TweenManager.GetSharedInstance().ScaleEase(_earnedGoldSprite.gameObject, TweenManager.EaseType.EaseOutQuad,
										new Vector3(1.3f, 1.3f, 1.3f), 0.15f);
		yield return new WaitForSeconds(0.15f);
		
		PlayGetGoldRewardEffect(_earnedGoldSprite.transform.position, startGold, _earnedGold);
		
		TweenManager.GetSharedInstance().ScaleEaseStop(_earnedGoldSprite.gameObject);
		TweenManager.GetSharedInstance().ScaleEase(_earnedGoldSprite.gameObject, TweenManager.EaseType.EaseOutQuad, Vector3.one, 0.15f);
	}
	
	private IEnumerator PlayGetCashAction(int startCash)
	{
		TweenManager.GetSharedInstance().ScaleEase(_earnedCashSprite.gameObject, TweenManager.EaseType.EaseOutQuad,
											new Vector3(1.3f, 1.3f, 1.3f), 0.15f);
		yield return new WaitForSeconds(0.15f);
		
		PlayGetCashRewardEffect(_earnedCashSprite.transform.position, startCash, _earnedCash);
		
		TweenManager.GetSharedInstance().ScaleEaseStop(_earnedCashSprite.gameObject);
		TweenManager.GetSharedInstance().ScaleEase(_earnedCashSprite.gameObject, TweenManager.EaseType.EaseOutQuad, Vector3.one, 0.15f);
	}
	
	/// <summary>
	/// Spawns the coin effect one unit in front of startPos, aimed at the panel's gold icon.
	/// Amounts under 10 use one coin per unit, under 1000 use 20 coins, otherwise 30; 500 gold
	/// gives 20 coins.
	/// </summary>
	public void PlayGetGoldRewardEffect(Vector3 startPos, int startGold, int gold)
	{
		GameObject newObj = GameObject.Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect")) as GameObject;
		newObj.transform.parent = transform;
		newObj.transform.position = startPos + new Vector3(0.0f, 0.0f, -1.0f);
		newObj.transform.localScale = Vector3.one;
		
	 	int count = gold < 10 ? gold : (gold < 1000 ? 20 : 30);
		
		newObj.GetComponent<GetCoinSackEffectController>().CreateCoin(count, 1,
					GoldAndCashUIPanelController.GetSharedInstance().GetGoldSpritePosition(), true, false);
		
		StartCoroutine(AddGoldCoroutine(gold, startGold, count));
	}
	
	/// <summary>
	/// After one second, adds goldAmount / count per step every 0.03 s, then writes _gold. Example:
	/// 1010 with 30 coins gives 33 per step, reaching start + 990, and the final write sets the
	/// full total.
	/// </summary>
	private IEnumerator AddGoldCoroutine(int goldAmount, int startGold, int count)
	{
		yield return new WaitForSeconds(1.0f);
		
		int amount = goldAmount / count;
		int left = goldAmount % count;
		
		for(int i = 0; i < count; i++)
		{
			startGold += amount;
			GoldAndCashUIPanelController.GetSharedInstance().SetGold(startGold);
			
			yield return new WaitForSeconds(0.03f);
		}
		
		yield return new WaitForSeconds(0.03f);
		
		GoldAndCashUIPanelController.GetSharedInstance().SetGold(_gold);
	}
	
	/// <summary>
	/// Cash fly-in uses one buck per unit, up to 50.
	/// </summary>
	public void PlayGetCashRewardEffect(Vector3 startPos, int startCash, int count)
	{
		GameObject newObj = GameObject.Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect")) as GameObject;
		newObj.transform.parent = transform;
		newObj.transform.position = startPos + new Vector3(0.0f, 0.0f, -1.0f);
		newObj.transform.localScale = Vector3.one;
		
		count = count > 50 ? 50 : count;
		newObj.GetComponent<GetCoinSackEffectController>().CreateBucks(count, 1,
					GoldAndCashUIPanelController.GetSharedInstance().GetCashSpritePosition());
		
		StartCoroutine(AddCashCoroutine(startCash, count));
	}
	
	private IEnumerator AddCashCoroutine(int startCash, int count)
	{
		yield return new WaitForSeconds(1.0f);
		
		for(int i = 0; i < count; i++)
		{
			startCash++;
			GoldAndCashUIPanelController.GetSharedInstance().SetCash(_cash);
			
			yield return new WaitForSeconds(0.03f);
		}
	}
	
	/// <summary>
	/// Formats with group separators (12345 becomes "12,345" in a culture that uses commas). It
	/// then centres the number and unit pair using each other's printed widths and keeps the
	/// posting button 80 units right of the unit.
	/// </summary>
	private void SetDistanceLabel(int meter)
	{
		_distanceLabel.text = string.Format("{0:#,##0}", meter);
		_distanceLabel.transform.localPosition = new Vector3(_meterTextLabel.printedSize.x * -0.5f, 119.0f, 0.0f);
		_meterTextLabel.transform.localPosition = new Vector3(_distanceLabel.printedSize.x * 0.5f, 106.0f, 0.0f);
		_postingButton.transform.localPosition = _meterTextLabel.transform.localPosition + new Vector3(80.0f, 11.0f, 0.0f);
	}
	
	/// <summary>
	/// Fills the gauge over 708 units, clamped at 100%. Example: 2500 of 5000 is 50%, so the arrow
	/// x is 22 + 354 = 376 and the bar width is 28 + 354 = 382. Overshoot still reads "5000 / 5000
	/// m".
	/// </summary>
	private void SetMasterProgress(int masterDistance, int requiredMasterDistance)
	{
		float percent = ((float)masterDistance / requiredMasterDistance) * 100.0f;
		if(percent > 100.0f)
		{
			percent = 100.0f;
		}
		
		// Truncated, so 99.9 shows as 99 and only a full gauge shows 100.
		_masterPercentageLabel.text = ((int)percent).ToString();
		
		if(percent == 100.0f)
		{
			_masterPercentageLabel.transform.localPosition = new Vector3(_masterPercentTextLabel.printedSize.x * -0.5f - 32.0f, 26.0f, 0.0f);
			_masterPercentTextLabel.transform.localPosition = new Vector3(_masterPercentageLabel.printedSize.x * 0.5f - 28.0f, 21.0f, 0.0f);
		}
		else
		{
			_masterPercentageLabel.transform.localPosition = new Vector3(_masterPercentTextLabel.printedSize.x * -0.5f - 2.0f, 26.0f, 0.0f);
			_masterPercentTextLabel.transform.localPosition = new Vector3(_masterPercentageLabel.printedSize.x * 0.5f + 2.0f, 21.0f, 0.0f);
		}

		_arrowSprite.transform.localPosition = new Vector3(22.0f + 708.0f * percent * 0.01f, 18.0f, 0.0f);
		_masterGaugeForegroundSprite.SetDimensions((int)(28.0f + 708.0f * percent * 0.01f), 13);
 		
		if(masterDistance <= requiredMasterDistance)
		{
			_masterDistanceLabel.text = masterDistance.ToString() + " / " + requiredMasterDistance.ToString() + " m";
		}
		else
		{
			_masterDistanceLabel.text = requiredMasterDistance.ToString() + " / " + requiredMasterDistance.ToString() + " m";
		}
	}
	
	/// <summary>
	/// Ends the bike unlock wait: the gauge timer runs again, the particle returns, the skip button
	/// is re-enabled and the next bike's lock sprite is hidden.
	/// </summary>
	void ProcessBikeUnlockOKButton(object obj)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		_isBikeUnlockAction = false;
		_gaugeParticle.gameObject.SetActive(true);
		
		_backgroundButton.isEnabled = true;
		_nextBikeLockSprite.enabled = false;
	}
	
	/// <summary>
	/// Ends the wait for the current stage unlock popup so the loop in ResultUIAction moves on.
	/// </summary>
	void ProcessStageUnlockOKButton(object obj)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		_isNewStageUnlockAction = false;
		_gaugeParticle.gameObject.SetActive(true);

	}
	
	/// <summary>
	/// Unregisters the back handler, then takes one route. On the first exit while BlackStorm is
	/// still locked or only unlocked, it opens the starter pack with a four-hour window and a
	/// notification at three hours. After a Starhover trial without mastery, it opens the master
	/// pack once. Otherwise it loads the main loading scene; pack popups load it via
	/// SetGoldAndCash.
	/// </summary>
	void ProcessGoToMainButton(GameObject uiObject)
	{
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonGoToMainEvent);
		
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		PlugInManager.GetInstance().FlurryLogEventSend("StageResult", "Home", "StageResult_UI");
        
        if(GameDataManager.GetIsStarterPackExpose() == false)
		{
			if(GameDataManager.GetBikeUnlockState((int)ShopUIController.BikeType.BlackStorm) == ShopUIController.BikeUnlockState.Locked || GameDataManager.GetBikeUnlockState((int)ShopUIController.BikeType.BlackStorm) == ShopUIController.BikeUnlockState.Unlock)
			{
				GameDataManager.SetIsStarterPackExpose(true);
				GameDataManager.SetIsStarterPackNoti(true);
				
				// The expiry is saved as total seconds of the ticks four hours from now.
				TimeSpan timeSpan = TimeSpan.FromTicks(System.DateTime.Now.AddHours(4.0).Ticks);
				double elapseTime = timeSpan.TotalSeconds;
				
				GameDataManager.SetStarterPackExposeTime(elapseTime.ToString());
				LocalNotificationManager.GetSharedInstance().RegistStarterPackNoti(System.DateTime.Now.AddHours(3.0));
				
				InAppPopupUIController.GetSharedInstance().SetOnStarterPackWithTimeAnimation(new EventHandler(SetGoldAndCash));
				GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true);
				PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", "FirstGame", "StarterPackOpen");

				_gaugeParticle.gameObject.SetActive(false);
			}
			else
			{
				Application.LoadLevel("MainLoadingScene");
			}
	
		}
		// 트라이얼 봤는데 마스터 안한 경우 마스터팩 오픈
		else if(GameDataManager.GetBikeUnlockState((int)ShopUIController.BikeType.Starhover) != ShopUIController.BikeUnlockState.Master && GameDataManager.GetIsHoverStarTrial() == true && GameDataManager.GetIsMasterPackExpose() == false)
		{
			GameDataManager.SetIsMasterPackExpose(true);
			GameDataManager.SetIsMasterPackNoti(true);
			
			PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", "AfterHoverTrial", "MasterPackOpen");
			
			InAppPopupUIController.GetSharedInstance().SetOnUI(InAppPopupUIController.PurchaseRoute.AfterHoverTrial, InAppPopupUIController.IAP_TabState.MasterTab, new EventHandler(SetGoldAndCash));

			_gaugeParticle.gameObject.SetActive(false);
		}
		else
		{
			Application.LoadLevelAsync("MainLoadingScene");
		}
	}
	
	/// <summary>
	/// Hides this screen and shows the stage select, creating it once from the prefab and reusing
	/// it after that; its close event reactivates this object and the panel. Deactivating this
	/// GameObject stops any coroutine still running on it.
	/// </summary>
	void ProcessRetryButton(GameObject uiObject)
	{
		_gaugeParticle.gameObject.SetActive(false);
		
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		PlugInManager.GetInstance().FlurryLogEventSend("StageResult", "Replay", "StageResult_UI");

		if(_stageSelectUIObj != null)
		{
			_stageSelectUIObj.GetComponent<StageSelectUIController>().SetOnOff(true);
			_stageSelectUIObj.GetComponent<StageSelectUIController>().AddCloseUIEvent(StageSelectUICloseEvent);

			gameObject.SetActive(false);

			GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false, true);
		}
		else
		{
			_stageSelectUIObj = GameObject.Instantiate(Resources.Load("Prefab/UI/StageSelectUIAnchor")) as GameObject;
			_stageSelectUIObj.transform.parent = transform.parent;
			_stageSelectUIObj.transform.localPosition = Vector3.zero;
			_stageSelectUIObj.transform.localScale = Vector3.one;
			
			_stageSelectUIObj.GetComponent<StageSelectUIController>().SetOnOff(true);
			_stageSelectUIObj.GetComponent<StageSelectUIController>().AddCloseUIEvent(StageSelectUICloseEvent);
			
			gameObject.SetActive(false);
			
			GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false, true);
		}
	}
	
	/// <summary>
	/// When a Unity Ads ad is ready, it plays it with the loading overlay on and the BGM paused;
	/// the callback maps Finished to "true" and Skipped or Failed to "false". If none is ready, it
	/// shows a no-content popup. Either way the first-play hints are hidden.
	/// </summary>
	void ProcessVungleButton(GameObject uiObject)
	{
		_gaugeParticle.gameObject.SetActive(false);
		
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, true);
		PlugInManager.GetInstance().FlurryLogEventSend("StageResult", "StageResultAd", "StageResult_UI");
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle_All");
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle_StageResult");
		PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle", "StageResultAd", "Portion");

		if (UnityEngine.Advertisements.Advertisement.IsReady())
		{
			AudioManager.GetSharedInstance().PauseBGM();
			
			UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
			options.pause = false;
			options.resultCallback = result =>
			{
				switch (result)
				{
					case UnityEngine.Advertisements.ShowResult.Finished:
						VungleCompletedViewCallback("true");
						break;
					case UnityEngine.Advertisements.ShowResult.Skipped:
						VungleCompletedViewCallback("false");
						break;
					case UnityEngine.Advertisements.ShowResult.Failed:
						VungleCompletedViewCallback("false");
						break;
				}
			};
			UnityEngine.Advertisements.Advertisement.Show(null, options);
		}
		else
		{
			SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, false);	
			_gaugeParticle.gameObject.SetActive(true);
            
            PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("AD_NO_CONTENT", "AD_NO_CONTENT_INFO", new EventHandler(AdRewardUICloseEvent), null, null, null, true);
		}

		_vungleButtonArrowObject.SetActive(false);
		_toneDownButtonArrowSprite.enabled = false;
	}
	
	void VungleStartViewCallback(object obj)
	{
		AudioManager.GetSharedInstance().PauseBGM();
	}
	
	/// <summary>
	/// Resumes the BGM and hides the overlay. Only "true" opens the reward view; any other value
	/// shows the no-content popup, whose close restores the particle.
	/// </summary>
	void VungleCompletedViewCallback(object obj)
	{
		AudioManager.GetSharedInstance().ResumeBGM();

		string completed = (string)obj;
		
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform, false);
		
		if(completed == "true")
		{
			AdCompletedViewRewardUIController.GetSharedInstance().SetOnOff(true);
		}
		else
		{			
			_gaugeParticle.gameObject.SetActive(true);
            
            PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("AD_NO_CONTENT", "AD_NO_CONTENT_INFO", new EventHandler(AdRewardUICloseEvent), null, null, null, true);
		}
	}
	
	void AdRewardUICloseEvent(object obj)
	{
		_gaugeParticle.gameObject.SetActive(true);
	}
	
	void StageSelectUICloseEvent(object obj)
	{
		gameObject.SetActive(true);

		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, true);
	}

	/// <summary>
	/// Hides the stage select by moving it 3000 units right rather than deactivating it.
	/// </summary>
	void ProcessStageSelectBackButton(GameObject uiObject)
	{
		_gaugeParticle.gameObject.SetActive(true);
		
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		_stageSelectUIObj.transform.localPosition = new Vector3(3000.0f, 0.0f, 0.0f);
	}

	/// <summary>
	/// Examples: 1234 gives "1000 ~ 1499", 500 gives "500 ~ 999", and 7000 or more gives "7000 ~".
	/// </summary>
	private string GetEarnedGoldRange(int amount)
	{
		int lowRangeValue = amount / 500;
		int highRangeValue = (amount / 500) + 1;
		
		if(amount >= 7000)
		{
			return "7000 ~";
		}
		else
		{
			return "" + (lowRangeValue * 500) + " ~ " + ((highRangeValue * 500) - 1);
		}
	}
		
	/// <summary>
	/// Refreshes the countdown every 0.2 s, and only while its label is visible.
	/// </summary>
	void Update ()
	{
		if(_timeLabel.alpha > 0.0f)
		{
			_activeTimeRefreshTime -= Time.deltaTime;
			if(_activeTimeRefreshTime < 0.0f)
			{
				_activeTimeRefreshTime = 0.2f;
				SetActiveTime();
			}
		}
	}
	#endregion
}
