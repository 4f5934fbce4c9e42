/*
 * Runs the reward popup shown after an ad view. GetSharedInstance loads the popup prefab once, and
 * AddRewardView parents it and parks it hidden. SetOnOff(true) resets it to a closed gift box with
 * the OK button off screen. Tapping the gift rolls a reward, saves it to GameDataManager at once,
 * and starts a coroutine that reveals the matching panel and slides the OK button in.
 * _adRewardType carries the rolled kind from the gift tap to both the reveal and the OK handler.
 */
using UnityEngine;
using System.Collections;

public class AdCompletedViewRewardUIController : MonoBehaviour {

	public enum AdRewardType {GOLD, CASH, POTION_S}

	private static AdCompletedViewRewardUIController _sharedInstance;

	private AdRewardType 		_adRewardType;

	private UIButton 			_giftButton;
	private GameObject 			_goldRewardUIAnchor;

	private GameObject 			_cashRewardUIAnchor;

	private GameObject 			_potionSRewardUIAnchor;

	private UIButton 			_okButton;


	private GameObject			_uiAnchor;	


	/// <summary>
	/// Creates the popup from its prefab on the first call only. Unity runs Awake during
	/// AddComponent on an active object, so the child lookups are done before the instance is
	/// returned. Awake here never sets the static field, so this call is the only way it gets set.
	/// </summary>
	public static AdCompletedViewRewardUIController GetSharedInstance () {
		if(_sharedInstance == null){
			GameObject obj 		= (GameObject) Instantiate(Resources.Load("Prefab/UI/VungleViewReward_x"));
			_sharedInstance 	= obj.AddComponent<AdCompletedViewRewardUIController>();
		}
		return _sharedInstance;
	}


