/*
 * Runs a popup that offers a special bike, which the player can unlock with cash or reach through
 * an in-app pack. Awake lays out the header and wires the close, buy and present buttons.
 * SetOnOffSpecialBikeUI shows or hides the panel by moving it and toggling its active state, and
 * registers a back-button handler when it shows. Buying checks cash against the price of the bike
 * selected in the shop, updates unlock states, takes the cash, spawns an unlock popup and hides
 * this panel. The present button and the no-cash popup both open the in-app popup and hand it
 * SpecialBikeUIOpen, which reopens or hides this panel and applies any pending newly unlocked
 * bike.
 */
using UnityEngine;

public class SpecialBikeUnlockUIController : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake; SpecialBikeUIBackButtonEvent hides the panel through this reference.
	/// </summary>
	public static SpecialBikeUnlockUIController _sharedInstance;
	
	void Awake()
	{
		_sharedInstance = GetComponent<SpecialBikeUnlockUIController>();
		
		GameObject TopAnchor		= transform.Find("TopUIAnchor").gameObject;
		LandScapeUIUtility.Set_IMAX_UIAlignment(  TopAnchor, LandScapeUIUtility.AlignmentType.Alignment_Top  );
		
		UIButton closeButton		= TopAnchor.transform.Find("CloseButton").GetComponent<UIButton>();
		UIButton buyButton			= transform.Find("BuyButton").GetComponent<UIButton>();
		UIButton presentButton		= transform.Find("PresentButton").GetComponent<UIButton>();
		
		UISprite icon				= transform.Find("IconSprite").GetComponent<UISprite>();
		UILabel title				= transform.Find("TitleLabel").GetComponent<UILabel>();
		
		// Places the icon and title around x = 0 with a 5-unit gap. For example, a title printed
		// 200 wide and an icon 60 wide give icon x = -105 and title x = 35. The title's printed
		// size is read once, here.
		icon.transform.localPosition  = new Vector3(  -title.printedSize.x/2 - 5, 204, 0  );
		title.transform.localPosition = new Vector3(   icon.localSize.x/2 + 5, 200, 0  );
		
		
		UIEventListener.Get(closeButton.gameObject).onClick += ProcessSpecialBikeCloseButton;
		UIEventListener.Get(buyButton.gameObject).onClick += ProcessSpecialBikeBuyButton;
		UIEventListener.Get(presentButton.gameObject).onClick += ProcessSpecialBikePresentButton;
	}
	
	public void SetOnOffSpecialBikeUI( bool isOn )
	{
		if( isOn )
		{
			// The handler is added on every show, but hiding does not remove it, so each path that
			// closes the panel removes it separately.
			BackButtonEventManager.GetSharedInstance().AddEventHandler( new EventHandler(SpecialBikeUIBackButtonEvent) );
			transform.localPosition = Vector3.zero;
			gameObject.SetActive(true);
		}
		else
		{
			// Hidden panels are moved off-screen to x = 3000 as well as deactivated.
			transform.localPosition = new Vector3( 3000f, 0f, 0f );
			gameObject.SetActive(false);
		}
	}
	
	void ProcessSpecialBikeCloseButton( GameObject uiObject )
	{
		// Reuses the back-button handler with a null argument to hide the panel and turn the gold
		// and cash panel back on, then unregisters that handler.
		SpecialBikeUIBackButtonEvent(null);
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler( new EventHandler(SpecialBikeUIBackButtonEvent) );
	}
	
	void ProcessSpecialBikeBuyButton( GameObject uiObject )
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		int bikeIndex = ShopUIController.GetSharedInstance().GetSelectedBikeIndex();
		
		// The price is looked up by the shop's selected bike index, and having exactly the price
		// is enough.
		if(  Constants._bikeUnlockPrice[bikeIndex] <= GameDataManager.GetCash()  )
		{			
			GameDataManager.SetBikeUnlockState( bikeIndex, ShopUIController.BikeUnlockState.Unlock );
			// If the previous bike in the list is Own, it becomes Master and its master distance
			// restarts at 0.
			if(  GameDataManager.GetBikeUnlockState(bikeIndex-1) == ShopUIController.BikeUnlockState.Own  )
			{
				GameDataManager.SetBikeUnlockState( bikeIndex-1, ShopUIController.BikeUnlockState.Master );
				GameDataManager.SetBikeMasterDistance( bikeIndex-1, 0 );
			}
			
			// The cash is taken only after the unlock states have been stored.
			ShopUIController.GetSharedInstance().AddCash( -Constants._bikeUnlockPrice[bikeIndex] );
			
			LobbyBikeUIController._sharedInstance.SetBikeUI();
			
			// Assigning transform.parent keeps the world transform, so the position and scale are
			// reset afterwards to sit the popup at the panel's origin at scale 1.
			GameObject unlockUIObj = (GameObject)Instantiate( Resources.Load( "Prefab/UI/UnlockUI" ) );
			unlockUIObj.transform.parent = ShopUIController.GetSharedInstance().transform.Find("LobbyUIPanel");
			unlockUIObj.transform.localPosition = Vector3.zero;
			unlockUIObj.transform.localScale = Vector3.one;
			
			UnlockUIController unlockUIContro = unlockUIObj.GetComponent<UnlockUIController>();
			// ProcessUnlockDirectionOKButton is handed over as the popup's callback. It turns the
			// gold and cash panel back on, since that panel is hidden just below.
			unlockUIContro.SetBikeUnlock( bikeIndex, 0, UnlockUIController.UnlockType.Unlock, ProcessUnlockDirectionOKButton );
			
			GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(false);
			AudioManager.GetSharedInstance().PlayAudioSource( "Unlock Popup" );
			
			SetOnOffSpecialBikeUI(false);
			BackButtonEventManager.GetSharedInstance().RemoveEventHandler( new EventHandler(SpecialBikeUIBackButtonEvent) );
			
			PlugInManager.GetInstance().FlurryLogEventSend( "Lobby", "UnlockBike", "Lobby_UI" );
			PlugInManager.GetInstance().FlurryLogEventSend( "Bike", Constants._bikeName[bikeIndex], "BikeCashUnlock" );
		}
		else
		{
			// Without enough cash, a system popup is shown with SetOnInAppUIFromSpecialBike as its
			// callback. Nothing is deducted or unlocked in this case.
			PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId( "NO_CASH", "NO_CASH_INFO", SetOnInAppUIFromSpecialBike );
		}
	}
	
	void ProcessSpecialBikePresentButton( GameObject uiObject )
	{
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true);
		// The master-pack flag is set before the in-app popup opens on its master tab.
		GameDataManager.SetIsMasterPackExpose( true );
		
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		SetOnOffSpecialBikeUI(false);
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler( new EventHandler(SpecialBikeUIBackButtonEvent) );
		
		PlugInManager.GetInstance().FlurryLogEventSend( "Lobby", "HoverStarMasterPack", "Lobby_UI" );
		InAppPopupUIController.GetSharedInstance().SetOnUI( InAppPopupUIController.PurchaseRoute.LobbyHoverStar, 
			InAppPopupUIController.IAP_TabState.MasterTab, SpecialBikeUIOpen );
		
		PlugInManager.GetInstance().FlurryLogEventSend( "Purchase_Pack", "LobbyHoverStar", "MasterPackOpen" );
	}
	
	void ProcessUnlockDirectionOKButton( object obj )
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true);
	}
	
	void SetOnInAppUIFromSpecialBike(object obj)
	{
		SetOnOffSpecialBikeUI(false);
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler( new EventHandler(SpecialBikeUIBackButtonEvent) );
		
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true);
		
		PlugInManager.GetInstance().FlurryLogEventSend( "Purchase_Pack", "LobbyHoverStar", "MoneyShopOpen" );
		
		InAppPopupUIController.GetSharedInstance().SetOnUI( InAppPopupUIController.PurchaseRoute.BikeUnlock, 
			InAppPopupUIController.IAP_TabState.CashTab, SpecialBikeUIOpen );
	}
	
	void SpecialBikeUIOpen(object obj)
	{
		// While bike 5 is still Locked, the panel is reopened; otherwise it stays hidden and its
		// back handler is dropped.
		if( GameDataManager.GetBikeUnlockState(5) == ShopUIController.BikeUnlockState.Locked )
		{
			SetOnOffSpecialBikeUI(true);
			
			Debug.Log("No Purchase");
			
			BackButtonEventManager.GetSharedInstance().AddEventHandler( new EventHandler(SpecialBikeUIBackButtonEvent) );
		}
		else
		{
			SetOnOffSpecialBikeUI(false);
			BackButtonEventManager.GetSharedInstance().RemoveEventHandler( new EventHandler(SpecialBikeUIBackButtonEvent) );
		}
		
		// A value of 0 means that no newly unlocked bike is pending. The value is reset to 0
		// before the bike is applied, so the bike is applied only once.
		int newUnlockIndex = GameDataManager.GetNewUnlockedBikeIndex();
		if(  newUnlockIndex != 0  )
		{
			GameDataManager.SetNewUnlockedBikeIndex( 0 );
			// The bike action plays only when the current selection is not the last bike.
			if( ShopUIController.GetSharedInstance().GetSelectedBikeIndex() != Constants._bikeCount-1 )
			{
				ShopUIController.GetSharedInstance().PlayBikeAction();
			}
			
			ShopUIController.GetSharedInstance().SetSelectedBikeIndex( newUnlockIndex );
			
			ShopUIController.GetSharedInstance().SetBike( true, false, newUnlockIndex );
			// The selected index is read back after SetBike, and that value drives the character
			// and the unlock-state check below.
			int bikeIndex = ShopUIController.GetSharedInstance().GetSelectedBikeIndex();
			LobbyBikeUIController._sharedInstance.SetBikeUI();
			
			ShopUIController.GetSharedInstance().SetCharacter( bikeIndex, 0 );
			
			ShopUIController.BikeUnlockState bikeUnlockState = GameDataManager.GetBikeUnlockState(bikeIndex);
			// Falling paper and the purchase sound play only when the new bike ended up Own or
			// Master.
			if(  bikeUnlockState == ShopUIController.BikeUnlockState.Own || bikeUnlockState ==  ShopUIController.BikeUnlockState.Master  )
			{
				ShopUIController.GetSharedInstance().SetOnOffFallingPaper( true );
				AudioManager.GetSharedInstance().PlayAudioSource( "BikeBuy" );
			}
		}
	}
	
	void SpecialBikeUIBackButtonEvent(object obj)
	{
		_sharedInstance.SetOnOffSpecialBikeUI( false );
		GoldAndCashUIPanelController.GetSharedInstance().SetOnOff(true);
	}
	
	void Update()
	{
		
	}
}
