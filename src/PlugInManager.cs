/*
 * Bridges the game to native Android code through the current activity: requests are Java method
 * calls by name, and results come back through the public methods whose names end in Callback. A
 * single instance is created on first use and kept across scene loads, and Awake fetches the
 * activity before any call can use it. Each asynchronous request stores its caller's handler in a
 * field, replacing any earlier one. The matching callback forwards the result to that handler if
 * one is set. Restore and purchase results also write rewards and flags straight into saved game
 * data.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class PlugInManager : MonoBehaviour 
{
	private static PlugInManager			_sharedInstance			= null;
	private AndroidJavaObject				curActivity;
	
	[DllImport("__Internal")]
	private static extern string GetCurrentBundleVersion();
	[DllImport("__Internal")]
	private static extern void CheckIsNewAvailableVersion();
	[DllImport("__Internal")]
	private static extern string SendItunesRateReview();
	[DllImport("__Internal")]
	private static extern void FacebookPost(string strMessage);
	[DllImport("__Internal")]
	private static extern void OpenFacebookPage(string pageUrl, string safaryUrl);
	[DllImport("__Internal")]
	private static extern void InitIAP();
	
	[DllImport("__Internal")]
	private static extern void AddPlaybackStateDidChangeNotification();
	[DllImport("__Internal")]
	private static extern void ConnectGameCenter();
	[DllImport("__Internal")]
	private static extern void ReportScore(int score);
	[DllImport("__Internal")]
	private static extern void RetrieveScores(int rankTabIndex);
	[DllImport("__Internal")]
	private static extern void RequestProduct(string productID);
	[DllImport("__Internal")]
	private static extern string GetLocalizedPriceString(string productID);
	[DllImport("__Internal")]
	private static extern string GetDefaultPriceString(string productID);
	[DllImport("__Internal")]
	private static extern void RequestRestore();
	[DllImport("__Internal")]
	private static extern string GetLanguageCode();
	[DllImport("__Internal")]
	private static extern bool GetIsConnectGameCenter();
	[DllImport("__Internal")]
	private static extern void ShowLeaderboard();
	[DllImport("__Internal")]
	private static extern void FlurryLogEvent ( string eventName, string key, string value);
	[DllImport("__Internal")]
	private static extern void FlurryLogSimpleEvent ( string eventName );
	[DllImport("__Internal")]
	private static extern void InitAd();
	[DllImport("__Internal")]
	private static extern void PlayAd();
	
	
	//EventHandler
	
	//SNS Sharing
	private event EventHandler 				_postingEventHandler;
	
	//GameCenter
	private event EventHandler				_reportScoreEventHandler;
	private event EventHandler				_iapRequestSuccessEventHandler;
	private event EventHandler				_iapRequestFailedEventHandler;
	private event EventHandler				_iapRequestCancelEventHandler;
	private event EventHandler				_restoreEventHandler;
	
	private event EventHandler				_retrieveTab0_ScoreCallback;
	private event EventHandler				_retrieveTab1_ScoreCallback;
	private event EventHandler				_retrieveTab2_ScoreCallback;
	
	//Vungle
	private event EventHandler 				_vungleAdStartViewCallback;
	private event EventHandler				_vungleAdCompletedViewCallback;
	
	
	/// <summary>
	/// Lazily creates the hosting object; DontDestroyOnLoad keeps it, and with it the stored
	/// handlers, alive when scenes change.
	/// </summary>
	public static PlugInManager GetInstance()
	{
		if(PlugInManager._sharedInstance == null)
		{
			GameObject _uiManagerObj

				= new GameObject("PlugInManager");
			PlugInManager._sharedInstance = _uiManagerObj.AddComponent<PlugInManager>();

			DontDestroyOnLoad(_uiManagerObj);
		}
		
		return PlugInManager._sharedInstance;
	}
	
	void Awake()
	{
		// The activity is looked up once here and reused by every native call; the two analytics
		// senders below are the only methods that check it for null.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	public string GetAndroidPackageName()
	{
		return curActivity.Call<string>("GetPackageName");
	}
	
	public bool GetIsNetworkAvailable()
	{
		return curActivity.Call<bool>("GetIsNetworkAvailable");
	}
	
	public void RegistAndroidLocalNotification(string notificationId, string notificationKey, string title, string text, string dateTime)
	{
		curActivity.Call("RegistLocalNotification", notificationId, notificationKey, title, text, dateTime);
	}
	
	/////////////////Vungle///////////////////
	public void InitVungle()
	{
	}
	
	/// <summary>
	/// Both handlers are replaced on every call, so only the latest caller hears about the ad it
	/// started.
	/// </summary>
	public void PlayVungleAd(EventHandler adViewStartHdr, EventHandler adViewCompletedHdr)
	{
		_vungleAdStartViewCallback				= adViewStartHdr;
		_vungleAdCompletedViewCallback			= adViewCompletedHdr;
		
		curActivity.Call("PlayVungleAd");
	}
	
	public void VungleStartViewCallback()
	{
		if(_vungleAdStartViewCallback != null) 	_vungleAdStartViewCallback(null);
	}
	
	/// <summary>
	/// The native side reports completion as a string, which is passed on unchanged as the handler
	/// argument.
	/// </summary>
	public void VungleCompletedViewCallback(string isComplete)
	{
		if(_vungleAdCompletedViewCallback != null) 	_vungleAdCompletedViewCallback(isComplete);
	}
	
	///////////////////////////////////////////////////
	
	public string GetBundleVersion()
	{
		return curActivity.Call<string>("GetCurrentBundleVersion");
	}
	
	public void CheckNewAvailableVersion()
	{
		curActivity.Call("CheckIsNewAvailableVersion");
	}
	
	private void CheckIsNewAvailableVersionCallback(string strVersion)
	{
		// Versions compare as floats. For example, "1.3" from the store against "1.2" installed
		// gives 1.3 > 1.2 and flags the update popup; an equal or lower version clears the flag.
		float newVersion = float.Parse(strVersion);
		float currentVersion = float.Parse(GetBundleVersion());
		Debug.Log(newVersion + "\t\t" + currentVersion);
		if(newVersion > currentVersion)
		{
			GameDataManager.SetIsNewAvailablePopup(true);
		}
		
		else
		{
			GameDataManager.SetIsNewAvailablePopup(false);
		}
	}
	
	public void SetCouponUIHidden(string strHidden)
	{
		Debug.Log(strHidden == "true" ? "Hidden" : "Expose");
		// Only the exact lowercase "true" counts as hidden.
		bool isHiiden = strHidden == "true" ? true : false;
		
		// This can only switch the coupon UI on; a hidden report never turns an active one off.
		if(!isHiiden && !GameDataManager.GetIsCouponUIActive())
		{
			GameDataManager.SetIsCouponUIActive(true);
		}
	}
	
	public void OpenAppStoreReviewPage()
	{
		Application.OpenURL("http://m.nstore.naver.com/appstore/web/detail.nhn?originalProductId=26724");
	}
	
	//FacebookkSNS
	public void Post(string strMessage, EventHandler hdr)
	{
		_postingEventHandler		= hdr;
	}
	
	public void AndroidPosting(string title, string strMessage, string strPasteDescription, string url, EventHandler hdr)
	{
		_postingEventHandler		= hdr;
		curActivity.Call("AndroidFacebookPosting", title, strMessage, strPasteDescription, url);
	}
	
	public void FacebookPageOpen( string pageURL, string safariURL )
	{
		curActivity.Call("OpenFacebookPage", pageURL, safariURL);//This is for Android.
	}
	
	/// <summary>
	/// Forwards the native posting result text to whichever handler the last posting call stored.
	/// </summary>
	public void PostingCallback(string strResult)
	{
		if(_postingEventHandler != null)
		{
			_postingEventHandler(strResult);
		}
		
	}
	
	//Music
	public void StartDetectPlaybackStateChange()
	{
	}
	
	//////////////////////GameCenter///////////////////////
	
	public void AuthenticateGameCenter()
	{
		curActivity.Call("ConnectGooglePlayServices");
	}
	
	public	bool	GetIsAuthenticatedGameCenterLogin()
	{
		return curActivity.Call<bool>("GetIsConnectGooglePlayGameServices");
	}
	
	/// <summary>
	/// The score widens to long for the native method; the handler is replaced on each call and
	/// receives null when the report finishes.
	/// </summary>
	public	void	ReportMyScore(int score, EventHandler hdr)
	{
		_reportScoreEventHandler  	= hdr;
		curActivity.Call("PostScore", (long)score);
	}
	
	public void ReportScoreCallback()
	{
		if(_reportScoreEventHandler != null)
			_reportScoreEventHandler(null);
	}
	
	public	void	RetrieveGameCenterScores(int rankTabIndex, EventHandler hdr)
	{
		curActivity.Call("RequestScore", rankTabIndex);
		// Each leaderboard tab keeps its own handler, so requests for different tabs can be
		// outstanding together. An index outside 0 to 2 still sends the request but stores no
		// handler.
		switch(rankTabIndex)
		{ 
			case 0: _retrieveTab0_ScoreCallback 	= hdr; break;
			case 1: _retrieveTab1_ScoreCallback 	= hdr; break;
			case 2: _retrieveTab2_ScoreCallback 	= hdr; break;
		}
	}
	
	public void RetrieveTab0_ScoresCallback(string str)
	{
		if(_retrieveTab0_ScoreCallback != null) 		_retrieveTab0_ScoreCallback(str);
	}
	
	public void RetrieveTab1_ScoresCallback(string str)
	{
		if(_retrieveTab1_ScoreCallback != null) 		_retrieveTab1_ScoreCallback(str);
	}
	
	public void RetrieveTab2_ScoresCallback(string str)
	{
		if(_retrieveTab2_ScoreCallback != null) 		_retrieveTab2_ScoreCallback(str);
	}
	
	public void ShowGameCenterLeaderBoard()
	{
		curActivity.Call("RequestLeaderboard");
	}
	
	public void UnlockAchievement(string str)
	{
		curActivity.Call("UnlockAchievement", str);
	}
	
	public void CheckAllAchievement()
	{
		// Walks stage indexes 1 through the unlocked index inclusive, so slot 0 of the ID table is
		// never sent. With unlock index 3, achievements 1, 2 and 3 are unlocked again; with 0,
		// none are.
		for(int i = 1; i <= GameDataManager.GetStageUnlockIndex(); i++)
		{
			UnlockAchievement(Constants._achievementId[i]);
		}
	}
	
	////////////////////////////////////////////////////////
	/////////////////////InAppPurchase//////////////////////
	
	public void InitInAppPurchase()
	{
	}
	
	/// <summary>
	/// All three outcome handlers are stored before the request, so success, failure and cancel all
	/// report to the latest caller.
	/// </summary>
	public	void	IAP_RequestProduct(string productId, EventHandler successHdr, EventHandler failedHdr, EventHandler cancelHdr)
	{
		_iapRequestSuccessEventHandler		= successHdr;
		_iapRequestFailedEventHandler		= failedHdr;
		_iapRequestCancelEventHandler		= cancelHdr;
		
		curActivity.Call("RequestProduct", productId);
	}
	
	public	string	GetLocalizedProductPrice(string productId)
	{
		string localizedPriceString			= string.Empty;
		localizedPriceString = curActivity.Call<string>("GetLocalizedPriceString", productId);
		return									localizedPriceString;
	}
	
	public	string	GetDefaultProductPrice(string price)
	{
		string defaultPriceString			= price;
		defaultPriceString = 			curActivity.Call<string>("GetDefaultPriceString", price);
		return									defaultPriceString;
	}
	
	public	void	IAP_RestoreProducts(EventHandler hdr)
	{
		_restoreEventHandler				= hdr;
		
		curActivity.Call("RestoreProducts");
	}
	
	public	void	RestoreProductsCallback(string productIDs)
	{
		// The native side sends restored IDs joined by '/', so "a/b" becomes two entries; an empty
		// string still yields one empty entry.
		string[] productIdList					= productIDs.Split('/');
		if(_restoreEventHandler != null)		_restoreEventHandler(productIdList);
	}
	
	public	void	RestoreProductsFailedCallback(string str)
	{
		// Restore failures bypass any stored handler and go to the popup controller's static
		// method.
		InAppPopupUIController.RestoreFailedCallback(str);
	}
	
	public	void	RequestProductSuccessCallback()
	{
		if(_iapRequestSuccessEventHandler != null)		_iapRequestSuccessEventHandler(null);
	}
	
	public	void	RequestProductFailedCallback(string popupOpen)
	{
		// The failure argument is a string from the native side, forwarded unchanged.
		if(_iapRequestFailedEventHandler != null)		{_iapRequestFailedEventHandler(popupOpen); 
		}
	}
	
	public	void	RequestProductCancelCallback()
	{
		if(_iapRequestCancelEventHandler != null)		_iapRequestCancelEventHandler(null);
	}
	
	public	void	RestoreAndroidProduct(string productId)
	{
		
		// Each pack is recognized by either of its two store-specific product IDs; an ID matching
		// none of the branches grants nothing.
		if(productId == Constants._starterPackProductId_Naver ||productId ==  Constants._starterPackProductId_GooglePlay)
		{
			// The purchased flag makes the pack grant only once: restoring a starter pack that is
			// already recorded adds no more gold or cash.
			if(!GameDataManager.GetIsPurchaseStarterPack())
			{
				GameDataManager.SetGold(GameDataManager.GetGold() + Constants._starterPackGoldAmount);
				GameDataManager.SetCash(GameDataManager.GetCash() + Constants._starterPackCashAmount);
				// Bike 3 is granted as Master when bike 4 is already Own or Master; otherwise it
				// is granted as Own.
				if(GameDataManager.GetBikeUnlockState(4) == ShopUIController.BikeUnlockState.Own || GameDataManager.GetBikeUnlockState(4) == ShopUIController.BikeUnlockState.Master)
				{			
					GameDataManager.SetBikeUnlockState(3, ShopUIController.BikeUnlockState.Master);
				}
				
				else
				{
					GameDataManager.SetBikeUnlockState(3, ShopUIController.BikeUnlockState.Own);
				}
				
				
				GameDataManager.SetIsStarterPackExpose(true);
				GameDataManager.SetIsPurchaseStarterPack(true);
				
				GameDataManager.SetIsRestoreTipExpose(true);

				// An owned bike 2 is promoted to Master and its master distance is reset to 0; a
				// locked or already mastered one is left alone.
				if(GameDataManager.GetBikeUnlockState(2) == ShopUIController.BikeUnlockState.Own)
				{
					GameDataManager.SetBikeUnlockState(2, ShopUIController.BikeUnlockState.Master);
					GameDataManager.SetBikeMasterDistance(2, 0);
				}
			}
		}
		
		else if(productId == Constants._masterPackProductId_Naver ||productId ==  Constants._masterPackProductId_GooglePlay)
		{
			if(!GameDataManager.GetIsPurchaseMasterPack())
			{
				GameDataManager.SetGold(GameDataManager.GetGold() + Constants._masterPackGoldAmount);
				GameDataManager.SetCash(GameDataManager.GetCash() + Constants._masterPackCashAmount);
				GameDataManager.SetBikeUnlockState(5, ShopUIController.BikeUnlockState.Master);
				GameDataManager.SetIsPurchaseMasterPack(true);
				GameDataManager.SetIsRestoreTipExpose(true);
				GameDataManager.SetIsMasterPackExpose(true);

				// The same promotion as in the starter pack, applied to bike 4.
				if(GameDataManager.GetBikeUnlockState(4) == ShopUIController.BikeUnlockState.Own)
				{
					GameDataManager.SetBikeUnlockState(4, ShopUIController.BikeUnlockState.Master);
					GameDataManager.SetBikeMasterDistance(4, 0);
				}
			}
		}
		
		else if(productId == Constants._cash_S_ProductId_Naver || productId == Constants._cash_S_ProductId_GooglePlay)
		{
			// Cash packs have no purchased flag, so every call adds the amount again.
			GameDataManager.SetCash(GameDataManager.GetCash() + Constants._iapCashAmount[0]);
		}
		
		else if(productId == Constants._cash_L_ProductId_Naver || productId == Constants._cash_L_ProductId_GooglePlay)
		{
			GameDataManager.SetCash(GameDataManager.GetCash() + Constants._iapCashAmount[1]);
		}
	}
	
	public void PlaybackStateChangeCallback(string msg)
	{
		Debug.Log("Audio Player is Playing : " + msg);
		// Mute is on only when the message is exactly "true".
		AudioManager.GetSharedInstance().SetMute(msg == "true" ? true : false);
	}
	
	public string GetDeviceLanguageCode()
	{
		// One fixed package name forces Korean text regardless of device settings; any other
		// package asks the activity for its language code.
		if(GetAndroidPackageName() == "com.briverio.RushStarN")
		{
			Debug.Log("Naver Market Language");
			return 		"ko";
		}
		
		else
		{
			string 							languageCode	= curActivity.Call<string>("GetLanguageCode");
			return							languageCode;
		}
	}
	
	//Flurry
	
	public void FlurryLogEventSend( string strEventName, string strEventKey, string strEventValue )
	{
		// Without an activity, the event is dropped with a log line instead of throwing.
		if(curActivity == null)
		{
			Debug.Log("Current Activity is Null");
			return;
			
		}
		
		curActivity.Call("FlurryLogEvent", strEventName, strEventKey, strEventValue);
	}
	
	
	public void FlurryLogEventSend( string strEventName )
	{
		if(curActivity == null)
		{
			Debug.Log("Current Activity is Null");
			return;
			
		}
		
		curActivity.Call("FlurryLogSimpleEvent", strEventName);		
	}
	
	public void AndroidCheckHacker()
	{
		// Sets the saved flag only when it is not already true; nothing here ever clears it.
		if(GameDataManager.GetIsHacker() != true)
		{
			GameDataManager.SetIsHacker(true);
		}
	}
}
