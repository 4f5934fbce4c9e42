/*
 * Runs the in-app store popup: a singleton panel with gold, cash, starter-pack and master-pack
 * tabs, each buy button wired in Awake to a handler. Callers open it through SetOnUI with a
 * purchase route, which is stamped on analytics events, and with a close handler, which is kept in
 * _closeUIEventHandler and run when the panel closes. Real-money buys go to PlugInManager and
 * resume in success, fail or cancel callbacks. Success callbacks write the new balances to
 * GameDataManager at once, then coroutines count the on-screen totals up and, for packs, show the
 * bike-unlock popup. Gold bought with cash and store restores change GameDataManager directly,
 * with no purchase request.
 */
using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// The panel stays alive after closing. Closing disables the UIPanel and moves the object
/// off-origin, so the same instance and its wiring are reused every time the store is opened.
/// </summary>
public class InAppPopupUIController : MonoBehaviour
{
	/// <summary>
	/// Each value selects one tab button and its contents anchor in SetInAppUITab; the other three
	/// are drawn inactive and their contents hidden.
	/// </summary>
	public enum IAP_TabState {
		GoldTab,
		CashTab,
		StarterTab,
		MasterTab
	}
	
	/// <summary>
	/// Values are logged by name through ToString in the purchase analytics events, so renaming a
	/// member changes the recorded label.
	/// </summary>
	public enum PurchaseRoute {
		MainUpperRight = 0,
		FirstGame	   	  ,
		LobbyBlackStorm	  ,
		Lobby          	  ,
		ItemShopPurchaseTry,
		GameContinue   	  ,
		GameContinueTry	  ,
		BikeBuy			  ,
		BikeUnlock		  ,
		BlackStormMaster  ,
		LightMagicMaster  ,
		LobbyHoverStar	  ,
		AfterHoverTrial	  ,
		ETC
	}
	
	
	/// <summary>
	/// Created on first use by GetSharedInstance and never reset here, so every caller gets the
	/// same controller.
	/// </summary>
	private static InAppPopupUIController _sharedInstance;
	/// <summary>
	/// Set by SetOnUI and reset to ETC whenever the user switches tabs by hand, so a purchase made
	/// after a tab click is attributed to ETC rather than to the opening route.
	/// </summary>
	private PurchaseRoute _purchaseRoute = PurchaseRoute.ETC;
	
	private UIPanel _panel;
	private UIButton _closeButton;
	
	
	private UIButton _goldTab;
	private UIButton _cashTab;
	private UIButton _starterTab;
	private UIButton _masterTab;
	
	private GameObject _goldTabContentsAnchor;
	private GameObject _cashTabContentsAnchor;
	private GameObject _starterTabContentsAnchor;
	private GameObject _masterTabContentsAnchor;	
	
	private UIButton _goldBuyButton0;
	private UIButton _goldBuyButton1;
	
	private UIButton _cashBuyButton0;
	private UIButton _cashBuyButton1;
	private UILabel  _cashPriceLabel0;
	private UILabel  _cashPriceLabel1;
	
	private UIButton _starterPackBuyButton;
	private UIButton _masterPackBuyButton;
	
	private UIButton _starterPackRestoreButton;
	private UIButton _masterPackRestoreButton;
	
	
	/// <summary>
	/// True only while the starter tab is shown; Update uses it to refresh the countdown label, and
	/// BackButtonEvent clears it so the timer stops when the panel closes.
	/// </summary>
	private bool _isStarterPack;
	
	private GameObject _exposeTimeUIAnchor;
	
	private UILabel _exposeTimeLabel;
	private UISprite _starterPackNotiSprite;
	private UISprite _masterPackNotiSprite;
	
	private string _starterPackId;
	private string _masterPackId;
	private string _cash_S_Id;
	private string _cash_L_Id;
	
	/// <summary>
	/// Gold granted by the second gold item, decided by the weekend check in Awake and again each
	/// time the gold tab opens: either the base amount or double it.
	/// </summary>
	private int _goldAmount      ;
	
	/// <summary>
	/// Both hold values in seconds on the DateTime tick scale, since the year-one epoch, as
	/// computed in SetExposeTime.
	/// </summary>
	private double _exposeTime;
	private double _currTime;
	
	/// <summary>
	/// Drive the bounce of the two notification sprites in Update: _notiSpritePos is an angle in
	/// degrees that runs from 0 to 540 during a bounce, and _notiDelay counts down the pause
	/// between bounces.
	/// </summary>
	private float _notiSpritePos= 0f;
	private bool  _isNotiAction = false;
	private float _notiDelay    = 0f;
	
	/// <summary>
	/// Supplied by SetOnUI and invoked once by BackButtonEvent; RestoreCallback nulls it after
	/// handing it to the restore popup, so it does not run twice.
	/// </summary>
	private event EventHandler _closeUIEventHandler;
	/// <summary>
	/// Countdown in seconds until the next starter-pack timer redraw, so the label is refreshed
	/// about ten times a second rather than every frame.
	/// </summary>
	private float _exposeTimeRefreshTime = 0.1f;

	
	/// <summary>
	/// Loads and instantiates the store prefab on first call and attaches this component to it.
	/// Unity runs Awake during AddComponent on an active object, so the returned instance is
	/// already wired.
	/// </summary>
	public static InAppPopupUIController GetSharedInstance () {
		if (_sharedInstance == null) {
			GameObject inAppPopupUI = (GameObject)Instantiate(Resources.Load("Prefab/UI/IAP_SHOP"));
			_sharedInstance = inAppPopupUI.AddComponent <InAppPopupUIController>();
		}
		return _sharedInstance;
	}
	
