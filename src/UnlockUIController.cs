using UnityEngine;

/// <summary>
/// Popup that shows a bike or a stage just unlocked, bought or given, turning in the preview of
/// its BikeUnlockDirectionController. Each use instantiates the Prefab/UI/UnlockUI prefab and
/// takes this component from it; OK (or the back key) calls the handler passed and destroys the
/// popup.
/// </summary>
public class UnlockUIController : MonoBehaviour
{
	public enum UnlockType
	{
		// Unlocked by mastery, cash or a quest
		Unlock,
		// Bought in a pack
		Purchase,
		// Given as a reward
		Reward
	}

	// One title object per kind of popup, found as "Title" + name; only the matching one is shown.
	private static readonly string[]	_titleNames				= { "Unlock", "Purchase", "Reward", "Stage" };

	private GameObject						_uiAnchor;
	
	private UIButton						_okButton;
	
	private UILabel							_nameLabel;
	
	private BikeUnlockDirectionController	_directionController;
	
	private EventHandler					_okButtonEventHandler;

	void Awake()
	{
		_uiAnchor = transform.Find("UIAnchor").gameObject;
		_okButton = _uiAnchor.transform.Find("OKButton").GetComponent<UIButton>();
		_nameLabel = _uiAnchor.transform.Find("NameLabel").GetComponent<UILabel>();
		_directionController = transform.Find("BikeUnlockDirection").GetComponent<BikeUnlockDirectionController>();
		
		UIEventListener.Get(_okButton.gameObject).onClick += ProcessOKButton;
	}

	public void SetBikeUnlock(int bikeIndex, int colorIndex, UnlockType type, EventHandler hdr)
	{
		_directionController.SetBikeIndex(bikeIndex, colorIndex);
		LocalizationManager.GetSharedInstance().SetBikeNameLocalization(bikeIndex, colorIndex, ref _nameLabel);
		
		SetOnUI(type.ToString(), hdr);
	}

	public void SetStageUnlock(int stageIndex, EventHandler hdr)
	{
		_directionController.SetStageIndex(stageIndex);
		LocalizationManager.GetSharedInstance().SetStageNameLabelLocalization(stageIndex, ref _nameLabel);
		
		SetOnUI("Stage", hdr);
	}

	/// <summary>
	/// A bike given by a coupon is shown as a reward.
	/// </summary>
	public void GetBikeFromCoupon(int bikeIndex, int colorIndex, EventHandler hdr)
	{
		SetBikeUnlock(bikeIndex, colorIndex, UnlockType.Reward, hdr);
	}

	void SetOnUI(string titleName, EventHandler hdr)
	{
		_okButtonEventHandler = hdr;
		
		foreach(string name in _titleNames)
		{
			_uiAnchor.transform.Find("Title" + name).gameObject.SetActive(name == titleName);
		}
		
		// Grows in on the real clock: the result screen may have time fast-forwarded.
		_uiAnchor.transform.localScale = Vector3.zero;
		TweenManager.GetSharedInstance().ScaleEase(_uiAnchor, TweenManager.EaseType.EaseOutBack, Vector3.one, 0.3f, true);
		
		BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonEvent);
	}

	void BackButtonEvent(object obj)
	{
		ProcessOKButton(null);
	}

	void ProcessOKButton(GameObject uiObject)
	{
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonEvent);
		
		Destroy(gameObject);
		
		if(_okButtonEventHandler != null)
		{
			_okButtonEventHandler(null);
		}
	}
}
