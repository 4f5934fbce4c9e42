/*
 * Runs the horizontally scrolling stage picker. Start clones one template button into a button per
 * stage, spacing them 880 units apart and filling in name, distance, artwork and lock marks.
 * Update turns the scroll position back into a page index, which drives the page dots and the
 * highlight fade. Tapping the button of the centred page writes the bike stats and stage into
 * CharacterInfoManager and loads the loading scene. SetOnOff shows or hides the panel and slides
 * it to the last played stage.
 */
using UnityEngine;

public class MainMenuStageSelectUIController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; GetSharedInstance returns null before this object has awoken.
	/// </summary>
	private static MainMenuStageSelectUIController _sharedInstance = null;
	
	private UISprite _stageSelectBackgroundSprite = null;
	
	private UILabel _stageNameLabel = null;
	
	private UISprite _stageKeySprite = null;
	
	private UILabel _distanceLabel = null;
	
	private UISprite _checkerFlagSprite = null;
	
	private UIButton _playButton = null;
	
	private UISprite _highlightSprite = null;
	
	private UIScrollView _scrollView = null;
	
	private UISprite[] _pageControllDotSprite = null;
	
	/// <summary>
	/// Stage played last, read at Start and used as the page SetOnOff scrolls to; it does not
	/// follow later scrolling.
	/// </summary>
	private int _selectedThemeIndex = 0;
	
	/// <summary>
	/// Page currently centred in the scroll view, recomputed in Update from the scroll offset.
	/// </summary>
	private int _currentSelectedThemeIndex = 0;
	
	private UIButton _backButton = null;
	
	private float _oldPos = 0;
	
	private float _currPos = 0;
	
	///////////////////////////////////////
	
	public static MainMenuStageSelectUIController GetSharedInstance()
	{
		return _sharedInstance;
	}
	
	void Awake()
	{
		_sharedInstance = gameObject.GetComponent<MainMenuStageSelectUIController>() as MainMenuStageSelectUIController;
	}
	
	void Start()
	{
		LandScapeUIUtility.Set_IMAX_UIAlignment(transform.Find("TopUIAnchor").gameObject, 
			LandScapeUIUtility.AlignmentType.Alignment_Top);
		
		_backButton = transform.Find("TopUIAnchor").Find("BackButton").GetComponent<UIButton>();
		
		_scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
		
		_highlightSprite = transform.Find("SelectedStageHighlightSprite").GetComponent<UISprite>();
		
		// The scene's existing button serves both as stage 0 and as the template for the clones.
		GameObject stageSelectButton_Prefab = transform.Find("Scroll View/Grid/StageSelectButton0").gameObject;
		
		_selectedThemeIndex = GameDataManager.GetLastPlayingStageIndex();
		_currentSelectedThemeIndex = _selectedThemeIndex;
		
		_pageControllDotSprite = new UISprite[Constants._stageCount];
		for(int i=0;i<Constants._stageCount;++i)
		{
			_pageControllDotSprite[i] = transform.Find("PageControllDotSprite" + i).GetComponent<UISprite>();
			
			_pageControllDotSprite[i].spriteName = (_selectedThemeIndex == i) ? "pagecontrol_active" : "pagecontrol_dim";
		}
		
		// The template's handler is attached before cloning, and each clone gets its own handler
		// after, so every button, the template included, has one.
		UIEventListener.Get(stageSelectButton_Prefab).onClick += ProcessPlayButton;
		
		UIEventListener.Get(_backButton.gameObject).onClick += ProgressBackButton;
		
		for(int i=1;i<Constants._stageCount;++i)
		{
			GameObject newButton = Instantiate(stageSelectButton_Prefab) as GameObject;
			newButton.name = "StageSelectButton" + i;
			newButton.transform.parent = stageSelectButton_Prefab.transform.parent;
			// Buttons sit 880 units apart, which matches the page width Update divides by.
			newButton.transform.localPosition = new Vector3(0 + (i * 880), 0, 0);
			newButton.transform.localScale = Vector3.one;
			
			// Stage 5 is passed as locked, so its key sprite and name backdrop show; the rest are
			// unlocked.
			SetStageSelectItemInfo(newButton, i, (i == 5) ? false : true);
			
			UIEventListener.Get(newButton).onClick += ProcessPlayButton;
		}
		
		SetStageSelectItemInfo(stageSelectButton_Prefab, 0, true);
	}
	
	private void ProgressBackButton(GameObject uiObject)
	{
		MainMenuUIController.GetSharedInstance().SetOnOffMainMenuUI(true);
		
		SetOnOff(false);
	}
	
	private void ProcessPlayButton(GameObject uiObject)
	{
		// Reads the stage index after the 17-character "StageSelectButton" prefix, e.g.
		// "StageSelectButton3" gives 3.
		int selectedThemeIndex = int.Parse(uiObject.name.Substring(17));
		
		// A tap only starts a stage when its button is the centred page; tapping a neighbouring
		// button does nothing here.
		if(_currentSelectedThemeIndex == selectedThemeIndex)
		{
			int selectedBikeIndex = GameDataManager.GetSelectedBikeIndex();
			
			CharacterInfoManager.GetSharedInstance()._handling = Constants._playerHandle[selectedBikeIndex];
			// The game gets the bike's full maximum velocity, not the 0.7-scaled value used by the
			// menu character.
			CharacterInfoManager.GetSharedInstance()._maxVelocity = Constants._playerMaxVelocity[selectedBikeIndex];
			CharacterInfoManager.GetSharedInstance()._maxHealthPoint = Constants._playerMaxHp[selectedBikeIndex];
			CharacterInfoManager.GetSharedInstance()._selectedStageIndex = selectedThemeIndex;
			
			Application.LoadLevel("GameLoadingScene");
		}
	}
	
	private void SetStageSelectItemInfo(GameObject stageSelectItem, int index, bool isUnlock)
	{
		UILabel distanceLabel = stageSelectItem.transform.Find("DistanceLabel").GetComponent<UILabel>();
		UISprite stageViewSprite = stageSelectItem.transform.Find("StageViewSprite").GetComponent<UISprite>();
		UILabel stageNameLabel = stageSelectItem.transform.Find("StageNameLabel").GetComponent<UILabel>();
		UISprite checkerFlagSprite = stageSelectItem.transform.Find("CheckerFlagSprite").GetComponent<UISprite>();
		
		UISprite keySprite = stageSelectItem.transform.Find("KeySprite").GetComponent<UISprite>();
		UISprite stageNameBackgroundSprite = stageSelectItem.transform.Find("StageNameBackgroundSprite").GetComponent<UISprite>();
		
		// Distance grows by 5000 per stage, e.g. index 2 shows "10000M".
		distanceLabel.text = (5000 * index) + "M";
		
		// The checker flag sits to the left of the label, offset by the label's rendered width so
		// it stays beside the text.
		checkerFlagSprite.transform.localPosition = distanceLabel.transform.localPosition - new Vector3(distanceLabel.printedSize.x, 0, 0);
		
		// Stage 0 hides its distance and flag and keeps the template's artwork; index 5 and above
		// fall through to the graveyard art.
		if(index == 0)
		{
			distanceLabel.enabled = false;
			checkerFlagSprite.enabled = false;
		}
		else if(index == 1)
		{
			stageViewSprite.spriteName = "stage_jungle";
		}
		else if(index == 2)
		{
			stageViewSprite.spriteName = "stage_railroad";
		}
		else if(index == 3)
		{
			stageViewSprite.spriteName = "stage_lava";
		}
		else if(index == 4)
		{
			stageViewSprite.spriteName = "stage_snowtown";
		}
		else
		{
			stageViewSprite.spriteName = "stage_graveyard";
		}
		
		stageNameLabel.text = Constants._stageName[index];
		
		// The key is placed 10 units right of the rendered stage name.
		keySprite.transform.localPosition = stageNameLabel.transform.localPosition + new Vector3(stageNameLabel.printedSize.x + 10, 0, 0);
		
		keySprite.enabled = !isUnlock;
		
		stageNameBackgroundSprite.enabled = !isUnlock;
	}
	
	public void SetOnOff(bool isOn)
	{
		// Hiding moves the panel 3000 units up rather than deactivating it, so Update keeps
		// running.
		transform.localPosition = new Vector3(0, isOn? 0: 3000, 0);
		
		if(isOn)
		{
			// Jumps the view to one page short of the selected stage, then SpringPanel eases it
			// onto that stage, giving a slide-in; e.g. for stage 0 it moves by +880 with the
			// target at 0.
			_scrollView.MoveRelative(new Vector3( (_selectedThemeIndex-1) * -880, 0, 0));
			
			_scrollView.GetComponent<SpringPanel>().target = new Vector3( (_selectedThemeIndex) * -880, 0, 0);
			_scrollView.GetComponent<SpringPanel>().enabled = true;
		}
	}
	
	void Update()
	{
		_currPos = _scrollView.transform.localPosition.x;
		
		if(_currPos != _oldPos)
		{
			// The highlight fades at 10 alpha per second, about a tenth of a second for a full
			// fade, out while the view moves and back in once it rests undragged.
			if(_highlightSprite.alpha > 0)
				_highlightSprite.alpha -= 10 * Time.deltaTime;
		}
		else
		{
			if(_scrollView.isDragging == false && _highlightSprite.alpha < 1)
				_highlightSprite.alpha += 10 * Time.deltaTime;
		}
		
		// Rounds to the nearest page, e.g. a scroll x of -1500 gives 1500 / 880 ≈ 1.70 and so page
		// 2.
		_currentSelectedThemeIndex = Mathf.RoundToInt(-_currPos / 880);
		
		for(int i=0;i<6;++i)
		{
			_pageControllDotSprite[i].spriteName = (_currentSelectedThemeIndex == i) ? "pagecontrol_active" : "pagecontrol_dim";
		}
		
		_oldPos = _currPos;
	}
}