	/// <summary>
	/// Caches the OK button, the gift box and the three reward panels by child path. If a child in
	/// the prefab is renamed, the matching Find returns null and that line fails.
	/// </summary>
	void Awake(){
		_uiAnchor				= transform.Find("UIAnchor").gameObject;
		LandScapeUIUtility.Set_IMAX_UIAlignment(_uiAnchor, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		_okButton 				= transform.Find("UIAnchor/OKButton").GetComponent<UIButton>();
		UIEventListener.Get(_okButton.gameObject).onClick += ProcessOkButton;

		_giftButton 			= transform.Find("VungleReward/Vunglebox_0_1").GetComponent<UIButton>();
		UIEventListener.Get(_giftButton.gameObject).onClick += ProcessGiftButton;

		_goldRewardUIAnchor 	= transform.Find("VungleReward/Vunglebox_2_Gold").gameObject;

		_cashRewardUIAnchor 	= transform.Find("VungleReward/Vunglebox_2_Cash").gameObject;

		_potionSRewardUIAnchor 	= transform.Find("VungleReward/Vunglebox_2_Potion").gameObject;
	}


	/// <summary>
	/// Attaches the popup under the caller's transform and keeps it inactive at x = -7000, out of
	/// view, until SetOnOff(true) moves it to the origin.
	/// </summary>
	public void AddRewardView(Transform parentTransform) {
		this.transform.parent   			= parentTransform;
		this.transform.localPosition 		= new Vector3(-7000, 0f, 0f);
		this.transform.localScale 			= Vector3.one;
		this.gameObject.SetActive(false);
	}

	public void SetOnOff(bool isOn) {
		// Resets to the pre-tap state each time it opens. The gift box is enabled and plays its
		// idle clip, the OK button is parked at y = -500, and all three panels are hidden so an
		// earlier reward's panel doesn't show.
		if(isOn) {
			transform.localPosition 			= new Vector3(0, 0f, 0f);
			this.transform.gameObject.SetActive(true);
			_giftButton.isEnabled				= true;
			_giftButton.gameObject.SetActive(true);
			_giftButton.animation.Play("fx_vunglebox_0");
			_okButton.transform.localPosition 	= new Vector3(0, -500f, 0f);
			_goldRewardUIAnchor.gameObject.SetActive(false);
			_cashRewardUIAnchor.gameObject.SetActive(false);
			_potionSRewardUIAnchor.gameObject.SetActive(false);

			// Registers CloseUI with the back-button manager.
			BackButtonEventManager.GetSharedInstance().AddEventHandler(CloseUI);
		}

		else {
			CloseUI(null);
		}
	}

	void CloseUI(object obj) {
		transform.localPosition 		= new Vector3(5000f, 0f, 0f);
		this.gameObject.SetActive(false);
	}

	private void ProcessOkButton(GameObject uiObject) {
		// The reward was already saved on the gift tap. This step only pushes the saved gold or
		// cash total to the shared currency panel.
		switch(_adRewardType) {
			case AdRewardType.GOLD:
				GoldAndCashUIPanelController.GetSharedInstance().SetGold(GameDataManager.GetGold());
				break;
			case AdRewardType.CASH:
				GoldAndCashUIPanelController.GetSharedInstance().SetCash(GameDataManager.GetCash());
				break;
			case AdRewardType.POTION_S:
				if(CharacterInfoManager.GetSharedInstance()._isMainMenu)
					ShopUIController.GetSharedInstance().SetGadgetSlotUI();
				GameDataManager.SetGadgetCount(0, GameDataManager.GetGadgetCount(0) + 1);
				break;
		}

		SetOnOff(false);
	}

	private void ProcessGiftButton(GameObject uiObject) {

		AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold");
		_giftButton.animation.Play("fx_vunglebox_1");
		// Disabling the button means a second tap before the button is hidden does nothing.
		_giftButton.isEnabled				= false;

		int amount;
		// Random.Range with ints excludes the upper bound, so percent runs from 0 to 99 and each
		// branch below covers a fixed share of 100. The shares are: cash 1 at 5%, cash 2 at 1%
		// (only 5), gold 50, 100 and 150 at 20% each, gold 200 at 10%, gold 250 at 9%, gold 500 at
		// 5%, and a potion at 10% (90 to 99). For example, percent = 70 fails every test below 76
		// and gives 200 gold.
		int percent			= Random.Range(0, 100);


		if(percent < 5) {
			_adRewardType		= AdRewardType.CASH;
			amount				= 1;
		}

		else if(percent < 6) {
			_adRewardType		= AdRewardType.CASH;
			amount				= 2;
		}

		else if(percent < 26) {
			_adRewardType		= AdRewardType.GOLD;
			amount				= 50;
		}

		else if(percent < 46) {
			_adRewardType		= AdRewardType.GOLD;
			amount				= 100;
		}

		else if(percent < 66) {
			_adRewardType		= AdRewardType.GOLD;
			amount				= 150;
		}

		else if(percent < 76) {
			_adRewardType		= AdRewardType.GOLD;
			amount				= 200;
		}

		else if(percent < 85) {
			_adRewardType		= AdRewardType.GOLD;
			amount				= 250;
		}

		else if(percent < 90) {
			_adRewardType		= AdRewardType.GOLD;
			amount				= 500;
		}

		else  {
			_adRewardType		= AdRewardType.POTION_S;
			amount				= 1;
		}

		// While the saved ad-view flag is unset, the roll is replaced with 2 cash and the flag is
		// set, so later views use the roll.
		if(!GameDataManager.GetIsAdView()){
			GameDataManager.SetIsAdView(true);
			_adRewardType		= AdRewardType.CASH;
			amount				= 2;
			
			PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle", "First2Cash", "Reward");
			GameDataManager.SetCash(GameDataManager.GetCash() + amount);
		}
		else {
			switch(_adRewardType) {
				case AdRewardType.GOLD:
					GameDataManager.SetGold(GameDataManager.GetGold() + amount);
					PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle", amount + "Gold", "Reward");
					break;
				case AdRewardType.CASH:
					PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle", amount + "Cash", "Reward");
					GameDataManager.SetCash(GameDataManager.GetCash() + amount);
					break;
				case AdRewardType.POTION_S:
					PlugInManager.GetInstance().FlurryLogEventSend("Ad_Vungle", "PotionS", "Reward");
					GameDataManager.SetGadgetCount(0, GameDataManager.GetGadgetCount(0) + 1);
					break;
			}
		}

		StartCoroutine(RewardActionCoroutine(amount));
	}



	/// <summary>
	/// Times the reveal: a sound plays 0.8 s after the tap, and the panel for _adRewardType appears
	/// with its label at 1.55 s. At 1.75 s the gift box is hidden and the OK button eases from y =
	/// -500 to -200 over 0.4 s.
	/// </summary>
	IEnumerator RewardActionCoroutine(int amount) {

		yield return new WaitForSeconds(0.8f);
		AudioManager.GetSharedInstance().PlayAudioSource("Ad Reward Effect");
		yield return new WaitForSeconds(0.75f);

		switch(_adRewardType) {
			case AdRewardType.GOLD:
				_goldRewardUIAnchor.gameObject.SetActive(true);
				_goldRewardUIAnchor.animation.Play("fx_vunglebox_2");

			{
				UILabel amountLabel		= _goldRewardUIAnchor.transform.Find("Label_Quantity").GetComponent<UILabel>();
				LocalizationManager.GetSharedInstance().SetLabelLocalizationFromScript(amount +" "+LocalizationManager.GetSharedInstance().GetScript("MISSION_GOLD"), ref amountLabel);
			}

				break;
			case AdRewardType.CASH:
				_cashRewardUIAnchor.gameObject.SetActive(true);
				_cashRewardUIAnchor.animation.Play("fx_vunglebox_2");

			{
				UILabel amountLabel		= _cashRewardUIAnchor.transform.Find("Label_Quantity").GetComponent<UILabel>();
				LocalizationManager.GetSharedInstance().SetLabelLocalizationFromScript(amount +" "+LocalizationManager.GetSharedInstance().GetScript("MISSION_CASH"), ref amountLabel);
			}
			
				break;
			case AdRewardType.POTION_S:
				_potionSRewardUIAnchor.gameObject.SetActive(true);
				_potionSRewardUIAnchor.animation.Play("fx_vunglebox_2");

			{
				UILabel amountLabel		= _potionSRewardUIAnchor.transform.Find("Label_Quantity").GetComponent<UILabel>();
				// The potion panel gets a fixed localized text, so amount is not shown for this
				// kind.
				LocalizationManager.GetSharedInstance().SetLabelLocalization("POTION_S", ref amountLabel);
			}

				break;
		}

		yield return new WaitForSeconds(0.2f);
		_giftButton.gameObject.SetActive(false);
		TweenManager.GetSharedInstance().PositionEase(_okButton.gameObject, TweenManager.EaseType.EaseOutBack, new Vector3(0,-200,0), 0.4f, true);
	}
}
