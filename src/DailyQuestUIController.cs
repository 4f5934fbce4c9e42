/*
 * Drives a 30-day daily quest panel that is built from a prefab and reached through one lazily
 * created shared instance. In list mode, SetScrollViewUI builds one card per day in a horizontal
 * grid 370 units apart, and SetOnOffDailyQuestUI shows the panel, plays an intro scroll to today's
 * card and animates the progress bar. In result mode, SetResultActionUI prepares a single clear
 * card, and StartClearAction runs a timed coroutine. That coroutine reveals the cleared day and
 * pays its gold or cash reward with a counting animation, or unlocks a bike on the last day. The
 * back, OK and go buttons hide the panel and hand control back through handlers the caller
 * supplies.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyQuestUIController : MonoBehaviour
{
	/// <summary>
	/// Single panel shared by every caller, created on the first GetSharedInstance call.
	/// </summary>
	private static DailyQuestUIController _sharedInstance;
	
	private UIScrollView _scrollView;
	private UIButton _backButton;
	private UIButton _okButton;
	/// <summary>
	/// One card per day, indexed by day number; null until the first SetScrollViewUI call creates
	/// the cards.
	/// </summary>
	private GameObject[] _questCard;
	/// <summary>
	/// Card shown during the clear animation. It is created by SetResultActionUI, so
	/// StartClearAction needs that call first.
	/// </summary>
	private GameObject _clearCard;
	/// <summary>
	/// Copy of the last day's locked special card, used by the first-time intro, which slides it in
	/// before the list scrolls to today.
	/// </summary>
	private GameObject _rewardCard;
	
	private UISprite _fadeInOutSprite;
	private GameObject _backgroundButton;
	
	private UISlider _progressSlider;
	private UISprite _speechBubbleSprite;
	private UILabel _progressLabel;
	private UILabel _percentTextLabel;
	
	/// <summary>
	/// True after SetResultActionUI and false after SetScrollViewUI; while true, showing the panel
	/// skips the progress bar animation.
	/// </summary>
	private bool _isRewardAction;
	
	private UIButton _pointButton10;
	private UIButton _pointButton20;
	private UIButton _pointButton30;
	private UISprite _todaySprite;

	/// <summary>
	/// Set when a clear action starts and cleared when the panel closes through back or OK; callers
	/// read it through GetIsResultAction.
	/// </summary>
	private bool _isResultAction;
	/// <summary>
	/// Holds ClearActionCoroutine in its wait loop until the unlock popup's OK is pressed.
	/// </summary>
	private bool _isResultNewBikeAction;
	
	/// <summary>
	/// Replaced on every SetOnOffDailyQuestUI(true) call; StartClearAction also sets the close
	/// handler.
	/// </summary>
	private event EventHandler _goButtonEventHandler;
	private event EventHandler _closeEventHandler;
	
	public static DailyQuestUIController GetSharedInstance()
	{
		// Instantiates the panel prefab and attaches this controller. Awake wires the children and
		// ends by deactivating the panel, so it stays hidden until a caller turns it on.
		if(_sharedInstance == null)
		{
	        GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/UI/DailyQuestUIPanel"));
	        _sharedInstance = go.AddComponent<DailyQuestUIController>();
		}
		
		return _sharedInstance;
	}
	
	private void Awake()
	{
		_backButton = transform.Find("BackButton").GetComponent<UIButton>();
		LandScapeUIUtility.Set_IMAX_UIAlignment(_backButton.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
		
		_okButton = transform.Find("OKButton").GetComponent<UIButton>();
		
		UIEventListener.Get(_okButton.gameObject).onClick += ProcessOkButton;
		UIEventListener.Get(_backButton.gameObject).onClick += ProcessBackButton;
		
		
		_fadeInOutSprite = transform.Find("FadeInOutSprite").GetComponent<UISprite>();
		_backgroundButton = transform.Find("BackgroundButton").gameObject;
		
		_scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
		
		_progressSlider = transform.Find("DailyQuestProgressBar").GetComponent<UISlider>();
		_speechBubbleSprite = _progressSlider.transform.Find("Thumb/Sprite").GetComponent<UISprite>();
		_progressLabel = _progressSlider.transform.Find("Thumb/Sprite/ProgressLabel").GetComponent<UILabel>();
		_percentTextLabel = _progressSlider.transform.Find("Thumb/Sprite/PercentLabel").GetComponent<UILabel>();

		
		// The speech bubble on the slider thumb doubles as the today button, so tapping it scrolls
		// to today's card.
		_todaySprite = _progressSlider.transform.Find("Thumb/Sprite").GetComponent<UISprite>();
		_pointButton10 = _progressSlider.transform.Find("PointButton_10").GetComponent<UIButton>();
		_pointButton20 = _progressSlider.transform.Find("PointButton_20").GetComponent<UIButton>();
		_pointButton30 = _progressSlider.transform.Find("PointButton_30").GetComponent<UIButton>();
		
		UIEventListener.Get(_pointButton10.gameObject).onClick += ProcessDot10Click;
		UIEventListener.Get(_pointButton20.gameObject).onClick += ProcessDot20Click;
		UIEventListener.Get(_pointButton30.gameObject).onClick += ProcessDot30Click;
		UIEventListener.Get(_todaySprite.gameObject).onClick += ProcessTodayClick;
		
		_pointButton10.transform.localPosition = new Vector3(-173.33371f, 0, 0);
		_pointButton20.transform.localPosition = new Vector3(173.33258f, 0, 0);
		
		LandScapeUIUtility.Set_IMAX_UIAlignment(_progressSlider.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		
		// The reward card sits at x -1400, off to the left, with the day-29 card's locked, special
		// look, and stays hidden until the intro uses it.
		_rewardCard = (GameObject)Instantiate(Resources.Load("Prefab/UI/DAILY_STATE_CARD"));
		_rewardCard.transform.parent = transform;
		_rewardCard.transform.localScale = Vector3.one;
		_rewardCard.transform.localPosition = new Vector3(-1400, 0, 0);
		_rewardCard.GetComponent<DailyQuestCardUIController>().SetLockedCard(29);
		_rewardCard.GetComponent<DailyQuestCardUIController>().SetSpecialCardEffect();
		
		_rewardCard.SetActive(false);
		
		gameObject.SetActive(false);
	}
	
	private void ProcessDot10Click(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		// Cards sit at day * 370 in the grid, so a target of -3330 (9 * -370) scrolls to the day 9
		// card.
		_scrollView.GetComponent<SpringPanel>().target = new Vector3(-3330, 0, 0);
		_scrollView.GetComponent<SpringPanel>().enabled = true;
		PlugInManager.GetInstance().FlurryLogEventSend("DailyQuest", "Timeline_10", "QuestList_UI");
	}
	
	private void ProcessDot20Click(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		// -7030 is 19 * -370, the day 19 card.
		_scrollView.GetComponent<SpringPanel>().target = new Vector3(-7030, 0, 0);
		_scrollView.GetComponent<SpringPanel>().enabled = true;
		PlugInManager.GetInstance().FlurryLogEventSend("DailyQuest", "Timeline_20", "QuestList_UI");
	}
	
	private void ProcessDot30Click(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		// -10730 is 29 * -370, the last card.
		_scrollView.GetComponent<SpringPanel>().target = new Vector3(-10730, 0, 0);
		_scrollView.GetComponent<SpringPanel>().enabled = true;
		PlugInManager.GetInstance().FlurryLogEventSend("DailyQuest", "Timeline_30", "QuestList_UI");
	}
	
	private void ProcessTodayClick(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		// Applies the same spacing to today's position; for example, position 5 gives a target of
		// -1850.
		_scrollView.GetComponent<SpringPanel>().target = new Vector3(DailyQuestManager.GetSharedInstance().GetTodayQuestPos() * (-370), 0, 0);
		_scrollView.GetComponent<SpringPanel>().enabled = true;
		PlugInManager.GetInstance().FlurryLogEventSend("DailyQuest", "Timeline_Percent", "QuestList_UI");
	}
	
	public void SetScrollViewUI(Transform parentTransform)
	{
		transform.parent = parentTransform;
		// Parks the panel at y -5000, off screen, until SetOnOffDailyQuestUI moves it to the
		// origin.
		transform.localPosition = new Vector3(0, -5000, 0);
		transform.localScale = Vector3.one;
		
		_backButton.gameObject.SetActive(true);
		
		_scrollView.gameObject.SetActive(true);
		
		_okButton.gameObject.SetActive(false);
		_backgroundButton.SetActive(true);
		
		_fadeInOutSprite.enabled = false;
		
		// Hides a clear card left over from an earlier result mode.
		if(_clearCard != null)
		{
			_clearCard.gameObject.SetActive(false);
		}

		// Cards are built only once; later calls reuse them and only restyle them below.
		if(_questCard == null)
		{
			_questCard = new GameObject[Constants._dailyQuestReward.Length];
			
			for(int i = 0; i < 30; i++)
			{
				_questCard[i] = (GameObject)Instantiate(Resources.Load("Prefab/UI/DAILY_STATE_CARD"));
				_questCard[i].name = "DailyQuestCard_" + i;
				_questCard[i].transform.parent = _scrollView.transform.Find("Grid");
				_questCard[i].transform.localScale = Vector3.one;
				// Puts day i at x = i * 370, the spacing that every scroll target in this class
				// relies on.
				_questCard[i].transform.localPosition = new Vector3(i * 370, 0, 0);
				
				// Both the Normal and Event variants of the today slot carry a go button, so both
				// are wired to the same handler.
				UIButton goButton = _questCard[i].transform.Find("Normal/3_Today/Button").GetComponent<UIButton>();
				UIEventListener.Get(goButton.gameObject).onClick += ProcessQuestCardGoButton;
				
				goButton = _questCard[i].transform.Find("Event/3_Today/Button").GetComponent<UIButton>();
				UIEventListener.Get(goButton.gameObject).onClick += ProcessQuestCardGoButton;
			}
		}
		
		// Cards are restyled on every call, so their done, today and locked states follow the
		// manager's current day.
		for(int i = 0; i < 30; i++)
		{
			SetQuestCardUI(_questCard[i], i);
		}
		
		_progressSlider.gameObject.SetActive(true);

		_isRewardAction = false;
	}
	
	public void SetResultActionUI(Transform parentTransform)
	{
		transform.parent = parentTransform;
		transform.localScale = Vector3.one;
		transform.localPosition = new Vector3(0, -5000, 0);

		_backButton.gameObject.SetActive(false);
		
		_scrollView.gameObject.SetActive(false);
		_okButton.gameObject.SetActive(false);
                
		// The card is created on first use. Later calls reactivate it and reset its scale and
		// position, since the previous clear animation moved it to the center.
		if(_clearCard == null)
		{
	        _clearCard = (GameObject)Instantiate(Resources.Load("Prefab/UI/DAILY_STATE_CARD"));
	        _clearCard.transform.parent = transform;
	        _clearCard.transform.localScale = Vector3.one;
			// Starts at x 1400, off to the right; the clear coroutine then eases it to the center.
			_clearCard.transform.localPosition = new Vector3(1400, 0, 0);
		}
		else
		{
			_clearCard.gameObject.SetActive(true);
	        _clearCard.transform.localScale = Vector3.one;
			_clearCard.transform.localPosition = new Vector3(1400, 0, 0);
		}
		
		_isRewardAction = true;
		
		_progressSlider.gameObject.SetActive(false);
	}
	
	public void StartClearAction(int startGold, int startCash, EventHandler fadeoutEvent, EventHandler closeEvent)
	{
		_isResultAction = true;
		
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
		
		_backgroundButton.SetActive(false);
		
		_fadeInOutSprite.enabled = true;
		// Fades the overlay to opaque over 0.3 s. The coroutine waits the same 0.3 s before
		// calling fadeoutEvent, so the caller can switch what lies behind the overlay while it is
		// covered.
		TweenAlpha.Begin(_fadeInOutSprite.gameObject, 0.3f, 1);
		
		// ProcessBackButton and ProcessOkButton call this handler; a later
		// SetOnOffDailyQuestUI(true) call replaces it.
		_closeEventHandler = closeEvent;
		
		StartCoroutine(ClearActionCoroutine(startGold, startCash, fadeoutEvent));
	}
	
	private IEnumerator ClearActionCoroutine(int startGold, int startCash, EventHandler fadeoutEvent)
	{
		yield return new WaitForSeconds(0.3f);
		
		_fadeInOutSprite.enabled = false;
		if(fadeoutEvent != null)
		{
			fadeoutEvent(null);
		}
		
		// The manager's position has already moved past the cleared day, so the cleared day is one
		// less; for example, position 10 means day 9 was cleared.
		int clearDay = DailyQuestManager.GetSharedInstance().GetTodayQuestPos() - 1;
		_clearCard.GetComponent<DailyQuestCardUIController>().SetClearActionCard(clearDay);
		
		yield return new WaitForSeconds(0.3f);
		
		// Effect steps 0, 1 and 2 follow the 0.3 s ease-in, spaced 1 s and then 0.5 s apart.
		_clearCard.GetComponent<DailyQuestCardUIController>().SetClearCardEffect(0);
		TweenManager.GetSharedInstance().PositionEase(_clearCard.gameObject, TweenManager.EaseType.EaseOutBack, Vector3.zero, 0.3f, true, false);
		
		yield return new WaitForSeconds(1);
		
		_clearCard.GetComponent<DailyQuestCardUIController>().SetClearCardEffect(1);
		
		yield return new WaitForSeconds(0.5f);
		
		_clearCard.GetComponent<DailyQuestCardUIController>().SetClearCardEffect(2);
		AudioManager.GetSharedInstance().PlayAudioSource("BikeBuy");
		
		// Days 0 to 28 pay gold or cash from the reward tables; day 29 unlocks a bike instead.
		if(clearDay < 29)
		{
			if(Constants._isDailyQuestRewardGold[clearDay])
			{
		        GameObject effectObject = (GameObject)Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect"));
		        effectObject.transform.parent = transform;
				effectObject.transform.position = _clearCard.transform.position;
		        effectObject.transform.localScale = Vector3.one;
				
				// The ratio is 0.1 plus 0.9 times TweenManager.linear of reward / 5000. Times 100,
				// it gives both the number of coins flown to the gold counter and the number of
				// counter steps.
				float ratio = 0.1f + TweenManager.linear(0, 1, Constants._dailyQuestReward[clearDay] / 5000f) * 0.9f;
				ratio *= 100;
				effectObject.GetComponent<GetCoinSackEffectController>().CreateCoin((int)ratio, 1, GoldAndCashUIPanelController.GetSharedInstance().GetGoldSpritePosition(), true, false, true);
				
				StartCoroutine(AddGoldCoroutine(startGold, Constants._dailyQuestReward[clearDay], (int)ratio));	
			}
			else
			{
		        GameObject effectObject = (GameObject)Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect"));
		        effectObject.transform.parent = transform;
				effectObject.transform.position = _clearCard.transform.position;
		        effectObject.transform.localScale = Vector3.one;
				
				// At most 100 bucks are drawn; for example, a reward of 30 draws 30 and a reward
				// of 250 draws 100.
				int count = Constants._dailyQuestReward[clearDay] > 100 ? 100 : Constants._dailyQuestReward[clearDay];
				effectObject.GetComponent<GetCoinSackEffectController>().CreateBucks(count, 1, GoldAndCashUIPanelController.GetSharedInstance().GetCashSpritePosition(), false, true);
				
				StartCoroutine(AddCashCoroutine(startCash, Constants._dailyQuestReward[clearDay], count));
			}
		}
		else
		{
			_isResultNewBikeAction = true;
			
			// Stores the unlock with arguments 4 and 1, the same pair that is passed to the popup
			// and to SetNewUnlockedBikeIndex.
			GameDataManager.SetBikeColorUnlockState(4, 1, true);
			
			GameObject unlockUIObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/UnlockUI"));
			unlockUIObj.transform.parent = transform;
			unlockUIObj.transform.localPosition = Vector3.zero;
			unlockUIObj.transform.localScale = Vector3.one;
			
			UnlockUIController ctrl = unlockUIObj.GetComponent<UnlockUIController>();
			ctrl.SetBikeUnlock(4, 1, UnlockUIController.UnlockType.Unlock, new EventHandler(ProcessUnlockOKButton));
			
			GameDataManager.SetNewUnlockedBikeIndex(4, 1);
			
			// Waits frame by frame until ProcessUnlockOKButton clears the flag, so the closing
			// steps run only after the popup is confirmed.
			while(_isResultNewBikeAction)
			{
				yield return null;
			}
		}
		
		yield return new WaitForSeconds(2.5f);
		
		// For paid days the card then shows the manager's current position as an unlocked card.
		if(clearDay < 29)
		{
			_clearCard.GetComponent<DailyQuestCardUIController>().SetClearCardEffect(3);
			AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
			yield return new WaitForSeconds(0.8f);
			
			_clearCard.GetComponent<DailyQuestCardUIController>().SetUnlockedCard(DailyQuestManager.GetSharedInstance().GetTodayQuestPos());
			_clearCard.GetComponent<DailyQuestCardUIController>().SetClearCardEffect(4);
		}
		
		// The OK button appears only at the end, because SetResultActionUI hid both the back and
		// OK buttons.
		_okButton.gameObject.SetActive(true);
		
		// OK rises to y -243 while the card lifts to y 30 to make room.
		TweenManager.GetSharedInstance().PositionEase(_okButton.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3(0, -243, 0), 0.3f, true, false);
		TweenManager.GetSharedInstance().PositionEase(_clearCard.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3(0, 30, 0), 0.3f, true, false);
	}
	
	/// <summary>
	/// Passed to the unlock popup; releases the wait loop in ClearActionCoroutine.
	/// </summary>
	private void ProcessUnlockOKButton(object obj)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		_isResultNewBikeAction = false;
	}
	
	public bool GetIsResultAction()
	{
		return _isResultAction;
	}
	
	private void SetQuestCardUI(GameObject questCard, int day)
	{
		// Cards before today's position are done. Today's card shows the go slot only while the
		// manager reports the quest active; otherwise it is merely unlocked. Later cards are
		// locked.
		if(day < DailyQuestManager.GetSharedInstance().GetTodayQuestPos())
		{
			questCard.GetComponent<DailyQuestCardUIController>().SetDoneCard(day);
		}
		else if(day == DailyQuestManager.GetSharedInstance().GetTodayQuestPos())
		{
			if(DailyQuestManager.GetSharedInstance().GetIsDailyQuestActive())
			{
				questCard.GetComponent<DailyQuestCardUIController>().SetTodayCard(day);
			}
			else
			{
				questCard.GetComponent<DailyQuestCardUIController>().SetUnlockedCard(day);
			}
		}
		else
		{
			questCard.GetComponent<DailyQuestCardUIController>().SetLockedCard(day);
		}
		
		// Days 9, 19 and 29 get the special effect, matching the three point buttons' scroll
		// targets.
		if(day == 9 || day == 19 || day == 29)
		{
			questCard.GetComponent<DailyQuestCardUIController>().SetSpecialCardEffect();
		}
	}
	
	public void SetOnOffDailyQuestUI(bool isOn, EventHandler goButtonEvent = null, EventHandler closeEvent = null)
	{
		if(isOn == true)
		{
			// Shows the currency panel but disables it while this panel is up.
			GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, true);
			GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(false);
			
			transform.localPosition = Vector3.zero;
			gameObject.SetActive(true);
			
			// Takes the reward card back from the grid and turns the cards' taps back on, in case
			// an earlier intro was cut short while the card was parented there or the taps were off.
			_rewardCard.transform.parent = transform;
			_questCard[29].SetActive(true);
			for(int i = 0; i < _questCard.Length; i++)
			{
				_questCard[i].collider.enabled = true;
			}
			_scrollView.gameObject.SetActive(false);
			
			StartCoroutine(DailyQuestUIAction());
			
	        // Registers the device back handler; the back, OK and go paths remove it again.
	        BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonEvent);
			
			// Skipped in result mode. For example, position 15 animates the bar to 0.5, shown as
			// 50.
			if(!_isRewardAction)
			{
				StartCoroutine(ProgressSliderValue((float)DailyQuestManager.GetSharedInstance().GetTodayQuestPos() / 30f));
			}
			
			// These replace any earlier handlers, including the close handler that
			// StartClearAction stored.
			_goButtonEventHandler = goButtonEvent;
			_closeEventHandler = closeEvent;
		}
		else
		{
			// The scroll view is active only in list mode, so the currency panel is hidden only
			// when that mode closes.
			if(_scrollView.gameObject.activeInHierarchy == true)
			{
				GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false, true);
			}
			transform.localPosition = new Vector3(0, -5000, 0);
			gameObject.SetActive(false);
		}
	}

	private IEnumerator DailyQuestUIAction()
	{
		// Clamped to 29, the last card, so later positions still scroll to an existing card.
		int today = (DailyQuestManager.GetSharedInstance().GetTodayQuestPos() < 29) ? DailyQuestManager.GetSharedInstance().GetTodayQuestPos() : 29;
		
		// First-time intro; it is skipped once the saved flag is set or when today is 27 or later.
		if(GameDataManager.GetIsDailyQuestFirstAction() == false && today < 27)
		{
			// Starts one card past the last (30 * -370), with the clip offset and spring target
			// set to match so the spring does not pull the list elsewhere.
			_scrollView.transform.localPosition = new Vector3(-11100, 0, 0);
			_scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(-11100, 0);
			_scrollView.GetComponent<SpringPanel>().target = new Vector3(-11100, 0, 0);
			
			_rewardCard.SetActive(true);
			_rewardCard.transform.localPosition = new Vector3(-1400, 20, 0);
			
			yield return new WaitForSeconds(0.5f);
			
			TweenManager.GetSharedInstance().PositionEase(_rewardCard, TweenManager.EaseType.EaseOutBack, new Vector3(0, 20, 0), 0.4f, true, false);
			
			yield return new WaitForSeconds(0.8f);
			
			_rewardCard.GetComponent<DailyQuestCardUIController>().SetClearCardEffect(1);
			// Card 29 is hidden while the reward card stands in for it.
			_questCard[29].SetActive(false);
			
			yield return new WaitForSeconds(0.9f);
			
			_scrollView.gameObject.SetActive(true);
			_scrollView.GetComponent<SpringPanel>().target = new Vector3(-10730, 0, 0);
			// Card taps stay off while the list animates.
			for(int i = 0; i < _questCard.Length; i++)
			{
				_questCard[i].collider.enabled = false;
			}
			
			if(GameDataManager.GetIsDailyQuestFirstAction())
			{
				yield return new WaitForSeconds(1.3f);
			}
			
			// A manual 1.5 s quartic ease runs from the current position to today * -370. Each
			// frame the clip offset is set to the negated position and the spring target follows,
			// keeping the NGUI panel in step.
			float duration = 0f;
			
			float startPosX = _scrollView.transform.localPosition.x;
			
			while(duration < 1.5f)
			{
				float posX = TweenManager.easeInOutQuart(startPosX, today * -370, duration / 1.5f);
				
				_scrollView.transform.localPosition = new Vector3(posX, 0, 0);
				_scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(-posX, 0);
				_scrollView.GetComponent<SpringPanel>().target = new Vector3(posX, 0, 0);
				
				duration += Time.deltaTime;
				
				// After 0.4 s the reward card moves into the grid so it scrolls away with the
				// cards, and the flag is saved so the intro runs only once.
				if(duration > 0.4f && GameDataManager.GetIsDailyQuestFirstAction() == false)
				{
					_rewardCard.transform.parent = _scrollView.transform.Find("Grid");
					GameDataManager.SetIsDailyQuestFirstAction(true);
				}
				
				yield return null;
			}
			
			for(int i = 0; i < _questCard.Length; i++)
			{
				_questCard[i].collider.enabled = true;
			}
			
			yield return new WaitForSeconds(0.3f);
			
			// Restores the parent and card 29 that the intro changed.
			_rewardCard.transform.parent = transform;
			_questCard[29].SetActive(true);
		}
		else
		{
			_scrollView.gameObject.SetActive(true);
			// Snaps directly to today's card; for example, today 4 gives position -1480 and clip
			// offset 1480.
			_scrollView.transform.localPosition = new Vector3(today * -370, 0, 0);
			_scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(today * 370, 0);
			
			_scrollView.GetComponent<SpringPanel>().target = new Vector3(today * -370, 0, 0);
			_scrollView.GetComponent<SpringPanel>().enabled = true;
		}
	}
	
	private IEnumerator ProgressSliderValue(float value)
	{
		float duration = 0;
		
		// duration is used directly as the ease parameter, so the bar fills over about 1 s.
		while(duration < 1.0f)
		{
			_progressSlider.value = TweenManager.easeOutQuart(0, value, duration);
			duration += Time.deltaTime;
			
			// Raises the bubble higher once the bar is above 0.9.
			if(_progressSlider.value > 0.9f)
			{
				_speechBubbleSprite.transform.localPosition = new Vector3(2, 70, 0);
			}
			else
			{
				_speechBubbleSprite.transform.localPosition = new Vector3(2, 30, 0);
			}
			
			_progressLabel.text = ((int)(_progressSlider.value * 100)).ToString();
			// The number and the percent sign are placed on either side of the center, each offset
			// by the other's printed width.
			_progressLabel.transform.localPosition = new Vector3((_percentTextLabel.printedSize.x * (-0.5f)) - 1, 2, 0);
			_percentTextLabel.transform.localPosition = new Vector3((_progressLabel.printedSize.x * 0.5f) + 1, 0, 0);
			
			yield return null;
		}
		
		// The final value is set exactly, since the loop stops on a frame before duration reaches
		// 1.
		_progressSlider.value = value;
		_progressLabel.text = ((int)(_progressSlider.value * 100)).ToString();
		
		_progressLabel.transform.localPosition = new Vector3((_percentTextLabel.printedSize.x * (-0.5f)) - 1, 2, 0);
		_percentTextLabel.transform.localPosition = new Vector3((_progressLabel.printedSize.x * 0.5f) + 1, 0, 0);
	}
	
	private void ProcessQuestCardGoButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		// Unregisters the back handler before hiding, then calls the go handler with null.
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonEvent);
		SetOnOffDailyQuestUI(false);
		
		PlugInManager.GetInstance().FlurryLogEventSend("DailyQuest", "Go", "QuestList_UI");
		
		if(_goButtonEventHandler != null)
		{
			_goButtonEventHandler(null);
		}
	}
	
	private IEnumerator AddGoldCoroutine(int startGold, int gold, int count)
	{
		yield return new WaitForSeconds(1);
		
		// Integer share per step. For example, 1000 gold over 55 steps adds 18 each and reaches
		// 990; the final call then shows the stored total, so the remainder lost to division is
		// not left on screen.
		int amount = gold / count;
		
		for(int i = 0; i < count; i++)
		{
			GoldAndCashUIPanelController.GetSharedInstance().SetGold(startGold + amount);
			startGold += amount;
			
			yield return new WaitForSeconds(0.03f);
		}
		
		GoldAndCashUIPanelController.GetSharedInstance().SetGold(GameDataManager.GetGold());
	}
	
	private IEnumerator AddCashCoroutine(int startCash, int cash, int count)
	{
		yield return new WaitForSeconds(1);
		
		// Above 100, each of the 100 steps adds 1% of the reward; otherwise each step adds 1. The
		// int cast drops fractions, so 250 cash adds 2 per step, and the final call then shows the
		// stored total.
		float value = (cash > 100) ? cash * 0.01f : 1;
		
		for(int i = 0; i < count; i++)
		{
			GoldAndCashUIPanelController.GetSharedInstance().SetCash((int)(startCash + value));
			startCash = (int)(startCash + value);
			
			yield return new WaitForSeconds(0.03f);
		}
		
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(GameDataManager.GetCash());
	}
	
	/// <summary>
	/// Adapts the back-button manager's callback to the click handler.
	/// </summary>
	private void BackButtonEvent(object obj)
	{
		ProcessBackButton(null);
	}
	
	private void ProcessBackButton(GameObject obj)
	{
		// Back and OK run the same close sequence: unregister, hide, clear the result state, fade
		// the overlay to transparent over 0.2 s, then call the close handler.
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonEvent);
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		SetOnOffDailyQuestUI(false);
		_isResultAction = false;
		
		TweenAlpha.Begin(_fadeInOutSprite.gameObject, 0.2f, 0);
		
		if(_closeEventHandler != null)
		{
			_closeEventHandler(null);
		}
	}
	
	private void ProcessOkButton(GameObject uiObject)
	{
		// Same close sequence as ProcessBackButton.
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonEvent);
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		SetOnOffDailyQuestUI(false);
		_isResultAction = false;
		
		TweenAlpha.Begin(_fadeInOutSprite.gameObject, 0.2f, 0);
		
		if(_closeEventHandler != null)
		{
			_closeEventHandler(null);
		}
	}
	
	private void Update()
	{
	}
}
