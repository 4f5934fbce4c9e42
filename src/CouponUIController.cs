/*
 * Runs the coupon-code panel. A 16-character code typed through the shared custom keyboard is
 * mirrored into four 4-character labels, and the OK button is enabled only at full length. On OK,
 * the upper-cased code is matched against the parallel coupon arrays in Constants. CheckCoupon
 * then rejects codes already redeemed on this device (a PlayerPrefs flag per code) or outside
 * their date window. Otherwise it grants either a bike unlock or gold and cash, and shows a reward
 * popup whose counters animate through coroutines that share _startGold and _startCash. Opening
 * and closing go through SetOnOff, which also toggles the currency panel and the back-button
 * handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CouponUIController : MonoBehaviour
{
	/// <summary>
	/// Result of CheckCouponCode: inside the date window, before its start day, or after its end
	/// day.
	/// </summary>
	private enum CouponCodeExpirationState
	{
		Correct,
		NotYet,
		Expired
	};

	/// <summary>
	/// Set in Awake, so GetSharedInstance returns null until this object has awoken.
	/// </summary>
	private static CouponUIController _sharedInstance;

	private UIButton _closeButton;
	private UIButton _okButton;
	private UIInput _couponCodeInput;
	private UIButton _inputFieldButton;
	private UILabel _inputFieldLabel;
	/// <summary>
	/// Four display groups that ProcessChange fills, found in Awake as the children CodeLabel0 to
	/// CodeLabel3.
	/// </summary>
	private UILabel[] _couponCodeLabel;
	private UIButton _getCodeButton;

	// 쿠폰 코드 보상 UI - s
	private Transform _couponRewardUI;
	private UIButton _couponRewardOKButton;
	private GameObject _goldRewardUIAnchor;
	private GameObject _cashRewardUIAnchor;
	private UILabel _couponRewardGoldLabel;
	private UILabel _couponRewardCashLabel;
	private UISprite _goldSprite;
	private UISprite _cashSprite;
	/// <summary>
	/// Running totals shown by the currency panel. CheckCoupon seeds them with the balances from
	/// before the reward, and the add coroutines advance them step by step.
	/// </summary>
	private int _startGold;
	private int _startCash;
	// 쿠폰 코드 보상 UI - e

	private bool isInputSelected = false;

	// singleton 체제 구현 - s
	public static CouponUIController GetSharedInstance()
	{
		return _sharedInstance;
	}

	void Awake ()
	{
		// Awake depends on the whole child hierarchy. If any path below is missing, Find returns
		// null and the GetComponent call on it throws.
		_sharedInstance = GetComponent<CouponUIController>();

		// 쿠폰 코드 보상 UI - s
		_couponRewardUI = transform.Find("CouponGetUI");
		_couponRewardOKButton = _couponRewardUI.Find("UIAnchor/OKButton").GetComponent<UIButton>();
		_goldRewardUIAnchor = _couponRewardUI.transform.Find("UIAnchor/Reward_Gold").gameObject;
		_cashRewardUIAnchor = _couponRewardUI.transform.Find("UIAnchor/Reward_Cash").gameObject;
		_couponRewardGoldLabel = _goldRewardUIAnchor.transform.Find("Label_Reward").GetComponent<UILabel>();
		_couponRewardCashLabel = _cashRewardUIAnchor.transform.Find("Label_Reward").GetComponent<UILabel>();
		_goldSprite = _couponRewardUI.Find("UIAnchor/Reward_Gold/Sprite_Gold").GetComponent<UISprite>();
		_cashSprite = _couponRewardUI.Find("UIAnchor/Reward_Cash/Sprite_Cash").GetComponent<UISprite>();
		// 쿠폰 코드 보상 UI - e
		_closeButton = transform.Find("CloseButton").GetComponent<UIButton>();
		_okButton = transform.Find("Button_Confirm").GetComponent<UIButton>();
		_couponCodeInput = transform.Find("EnterCode/Input/Input1").GetComponent<UIInput>();
		_inputFieldButton = transform.Find("EnterCode/Input/InputField").GetComponent<UIButton>();
		_inputFieldLabel = _inputFieldButton.transform.Find("Label").GetComponent<UILabel>();
		UIEventListener.Get(_inputFieldButton.gameObject).onPress = ProcessInputField;
		// The keyboard writes into the label of _inputFieldButton and calls ProcessChange on each
		// edit. The 16 passed here is the same length ProcessChange requires before OK is enabled.
		CustomKeyboardController.GetSharedInstance().LinkInputField(transform, _inputFieldButton, ProcessChange, 16);

		// The stock UIInput stays hidden, and entry goes only through the keyboard-driven label.
		_couponCodeInput.gameObject.SetActive(false);
		_couponCodeLabel = new UILabel[4];
		for (int i = 0; i < 4; ++i)
		{
			_couponCodeLabel[i] = transform.Find("EnterCode/Input/CodeLabel" + i).GetComponent<UILabel>();
		}
		_getCodeButton = transform.Find("Button_Facebook").GetComponent<UIButton>();
		
		UIEventListener.Get(_closeButton.gameObject).onClick += ProcessCloseButton;
		UIEventListener.Get(_okButton.gameObject).onClick += ProcessOkButton;
		UIEventListener.Get(_getCodeButton.gameObject).onClick += ProcessGetCodeButton;
		UIEventListener.Get(_couponRewardOKButton.gameObject).onClick += ProcessCouponRewardButton; 

		// OK stays disabled until ProcessChange sees exactly 16 characters.
		_okButton.isEnabled = false;
	}
	// singleton 체제 구현 - e

	/// <summary>
	/// 인풋 필드 누르고 있을 때마다 키보드 컨트롤러 드는 현상을 막기 위한 조치
	/// </summary>
	private void ProcessInputField(GameObject uiObject, bool isPress)
	{
		// Only the press-down event opens the keyboard; the release is ignored.
		if(isPress == true) CustomKeyboardController.GetSharedInstance().SetOnOff(true);
	}

	/// <summary>
	/// The argument is not used: the label is always cleared, and ProcessChange then empties all
	/// four groups and disables OK.
	/// </summary>
	private void ChangeInputFieldString(string str)
	{
		_inputFieldLabel.text = string.Empty;
		ProcessChange(null);
	}

	/// <summary>
	/// 다른 바이크 UI에 touch가 눌리지 않도록 한다.
	/// </summary>
	public void SetOnOff(bool isOn)
	{
		// Opening moves the panel back to the origin from the off-screen x of 5000 set by CloseUI.
		// It also locks the currency panel while showing it and routes the back button to CloseUI.
		if(isOn == true)
		{
			transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			gameObject.SetActive(true);
			GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(false);
			GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, true);
			BackButtonEventManager.GetSharedInstance().AddEventHandler(CloseUI);
		}
		else
		{
			// 뒤로가기 관련 코드 
			BackButtonEventManager.GetSharedInstance().RemoveEventHandler(CloseUI);

			// Closing through SetOnOff unregisters the back-button handler first; the back button
			// itself calls CloseUI directly.
			CloseUI(null);
		}
	}

	private void CloseUI(object obj)
	{
		// Parks the panel at x 5000 and deactivates it. It then resets the code entry, re-enables
		// the currency panel and hides the keyboard, so the next opening starts empty.
		transform.localPosition = new Vector3(5000.0f, 0.0f, 0.0f);
		gameObject.SetActive(false);

		ChangeInputFieldString(string.Empty);
		for (int i = 0; i < 4; ++i)
		{
			_couponCodeLabel[i].text = string.Empty;
		}

		GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(true);
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false, false);

		CustomKeyboardController.GetSharedInstance().SetOnOff(false);
	}

	private void ProcessCloseButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		SetOnOff(false);
	}

	private void ProcessOkButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		// Constants holds parallel arrays that share one index: code, start and end year, month
		// and day, cash and gold reward. The first stored code equal to the upper-cased input
		// wins, so a stored code with lower-case letters can never match.
		for (int i = 0; i < Constants._couponCode.Length; ++i)
		{
			if (Constants._couponCode[i] == _inputFieldLabel.text.ToUpper())
			{
				// The DateTime constructor throws if a stored year, month and day do not form a
				// valid date.
				DateTime startDateTime = new DateTime(Constants._couponStartYear[i], Constants._couponStartMonth[i], Constants._couponStartDay[i]);

				DateTime endDateTime = new DateTime(Constants._couponEndYear[i], Constants._couponEndMonth[i], Constants._couponEndDay[i]);

				CheckCoupon(Constants._couponCode[i], startDateTime, endDateTime, Constants._couponCashReward[i], Constants._couponGoldReward[i]);
				
				ProcessChange(null);
				return;
			}
		}

		// No code matched, so the entry is cleared and the invalid-code popup is shown.
		ChangeInputFieldString(string.Empty);
		for (int i = 0; i < 4; ++i)
		{
			_couponCodeLabel[i].text = string.Empty;
		}
		PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("CODE_NOTICE", "CODE_INVALID", null, null, null, null, true);

		Debug.Log("code Invalid");
	}
	
	private void ProcessGetBikeOkButton(object obj)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
	}

	
	private void CheckCoupon(string code, DateTime startDate, DateTime endDate, int cashReward, int goldReward)
	{
		// A nonzero PlayerPrefs value under IsCouponUse plus the code marks the code as redeemed
		// on this device. Redeemed codes get the same invalid popup as unknown ones.
		if(PlayerPrefs.GetInt("IsCouponUse" + code, 0) == 0)
		{
			CouponCodeExpirationState isExpiration = CheckCouponCode(startDate, endDate);
			switch(isExpiration)
			{
				case CouponCodeExpirationState.Correct:
				{
					// The code is marked used as soon as its date window checks out, before any
					// reward is granted.
					PlayerPrefs.SetInt("IsCouponUse" + code, 1);

					// Flurry Count용 
					PlugInManager.GetInstance().FlurryLogEventSend("Main", code, "Coupon_Num");

					#region 악셀 바이크 보상으로 맞춤
					// 바이크를 보상으로 받지 않는 경우와 보상을 바이크로 지급해야 하는 경우 분리
					if(cashReward == 0 && goldReward == 0)
					{
						// Zero cash and zero gold means the coupon grants bike index 2 instead.
						// The unlock popup is created under this panel's parent, so it stays
						// active when SetOnOff(false) below deactivates this panel.
						GameObject obj = GameObject.Instantiate(Resources.Load("Prefab/UI/UnlockUI")) as GameObject;
						obj.transform.parent = transform.parent;
						obj.transform.localPosition = Vector3.zero;
						obj.transform.localScale = Vector3.one;
						UnlockUIController controller = obj.GetComponent<UnlockUIController>();
						controller.GetBikeFromCoupon(2, 0, ProcessGetBikeOkButton);

						// Bike 2 becomes Master when bike 3 is already past Locked, and Own
						// otherwise.
						if (GameDataManager.GetBikeUnlockState(3) != ShopUIController.BikeUnlockState.Locked)
						{
							// 오너 또는 마스터
							GameDataManager.SetBikeUnlockState(2, ShopUIController.BikeUnlockState.Master);
						}
						else
						{
							// 언락
							GameDataManager.SetBikeUnlockState(2, ShopUIController.BikeUnlockState.Own);
						}

						// 이전 바이크 마스터로 변경
						if (GameDataManager.GetBikeUnlockState(1) == ShopUIController.BikeUnlockState.Own)
						{
							// An owned bike 1 is promoted to Master and its master distance is
							// reset to 0; any other state of bike 1 is left alone.
							GameDataManager.SetBikeUnlockState(1, ShopUIController.BikeUnlockState.Master);
							GameDataManager.SetBikeMasterDistance(1, 0);
						}

						GameDataManager.SetNewUnlockedBikeIndex(2, 0);

						AudioManager.GetSharedInstance().PlayAudioSource("BikeBuy");

						SetOnOff(false);
						PlugInManager.GetInstance().FlurryLogEventSend("Main", "ValidCoupon", "Coupon");
					}
					else
					{
						// The balances from before the reward are saved for the counter animation,
						// while the saved totals receive the full reward at once.
						_startCash = GameDataManager.GetCash();
						_startGold = GameDataManager.GetGold();

						GameDataManager.SetCash(GameDataManager.GetCash() + cashReward);
						GameDataManager.SetGold(GameDataManager.GetGold() + goldReward);

						// 보상 UI 처리
						_couponRewardCashLabel.text = cashReward.ToString();
						_couponRewardGoldLabel.text = goldReward.ToString();

						_couponRewardUI.gameObject.SetActive(true);
						_couponRewardUI.localPosition = Vector3.zero;
						// With both rewards, the gold and cash anchors sit side by side at x -120
						// and 120. With one reward, that anchor is centred at x 0 and the other is
						// hidden.
						if(cashReward > 0 && goldReward > 0)
						{
							_goldRewardUIAnchor.SetActive(true);
							_goldRewardUIAnchor.transform.localPosition = new Vector3(-120, 15, 0);
							_cashRewardUIAnchor.SetActive(true);
							_cashRewardUIAnchor.transform.localPosition = new Vector3(120, 15, 0);

							StartCoroutine(AddCoinCoroutine(goldReward));
							StartCoroutine(AddCashCoroutine(cashReward));
							
							PlayGetBucksRewardEffect(_cashSprite.transform.position);
							PlayGetCoinRewardEffect(_goldSprite.transform.position);
						}
						else if(cashReward > 0)
						{
							_cashRewardUIAnchor.SetActive(true);
							_cashRewardUIAnchor.transform.localPosition = new Vector3(0, 15, 0);
							_goldRewardUIAnchor.SetActive(false);

							StartCoroutine(AddCashCoroutine(cashReward));
							
							PlayGetBucksRewardEffect(_cashSprite.transform.position);
						}
						else
						{
							_goldRewardUIAnchor.SetActive(true);
							_goldRewardUIAnchor.transform.localPosition = new Vector3(0, 15, 0);
							_cashRewardUIAnchor.SetActive(false);

							StartCoroutine(AddCoinCoroutine(goldReward));
							
							PlayGetCoinRewardEffect(_goldSprite.transform.position);
						}
						AudioManager.GetSharedInstance().PlayAudioSource("Noti Popup");
						PlugInManager.GetInstance().FlurryLogEventSend("Main", "ValidCoupon", "Coupon");
					}
					#endregion

					break;
				}
				// Before the start day the player sees the same invalid-code popup; only the
				// Expired case has its own message.
				case CouponCodeExpirationState.NotYet:
					PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("CODE_NOTICE", "CODE_INVALID", null, null, null, null, true);
					Debug.Log("Not yet");
					break;
				case CouponCodeExpirationState.Expired:
					PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("CODE_NOTICE", "CODE_EXPIRED", null, null, null, null, true);
					break;
			}
		}
		else
		{
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("CODE_NOTICE", "CODE_INVALID", null, null, null, null, true);
			Debug.Log("Already use");
		}

		// Every outcome ends with the code entry cleared, including the bike branch that has
		// already closed the panel.
		ChangeInputFieldString(string.Empty);
		for (int i = 0; i < 4; ++i)
		{
			_couponCodeLabel[i].text = string.Empty;
		}
	}

	/// <summary>
	/// Waits one second, then adds gold/50 to the displayed gold fifty times at 0.03-second
	/// intervals, about 1.5 seconds in all. For 5000 gold, each step adds 100.
	/// </summary>
	private IEnumerator AddCoinCoroutine(int gold)
	{
		yield return new WaitForSeconds(1.0f);

		int amount = gold / 50;
		for (int i = 0; i < 50; ++i)
		{
			GoldAndCashUIPanelController.GetSharedInstance().SetGold(_startGold + amount);
			_startGold += amount;

			yield return new WaitForSeconds(0.03f);
		}
	}

	/// <summary>
	/// Counts cash up by one every 0.03 seconds after a one-second wait, so 20 cash takes 0.6
	/// seconds. Zero or negative cash runs no steps.
	/// </summary>
	private IEnumerator AddCashCoroutine(int cash)
	{
		yield return new WaitForSeconds(1.0f);
		
		for(int i=0; i<cash; ++i)
		{
			GoldAndCashUIPanelController.GetSharedInstance().SetCash(_startCash + 1);
			_startCash += 1;
			
			yield return new WaitForSeconds(0.03f);
		}
	}

	/// <summary>
	/// 코인 보상 파워 이펙트 플레이 처리
	/// </summary>
	private void PlayGetCoinRewardEffect(Vector3 startPos)
	{
		// Spawns the coin effect under this panel, one unit in front of the reward sprite on z. It
		// aims the effect at the currency panel's gold sprite, shifted down by 0.01.
		GameObject getCoinEffect = Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect")) as GameObject;
		getCoinEffect.transform.parent = transform;
		getCoinEffect.transform.position = startPos + new Vector3(0.0f, 0.0f, -1.0f);
		getCoinEffect.transform.localScale = Vector3.one;

		GetCoinSackEffectController getCoinSackEffectScript = getCoinEffect.GetComponent<GetCoinSackEffectController>();
		getCoinSackEffectScript.CreateCoin(50, 100, GoldAndCashUIPanelController.GetSharedInstance().GetGoldSpritePosition() + new Vector3(0.0f, -0.01f, 0.0f), true, false, true);
	}

	/// <summary>
	/// 캐시 보상 파워 이펙트 플레이 처리
	/// </summary>
	private void PlayGetBucksRewardEffect(Vector3 startPos)
	{
		// Uses the same effect prefab as the coin version, but CreateBucks sends it toward the
		// currency panel's cash sprite instead.
		GameObject getCoinEffect = Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect")) as GameObject;
		getCoinEffect.transform.parent = transform;
		getCoinEffect.transform.position = startPos + new Vector3(0.0f, 0.0f, -1.0f);
		getCoinEffect.transform.localScale = Vector3.one;
		
		GetCoinSackEffectController getCoinSackEffectScript = getCoinEffect.GetComponent<GetCoinSackEffectController>();
		getCoinSackEffectScript.CreateBucks(50, 20, GoldAndCashUIPanelController.GetSharedInstance().GetCashSpritePosition() + new Vector3(0.0f, -0.01f, 0.0f), false, true);
	}

	/// <summary>
	/// Compares whole seconds of local time. Adding 23:59:59 makes the end day inclusive: a window
	/// ending on the 10th stays Correct until 23:59:59 that day, while the start day counts from
	/// midnight.
	/// </summary>
	private CouponCodeExpirationState CheckCouponCode(DateTime startDateTime, DateTime endDateTime)
	{
		TimeSpan startTicks = TimeSpan.FromTicks(startDateTime.Ticks);
		double startTimes = startTicks.TotalSeconds;
		
		TimeSpan endTicks = TimeSpan.FromTicks(endDateTime.AddHours(23).AddMinutes(59).AddSeconds(59).Ticks);
		double endTimes = endTicks.TotalSeconds;
		
		TimeSpan currTicks = TimeSpan.FromTicks(System.DateTime.Now.Ticks);
		double currTimes = currTicks.TotalSeconds;
		
		if(currTimes >= startTimes &&
		   currTimes <= endTimes)
		{
			return CouponCodeExpirationState.Correct;
		}
		else
		{
			// Outside the window, any time earlier than the start is NotYet and any time later
			// than the end is Expired.
			if(currTimes < startTimes)
			{
				return CouponCodeExpirationState.NotYet;
			}
			else
			{
				return CouponCodeExpirationState.Expired;
			}
		}
	}

	private void ProcessGetCodeButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		PlugInManager.GetInstance().FlurryLogEventSend("Main", "GetCoupon", "Coupon");
		// Logs the request, then asks the plugin to open a page, passing both an app URI and a web
		// URL.
		PlugInManager.GetInstance().FacebookPageOpen("fb://profile/000000000000000", "https://www.facebook.com/pages/Example-Page/000000000000000");
	}

	private void ProcessCouponRewardButton(GameObject uiObject)
	{
		// Closing the reward popup parks it off-screen the same way as the main panel, then closes
		// the coupon panel too.
		_couponRewardUI.localPosition = new Vector3(5000.0f, 0.0f, 0.0f);
		_couponRewardUI.gameObject.SetActive(false);
		SetOnOff(false);
	}

	void Update ()
	{
	}

	private void ProcessChange(object obj)
	{
		// Splits the label into four groups of up to four characters. For 10 characters, leftCount
		// goes 10, 6, 2, -2, giving characters 0-3, 4-7 and 8-9, and an empty fourth group.
		int leftCount = _inputFieldLabel.text.Length;
		_couponCodeLabel[0].text = _inputFieldLabel.text.Substring(0, leftCount >= 4 ? 4 : leftCount);
		
		leftCount -= 4;
		if (leftCount > 0)
		{
			_couponCodeLabel[1].text = _inputFieldLabel.text.Substring(4, leftCount >= 4 ? 4 : leftCount);
		}
		else
		{
			_couponCodeLabel[1].text = string.Empty;
		}
		
		leftCount -= 4;
		if (leftCount > 0)
		{
			_couponCodeLabel[2].text = _inputFieldLabel.text.Substring(8, leftCount >= 4 ? 4 : leftCount);
		}
		else
		{
			_couponCodeLabel[2].text = string.Empty;
		}
		
		leftCount -= 4;
		if (leftCount > 0)
		{
			_couponCodeLabel[3].text = _inputFieldLabel.text.Substring(12, leftCount >= 4 ? 4 : leftCount);
		}
		else
		{
			_couponCodeLabel[3].text = string.Empty;
		}

		// OK is enabled only at exactly 16 characters, and its sprite is swapped only when the
		// enabled state actually changes.
		if (_inputFieldLabel.text.Length == 16)
		{
			if (_okButton.isEnabled == false)
			{
				_okButton.isEnabled = true;
				_okButton.normalSprite = "img_coupon_confirm_on";
			}
		}
		else
		{
			if (_okButton.isEnabled == true)
			{
				_okButton.isEnabled = false;
				_okButton.normalSprite = "img_coupon_confirm_off";
			}
		}
	}
}
