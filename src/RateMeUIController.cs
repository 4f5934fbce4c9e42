using UnityEngine;

public class RateMeUIController : MonoBehaviour {
	
	private static RateMeUIController _sharedInstance;
	
	private UIButton _closeButton;
	
	private UIButton _rateButton;
	
	public static RateMeUIController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject rateMeUIOrigin = (GameObject)Instantiate(Resources.Load("Prefab/UI/RateMeWindowAnchor"));

			rateMeUIOrigin.transform.parent = GameUIController.GetSharedInstance().transform.Find("Panel");
			rateMeUIOrigin.transform.localPosition = Vector3.zero;
			rateMeUIOrigin.transform.localScale = Vector3.one;
			
			_sharedInstance = rateMeUIOrigin.AddComponent<RateMeUIController>();
		}
		return _sharedInstance;
	}
	
	void Awake()
	{
		_closeButton = transform.Find("Button_Close").GetComponent<UIButton>();
		_rateButton = transform.Find("Button_Rate").GetComponent<UIButton>();
		
		LandScapeUIUtility.Set_IMAX_UIAlignment(_closeButton.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
		
		UIEventListener.Get(_closeButton.gameObject).onClick += ProcessCloseButton;
		UIEventListener.Get(_rateButton.gameObject).onClick += ProcessRateButton;
	}
	
	public void SetOnOff(bool isOn)
	{
		if(isOn)
		{
			transform.localPosition = new Vector3((isOn) ? 0 : 3000, 0f, 0f);
			gameObject.SetActive(isOn);
			
			BackButtonEventManager.GetSharedInstance().AddEventHandler(new EventHandler(CloseUI));
		}
		else
		{
			CloseUI(null);
		}
	}
	
	void CloseUI(object obj)
	{
		transform.localPosition = new Vector3(5000f, 0f, 0f);
		gameObject.SetActive(false);

		if(GameDataManager.GetRatingCount() == 0)
		{
			PlugInManager.GetInstance().FlurryLogEventSend("UserBehavior", "Cancel", "AskRating_1st");
		}
		else if(GameDataManager.GetRatingCount() == 1)
		{
			PlugInManager.GetInstance().FlurryLogEventSend("UserBehavior", "Cancel", "AskRating_2nd");
		}

		GameDataManager.SetRatingCount(GameDataManager.GetRatingCount() + 1);
	}
	
	void ProcessCloseButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		SetOnOff(false);
		
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(new EventHandler(CloseUI));
	}
	
	void ProcessRateButton(GameObject uiObject)
	{
		GameDataManager.SetRatingVersion(PlugInManager.GetInstance().GetBundleVersion());

		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		if(GameDataManager.GetRatingCount() == 0)
		{
			PlugInManager.GetInstance().FlurryLogEventSend("UserBehavior", "OK", "AskRating_1st");
		}
		else if(GameDataManager.GetRatingCount() == 1)
		{
			PlugInManager.GetInstance().FlurryLogEventSend("UserBehavior", "OK", "AskRating_2nd");
		}

		GameDataManager.SetRatingCount(GameDataManager.GetRatingCount() + 1);

		transform.localPosition = new Vector3(5000f, 0f, 0f);
		gameObject.SetActive(false);
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(new EventHandler(CloseUI));

		#if UNITY_ANDROID
		if (PlugInManager.GetInstance().GetAndroidPackageName() == "com.Briverio.RushStarN") {
			Application.OpenURL ("http://m.nstore.naver.com/appstore/web/detail.nhn?originalProductId=57094");
		} else {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.Briverio.RushStar");
		}
		#endif
		
		#if UNITY_IPHONE
		Application.OpenURL("http://itunes.com/apps/rushstar");
		#endif

	}
}
