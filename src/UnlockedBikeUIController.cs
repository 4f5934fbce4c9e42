using UnityEngine;

/// <summary>
/// Lobby popup announcing a bike got outside the lobby (a result screen, a pack, a restore).
/// Made on first use from its prefab under the lobby panel. OK (or the back key) hides it, calls
/// the handler passed, and clears the saved new-bike notice so it is shown once.
/// </summary>
public class UnlockedBikeUIController : MonoBehaviour
{
	private static UnlockedBikeUIController		_sharedInstance;
	
	private GameObject							_uiAnchor;
	
	private UIButton							_okButton;
	
	private UILabel								_bikeNameLabel;
	
	private EventHandler						_okButtonEventHandler;
	
	private object								_okButtonEventObj;

	public static UnlockedBikeUIController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject uiObject = (GameObject)Instantiate(Resources.Load("Prefab/UI/UnlockedBikeUI"));
			uiObject.transform.parent = ShopUIController.GetSharedInstance().transform.Find("LobbyUIPanel");
			uiObject.transform.localPosition = Vector3.zero;
			uiObject.transform.localScale = Vector3.one;
			
			_sharedInstance = uiObject.AddComponent<UnlockedBikeUIController>();
		}
		
		return _sharedInstance;
	}

	void Awake()
	{
		_uiAnchor = transform.Find("UIAnchor").gameObject;
		_okButton = _uiAnchor.transform.Find("OKButton").GetComponent<UIButton>();
		_bikeNameLabel = _uiAnchor.transform.Find("BikeNameLabel").GetComponent<UILabel>();
		
		UIEventListener.Get(_okButton.gameObject).onClick += ProcessOKButton;
		
		// Parked off to the side until shown.
		transform.localPosition = new Vector3(3000f, 0f, 0f);
	}

	/// <summary>
	/// Without a bike (several bikes restored at once) the popup shows its text only.
	/// </summary>
	public void SetOnOffUI(bool isOn)
	{
		SetOnOffUI(isOn, -1, 0, null, null);
	}

	public void SetOnOffUI(bool isOn, int bikeIndex, int colorIndex, EventHandler hdr, object param)
	{
		if(isOn)
		{
			_okButtonEventHandler = hdr;
			_okButtonEventObj = param;
			
			_bikeNameLabel.gameObject.SetActive(bikeIndex >= 0);
			if(bikeIndex >= 0)
			{
				LocalizationManager.GetSharedInstance().SetBikeNameLocalization(bikeIndex, colorIndex, ref _bikeNameLabel);
			}
			
			transform.localPosition = Vector3.zero;
			_uiAnchor.transform.localScale = Vector3.zero;
			TweenManager.GetSharedInstance().ScaleEase(_uiAnchor, TweenManager.EaseType.EaseOutBack, Vector3.one, 0.3f, true);
			
			AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
			BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonEvent);
		}
		else
		{
			transform.localPosition = new Vector3(3000f, 0f, 0f);
			BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonEvent);
		}
	}

	void BackButtonEvent(object obj)
	{
		ProcessOKButton(null);
	}

	void ProcessOKButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		SetOnOffUI(false);
		
		// The handler reads the new bike's colour, so the notice is cleared after it.
		if(_okButtonEventHandler != null)
		{
			_okButtonEventHandler(_okButtonEventObj);
		}
		
		GameDataManager.SetNewUnlockedBikeIndex(0, 0);
	}
}
