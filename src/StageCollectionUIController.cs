using UnityEngine;

public class StageCollectionUIController : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake and returned by GetSharedInstance.
	/// </summary>
	private static StageCollectionUIController _sharedInstance;
		
	private GameObject _topUIAnchor;
	private UIButton _closeButton;
	private UIScrollView _scrollView;
	private UIScrollBar _scrollBar;
			
	/// <summary>
	/// Sized for every stage, but only the first _stageCount entries are filled. When the last
	/// stage is hidden, the last entry stays null.
	/// </summary>
	private GameObject[] _collectionItem;
	
	private int _stageCount;
	/// <summary>
	/// Set only in Awake, so later calls see the value from that moment.
	/// </summary>
	private int _stageUnlockIndex;
	
	
//===========================================================================	
	/// <summary>
	/// Gets the shared instance : StageCollectionUIController
	/// </summary>
	public static StageCollectionUIController GetSharedInstance()
	{
		return _sharedInstance;
	}
	
	
	void Awake()
	{
		_sharedInstance = GetComponent<StageCollectionUIController>();

		_topUIAnchor = transform.Find("TopUIAnchor").gameObject;
		LandScapeUIUtility.Set_IMAX_UIAlignment( _topUIAnchor, LandScapeUIUtility.AlignmentType.Alignment_Top );
		_closeButton = _topUIAnchor.transform.Find("CloseButton").GetComponent<UIButton>();
		UIEventListener.Get(_closeButton.gameObject).onClick += ProcessCloseButton;
		
		_scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
		_scrollBar = transform.Find("Scroll Bar").GetComponent<UIScrollBar>();
		
		// The height grows with the manual screen height beyond 640. For example, 720 gives 554 +
		// 80 = 634.
		_scrollView.GetComponent<UIPanel>().SetRect( 0, 0, 1114, 554 + LandScapeUIUtility.GetManualHeight() - 640f );
		// The scroll bar's collider and both of its widgets take the panel's view height at a
		// fixed width of 8, so the track spans the visible list.
		_scrollBar.backgroundWidget.GetComponent<BoxCollider>().size = new Vector3( 8, _scrollView.GetComponent<UIPanel>().GetViewSize().y, 0 );
		_scrollBar.backgroundWidget.SetDimensions( 8, (int)_scrollView.GetComponent<UIPanel>().GetViewSize().y );
		_scrollBar.foregroundWidget.SetDimensions( 8, (int)_scrollView.GetComponent<UIPanel>().GetViewSize().y );
		
		_stageUnlockIndex = GameDataManager.GetStageUnlockIndex();
		// The last stage's row is built only once the unlock index reaches 5; otherwise there is
		// one row fewer than the stage count.
		_stageCount = _stageUnlockIndex >= 5 ? Constants._stageCount : Constants._stageCount-1;
		
		_collectionItem = new GameObject[Constants._stageCount];
		_collectionItem[0] = _scrollView.transform.Find("StageCollectionItem0").gameObject;
				
		// Row 0 is the scene template, and clone i sits 140 * i below it under the same parent.
		for(int i=1; i<_stageCount; i++)
		{
			_collectionItem[i] = (GameObject)Instantiate(_collectionItem[0]);
			_collectionItem[i].transform.parent = _collectionItem[0].transform.parent;
			_collectionItem[i].transform.localPosition = _collectionItem[0].transform.localPosition + new Vector3( 0, i*-140, 0 );
			_collectionItem[i].transform.localScale = Vector3.one;
		}
		
		for(int i=0; i<_stageCount; i++)
		{	
			// The slot array is sized by this stage's collection count, with SlotSprite0 as the
			// template found by name.
			GameObject[] slotSpriteObj = new GameObject[Constants._collectionCount[i]];
			slotSpriteObj[0] = _collectionItem[i].transform.Find("SlotSprite0").gameObject;
			
			// The slots are centred on x = 60. For example, a count of 3 gives width 260, so the
			// slots sit at -70, 60 and 190.
			float width = 130*(Constants._collectionCount[i]-1);
			
			slotSpriteObj[0].transform.localPosition = new Vector3( 60-width/2, 0, 0 );
			
			for(int j=1; j<Constants._collectionCount[i]; j++)
			{
				slotSpriteObj[j] = (GameObject)Instantiate( slotSpriteObj[0] );
				// Clones are named SlotSprite plus their index, because SetSlotUI finds slots by
				// that name.
				slotSpriteObj[j].name = "SlotSprite" + j;
				slotSpriteObj[j].transform.parent = slotSpriteObj[0].transform.parent;
				slotSpriteObj[j].transform.localPosition = slotSpriteObj[0].transform.localPosition + new Vector3( j*130, 0, 0 );
				slotSpriteObj[j].transform.localScale = slotSpriteObj[0].transform.localScale;
			}
		}
	}
	
	/// <summary>
	/// Refreshes one row. It sets the stage image from index + 1, dims and locks stages beyond the
	/// shown unlock index, swaps the background for the selected row, fills that theme's slots, and
	/// sets the reward icon and amount.
	/// </summary>
	void SetCollectionItem( int stageIndex, bool isSelected )
	{
		// On the last stage, the shown unlock index drops by one unless the last bike is Master.
		// A local copy is lowered, so the stored field keeps its value for later calls.
		int shownUnlockIndex = _stageUnlockIndex;
		if( _stageUnlockIndex == Constants._stageCount-1 )
		{
			if( GameDataManager.GetBikeUnlockState(Constants._bikeCount-1) != ShopUIController.BikeUnlockState.Master )
			{
				shownUnlockIndex--;
			}
		}
		
		UISprite stageShortCut = _collectionItem[stageIndex].transform.Find("StageShortCutSprite").GetComponent<UISprite>();
		UILabel stageNameLabel = _collectionItem[stageIndex].transform.Find("StageNameLabel").GetComponent<UILabel>();
		UISprite lockSprite = _collectionItem[stageIndex].transform.Find("LockSprite").GetComponent<UISprite>();
		UISprite rewardSprite = _collectionItem[stageIndex].transform.Find("RewardSprite").GetComponent<UISprite>();
		UILabel rewardLabel = _collectionItem[stageIndex].transform.Find("RewardLabel").GetComponent<UILabel>();
		
		stageShortCut.spriteName = "img_coll_stage_" + (stageIndex+1);
		// For example, with a shown unlock index of 2, rows 3 and above get alpha 0.5 and a
		// visible lock.
		stageShortCut.alpha = stageIndex > shownUnlockIndex ? 0.5f : 1.0f;
		
		LocalizationManager.GetSharedInstance().SetStageNameLabelLocalization( stageIndex, ref stageNameLabel );
		lockSprite.enabled = stageIndex > shownUnlockIndex ? true : false;
		
		_collectionItem[stageIndex].GetComponent<UIButton>().normalSprite = ( !isSelected ? "img_coll_itemlist_bg" : "img_coll_itemlist_bg_selected" );
		
		// The stage index is cast to a theme. Each case fills slots 0 to n - 1 by name, so n
		// cannot exceed the number of slots cloned for that row in Awake, or Find returns null.
		switch( (BackgroundManager.BackgroundTheme)stageIndex )
		{
		case BackgroundManager.BackgroundTheme.WheatField:
			SetSlotUI( BackgroundManager.BackgroundTheme.WheatField, 0, CollectionItemController.CollectionItemType.Cow );
			SetSlotUI( BackgroundManager.BackgroundTheme.WheatField, 1, CollectionItemController.CollectionItemType.Hippo );
			break;
		case BackgroundManager.BackgroundTheme.JungleForest:
			SetSlotUI( BackgroundManager.BackgroundTheme.JungleForest, 0, CollectionItemController.CollectionItemType.Banana );
			SetSlotUI( BackgroundManager.BackgroundTheme.JungleForest, 1, CollectionItemController.CollectionItemType.Mask );
			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			SetSlotUI( BackgroundManager.BackgroundTheme.ExpressRailway, 0, CollectionItemController.CollectionItemType.Crab );
			SetSlotUI( BackgroundManager.BackgroundTheme.ExpressRailway, 1, CollectionItemController.CollectionItemType.Hat );
			SetSlotUI( BackgroundManager.BackgroundTheme.ExpressRailway, 2, CollectionItemController.CollectionItemType.Pincers );
			break;
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:
			SetSlotUI( BackgroundManager.BackgroundTheme.VolcanoTunnel, 0, CollectionItemController.CollectionItemType.Crystal );
			SetSlotUI( BackgroundManager.BackgroundTheme.VolcanoTunnel, 1, CollectionItemController.CollectionItemType.Dragon );
			SetSlotUI( BackgroundManager.BackgroundTheme.VolcanoTunnel, 2, CollectionItemController.CollectionItemType.TNT );
			break;
		case BackgroundManager.BackgroundTheme.SnowStorm:
			SetSlotUI( BackgroundManager.BackgroundTheme.SnowStorm, 0, CollectionItemController.CollectionItemType.Rudolf );
			SetSlotUI( BackgroundManager.BackgroundTheme.SnowStorm, 1, CollectionItemController.CollectionItemType.Santa_Hat );
			SetSlotUI( BackgroundManager.BackgroundTheme.SnowStorm, 2, CollectionItemController.CollectionItemType.Santa_Stocking );
			SetSlotUI( BackgroundManager.BackgroundTheme.SnowStorm, 3, CollectionItemController.CollectionItemType.Snowman );
			break;
		case BackgroundManager.BackgroundTheme.HalloweenFestival:
			SetSlotUI( BackgroundManager.BackgroundTheme.HalloweenFestival, 0, CollectionItemController.CollectionItemType.Candy );
			SetSlotUI( BackgroundManager.BackgroundTheme.HalloweenFestival, 1, CollectionItemController.CollectionItemType.Scream );
			SetSlotUI( BackgroundManager.BackgroundTheme.HalloweenFestival, 2, CollectionItemController.CollectionItemType.Turkey );
			SetSlotUI( BackgroundManager.BackgroundTheme.HalloweenFestival, 3, CollectionItemController.CollectionItemType.Witch_Hat );
			break;
		case BackgroundManager.BackgroundTheme.ChallengeRoad:
			SetSlotUI( BackgroundManager.BackgroundTheme.ChallengeRoad, 0, CollectionItemController.CollectionItemType.Flashlight );
			SetSlotUI( BackgroundManager.BackgroundTheme.ChallengeRoad, 1, CollectionItemController.CollectionItemType.Handcuffs );
			SetSlotUI( BackgroundManager.BackgroundTheme.ChallengeRoad, 2, CollectionItemController.CollectionItemType.Hotdog );
			SetSlotUI( BackgroundManager.BackgroundTheme.ChallengeRoad, 3, CollectionItemController.CollectionItemType.Map );
			SetSlotUI( BackgroundManager.BackgroundTheme.ChallengeRoad, 4, CollectionItemController.CollectionItemType.Megaphone );
			break;
		}
		
		// A true reward flag shows the coin icon; otherwise the cash icon is shown.
		rewardSprite.spriteName = ( Constants._isCollectionRewardType[stageIndex] == true ? "icon_goods_coin_2xlarge" : "img_play_icon_cash_xlarge" );
		rewardLabel.text = Util.NumberToRestNumber( Constants._collectionReward[stageIndex] );
	}
	
	void SetSlotUI( BackgroundManager.BackgroundTheme theme, int slotIndex, CollectionItemController.CollectionItemType collType  )
	{
		int themeIndex = (int)theme;
		// The theme's numeric value doubles as the row index into _collectionItem.
		GameObject slot = _collectionItem[themeIndex].transform.Find("SlotSprite" + slotIndex).gameObject;
		
		UISprite collSprite = slot.transform.Find("CollectionSprite").GetComponent<UISprite>();
		UISprite compSprite = slot.transform.Find("SlotCompleteSprite").GetComponent<UISprite>();
		
		// The sprite name combines the theme number + 1 and the item type. For example, theme 2
		// with Crab gives "Coll_Stage3_Crab".
		collSprite.spriteName = "Coll_Stage" + ((int)theme+1) + "_" + collType.ToString();
		collSprite.MakePixelPerfect();
		// MakePixelPerfect sets the sprite to its native size first, and the 0.8 scale then
		// shrinks it uniformly.
		collSprite.transform.localScale = new Vector3( 0.8f, 0.8f, 0.8f );
		
		bool isCollected = GameDataManager.GetIsCollection( themeIndex, collType );
		// Uncollected items are tinted black as silhouettes, and the complete marker shows only
		// for collected ones.
		collSprite.color = ( isCollected == true ? Color.white : Color.black );
		compSprite.enabled = isCollected;
	}
	
	void ProcessCloseButton( GameObject uiObject )
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		
		// Closes the panel first, then unregisters the same back-button handler that showing it
		// added.
		CloseUI( null );
		
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler( new EventHandler( CloseUI ) );
	}
	
	public void SetOnOffStageCollectionUI( bool isOn, int selectedStageIndex )
	{
		if( isOn == true )
		{
			transform.localPosition = Vector3.zero;
			
			// The scroll target is clamped between -30 + (h - 640) / 2 and 387 - (h - 640) / 2.
			// With h = 640, stage 0 gives -245, which is raised to -30; stage 3 gives 175 and is
			// kept; stage 5 gives 455, which is lowered to 387.
			float posY = ( -245 + 140*selectedStageIndex );
			if( posY < -30f + (LandScapeUIUtility.GetManualHeight() - 640)*0.5f )
			{
				posY = -30f + (LandScapeUIUtility.GetManualHeight() - 640)*0.5f;
			}
			else if( posY > 387f - (LandScapeUIUtility.GetManualHeight() - 640)*0.5f )
			{
				posY = 387f - (LandScapeUIUtility.GetManualHeight() - 640)*0.5f;
			}
			// Enabling SpringPanel animates the scroll view toward the new target instead of
			// jumping there.
			_scrollView.GetComponent<SpringPanel>().target = new Vector3( 0, posY, 0 );
			_scrollView.GetComponent<SpringPanel>().enabled = true;
			
			// Every shown row is refreshed on each open, and only the selected stage gets the
			// highlighted background.
			for(int i=0; i<_stageCount; i++)
			{
				SetCollectionItem( i, ( i==selectedStageIndex ? true : false ) );
			}
			
			// CloseUI is registered on every show; ProcessCloseButton unregisters it after
			// closing.
			BackButtonEventManager.GetSharedInstance().AddEventHandler( new EventHandler( CloseUI ) );
		}
		else
		{
			CloseUI( null );
		}
	}
		
	void CloseUI(object obj)
	{
		// Hiding only moves the panel to x = 5000, and the object stays active.
		transform.localPosition = new Vector3(5000f,0f,0f);
	}
		
	void Update()
	{
	}
}
