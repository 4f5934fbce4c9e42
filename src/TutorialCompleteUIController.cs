/*
 * Shows the tutorial-complete reward popup and plays the reward count-up before returning to the
 * main menu. GetSharedInstance builds the window from a prefab under the game UI "Panel" and
 * attaches this component, which makes Awake cache the child widgets and wire up the OK button.
 * SetOnUI then brings the window in, lowers the gold and cash readouts and registers the back
 * button. OK or back runs ProcessOKButton, which starts two counting coroutines. The gold
 * coroutine finishes by setting a PlayerPrefs flag and loading MainMenuScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialCompleteUIController : MonoBehaviour {
	/// <summary>
	/// Created on the first GetSharedInstance call; later calls return the same component until it
	/// is destroyed.
	/// </summary>
	private static TutorialCompleteUIController _sharedInstance;

	UIButton _okButton;
	UIPanel _panel;
	GameObject _uiAnchor;
	UISprite _goldSprite;
	UISprite _cashSprite;

	public static TutorialCompleteUIController GetSharedInstance() {
		if (_sharedInstance == null) {
			GameObject windowObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/TutorialCompleteWindowAnchor"));
			windowObject.transform.parent = GameUIController.GetSharedInstance().transform.Find("Panel");
			windowObject.transform.localScale = Vector3.one;
			windowObject.transform.localPosition = Vector3.zero;
			// The component is added at runtime rather than being on the prefab, so Awake runs
			// here, after the object has been parented and reset.
			_sharedInstance = windowObject.AddComponent<TutorialCompleteUIController>();	
		}
		return _sharedInstance;
	}

	void Awake() {
		_uiAnchor = transform.Find("UIAnchor").gameObject;
		_okButton = _uiAnchor.transform.Find("OKButton").GetComponent<UIButton>();
		UIEventListener.Get(_okButton.gameObject).onClick += ProcessOKButton;

		// Parks the window at x = 3000 until SetOnUI moves it back to the origin.
		transform.localPosition = new Vector3(3000, 0, 0);

		_panel = GetComponent<UIPanel>();

		_goldSprite = transform.Find("UIAnchor/Reward_Gold/Sprite_Gold").GetComponent<UISprite>();
		_cashSprite = transform.Find("UIAnchor/Reward_Cash/Sprite_Cash").GetComponent<UISprite>();
	}

	IEnumerator PanelFadeIn() {
		while (_panel.alpha < 1f) {
			_panel.alpha += 10 * RealTime.deltaTime;
			yield return null;
		}
		_panel.alpha = 1f;
	}

	public void SetOnUI() {
		transform.localPosition = Vector3.zero;
		// Starts the anchor at zero scale so the tween grows it to full size over 0.1 seconds.
		_uiAnchor.transform.localScale = Vector3.zero;
		TweenManager.GetSharedInstance().ScaleEase(_uiAnchor, TweenManager.EaseType.EaseOutQuad, Vector3.one, 0.1f, true);

		AudioManager.GetSharedInstance().PlayAudioSource("Noti Popup");

		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true, true);
		// Takes 5000 gold and 10 cash off the stored values so the coroutines can count the
		// readouts back up to them.
		GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(false);
		GoldAndCashUIPanelController.GetSharedInstance().SetGold(GameDataManager.GetGold() - 5000);
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(GameDataManager.GetCash() - 10);
		// Back goes through the same path as OK, so either input collects the reward.
		BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonEvent);
	}

	void BackButtonEvent(object obj) {
		ProcessOKButton(null);
	}

	void ProcessOKButton(GameObject uiObject) {
		// Removes the back handler and disables the button first, so a second press cannot start
		// the effects and coroutines again.
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonEvent);

		_okButton.isEnabled = false;
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold_InGame");
		PlayGetCoinRewardEffect(_goldSprite.transform.position);
		PlayGetBucksRewardEffect(_cashSprite.transform.position);	
		StartCoroutine(AddCoinCoroutine());
		StartCoroutine(AddCashCoroutine());
	}

	IEnumerator AddCoinCoroutine() {
		yield return new WaitForSeconds(1f);

		int amount = 100;

		// Counts 50 steps of +100 from stored minus 5000, 0.03 s apart. Example: with 12000
		// stored, the readout goes 7100, 7200 … 12000.
		int startGold = GameDataManager.GetGold() - 5000;
		int i = 0;
		while (i < 50) {
			GoldAndCashUIPanelController.GetSharedInstance().SetGold(startGold + amount);
			startGold += amount;
			yield return new WaitForSeconds(0.03f);
			i++;
		}

		yield return new WaitForSeconds(0.5f);
		// The flag is written before the scene load, which ends this window along with its
		// coroutines.
		PlayerPrefs.SetInt("LocalNotiRegist", 1);
		Application.LoadLevel("MainMenuScene");
	}

	IEnumerator AddCashCoroutine() {
		yield return new WaitForSeconds(1f);

		GoldAndCashUIPanelController.GetSharedInstance().SetCash(0);
		// Counts 10 steps of +1 from stored minus 10, ending on the stored cash value.
		int startCash = GameDataManager.GetCash() - 10;
		int i = 0;
		while (i < 10) {
			GoldAndCashUIPanelController.GetSharedInstance().SetCash(startCash + 1);
			startCash++;
			yield return new WaitForSeconds(0.03f);
			i++;
		}
	}

	void PlayGetCoinRewardEffect(Vector3 startPos) {
		GameObject effectObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect"));
		effectObject.transform.parent = transform;
		effectObject.transform.position = startPos + new Vector3(0f, 0f, -1f);
		effectObject.transform.localScale = Vector3.one;
		// The coins fly from the reward sprite, moved 1 unit toward the camera, to just below the
		// gold readout's sprite.
		effectObject.GetComponent<GetCoinSackEffectController>().CreateCoin(50, 100, GoldAndCashUIPanelController.GetSharedInstance().GetGoldSpritePosition() + new Vector3(0f, -0.01f, 0f),
			true, false, true);

	}

	void PlayGetBucksRewardEffect(Vector3 startPos) {
		GameObject effectObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect"));
		effectObject.transform.parent = transform;
		effectObject.transform.position = startPos + new Vector3(0f, 0f, -1f);
		effectObject.transform.localScale = Vector3.one;
		// Same set-up as the coin effect, but sends bucks to the cash readout.
		effectObject.GetComponent<GetCoinSackEffectController>().CreateBucks(10, 1, GoldAndCashUIPanelController.GetSharedInstance().GetCashSpritePosition() + new Vector3(0f, -0.01f, 0f), false, true);
	}
}
