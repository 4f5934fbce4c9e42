/*
 * Shows a one-time bonus popup over the result screen, in either a rebirth or a gold-boost
 * variant, and grants one gadget when the player dismisses it. GetSharedInstance builds the popup
 * from a prefab on first use and adds this component, whose Awake finds both variant anchors and
 * wires their OK buttons. SetOnUI must run next: it shows one variant and registers the matching
 * back-button handler. Either OK or back then adds one to a gadget count (slot 3 for gold boost,
 * slot 2 for rebirth) and destroys the popup; only the OK path deregisters the back handler.
 */
using UnityEngine;

public class BonusPopupUIController : MonoBehaviour {
	
	private static BonusPopupUIController _sharedInstance;

	private GameObject 	_goldBoostAnchor;
	private GameObject 	_rebirthAnchor;
	private UIButton 	_goldBoostOkButton;
	private UIButton 	_rebirthOkButton;

	public static BonusPopupUIController GetSharedInstance() {
		// Unity's overloaded equality makes a destroyed instance compare equal to null, so after
		// the popup destroys itself the next call builds a new one.
		if(_sharedInstance == null) {
			GameObject bonusPopupUI = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/PlayBonusWindowAnchor"));
			//결과창 UI에 배치하기 위해 사용.
			bonusPopupUI.transform.parent = ResultUIController.GetSharedInstance().transform.parent;
			bonusPopupUI.transform.localPosition = Vector3.zero;
			bonusPopupUI.transform.localScale    = Vector3.one;
			// AddComponent on an active object runs Awake at once, so the anchors and buttons are
			// cached before the instance is returned.
			_sharedInstance = bonusPopupUI.AddComponent<BonusPopupUIController>();
		}
		return _sharedInstance;
	}

	// Use this for initialization
	void Awake () {
		_goldBoostAnchor = transform.Find("UIAnchor/Bonus_Gold").gameObject;
		_rebirthAnchor = transform.Find("UIAnchor/Bonus_Rebirth").gameObject;

		_goldBoostOkButton = _goldBoostAnchor.transform.Find("OKButton").GetComponent<UIButton>();
		_rebirthOkButton = _rebirthAnchor.transform.Find("OKButton").GetComponent<UIButton>();
		
		UIEventListener.Get( _goldBoostOkButton.gameObject ).onClick += ProcessGoldBoostOkButton;
		UIEventListener.Get( _rebirthOkButton.gameObject ).onClick += ProcessRebirthOkButton;
	}

	#region public method

	public void	SetOnUI(bool isRebirth) {
		AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
		// Exactly one anchor is active; for example, isRebirth false shows Bonus_Gold and hides
		// Bonus_Rebirth.
		_rebirthAnchor.SetActive(isRebirth);
		_goldBoostAnchor.SetActive(!isRebirth);
		if(isRebirth) {
			BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonRebirthEvent);
		}
		else {
			BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonGoldBoostEvent);
		}
	}
	#endregion

	private void BackButtonGoldBoostEvent( object obj ) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		// Read-modify-write of gadget slot 3; a count of 4 becomes 5.
		GameDataManager.SetGadgetCount(3, GameDataManager.GetGadgetCount(3) + 1);
		Destroy(gameObject);
	}

	private void ProcessGoldBoostOkButton( GameObject uiObject ) {
		BackButtonGoldBoostEvent(null);
		// Destroy is deferred to the end of the frame, so this removal still runs after the
		// handler above.
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler( BackButtonGoldBoostEvent );
	}

	private void BackButtonRebirthEvent( object obj ) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		GameDataManager.SetGadgetCount(2, GameDataManager.GetGadgetCount(2) + 1);
		Destroy(gameObject);
	}

	private void ProcessRebirthOkButton( GameObject uiObject ) {
		BackButtonRebirthEvent(null);
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler( BackButtonRebirthEvent );
	}
}