	public InAppPopupUIController () {
	}
	
	
	/// <summary>
	/// Resolves every child by hierarchy path, fills the price labels, picks the product IDs for
	/// the running store and subscribes the click handlers. A renamed child in the prefab makes the
	/// matching Find return null and the following GetComponent throw.
	/// </summary>
	void Awake () {
		_panel        = transform.GetComponent<UIPanel> ();
		_closeButton  = transform.Find ("Button_Close").GetComponent <UIButton> ();
		
		_goldTab      = transform.Find ("Tab/Coin").GetComponent <UIButton> ();
		_cashTab      = transform.Find ("Tab/Cash").GetComponent <UIButton> ();
		_starterTab   = transform.Find ("Tab/Starter").GetComponent <UIButton> ();
		_masterTab    = transform.Find ("Tab/Master").GetComponent <UIButton> ();	
		
		// The master tab is only switched on here, never off. Its final visibility is decided
		// again by SetInAppUITab each time a tab is shown.
		if (GameDataManager.GetIsMasterPackExpose ()) {
			_masterTab.gameObject.SetActive (true);
		}
	
		_goldTabContentsAnchor    = transform.Find ("Tab_Contents/Coin").gameObject;
		_cashTabContentsAnchor    = transform.Find ("Tab_Contents/Cash").gameObject;
		_starterTabContentsAnchor = transform.Find ("Tab_Contents/Starter").gameObject;
		_masterTabContentsAnchor  = transform.Find ("Tab_Contents/Master").gameObject;
		
		// Timer anchor and label sit under the starter contents. SetExposeTime toggles the anchor
		// and writes the label, and the limited-offer animation plays on the anchor.
		_exposeTimeUIAnchor      = _starterTabContentsAnchor.transform.Find ("Timer").gameObject ; 
		_exposeTimeLabel         = _starterTabContentsAnchor.transform.Find ("Timer/TimeLeft/ExposeTimeLabel").GetComponent <UILabel> ();
		
		_starterPackNotiSprite   = _starterTab.transform.Find ("Noti/Sprite").GetComponent <UISprite> ();
		_masterPackNotiSprite    = _masterTab.transform.Find ("Noti/Sprite").GetComponent <UISprite> ();
		
		_starterPackBuyButton  = _starterTabContentsAnchor.transform.Find ("Button_Buy").GetComponent <UIButton> ();
		_masterPackBuyButton   = _masterTabContentsAnchor.transform.Find ("Button_Buy").GetComponent <UIButton> ();
		
		UILabel starterLabel = _starterPackBuyButton.transform.Find ("Label").GetComponent<UILabel> ();
		UILabel masterLabel  = _masterPackBuyButton.transform.Find ("Label").GetComponent<UILabel> ();
		
		// Each price label first tries the store's localized price. On an empty string it falls
		// back to GetDefaultProductPrice, fed with a localized tier script in the first branch or
		// a fixed amount string in the other branch.
		string productPrice = string.Empty;
		
		// The package-name literal chooses between the _GooglePlay product constants with
		// GOOGLE_TIER scripts and the _Naver constants with fixed fallback strings. The same test
		// repeats for each of the four priced items.
		if (PlugInManager.GetInstance ().GetAndroidPackageName () == "com.briverio.RushStar") {
			productPrice = PlugInManager.GetInstance().GetLocalizedProductPrice(Constants._starterPackProductId_GooglePlay);
			if (productPrice != string.Empty) {
				starterLabel.text = productPrice;
			} else {
				starterLabel.text = PlugInManager.GetInstance().GetDefaultProductPrice(LocalizationManager.GetSharedInstance().GetScript("GOOGLE_TIER_05", false));
			}
		} else {
			productPrice = PlugInManager.GetInstance().GetLocalizedProductPrice(Constants._starterPackProductId_Naver);
			if (productPrice != string.Empty) {
				starterLabel.text = productPrice;
			} else {
				starterLabel.text = PlugInManager.GetInstance().GetDefaultProductPrice("5000");
			}
		}
		
		if (PlugInManager.GetInstance ().GetAndroidPackageName () == "com.briverio.RushStar") {
			productPrice = PlugInManager.GetInstance().GetLocalizedProductPrice(Constants._masterPackProductId_GooglePlay);
			if (productPrice != string.Empty) {
				masterLabel.text = productPrice;
			} else {
				masterLabel.text = PlugInManager.GetInstance().GetDefaultProductPrice(LocalizationManager.GetSharedInstance().GetScript("GOOGLE_TIER_10", false));
			}
		} else {
			productPrice = PlugInManager.GetInstance().GetLocalizedProductPrice(Constants._masterPackProductId_Naver);
			if (productPrice != string.Empty) {
				masterLabel.text = productPrice;
			} else {
				masterLabel.text = PlugInManager.GetInstance().GetDefaultProductPrice("10000");
			}
		}
		
		// Both restore buttons share ProcessRestoreButton and are hidden right after wiring;
		// nothing in this class shows them again.
		_starterPackRestoreButton = _starterTabContentsAnchor.transform.Find ("Restore/Button").GetComponent <UIButton> ();
		_masterPackRestoreButton  = _masterTabContentsAnchor.transform.Find ("Restore/Button").GetComponent <UIButton> ();

		UIEventListener.Get (_starterPackBuyButton.gameObject).onClick  += ProcessStarterPackButton;
		UIEventListener.Get (_masterPackBuyButton.gameObject).onClick   += ProcessMasterPackButton;
		UIEventListener.Get (_starterPackRestoreButton.gameObject).onClick  += ProcessRestoreButton;
		UIEventListener.Get (_masterPackRestoreButton.gameObject).onClick += ProcessRestoreButton;
		_starterPackRestoreButton.gameObject.SetActive (false);
		_masterPackRestoreButton.gameObject.SetActive (false);
		
		_goldBuyButton0 = _goldTabContentsAnchor.transform.Find ("Coin_Item_1/Button_Buy").GetComponent <UIButton> ();
		
		// Event window for the doubled gold item, traced for each weekday. On Saturday the window
		// is today's midnight to tomorrow's, so now falls inside. On Sunday it is yesterday to
		// today's midnight, and now is already past its end. Other days it is tomorrow to today,
		// and now is before tomorrow, so the check fails.
		DateTime endEventDateTime   = System.DateTime.Today.AddDays (1);
		DateTime startEventDateTime = System.DateTime.Today; 
		
		DateTime nowDateTime = System.DateTime.Now;
		
		if (nowDateTime.DayOfWeek == DayOfWeek.Saturday) {
			endEventDateTime   = System.DateTime.Today;
			startEventDateTime = System.DateTime.Today.AddDays (1);
		} else if (nowDateTime.DayOfWeek == DayOfWeek.Sunday) {
			endEventDateTime   = System.DateTime.Today.AddDays (-1);
			startEventDateTime = System.DateTime.Today;		
		}
		
		
		// The condition is now >= endEventDateTime and now <= startEventDateTime. The names are
		// reversed relative to the comparison, so the first variable is the earlier bound.
		if (System.DateTime.Compare (nowDateTime, endEventDateTime) >= 0 && System.DateTime.Compare (nowDateTime, startEventDateTime) <= 0 ) {
			_goldTabContentsAnchor.transform.Find ("Coin_Item_2_Event").gameObject.SetActive (true);
			_goldTabContentsAnchor.transform.Find ("Coin_Item_2").gameObject.SetActive (false);
			
			_goldBuyButton1 = _goldTabContentsAnchor.transform.Find ("Coin_Item_2_Event/Button_Buy").GetComponent <UIButton> ();
			
			// The event variant grants twice the base amount. ProcessGoldBuyButton1 reads
			// _goldAmount at click time, so this value must be set before the button can be
			// pressed.
			_goldAmount = Constants._iapGoldAmount [1] * 2;
		} else {
			_goldTabContentsAnchor.transform.Find ("Coin_Item_2_Event").gameObject.SetActive (false);
			_goldTabContentsAnchor.transform.Find ("Coin_Item_2").gameObject.SetActive (true);
			
			_goldBuyButton1 = _goldTabContentsAnchor.transform.Find ("Coin_Item_2/Button_Buy").GetComponent <UIButton> ();
			
			_goldAmount = Constants._iapGoldAmount [1] ;
		}
		
		
		_cashBuyButton0 = _cashTabContentsAnchor.transform.Find ("Cash_Item_1/Button_Buy").GetComponent <UIButton> ();
		_cashBuyButton1 = _cashTabContentsAnchor.transform.Find ("Cash_Item_2/Button_Buy").GetComponent <UIButton> ();
		
		_cashPriceLabel0  = _cashBuyButton0.transform.Find ("PriceLabel").GetComponent <UILabel> ();
		_cashPriceLabel1  = _cashBuyButton1.transform.Find ("PriceLabel").GetComponent <UILabel> ();
		if (PlugInManager.GetInstance ().GetAndroidPackageName () == "com.briverio.RushStar") {
			productPrice = PlugInManager.GetInstance().GetLocalizedProductPrice(Constants._cash_S_ProductId_GooglePlay);
			if (productPrice != string.Empty) {
				_cashPriceLabel0.text = productPrice;
			} else {
				_cashPriceLabel0.text = PlugInManager.GetInstance().GetDefaultProductPrice(LocalizationManager.GetSharedInstance().GetScript("GOOGLE_TIER_02", false));
			}
		} else {
			productPrice = PlugInManager.GetInstance().GetLocalizedProductPrice(Constants._cash_S_ProductId_Naver);
			if (productPrice != string.Empty) {
				_cashPriceLabel0.text = productPrice;
			} else {
				_cashPriceLabel0.text = PlugInManager.GetInstance().GetDefaultProductPrice("2000");
			}
		}
		
		if (PlugInManager.GetInstance ().GetAndroidPackageName () == "com.briverio.RushStar") {
			productPrice = PlugInManager.GetInstance().GetLocalizedProductPrice(Constants._cash_L_ProductId_GooglePlay);
			if (productPrice != string.Empty) {
				_cashPriceLabel1.text = productPrice;
			} else {
				_cashPriceLabel1.text = PlugInManager.GetInstance().GetDefaultProductPrice(LocalizationManager.GetSharedInstance().GetScript("GOOGLE_TIER_10", false));
			}
		} else {
			productPrice = PlugInManager.GetInstance().GetLocalizedProductPrice(Constants._cash_L_ProductId_Naver);
			if (productPrice != string.Empty) {
				_cashPriceLabel1.text = productPrice;
			} else {
				_cashPriceLabel1.text = PlugInManager.GetInstance().GetDefaultProductPrice("10000");
			}
		}
		
		// Product IDs are chosen by a different package-name literal from the price lookups above.
		// These four fields are what IAP_RequestProduct actually receives.
		if (PlugInManager.GetInstance().GetAndroidPackageName() == "com.briverio.RushStarN") {
			_starterPackId = Constants._starterPackProductId_Naver;
			_masterPackId  = Constants._masterPackProductId_Naver;
			_cash_S_Id     = Constants._cash_S_ProductId_Naver;
			_cash_L_Id     = Constants._cash_L_ProductId_Naver;
		} else {
			_starterPackId = Constants._starterPackProductId_GooglePlay;
			_masterPackId  = Constants._masterPackProductId_GooglePlay;
			_cash_S_Id     = Constants._cash_S_ProductId_GooglePlay;
			_cash_L_Id     = Constants._cash_L_ProductId_GooglePlay;
		}
		
		// Awake subscribes with += and runs only once per instance, so each handler is attached a
		// single time. SetInAppUITab later replaces the second gold button's handler with =
		// instead.
		UIEventListener.Get (_closeButton.gameObject).onClick  += ProcessCloseButton;
		UIEventListener.Get (_goldTab.gameObject).onClick      += ProcessGoldTabButton;
		UIEventListener.Get (_cashTab.gameObject).onClick      += ProcessCashTabButton;
		UIEventListener.Get (_starterTab.gameObject).onClick   += ProcessStarterTabButton;
		UIEventListener.Get (_masterTab.gameObject).onClick    += ProcessMasterTabButton;
		
		UIEventListener.Get (_goldBuyButton0.gameObject).onClick += ProcessGoldBuyButton0;
		UIEventListener.Get (_goldBuyButton1.gameObject).onClick += ProcessGoldBuyButton1;
		UIEventListener.Get (_cashBuyButton0.gameObject).onClick += ProcessBucksBuyButton0;
		UIEventListener.Get (_cashBuyButton1.gameObject).onClick += ProcessBucksBuyButton1;
		
		// The panel starts hidden; only SetOnUI enables it and moves it to the origin.
		_panel.enabled = false;
	}
	
