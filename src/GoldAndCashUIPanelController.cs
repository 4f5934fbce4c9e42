/*
 * Shows the player's gold and cash counts in a top-anchored panel and opens the in-app purchase
 * popup when either one is tapped. Awake caches the child buttons, sprites and labels by path,
 * hooks up the click handlers and disables the UIPanel, so nothing is drawn until SetOnOff(true)
 * runs. SetOnOff refreshes both labels from GameDataManager and either slides or snaps the panel
 * to its shown or hidden position. The open and close handlers stored by the Add methods are
 * handed to the popup on each click, so they must be set before a click for the popup to receive
 * them.
 */
using UnityEngine;
using System;

public class GoldAndCashUIPanelController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. GetSharedInstance returns null until an instance has woken, and the last
	/// instance to wake replaces any earlier one.
	/// </summary>
	static GoldAndCashUIPanelController _sharedInstance;
	
	UIButton _goldButton;
	UIButton _cashButton;
	
	UISprite _goldSprite;
	UISprite _cashSprite;
	
	UILabel _goldLabel;
	UILabel _cashLabel;
	
	UISprite _plusSprite;
	
	
	/// <summary>
	/// Each holds a single handler that starts as null and is passed to the popup as it stands.
	/// </summary>
	event EventHandler _iapCloseEvent;
	event EventHandler _iapOpenEvent;
	
	public static GoldAndCashUIPanelController GetSharedInstance()
	{
		return _sharedInstance;
	}	
	
	void Awake()
	{
		// Awake must run before other scripts call GetSharedInstance.
		_sharedInstance = GetComponent<GoldAndCashUIPanelController>();
		
		// Transform.Find returns null for a missing child, so a renamed child makes the
		// GetComponent call here throw.
		_goldButton = transform.Find( "GoldButton" ).GetComponent<UIButton>();
		UIEventListener.Get( _goldButton.gameObject ).onClick += ProcessGoldButton;
	
		_cashButton = transform.Find( "CashButton" ).GetComponent<UIButton>();
		UIEventListener.Get( _cashButton.gameObject ).onClick += ProcessCashButton;
		
		_goldSprite = _goldButton.transform.Find( "Background" ).GetComponent<UISprite>();
		_cashSprite = _cashButton.transform.Find( "Background" ).GetComponent<UISprite>();
		
		_goldLabel = _goldButton.transform.Find( "Label" ).GetComponent<UILabel>();
		_cashLabel = _cashButton.transform.Find( "Label" ).GetComponent<UILabel>();
		
		_plusSprite	= transform.Find( "BackgroundSprite/PlusSprite" ).GetComponent<UISprite>();
		
		// The panel starts hidden; SetOnOff(true) enables it again.
		gameObject.GetComponent<UIPanel>().enabled = false;
	}
	
	public void AddInAppPopupCloseEvent( EventHandler hdr )
	{
		// Assignment replaces any handler set earlier instead of adding to it.
		_iapCloseEvent	= hdr;
	}
	
	public void AddInAppPopupOpenEvent( EventHandler hdr )
	{
		_iapOpenEvent	= hdr;
	}
	
	void ProcessGoldButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource( "ButtonSound" );		
		
		// The main-menu flag chooses the route: Lobby while in the menu, GameContinue otherwise.
		// Only the lobby branch sends the second analytics event.
		if( CharacterInfoManager.GetSharedInstance()._isMainMenu ) 
		{
			InAppPopupUIController.GetSharedInstance().SetOnUI( InAppPopupUIController.PurchaseRoute.Lobby, 
																InAppPopupUIController.IAP_TabState.GoldTab, 
																_iapOpenEvent
															  , _iapCloseEvent);
			
			PlugInManager.GetInstance().FlurryLogEventSend( "Purchase_Money", "Lobby", "MoneyShopOpen" );		
			PlugInManager.GetInstance().FlurryLogEventSend( "Lobby", "MoneyShop", "Lobby_UI" );		
		}
		else
		{
			InAppPopupUIController.GetSharedInstance().SetOnUI( InAppPopupUIController.PurchaseRoute.GameContinue, 
																InAppPopupUIController.IAP_TabState.GoldTab,
																_iapOpenEvent
															  , _iapCloseEvent );	
			PlugInManager.GetInstance().FlurryLogEventSend( "Purchase_Money", "GameContinue", "MoneyShopOpen" );
		}
	}
	
	void ProcessCashButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource( "ButtonSound" );		
		
		// Same route choice as the gold button.
		if( CharacterInfoManager.GetSharedInstance()._isMainMenu ) 
		{
			InAppPopupUIController.GetSharedInstance().SetOnUI( InAppPopupUIController.PurchaseRoute.Lobby, 
																InAppPopupUIController.IAP_TabState.CashTab, 
																_iapOpenEvent
															  , _iapCloseEvent );
			
			PlugInManager.GetInstance().FlurryLogEventSend( "Purchase_Money", "Lobby", "MoneyShopOpen" );		
			PlugInManager.GetInstance().FlurryLogEventSend( "Lobby", "MoneyShop", "Lobby_UI" );		
		}
		else
		{
			InAppPopupUIController.GetSharedInstance().SetOnUI( InAppPopupUIController.PurchaseRoute.GameContinue, 
																InAppPopupUIController.IAP_TabState.GoldTab
															  , _iapOpenEvent
															  , _iapCloseEvent );
			PlugInManager.GetInstance().FlurryLogEventSend( "Purchase_Money", "GameContinue", "MoneyShopOpen" );
		}
	}
	
	public void SetGold( int gold )
	{
		// Util.NumberToRestNumber formats the number before it is shown.
		_goldLabel.text = Util.NumberToRestNumber( gold );
	}

	public void SetCash( int cash )
	{
		_cashLabel.text = Util.NumberToRestNumber( cash );
	}

	public Vector3 GetGoldSpritePosition()
	{
		return _goldSprite.transform.position;
	}
	
	public Vector3 GetCashSpritePosition()
	{
		return _cashSprite.transform.position;
	}
	
	/// <summary>
	/// Scales the gold icon up to 1.5 with an ease-out, and the end callback eases it back to 1, so
	/// one call produces a grow-then-shrink pop.
	/// </summary>
	public void PlayGoldSpriteTween()
	{
		TweenManager.GetSharedInstance().ScaleEase( _goldSprite.gameObject, TweenManager.EaseType.EaseOutQuad, 
														new Vector3( 1.5f, 1.5f, 1.5f ), 0.15f, false, 
														new EventHandler( PlayGoldSpriteTweenEndDelegate ) );
	}
	
	void PlayGoldSpriteTweenEndDelegate( object obj )
	{
		TweenManager.GetSharedInstance().ScaleEase( _goldSprite.gameObject, TweenManager.EaseType.EaseInQuad, 
														new Vector3( 1f, 1f, 1f ), 0.15f, false, null );
	}

	/// <summary>
	/// Same pop as the gold icon, applied to the cash icon.
	/// </summary>
	public void PlayCashSpriteTween()
	{
		TweenManager.GetSharedInstance().ScaleEase( _cashSprite.gameObject, TweenManager.EaseType.EaseOutQuad, 
														new Vector3( 1.5f, 1.5f, 1.5f ), 0.15f, false, 
														new EventHandler( PlayCashSpriteTweenEndDelegate ) );
	}

	void PlayCashSpriteTweenEndDelegate( object obj )
	{
		TweenManager.GetSharedInstance().ScaleEase( _cashSprite.gameObject, TweenManager.EaseType.EaseInQuad, 
														new Vector3( 1f, 1f, 1f ), 0.15f, false, null );
	}
	
	public void SetOnOff( bool isOn, bool isTween = false )
	{
		// Both labels are refreshed from GameDataManager on every call, whether the panel is being
		// shown or hidden.
		SetGold( GameDataManager.GetGold() );
		SetCash( GameDataManager.GetCash() );
				
		if( !isOn )
		{
			// Stops any running position tween first so that an earlier show or hide does not
			// compete with the new target.
			TweenManager.GetSharedInstance().PositionEaseStop( gameObject );
			
			// The hidden target is the top-aligned conversion of (0, 300, 0), while the shown
			// target uses zero. Hiding leaves the UIPanel enabled.
			Vector3 targetPosition = LandScapeUIUtility.GetConvertedIMaxPosition( new Vector3( 0, 300f, 0f ), 
																						 LandScapeUIUtility.AlignmentType.Alignment_Top );
			if( isTween )
			{
				TweenManager.GetSharedInstance().PositionEaseDelay( gameObject, TweenManager.EaseType.EaseOutQuint, 
																   	   targetPosition, 
																	   0.3f, 0.3f,
																	   true, false, null );
			}
			else
			{
				transform.localPosition = targetPosition;
			}		
		}		
		else
		{
			// Awake disabled the panel, so it is enabled and refreshed before it is moved into
			// view.
			gameObject.GetComponent<UIPanel>().enabled = true;
			gameObject.GetComponent<UIPanel>().Refresh();
			TweenManager.GetSharedInstance().PositionEaseStop( gameObject );
			
			Vector3 targetPosition = LandScapeUIUtility.GetConvertedIMaxPosition( Vector3.zero, 
																				  LandScapeUIUtility.AlignmentType.Alignment_Top );
			if( isTween )
			{
				TweenManager.GetSharedInstance().PositionEase( gameObject, TweenManager.EaseType.EaseOutQuint, targetPosition, 0.3f, 
						 	   						   	   		  true, false, null, null );
			}
			else
			{
				transform.localPosition = targetPosition;
			}
		}
	
	}
	
	void UIOffEvent(object obj)
	{
		// Reverses the enabling done by SetOnOff(true).
		gameObject.GetComponent<UIPanel>().enabled = false;		
	}
	
	/// <summary>
	/// Locks or unlocks both buttons together and hides the plus sprite while they are locked.
	/// </summary>
	public void SetIsEnabled( bool isButton )
	{
		_goldButton.isEnabled = isButton;
		_cashButton.isEnabled = isButton;

		_plusSprite.enabled = isButton;
	}
}