	/// <summary>
	/// OK handler of the unlock popup shown after a pack purchase. If the last stage is unlocked
	/// and the newly unlocked bike is the last one, the thank-you popup leads to the stage-unlock
	/// popup. Otherwise it only restores the gold and cash bar and closes the store.
	/// </summary>
	private void ProcessUnlockOKButton (object obj) {
		AudioManager.GetSharedInstance ().PlayAudioSource ("ButtonSound");
		
		if ( GameDataManager.GetStageUnlockIndex () == Constants._stageCount - 1 && 
			 GameDataManager.GetNewUnlockedBikeIndex () == Constants._bikeCount - 1) {
			
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("PURCHASE_THANK_YOU", "PURCHASE_SUCCESS", 
			                                                                             	new EventHandler(ChallengeRoadUnlockAction), null, null, null , true);
		} else {
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("PURCHASE_THANK_YOU", "PURCHASE_SUCCESS", 
			                                                                             	new EventHandler(GoldAndCashUIOn), null, null, null , true);
		}
	}
	
	/// <summary>
	/// Final step of the stage-unlock chain: closes the store and brings the gold and cash bar
	/// back, which ChallengeRoadUnlockAction had hidden.
	/// </summary>
	private void ProcessStageUnlockOKButton(object obj) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		SetOffUI();
		
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true , false);
	}
	
	private void GoldAndCashUIOn(object obj) {
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true , false);
		SetOffUI();
	}
	
	/// <summary>
	/// Hides the gold and cash bar, then parents a new UnlockUI prefab under this panel with
	/// identity scale and zero offset. Its OK button leads to ProcessStageUnlockOKButton.
	/// </summary>
	private void ChallengeRoadUnlockAction (object obj) {
		
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false, false);	
		GameObject unlockUIObj = (GameObject)(Instantiate(Resources.Load("Prefab/UI/UnlockUI")));
		unlockUIObj.transform.parent        = transform;
		unlockUIObj.transform.localPosition = Vector3.zero;
		unlockUIObj.transform.localScale    = Vector3.one;
		
		UnlockUIController ctrl = unlockUIObj.GetComponent<UnlockUIController>();
		ctrl.SetStageUnlock(6, new EventHandler(ProcessStageUnlockOKButton));
		AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
	}
	
	/// <summary>
	/// Shows the loading overlay over this panel before the async restore call; RestoreCallback or
	/// the static RestoreFailedCallback hides it.
	/// </summary>
	private void ProcessRestoreButton (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform ,true);
		PlugInManager.GetInstance().IAP_RestoreProducts(new EventHandler(RestoreCallback));
	}
	
	/// <summary>
	/// Runs when the store returns the restored product IDs. How the restore popup's OK is handled
	/// depends on where the game is: main menu with the shop open, main menu without it, or in a
	/// game.
	/// </summary>
	private void RestoreCallback(object obj) {
		
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(null ,false);
		
		// The restore result arrives as an untyped object; if it is not a string array, productId
		// is null and ProcessRestore's loop over it would throw.
		string[] productId = obj as string[];
		
		// In the main menu with the shop present, the shop refreshes its bike UI from the
		// new-unlock index ProcessRestore just stored. The value 3 means starter only, 5 means
		// master only, and 1000 means both. Other values leave the shop untouched.
		if (CharacterInfoManager.GetSharedInstance()._isMainMenu) {
            if (ShopUIController.GetSharedInstance() != null) {
                ProcessRestore(productId, null);
				
				if (GameDataManager.GetNewUnlockedBikeIndex() == 3) {
					ShopUIController.GetSharedInstance().SetBikeUIFromRestore(true, false);
				} else if (GameDataManager.GetNewUnlockedBikeIndex() == 5) {
					ShopUIController.GetSharedInstance().SetBikeUIFromRestore(false, true);
				} else if (GameDataManager.GetNewUnlockedBikeIndex() == 1000) {
					ShopUIController.GetSharedInstance().SetBikeUIFromRestore(true, true);
				}
				
                // The close handler is dropped before SetOffUI below, so BackButtonEvent will not
                // run it a second time after it was passed to the restore popup.
                _closeUIEventHandler = null;
            }else {
                ProcessRestore(productId , _closeUIEventHandler);
                _closeUIEventHandler = null;
            }
        }
        else {
            // In the result-action state the restore popup gets no handler, so the caller's close
            // handler is discarded rather than run.
            if (GameManager.GetSharedInstance().GetGameState() == GameManager.GameState.ResultAction) {
                ProcessRestore(productId , null);
                _closeUIEventHandler = null;
            }else {
                ProcessRestore(productId , _closeUIEventHandler);
                _closeUIEventHandler = null;
            }
			
			// Outside the main menu the on-screen totals are pushed straight from the saved
			// balances, without the count-up animation used for purchases.
			GoldAndCashUIPanelController.GetSharedInstance().SetGold(GameDataManager.GetGold ());
			GoldAndCashUIPanelController.GetSharedInstance().SetCash(GameDataManager.GetCash ());
        }
		
		// Closes through the shared instance, which is this same object since only one controller
		// is ever created.
		GetSharedInstance().SetOffUI();
	}
	
	/// <summary>
	/// Starts a real-money purchase. The loading overlay stays up until one of the success, fail or
	/// cancel callbacks turns it off, and the try event is logged with the current route.
	/// </summary>
	private void ProcessStarterPackButton (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform ,true);
		PlugInManager.GetInstance().IAP_RequestProduct(_starterPackId, new EventHandler(StartpackPurchaseSuccessCallback), new EventHandler(PurchaseFailedCallback), new EventHandler(PurchaseCancelCallback));
		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", _purchaseRoute.ToString(), "StarterPackPurchaseTry");
		
	}

	/// <summary>
	/// Hides the buy and restore buttons at once so the pack cannot be bought twice, marks bike 3
	/// as newly unlocked, then logs how long before the offer's expiry the purchase happened.
	/// </summary>
	private void StartpackPurchaseSuccessCallback(object obj) {
		
		_starterPackBuyButton.gameObject.SetActive (false);
		_starterPackRestoreButton.gameObject.SetActive (false);
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform ,false);

		GameDataManager.SetNewUnlockedBikeIndex(3, 0);
		
		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", _purchaseRoute.ToString(), "StarterPackPurchaseDone");
		
		// The stored expiry is a seconds value on the same scale as DateTime ticks converted to
		// seconds. A failed parse leaves 0, making the difference negative and the label
		// "TimeOver".
		double expireTime = 0;
		double.TryParse(GameDataManager.GetStarterPackExposeTime (), out expireTime);
		
		TimeSpan ts   = TimeSpan.FromSeconds(expireTime);
		DateTime now = DateTime.Now;
		var now_sec = TimeSpan.FromTicks(DateTime.Now.Ticks);   
		
		// The remaining seconds are bucketed into 10-minute steps over the first 24 steps (four
		// hours). For example, 1500 s gives i = 2 and label "20". Because both bounds are strict,
		// an exact multiple of 600 s, or anything at or below 0 or above 14400 s, stays
		// "TimeOver".
		var a = (ts.TotalSeconds - now_sec.TotalSeconds) ;
		
		string purchaseTime = "TimeOver";
		for (int i = 0; i < 24; i++) {
			if (a > i * 600 && a < (i + 1) * 600) {
				purchaseTime = (i * 10).ToString();
				break;
			}
		}
					
		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", purchaseTime, "StarterPackPurchaseTime");
		
		// Balances and bike state are written by the coroutine; the 3-second wait before the
		// unlock popup lets the coin effects and count-up play first.
		StartCoroutine(PurchaseStarterPack());
	}
	
	/// <summary>
	/// Always hides the overlay, but shows the error popup only when the plugin reports
	/// "PopupOpen"; any other failure message closes silently.
	/// </summary>
	private void PurchaseFailedCallback(object obj) {
		
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform,false);

		string errorMessage = obj as string;
		if (errorMessage == "PopupOpen") {
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("ERROR",
			                                                                             "ERROR_INFO", 
			                                                                             null , null, null , null , true);
		}
	}
	
	private void PurchaseCancelCallback(object obj) {
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform,false);
	}
	
	/// <summary>
	/// Same flow as the starter pack, with the master product ID and its own success callback.
	/// </summary>
	private void ProcessMasterPackButton (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform ,true);
		PlugInManager.GetInstance().IAP_RequestProduct(_masterPackId, new EventHandler(MasterpackPurchaseSuccessCallback), new EventHandler(PurchaseFailedCallback), new EventHandler(PurchaseCancelCallback));
		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", _purchaseRoute.ToString(), "MasterPackPurchaseTry");
	}
	
	/// <summary>
	/// Marks bike 5 as newly unlocked before the coroutine runs, so ProcessUnlockOKButton later
	/// compares against this index.
	/// </summary>
	private void MasterpackPurchaseSuccessCallback(object obj) {
		_masterPackBuyButton.gameObject.SetActive (false);
		_masterPackBuyButton.gameObject.SetActive (false);
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform ,false);
		
		GameDataManager.SetNewUnlockedBikeIndex(5, 0);
		
		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", _purchaseRoute.ToString(), "MasterPackPurchaseDone");
		
		StartCoroutine(PurchaseMasterPack());
	}
	
	/// <summary>
	/// Grants the starter pack. Bike 3 is set to Master when bike 4 is anything other than Locked,
	/// and to Own otherwise. Bike 2, if only owned, is promoted to Master with its master distance
	/// reset to 0.
	/// </summary>
	private IEnumerator PurchaseStarterPack() {
		
		if (GameDataManager.GetBikeUnlockState(4) != ShopUIController.BikeUnlockState.Locked) {
			GameDataManager.SetBikeUnlockState(3 , ShopUIController.BikeUnlockState.Master);
		} else {
			GameDataManager.SetBikeUnlockState(3 , ShopUIController.BikeUnlockState.Own);
		}

		GameDataManager.SetIsPurchaseStarterPack(true);
		GameDataManager.SetIsRestoreTipExpose(true);

		if (GameDataManager.GetBikeUnlockState(2) == ShopUIController.BikeUnlockState.Own) {
			GameDataManager.SetBikeUnlockState(2 , ShopUIController.BikeUnlockState.Master);
			GameDataManager.SetBikeMasterDistance(2 , 0);
		}
		
		// Gold and cash are granted with isFromPack true, so no cash is taken and no gold-choice
		// analytics are sent. The effect counts 20 and 15 set how many coins or bills fly from the
		// pack's price sprites.
		BuyGold(Constants._starterPackGoldAmount , 0 , true);
		PlayGetGoldEffect(_starterPackBuyButton.transform.parent.Find ("Contents/Gold/PriceBackgroundSprite").position, 20);
		
		BuyCash(Constants._starterPackCashAmount, true);
		PlayGetCashEffect(_starterPackBuyButton.transform.parent.Find ("Contents/Cash/PriceBackgroundSprite").position, 15);
		
		// Every tab and the close button stay disabled while the grant animates. They are
		// re-enabled only when the store is reopened through the four-argument SetOnUI.
		_closeButton.isEnabled   = false;
		_goldTab.isEnabled       = false;
		_cashTab.isEnabled       = false;
		_starterTab.isEnabled    = false;
		_masterTab.isEnabled     = false;
		
		AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold");
		AudioManager.GetSharedInstance().PlayAudioSource("Get Cash");
		
		// After three seconds the unlock popup is parented under this panel and the gold and cash
		// bar is hidden; ProcessUnlockOKButton brings the bar back.
		yield return new WaitForSeconds (3.0f);
		
		GameObject unlockUIObj  = (GameObject)(Instantiate(Resources.Load("Prefab/UI/UnlockUI")));
		unlockUIObj.transform.parent        = transform;
		unlockUIObj.transform.localPosition = Vector3.zero;
		unlockUIObj.transform.localScale    = Vector3.one;
		UnlockUIController ctrl = unlockUIObj.GetComponent<UnlockUIController>();		
		ctrl.SetBikeUnlock(3, 0, UnlockUIController.UnlockType.Purchase, new EventHandler(ProcessUnlockOKButton));
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false , false);
		AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
	}
	
	/// <summary>
	/// Grants the master pack. Bike 5 becomes Master outright, and bike 4, if only owned, is
	/// promoted to Master with distance 0.
	/// </summary>
	private IEnumerator PurchaseMasterPack() {
		
		GameDataManager.SetBikeUnlockState(5 , ShopUIController.BikeUnlockState.Master);
		
		GameDataManager.SetIsPurchaseMasterPack(true);
		GameDataManager.SetIsRestoreTipExpose(true);
		
		if (GameDataManager.GetBikeUnlockState(4) == ShopUIController.BikeUnlockState.Own) {
			GameDataManager.SetBikeUnlockState(4 , ShopUIController.BikeUnlockState.Master);
			GameDataManager.SetBikeMasterDistance(4 , 0);
		}
		
		BuyGold(Constants._masterPackGoldAmount , 0, true);
		PlayGetGoldEffect(_masterPackBuyButton.transform.parent.Find ("Contents/Gold/PriceBackgroundSprite").position, 30);
		
		BuyCash(Constants._masterPackCashAmount, true);
		PlayGetCashEffect(_masterPackBuyButton.transform.parent.Find ("Contents/Cash/PriceBackgroundSprite").position, 30);

		_closeButton.isEnabled   = false;
		_goldTab.isEnabled       = false;
		_cashTab.isEnabled       = false;
		_starterTab.isEnabled    = false;
		_masterTab.isEnabled     = false;
		
		AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold");
		AudioManager.GetSharedInstance().PlayAudioSource("Get Cash");
		
		yield return new WaitForSeconds (3.0f);
		
		GameObject unlockUIObj  = (GameObject)(Instantiate(Resources.Load("Prefab/UI/UnlockUI")));
		unlockUIObj.transform.parent        = transform;
		unlockUIObj.transform.localPosition = Vector3.zero;
		unlockUIObj.transform.localScale    = Vector3.one;
		UnlockUIController ctrl = unlockUIObj.GetComponent<UnlockUIController>();		
		ctrl.SetBikeUnlock(5, 0, UnlockUIController.UnlockType.Purchase, new EventHandler(ProcessUnlockOKButton));
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false , false);
		AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
	}
	
	/// <summary>
	/// Reparents the panel under the given transform at unit scale and places it 2000 units along
	/// x. This is away from the origin where SetOnUI shows it.
	/// </summary>
	public void AddInAppUIPanel (Transform parentTransform) {
		transform.parent       = parentTransform;
		transform.localScale    = Vector3.one;
		transform.localPosition = new Vector3 (2000 , 0 , 0);
	}
	
	/// <summary>
	/// Buys 2000 gold for 10 cash. With less than 10 cash it shows the no-cash popup, whose OK
	/// switches to the cash tab through SetOnCashTab.
	/// </summary>
	private void ProcessGoldBuyButton0 (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		if (GameDataManager.GetCash() < 10) {
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId(
				"NO_CASH", "NO_CASH_INFO" , new EventHandler(SetOnCashTab) , null , null , null , false);
		} else {
			AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold");
			BuyGold(2000, 10, false);
			PlayGetGoldEffect(_goldBuyButton0.transform.position, 10);
			
		}
	}
	
	private void ProcessGoldBuyButton1 (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		if (GameDataManager.GetCash() < 100) {
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId(
				"NO_CASH", "NO_CASH_INFO" , new EventHandler(SetOnCashTab) , null , null , null , false);
		} else {
			AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold");
			// Costs 100 cash for _goldAmount gold, which is doubled when the weekend variant is
			// active.
			BuyGold(_goldAmount, 100, false);
			PlayGetGoldEffect(_goldBuyButton1.transform.position, 30);
		}
	}

	/// <summary>
	/// Requests the small cash product. The first event records which pack was chosen and the
	/// second records the opening route.
	/// </summary>
	private void ProcessBucksBuyButton0 (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform ,true);
		PlugInManager.GetInstance ().IAP_RequestProduct(_cash_S_Id, new EventHandler(BuyCash_T2_SuccessCallback) , new EventHandler(PurchaseFailedCallback) , new EventHandler(PurchaseCancelCallback));
		PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", "20Cash", "CashChoicePurchaseTry");
		PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", _purchaseRoute.ToString(), "CashPurchaseTry");
	}

	private void ProcessBucksBuyButton1 (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform ,true);
		PlugInManager.GetInstance ().IAP_RequestProduct(_cash_L_Id, new EventHandler(BuyCash_T10_SuccessCallback) , new EventHandler(PurchaseFailedCallback) , new EventHandler(PurchaseCancelCallback));	
		PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", "400Cash", "CashChoicePurchaseTry");
		PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", _purchaseRoute.ToString(), "CashPurchaseTry");
	}
	
	/// <summary>
	/// Adds the first entry of _iapCashAmount, locks the close button, tabs and cash buttons, and
	/// schedules the thank-you popup. ThankyouOkEvent unlocks them again.
	/// </summary>
	private void BuyCash_T2_SuccessCallback (object obj) {
		BuyCash(Constants._iapCashAmount[0], false);
		
		PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", "20Cash", "CashChoicePurchaseDone");
		PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", _purchaseRoute.ToString(), "CashPurchaseDone");
		PlayGetCashEffect(_cashBuyButton0.transform.position, 5);
		
		AudioManager.GetSharedInstance().PlayAudioSource("Get Cash");
		
		_closeButton.isEnabled   = false;
		_cashBuyButton0.isEnabled = false;
		_cashBuyButton1.isEnabled = false;
		_starterTab.isEnabled    = false;
		_masterTab.isEnabled     = false;
		_goldTab.isEnabled       = false;
		_cashTab.isEnabled       = false;

		// The coroutine waits 2.5 s before the popup, while the loading overlay is hidden right
		// away.
		StartCoroutine (SetOnThanksPopup());
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform ,false);
	}
	
	private void BuyCash_T10_SuccessCallback (object obj) {
		BuyCash(Constants._iapCashAmount[1], false); 
		
		PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", "400Cash", "CashChoicePurchaseDone");
		PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", _purchaseRoute.ToString(), "CashPurchaseDone");
		PlayGetCashEffect(_cashBuyButton1.transform.position, 30);
		
		AudioManager.GetSharedInstance().PlayAudioSource("Get Cash");
		
		_closeButton.isEnabled   = false;
		_cashBuyButton0.isEnabled = false;
		_cashBuyButton1.isEnabled = false;
		_starterTab.isEnabled    = false;
		_masterTab.isEnabled     = false;
		_goldTab.isEnabled       = false;
		_cashTab.isEnabled       = false;
		
		StartCoroutine (SetOnThanksPopup());
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(transform ,false);
	}
	
	/// <summary>
	/// The delay lets the cash effect and the 20-step count-up finish before the thank-you popup
	/// covers the panel.
	/// </summary>
	private IEnumerator SetOnThanksPopup ()	 {
		yield return new WaitForSeconds (2.5f);
		PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("PURCHASE_THANK_YOU", "PURCHASE_SUCCESS", new EventHandler(ThankyouOkEvent), null, null, null , true);
		
	}
	
	/// <summary>
	/// Re-enables exactly the controls the cash success callbacks disabled; gold buy buttons were
	/// never disabled there.
	/// </summary>
	private void ThankyouOkEvent (object obj) {
		_closeButton.isEnabled   = true;
		_cashBuyButton0.isEnabled = true;
		_cashBuyButton1.isEnabled = true;
		_starterTab.isEnabled    = true;
		_masterTab.isEnabled     = true;		
		_goldTab.isEnabled       = true;
		_cashTab.isEnabled       = true;
	}
	
	/// <summary>
	/// Deducts requiredCash and adds gold in GameDataManager at once; only the displayed gold lags
	/// behind. Pack grants pass 0 cash and isFromPack true to skip the gold-choice analytics.
	/// </summary>
	private void BuyGold(int gold, int requiredCash, bool isFromPack) {
		
		GameDataManager.SetCash(GameDataManager.GetCash() - requiredCash);
		// The coroutine receives the gold value from before this purchase. Since it yields first,
		// it runs after SetGold below and counts up from the old total to the new one.
		StartCoroutine(AddGoldCoroutine(GameDataManager.GetGold() , gold));
		
		GameDataManager.SetGold(GameDataManager.GetGold() + gold);
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(GameDataManager.GetCash());
		
		// The logged label follows the amount: 2000 or 50000 match their own labels, and any other
		// amount, including the weekend double, is logged as "100000Gold".
		if (!isFromPack) {
			if (gold == 2000) {
				PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", "2000Gold", "GoldChoice");
			}else if (gold == 50000) {
				PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", "50000Gold", "GoldChoice");
			}else {
				PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", "100000Gold", "GoldChoice");
			}
			PlugInManager.GetInstance ().FlurryLogEventSend("Purchase_Money", _purchaseRoute.ToString(), "GoldPurchaseDone");
		}
	}
	
	/// <summary>
	/// Same order as BuyGold: the count-up starts from the pre-purchase cash, then the saved
	/// balance is raised immediately.
	/// </summary>
	private void BuyCash(int amount, bool isFromPack) {
		StartCoroutine (AddCashCoroutine(GameDataManager.GetCash() , amount));
		GameDataManager.SetCash(GameDataManager.GetCash() + amount);
		GameDataManager.SetIsRestoreTipExpose(true);
	}
	
	/// <summary>
	/// The gold effect is parented to this panel's parent and the cash effect to the panel itself.
	/// Both start one unit nearer the camera on z and fly toward the matching sprite on the gold
	/// and cash bar, nudged down by 0.01.
	/// </summary>
	private void PlayGetGoldEffect (Vector3 startPos , int count) {
		GameObject getGoldEffectObj = (GameObject)(Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect")));
		getGoldEffectObj.transform.parent        = transform.parent;
		getGoldEffectObj.transform.position      = startPos + new Vector3 (0 , 0 , -1);
		getGoldEffectObj.transform.localScale    = Vector3.one;
		getGoldEffectObj.GetComponent<GetCoinSackEffectController>()
						.CreateCoin(count, 10, GoldAndCashUIPanelController.GetSharedInstance().GetGoldSpritePosition() + new Vector3(0, -0.01f, 0), true, false, true);
	}
	
	private void PlayGetCashEffect (Vector3 startPos , int count) {
		GameObject getGoldEffectObj = (GameObject)(Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect")));
		getGoldEffectObj.transform.parent        = transform;
		getGoldEffectObj.transform.position      = startPos + new Vector3 (0 , 0 , -1);
		getGoldEffectObj.transform.localScale    = Vector3.one;
		getGoldEffectObj.GetComponent<GetCoinSackEffectController>()
						.CreateBucks(count,10, GoldAndCashUIPanelController.GetSharedInstance().GetCashSpritePosition() + new Vector3(0, -0.01f, 0), false, true);
	}
	
	/// <summary>
	/// Animates the gold label in up to 50 steps, 0.03 s apart, after a 1 s delay.
	/// </summary>
	private IEnumerator AddGoldCoroutine(int startGold , int gold) {
		yield return new WaitForSeconds(1);
		// Integer step: for 2000 gold each step adds 40. A grant under 50 gives a step of 0, so
		// all 50 steps repeat the start value and only the final SetGold shows the new total.
		int amount = gold / 50;
		int start  = startGold;
		
		for (int i=0;i<50;i++) {
			AddGold(start, amount);
			start += amount;
			
			// Stops early once the shown value reaches the saved gold. The final SetGold then
			// covers any remainder from the integer division, for example 10 of 2010.
			if (start < GameDataManager.GetGold()) {
				yield return new WaitForSeconds(0.03f);
			} else {
				break;
			}
		}
		
		// Forces the exact saved total onto the label, then plays the gold sprite's tween.
		GoldAndCashUIPanelController.GetSharedInstance().SetGold(GameDataManager.GetGold());
		GoldAndCashUIPanelController.GetSharedInstance().PlayGoldSpriteTween();
	}
	
	/// <summary>
	/// Runs all 20 steps with no early stop, each adding cash / 20, for example 20 per step for 400
	/// cash. It then plays the cash sprite tween without resetting the label to the saved total.
	/// </summary>
	private IEnumerator AddCashCoroutine (int startCash , int cash) {
		yield return new WaitForSeconds(1);
		int amount = cash / 20;
		int start = startCash;
		
		for (int i = 0 ; i < 20 ; i++) {
			AddCash(start , amount);
			
			start += amount;
			
			yield return new WaitForSeconds(0.03f);
		}

		GoldAndCashUIPanelController.GetSharedInstance().PlayCashSpriteTween();
	}
	
	/// <summary>
	/// Only updates the displayed values; the saved balances are set in BuyGold and BuyCash.
	/// </summary>
	public void AddGold(int startGold , int amount) {
		GoldAndCashUIPanelController.GetSharedInstance().SetGold(startGold + amount);
	}
	
	public void AddCash (int startCash , int amount) {
		GoldAndCashUIPanelController.GetSharedInstance().SetCash(startCash + amount);
	}
	
	/// <summary>
	/// Static so the plugin can call it without an instance. It hides the overlay, and shows the
	/// error popup unless the result is "Not Allowed".
	/// </summary>
	public static void RestoreFailedCallback (string str)
	{
		SimpleLoadingUIController.GetSharedInstance().SetOnOffUI(null ,false);
		if (str != "Not Allowed") {
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("ERROR",
			                                                                             "ERROR_INFO", 
			                                                                             null , null, null , null , true);
		}
	}
	
	/// <summary>
	/// Grants each pack found in productId that is not already marked purchased, so a repeated
	/// restore or duplicate IDs do not double the grant. The loop matches the literal starter and
	/// master IDs; other IDs are ignored.
	/// </summary>
	public static void ProcessRestore (string[] productId, EventHandler hdr)
	{
		bool isStarter = false;
		bool isMaster  = false;
		for (int i =0 ; i < productId.Length ; i ++) {
			if (productId[i] == "com.briverio.RushStar.IAP.STARTER") {
				if (!GameDataManager.GetIsPurchaseStarterPack ()) {
					GameDataManager.SetGold (GameDataManager.GetGold () + Constants._starterPackGoldAmount);
					GameDataManager.SetCash (GameDataManager.GetCash () + Constants._starterPackCashAmount);
					
					// Restore promotes bike 3 to Master only when bike 4 is Own or Master.
					// PurchaseStarterPack instead checks whether bike 4 is anything other than
					// Locked.
					if (GameDataManager.GetBikeUnlockState (4) == ShopUIController.BikeUnlockState.Own || GameDataManager.GetBikeUnlockState (4) == ShopUIController.BikeUnlockState.Master) {
						GameDataManager.SetBikeUnlockState (3, ShopUIController.BikeUnlockState.Master);
					} else {
						GameDataManager.SetBikeUnlockState (3, ShopUIController.BikeUnlockState.Own);
					}
					
					GameDataManager.SetNewUnlockedBikeIndex (3, 0);
					GameDataManager.SetIsPurchaseStarterPack (true);
					GameDataManager.SetIsRestoreTipExpose (true);
					GameDataManager.SetIsStarterPackExpose (true);
					
					if (GameDataManager.GetBikeUnlockState (2) == ShopUIController.BikeUnlockState.Own) {
						GameDataManager.SetBikeUnlockState (2, ShopUIController.BikeUnlockState.Master);
						GameDataManager.SetBikeMasterDistance (2, 0);
					}
					isStarter  = true;
				}
			} else if (productId[i] == "com.briverio.RushStar.IAP.MASTER") {
				if (!GameDataManager.GetIsPurchaseMasterPack()) {
					
					GameDataManager.SetGold(GameDataManager.GetGold() + Constants._masterPackGoldAmount);
					GameDataManager.SetCash(GameDataManager.GetCash() + Constants._masterPackCashAmount);
					GameDataManager.SetBikeUnlockState(5 , ShopUIController.BikeUnlockState.Master);
					
					GameDataManager.SetNewUnlockedBikeIndex(5, 0);
					GameDataManager.SetIsPurchaseMasterPack(true);
					GameDataManager.SetIsRestoreTipExpose(true);
					GameDataManager.SetIsMasterPackExpose(true);
					
					if (GameDataManager.GetBikeUnlockState(4) == ShopUIController.BikeUnlockState.Own) {
						GameDataManager.SetBikeUnlockState(4 , ShopUIController.BikeUnlockState.Master);
						GameDataManager.SetBikeMasterDistance(4 , 0);
					}
					isMaster = true;
				}
			}
		}
		
		// When both packs are restored in one call, the new-unlock index becomes 1000.
		// RestoreCallback reads this value to refresh both bikes in the shop.
		if (isStarter && isMaster) {
			GameDataManager.SetNewUnlockedBikeIndex (1000, 0);
		}
		
		// The success popup is shown even when nothing was granted, for example when the list is
		// empty or both packs were already owned. Its OK runs hdr, which may be null.
		PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("RESTORE", "RESTORE_SUCCESS", hdr, null, null, null , true);
	}
	
	private void SetOnCashTab (object obj) {
		SetInAppUITab (InAppPopupUIController.IAP_TabState.CashTab);
	}
	
	/// <summary>
	/// Closing goes through SetOffUI so the back-button handler is removed and the close handler
	/// runs.
	/// </summary>
	private void ProcessCloseButton (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		SetOffUI();
	}
	
	/// <summary>
	/// Resets the route to ETC so later purchases are not credited to the route the store was
	/// opened with.
	/// </summary>
	private void ProcessGoldTabButton (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		_purchaseRoute = InAppPopupUIController.PurchaseRoute.ETC;
		SetInAppUITab(InAppPopupUIController.IAP_TabState.GoldTab);
	}
	
	private void ProcessCashTabButton (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		_purchaseRoute = InAppPopupUIController.PurchaseRoute.ETC;
		SetInAppUITab(InAppPopupUIController.IAP_TabState.CashTab);
	}
	
	/// <summary>
	/// Opening the starter tab clears its saved notification flag. SetInAppUITab then hides the red
	/// dot, because it reads the flag again.
	/// </summary>
	private void ProcessStarterTabButton (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		_purchaseRoute = InAppPopupUIController.PurchaseRoute.ETC;
		
		GameDataManager.SetIsStarterPackNoti(false);
		
		SetInAppUITab(InAppPopupUIController.IAP_TabState.StarterTab);
		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", "ETC", "StarterPackOpen");
	}
	
	private void ProcessMasterTabButton (GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		_purchaseRoute = InAppPopupUIController.PurchaseRoute.ETC;
		
		GameDataManager.SetIsMasterPackNoti(false);
		
		SetInAppUITab(InAppPopupUIController.IAP_TabState.MasterTab);
		PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Pack", "ETC", "MasterPackOpen");
	}
	
	
	/// <summary>
	/// Order matters here. SetOnUI opens the starter tab, which freezes the offer animation at 3 s
	/// with speed 0; the lines after it replay the clip from the start at normal speed. Calling
	/// them before SetOnUI would leave the clip frozen.
	/// </summary>
	public void SetOnStarterPackWithTimeAnimation (EventHandler closeEvent) {
		SetOnUI(PurchaseRoute.FirstGame , InAppPopupUIController.IAP_TabState.StarterTab, closeEvent);
		
		_exposeTimeUIAnchor.animation.Play("fx_limitedtimeoffer");
		_exposeTimeUIAnchor.animation["fx_limitedtimeoffer"].normalizedTime = 0f;
		_exposeTimeUIAnchor.animation["fx_limitedtimeoffer"].speed = 1f;
	}
	
	/// <summary>
	/// Opens the panel at the origin for the given route and tab. Unlike the four-argument overload
	/// it re-enables only the close button, so tabs disabled by a pack grant stay disabled.
	/// </summary>
	public void SetOnUI (InAppPopupUIController.PurchaseRoute route, InAppPopupUIController.IAP_TabState tabState, EventHandler closeEvent) {
		_purchaseRoute = route;
		_panel.enabled = true;
		transform.localPosition = Vector3.zero;
		_closeButton.isEnabled = true;
		
		// When the starter pack is not exposed, its tab is hidden and the master tab takes its
		// slot; otherwise the master tab sits 200 units to the right. SetInAppUITab may override
		// this position.
		if (!GameDataManager.GetIsStarterPackExpose()){
			_starterTab.gameObject.SetActive(false);
			_masterTab.transform.localPosition = _starterTab.transform.localPosition;
		}else{
			_starterTab.gameObject.SetActive(true);
			_masterTab.transform.localPosition = _starterTab.transform.localPosition + new Vector3 (200 , 0 ,0);
		}
		
		SetInAppUITab (tabState);
		
		_closeUIEventHandler = closeEvent;
		// Registers the close routine with the back-button manager. SetOffUI removes it by
		// creating a delegate for the same method on this instance, which compares equal.
		BackButtonEventManager.GetSharedInstance ().AddEventHandler (new EventHandler (this.BackButtonEvent));
	}
	
	/// <summary>
	/// Same as the three-argument overload, but it also re-enables every tab and runs openEvent
	/// with a null argument after the tab is set up.
	/// </summary>
	public void SetOnUI (InAppPopupUIController.PurchaseRoute route, InAppPopupUIController.IAP_TabState tabState, EventHandler openEvent, EventHandler closeEvent) {
		_purchaseRoute = route;
		_panel.enabled = true;
		transform.localPosition = Vector3.zero;
		_closeButton.isEnabled = true;
		_goldTab.isEnabled = true;
		_cashTab.isEnabled = true;
		_starterTab.isEnabled = true;
		_masterTab.isEnabled = true;
		
		if (!GameDataManager.GetIsStarterPackExpose()){
			_starterTab.gameObject.SetActive(false);
			_masterTab.transform.localPosition = _starterTab.transform.localPosition;
		}else{
			_starterTab.gameObject.SetActive(true);
			_masterTab.transform.localPosition = _starterTab.transform.localPosition + new Vector3 (200 , 0 ,0);
		}
		

		
		SetInAppUITab (tabState);
		
		if (openEvent != null) {
			openEvent (null);
		}
		
		_closeUIEventHandler = closeEvent;
		BackButtonEventManager.GetSharedInstance ().AddEventHandler (new EventHandler (this.BackButtonEvent));
	}
	
	/// <summary>
	/// Hides the panel, moves it 3000 units away on x, runs the stored close handler and stops the
	/// starter timer. It does not unregister itself, so SetOffUI removes the registration first
	/// when closing from inside the store.
	/// </summary>
	public void BackButtonEvent (object obj)
	{
		_panel.enabled = false;
		transform.localPosition = new Vector3 (3000, 0 ,0);
		
		if (_closeUIEventHandler != null) {
			_closeUIEventHandler (null);
		}
		
		_isStarterPack = false;
	}
	
	/// <summary>
	/// Removes the back-button handler before closing so a later back press does not close the
	/// panel a second time.
	/// </summary>
	private void SetOffUI ()
	{
		BackButtonEventManager.GetSharedInstance ().RemoveEventHandler (new EventHandler (this.BackButtonEvent));
		BackButtonEvent (null);
	}

	/// <summary>
	/// Recomputes tab visibility from saved state on every call, then activates one tab and its
	/// contents. If bike 3 is Own or Master, the starter tab is hidden and the master tab moved to
	/// a fixed position.
	/// </summary>
	private void SetInAppUITab(InAppPopupUIController.IAP_TabState tapState) {
		
		if (GameDataManager.GetBikeUnlockState(3) == ShopUIController.BikeUnlockState.Master || GameDataManager.GetBikeUnlockState(3) == ShopUIController.BikeUnlockState.Own) {
			_starterTab.gameObject.SetActive(false);
			_masterTab.transform.localPosition = new Vector3(34 , 208 , 0);
		}
		
		if (GameDataManager.GetIsMasterPackExpose ()) {
			_masterTab.gameObject.SetActive (true);
		}
		
		_masterPackNotiSprite.gameObject.SetActive(GameDataManager.GetIsMasterPackNoti());
		_starterPackNotiSprite.gameObject.SetActive(GameDataManager.GetIsStarterPackNoti());
		
		// Once the last bike is at Master the master tab is hidden. This runs after the expose
		// check above, so it overrides it.
		if (GameDataManager.GetBikeUnlockState(Constants._bikeCount-1) == ShopUIController.BikeUnlockState.Master) {
			_masterTab.gameObject.SetActive(false);
		}
		
		switch(tapState) {
			
			case InAppPopupUIController.IAP_TabState.StarterTab: {
				
				_isStarterPack = true;
				
				_starterTab.transform.Find ("Active").GetComponent<UISprite>().enabled   = true;
				_starterTab.transform.Find ("Deactive").GetComponent<UISprite>().enabled = false;
				_starterTabContentsAnchor.SetActive (true);
				
				_masterTab.transform.Find ("Active").GetComponent<UISprite>().enabled   = false;
				_masterTab.transform.Find ("Deactive").GetComponent<UISprite>().enabled = true;
				_masterTabContentsAnchor.SetActive (false);
				
				_goldTab.transform.Find  ("Active").GetComponent<UISprite>().enabled   = false;
				_goldTab.transform.Find  ("Deactive").GetComponent<UISprite>().enabled = true;
				_goldTabContentsAnchor.SetActive (false);
				
				_cashTab.transform.Find  ("Active").GetComponent<UISprite>().enabled   = false;
				_cashTab.transform.Find  ("Deactive").GetComponent<UISprite>().enabled = true;
				_cashTabContentsAnchor.SetActive (false);
				
				SetExposeTime();
				
				// Starting the clip and then setting time 3 with speed 0 shows a still frame at 3
				// s. SetOnStarterPackWithTimeAnimation restarts it when motion is wanted.
				_exposeTimeUIAnchor.animation.Play("fx_limitedtimeoffer");
				_exposeTimeUIAnchor.animation["fx_limitedtimeoffer"].time = 3;
				_exposeTimeUIAnchor.animation["fx_limitedtimeoffer"].speed = 0;
			}
			break;
				
			case InAppPopupUIController.IAP_TabState.MasterTab: {
				
				_starterTab.transform.Find ("Active").GetComponent<UISprite>().enabled   = false;
				_starterTab.transform.Find ("Deactive").GetComponent<UISprite>().enabled = true;
				_starterTabContentsAnchor.SetActive (false);
				
				_masterTab.transform.Find ("Active").GetComponent<UISprite>().enabled   = true;
				_masterTab.transform.Find ("Deactive").GetComponent<UISprite>().enabled = false;
				_masterTabContentsAnchor.SetActive (true);
				
				_goldTab.transform.Find  ("Active").GetComponent<UISprite>().enabled   = false;
				_goldTab.transform.Find  ("Deactive").GetComponent<UISprite>().enabled = true;
				_goldTabContentsAnchor.SetActive (false);
				
				_cashTab.transform.Find  ("Active").GetComponent<UISprite>().enabled   = false;
				_cashTab.transform.Find  ("Deactive").GetComponent<UISprite>().enabled = true;
				_cashTabContentsAnchor.SetActive (false);
			}
			break;
			
			case InAppPopupUIController.IAP_TabState.GoldTab: {
				
				_starterTab.transform.Find ("Active").GetComponent<UISprite>().enabled   = false;
				_starterTab.transform.Find ("Deactive").GetComponent<UISprite>().enabled = true;
				_starterTabContentsAnchor.SetActive (false);
				
				_masterTab.transform.Find ("Active").GetComponent<UISprite>().enabled   = false;
				_masterTab.transform.Find ("Deactive").GetComponent<UISprite>().enabled = true;
				_masterTabContentsAnchor.SetActive (false);
				
				_goldTab.transform.Find  ("Active").GetComponent<UISprite>().enabled   = true;
				_goldTab.transform.Find  ("Deactive").GetComponent<UISprite>().enabled = false;
				_goldTabContentsAnchor.SetActive (true);
				
				_cashTab.transform.Find  ("Active").GetComponent<UISprite>().enabled   = false;
				_cashTab.transform.Find  ("Deactive").GetComponent<UISprite>().enabled = true;
				_cashTabContentsAnchor.SetActive (false);

				// Repeats the weekend window test from Awake so a store left open across midnight
				// shows the right gold item. Saturday selects the doubled item, as traced in
				// Awake.
				DateTime endEventDateTime   = System.DateTime.Today.AddDays (1);
				DateTime startEventDateTime = System.DateTime.Today; 
				
				DateTime nowDateTime = System.DateTime.Now;
				
				if (nowDateTime.DayOfWeek == DayOfWeek.Saturday) {
					endEventDateTime   = System.DateTime.Today;
					startEventDateTime = System.DateTime.Today.AddDays (1);
				} else if (nowDateTime.DayOfWeek == DayOfWeek.Sunday) {
					endEventDateTime   = System.DateTime.Today.AddDays (-1);
					startEventDateTime = System.DateTime.Today;		
				}

				if (System.DateTime.Compare (nowDateTime, endEventDateTime) >= 0 && System.DateTime.Compare (nowDateTime, startEventDateTime) <= 0 ) {
					_goldTabContentsAnchor.transform.Find ("Coin_Item_2_Event").gameObject.SetActive (true);
					_goldTabContentsAnchor.transform.Find ("Coin_Item_2").gameObject.SetActive (false);
					
					_goldBuyButton1 = _goldTabContentsAnchor.transform.Find ("Coin_Item_2_Event/Button_Buy").GetComponent <UIButton> ();
					// Assigns with = so the chosen button has exactly this one handler, however
					// often the gold tab is opened.
					UIEventListener.Get(_goldBuyButton1.gameObject).onClick = new UIEventListener.VoidDelegate(ProcessGoldBuyButton1);
					_goldAmount = Constants._iapGoldAmount [1] * 2;
				} else {
					_goldTabContentsAnchor.transform.Find ("Coin_Item_2_Event").gameObject.SetActive (false);
					_goldTabContentsAnchor.transform.Find ("Coin_Item_2").gameObject.SetActive (true);
					
					_goldBuyButton1 = _goldTabContentsAnchor.transform.Find ("Coin_Item_2/Button_Buy").GetComponent <UIButton> ();
					UIEventListener.Get(_goldBuyButton1.gameObject).onClick = new UIEventListener.VoidDelegate(ProcessGoldBuyButton1);
					_goldAmount = Constants._iapGoldAmount [1] ;
				}
			}
			break;
			
			case InAppPopupUIController.IAP_TabState.CashTab: {
				
				_starterTab.transform.Find ("Active").GetComponent<UISprite>().enabled   = false;
				_starterTab.transform.Find ("Deactive").GetComponent<UISprite>().enabled = true;
				_starterTabContentsAnchor.SetActive (false);
				
				_masterTab.transform.Find ("Active").GetComponent<UISprite>().enabled   = false;
				_masterTab.transform.Find ("Deactive").GetComponent<UISprite>().enabled = true;
				_masterTabContentsAnchor.SetActive (false);
				
				_goldTab.transform.Find  ("Active").GetComponent<UISprite>().enabled   = false;
				_goldTab.transform.Find  ("Deactive").GetComponent<UISprite>().enabled = true;
				_goldTabContentsAnchor.SetActive (false);
				
				_cashTab.transform.Find  ("Active").GetComponent<UISprite>().enabled   = true;
				_cashTab.transform.Find  ("Deactive").GetComponent<UISprite>().enabled = false;
				_cashTabContentsAnchor.SetActive (true);
			}
			break;
		}
	}
	
	
	// ====================================
	// Update & Time
	// ====================================
	void Update() {
		// Refreshes the countdown every 0.1 s while the starter tab is the active one.
		if (_isStarterPack) {
			_exposeTimeRefreshTime -= Time.deltaTime;
			if (_exposeTimeRefreshTime < 0) {
				_exposeTimeRefreshTime = 0.1f;
				SetExposeTime();
			}
		}
		
		// Idle phase counts _notiDelay down. When it drops below zero a bounce starts and the
		// delay is reset to 3 s; it keeps falling during the bounce, so the bounces start roughly
		// 3 s apart.
		if (!_isNotiAction) {
			if (_notiDelay < 0) {
				_isNotiAction = true;
				_notiDelay = 3f;
			} else {
				_notiDelay -= Time.deltaTime;
			}
		} else {
			// The angle speeds up each half turn: 0 to 180 degrees takes 0.5 s, 180 to 360 takes
			// 0.25 s, and 360 to 540 about 0.17 s. Past 540 it resets to 0 and the idle phase
			// resumes.
			if (_notiSpritePos < 180f) {
				_notiSpritePos += Time.deltaTime * 360f;
			} else if (_notiSpritePos < 360f) {
				_notiSpritePos += Time.deltaTime * 360f * 2f;
			} else {
				_notiSpritePos += Time.deltaTime * 360f * 3f;
			}
			
			if (_notiSpritePos > 540) {
				_isNotiAction  = false;
				_notiSpritePos = 0f;
			}
			
			// The height factor is 1 minus the absolute cosine cubed. It is 0 at 0 and 180 degrees
			// and 1 at 90, so each half turn is one hop; the hop height falls from 15 to 5 to 2.
			float multiAkazi = Mathf.Abs (Mathf.Cos (_notiSpritePos * Mathf.Deg2Rad));
			float multiRes   = 1f - Mathf.Pow (multiAkazi , 3);
			
			if (_notiSpritePos < 180f) {
				_starterPackNotiSprite.transform.localPosition = new Vector3(0 ,15f * multiRes, 0);
				_masterPackNotiSprite.transform.localPosition = new Vector3(0 ,15f * multiRes, 0);
			} else if (_notiSpritePos < 360f) {
				_starterPackNotiSprite.transform.localPosition = new Vector3(0 ,5f * multiRes, 0);
				_masterPackNotiSprite.transform.localPosition = new Vector3(0 ,5f * multiRes, 0);
			} else {
				_starterPackNotiSprite.transform.localPosition = new Vector3(0 ,2f * multiRes, 0);
				_masterPackNotiSprite.transform.localPosition = new Vector3(0 ,2f * multiRes, 0);
			}
			
			_notiDelay -= Time.deltaTime;
		}
	}
	
	
	/// <summary>
	/// Re-reads the saved expiry on each call and compares it with now, both as seconds on the
	/// DateTime tick scale. A failed parse leaves _exposeTime at 0 and the offer reads as expired.
	/// </summary>
	private void SetExposeTime () {
		double.TryParse (GameDataManager.GetStarterPackExposeTime (), out _exposeTime);
		
		var now_sec = TimeSpan.FromTicks(DateTime.Now.Ticks);
		_currTime = now_sec.TotalSeconds;
		
		// A negative difference means the offer has expired, and the timer anchor and starter
		// notification sprite are hidden. The label is still written.
		double deltaSec = _exposeTime - _currTime;
		
		if (deltaSec < 0) {
			_exposeTimeUIAnchor.SetActive(false);
			_starterPackNotiSprite.enabled = false;
		} else {
			_exposeTimeUIAnchor.SetActive(true);
			_starterPackNotiSprite.enabled = true;
		}
		
		// Worked example: deltaSec 3725 gives 1 hour, (3725 - 3600) / 60 = 2 minutes and 3725 % 60
		// = 5 seconds, shown as "01:02:05". Hours are not wrapped at 24.
		var t1 = (int)deltaSec / 3600;       // 시
		var t2 = ((int)deltaSec - (t1 * 3600)) / 60; // 분
		var t3 = ((int)deltaSec % 60); // 초
		
		_exposeTimeLabel.text = string.Format("{0:D2}", t1) + ":" + string.Format("{0:D2}", t2) + ":" + string.Format("{0:D2}",t3);
	}
}
