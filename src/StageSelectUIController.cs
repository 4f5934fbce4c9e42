/*
 * Stage selection screen built from a horizontal scroll view with one button per stage spaced 880
 * units apart, page dots underneath, and buttons for a collection view and per-stage videos. Awake
 * clones the template dot and button to match the stage count, then hides the screen. SetOnOff
 * scrolls to the last played stage, fills each button's thumbnails, name and lock panels, and
 * registers the back-button handler. Update derives the centered stage from the scroll position
 * and lights its dot. It also fades the highlight while the view moves and cycles that stage's
 * three thumbnails when it is still. Tapping the centered, unlocked stage sets the player's bike
 * stats and starting items, then loads the game loading scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageSelectUIController : MonoBehaviour
{
    private static StageSelectUIController	_sharedInstance;

    private UIButton _backButton;

    private UISprite _stageSelectBackgroundSprite;
    private UILabel _stageNameLabel;
    private UISprite _stageKeySprite; // 3개의 어떤 열쇠를 가지고 있느냐.
    private UILabel _distanceLabel; // 시작위치 ~ 골 위치까지. 단위는 m
    private UISprite _checkerFlagSprite; // 체커.
    private UIButton _playButton;

    private UISprite _highlightSprite;
    private UIScrollView _scrollView;
    private UISprite[] _pageControllDotSprite;
    /// <summary>
    /// Last played stage, read once in Awake. SetOnOff scrolls to it, capped at the unlock index.
    /// </summary>
    private int _selectedThemeIndex;
    /// <summary>
    /// Stage nearest the scroll view's center, recomputed every frame in Update. The play,
    /// collection and video buttons all act on it.
    /// </summary>
    private int _currentSelectedThemeIndex;
    private int _stageCount;
    private int _stageUnlockIndex;
    private UIButton[] _stageSelectButton;
    private UIButton _stageCollectionButton;
    private UIButton _youtubeButton;
    /// <summary>
    /// Three thumbnail textures per stage, read at stage index * 3 + 0, 1 or 2.
    /// </summary>
    public Texture[] _stageShortCutTexture;

    /// <summary>
    /// Scroll x from the previous frame. Comparing it with _currPos tells Update whether the view
    /// is moving.
    /// </summary>
    float _oldPos;
    float _currPos;

    /// <summary>
    /// Which of the centered stage's three thumbnails is shown; it cycles 0, 1, 2.
    /// </summary>
    int _shortCutIndex;
    /// <summary>
    /// Seconds the view must stay still before the next thumbnail fades in. It is reset to 3
    /// whenever the view moves or is dragged.
    /// </summary>
    float _shortCutRefreshTime = 3.0f;
    
    /// <summary>
    /// Single callback run by CloseUI. AddCloseUIEvent replaces it rather than adding to it, so
    /// only the last one given is kept.
    /// </summary>
    event EventHandler _closeUIEventHandler;

    public static StageSelectUIController	GetSharedInstance()
    {
        return _sharedInstance;
    }
    
    void Awake()
    {
        _sharedInstance = gameObject.GetComponent<StageSelectUIController>();

        _scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();

        _highlightSprite = transform.Find("SelectedStageHighlightSprite").GetComponent<UISprite>();

        _selectedThemeIndex = GameDataManager.GetLastPlayingStageIndex();
        _currentSelectedThemeIndex = _selectedThemeIndex;
        _stageUnlockIndex = GameDataManager.GetStageUnlockIndex();
        // The full stage count is used only when the unlock index is 6; otherwise it is one less,
        // so the last stage gets no button or dot. The dot and button arrays are sized from this
        // value here.
        _stageCount = _stageUnlockIndex == 6 ? Constants._stageCount : Constants._stageCount - 1;

        _backButton = transform.Find("BackButton").GetComponent<UIButton>();
        LandScapeUIUtility.Set_IMAX_UIAlignment(_backButton.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
        UIEventListener.Get(_backButton.gameObject).onClick += ProcessBackButton;

        _pageControllDotSprite = new UISprite[_stageCount]; 
        // Dots are 19 units apart around zero. With 6 stages the margin is 95, and -95 / 2 is -47
        // in integer division, so dot 1 sits at -28 and dot 5 at 48.
        int pageControlDotMargin = (_stageCount - 1) * 19;
        _pageControllDotSprite[0] = transform.Find("PageControllDotSprite").GetComponent<UISprite>();
        for (int i = 1; i < _stageCount; i++)
        {
            GameObject uiObj = (GameObject)Instantiate(_pageControllDotSprite[0].gameObject);
            _pageControllDotSprite[i] = uiObj.GetComponent<UISprite>();
            _pageControllDotSprite[i].transform.parent = _pageControllDotSprite[0].transform.parent;
            _pageControllDotSprite[i].transform.localScale = Vector3.one;         
            _pageControllDotSprite[i].transform.localPosition = new Vector3((-pageControlDotMargin / 2) + (19 * i), _pageControllDotSprite[0].transform.localPosition.y, 0);

            _pageControllDotSprite[i].spriteName = _selectedThemeIndex == i ? "pagecontrol_active" : "pagecontrol_dim";
        }
        // 0번 스프라이트의 위치는 생성한 GameObject들의 좌표에서 -19f 값.
        _pageControllDotSprite[0].transform.localPosition = _pageControllDotSprite[1].transform.localPosition + new Vector3(-19f, 0, 0);

        _stageSelectButton = new UIButton[_stageCount];
        _stageSelectButton[0] = transform.Find("Scroll View/Grid/StageSelectButton0").GetComponent<UIButton>();
        UIEventListener.Get(_stageSelectButton[0].gameObject).onClick += ProcessPlayButton;
        
        for (int i = 1; i < _stageCount; i++)
        {
            GameObject uiObj = (GameObject)Instantiate(_stageSelectButton[0].gameObject);
            // ProcessPlayButton parses the index back from this name, so it must stay the
            // 17-character prefix followed by the index.
            uiObj.name = "StageSelectButton" + i;
            uiObj.transform.parent = _stageSelectButton[0].transform.parent;
            // Each button sits 880 units right of the previous one, matching the 880 used in
            // Update and SetOnOff.
            uiObj.transform.localPosition = new Vector3(0 + (i * 880), 0, 0);
            uiObj.transform.localScale = Vector3.one;
            _stageSelectButton[i] = uiObj.GetComponent<UIButton>();
            UIEventListener.Get(uiObj.gameObject).onClick += ProcessPlayButton;
        }

        // 파일 컬렉션 버튼이 누르면 나오는 UI.
        _stageCollectionButton = transform.Find("Button_Collection").GetComponent<UIButton>();
        _youtubeButton = transform.Find("Button_Youtube").GetComponent<UIButton>();
        UIEventListener.Get(_stageCollectionButton.gameObject).onClick += ProcessStageCollectionButton;
        UIEventListener.Get(_youtubeButton.gameObject).onClick += ProcessYoutubeButton;

        // The screen starts hidden until SetOnOff(true).
        gameObject.SetActive(false);
    }

    void ProcessBackButton(GameObject uiObject)
    {
        AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
        // The handler is removed here because CloseUI itself does not remove it.
        BackButtonEventManager.GetSharedInstance().RemoveEventHandler(CloseUI);
        CloseUI(null);
    }

    public void AddCloseUIEvent(EventHandler hdr)
    {
        _closeUIEventHandler = hdr;
    }

    void ProcessStageCollectionButton(GameObject uiObject)
    {
        AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
        PlugInManager.GetInstance().FlurryLogEventSend("StageHome", "Collection", "Stage_UI");
        // Opens the collection for whichever stage is centered, not the one last played.
        StageCollectionUIController.GetSharedInstance().SetOnOffStageCollectionUI(true, _currentSelectedThemeIndex);
    }

    void ProcessYoutubeButton(GameObject uiObject)
    {
        AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
        PlugInManager.GetInstance().FlurryLogEventSend("StageHome", "Video", "Stage_UI");
        // Logs which stage's video was opened, using the centered stage's name.
        PlugInManager.GetInstance().FlurryLogEventSend("StageHome", Constants._stageName[_currentSelectedThemeIndex], "VideoPopularity");
        int curLocalIndex = LocalizationManager.GetSharedInstance().GetLocalIndex();
        // Opens one of seven fixed links for the centered stage, with a separate set of links when
        // the localization index is 3. Any other stage index opens nothing.
        switch (_currentSelectedThemeIndex)
        {
            case 0:
                Application.OpenURL(curLocalIndex == 3 ? "http://v.youku.com/v_show/id_XOTEzNDQyMDA4.html" : "http://youtu.be/d9jGMRNttMU?list=PLGQe83BElNulbELAuoAeTuPDNNS3gh_11");
                break;
            case 1:
                Application.OpenURL(curLocalIndex == 3 ? "http://v.youku.com/v_show/id_XOTEzNDQ0ODg0.html" : "http://youtu.be/4NmnU2rPmtU?list=PLGQe83BElNulbELAuoAeTuPDNNS3gh_11");
                break;
            case 2:
                Application.OpenURL(curLocalIndex == 3 ? "http://v.youku.com/v_show/id_XOTEzNDQ5OTg0.html" : "http://youtu.be/eEqnjcRN9fI?list=PLGQe83BElNulbELAuoAeTuPDNNS3gh_11");
                break;
            case 3:
                Application.OpenURL(curLocalIndex == 3 ? "http://v.youku.com/v_show/id_XOTEzNDU1ODA0.html" : "http://youtu.be/PDHTHntickk?list=PLGQe83BElNulbELAuoAeTuPDNNS3gh_11");
                break;
            case 4:
                Application.OpenURL(curLocalIndex == 3 ? "http://v.youku.com/v_show/id_XOTEzNDY0MDc2.html" : "http://youtu.be/NQuT57fARks?list=PLGQe83BElNulbELAuoAeTuPDNNS3gh_11");
                break;
            case 5:
                Application.OpenURL(curLocalIndex == 3 ? "http://v.youku.com/v_show/id_XOTEzNDc2MTM2.html" : "http://youtu.be/9ygVMgjGdPM?list=PLGQe83BElNulbELAuoAeTuPDNNS3gh_11");
                break;
            case 6:
                Application.OpenURL(curLocalIndex == 3 ? "http://v.youku.com/v_show/id_XOTEzNDc4ODYw.html" : "http://youtu.be/yc0JJ99keS4?list=PLGQe83BElNulbELAuoAeTuPDNNS3gh_11");
                break;
        }
    }
    
    void ProcessPlayButton(GameObject uiObject)
    {
        // uiObject 이름의 마지막 숫자.
        int selectedStageIndex = int.Parse(uiObject.name.Substring(17)); 

        // Locked stages are ignored without even a button sound.
        if (_stageUnlockIndex < selectedStageIndex)
        {
            return;
        }

        AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
        // The last stage also needs the last bike in the Master unlock state. Otherwise the tap
        // plays the sound and stops.
        if (selectedStageIndex == Constants._stageCount - 1 && GameDataManager.GetBikeUnlockState(Constants._bikeCount - 1) != ShopUIController.BikeUnlockState.Master)
        {
            return;
        }

        // 게임 시작 전의 스테이지 선택 UI에서의 선택된 상태가 데이터에 저장되는 순간.
        if (_currentSelectedThemeIndex == selectedStageIndex)
        {
            // Reached only when the tapped stage is the one already centered; a tap on any other
            // stage does nothing more. Handling, speed and health come from Constants, indexed by
            // the selected bike.
            int selectedBikeIndex = GameDataManager.GetSelectedBikeIndex();
            CharacterInfoManager.GetSharedInstance()._handling = Constants._playerHandle[selectedBikeIndex];
            CharacterInfoManager.GetSharedInstance()._maxVelocity = Constants._playerMaxVelocity[selectedBikeIndex];
            CharacterInfoManager.GetSharedInstance()._maxHealthPoint = Constants._playerMaxHp[selectedBikeIndex];
            CharacterInfoManager.GetSharedInstance()._selectedStageIndex = selectedStageIndex;
            string potionSInEventString = string.Empty;
            string potionLInEventString = string.Empty;
            // Slots 0 to 3 are checked. Slot 2 is never consumed here and is always marked unused.
            // Every other slot with a count above zero is marked used and has one removed from its
            // saved count.
            for(int i = 0; i < 4; ++i)
            {
                int gadgetCount =  GameDataManager.GetGadgetCount(i);
                if (i != 2 && gadgetCount > 0)
                {
                    CharacterInfoManager.GetSharedInstance()._isGadgetUse[i] = true;
                    gadgetCount--;
                    GameDataManager.SetGadgetCount(i, gadgetCount);
                    
                    switch(i)
                    {
                        // 여기서부터 스테이지 별 아이템 사용 횟수 체크를 위한 플러리 이벤트.
                        // 기존 이벤트에 이름만 조금 달리해서 추가.
                        case 0:
                            PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "PotionS", "ItemUsed");
                            // The label is StartItem_, the 1-based stage number, an underscore,
                            // and the BackgroundTheme name for the stage index; stage index 2
                            // gives StartItem_3_ followed by the name of theme value 2.
                            PlugInManager.GetInstance().FlurryLogEventSend("StageItem", "PotionS", "StartItem_" + (selectedStageIndex + 1) + "_" + (BackgroundManager.BackgroundTheme)selectedStageIndex);
                            break;

                        case 1:
                            PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "PotionL", "ItemUsed");
                            PlugInManager.GetInstance().FlurryLogEventSend("StageItem", "PotionL", "StartItem_" + (selectedStageIndex + 1) + "_" + (BackgroundManager.BackgroundTheme)selectedStageIndex);
                            break;

                        case 3:
                            PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "GoldBoost", "ItemUsed");
                            PlugInManager.GetInstance().FlurryLogEventSend("StageItem", "GoldBoost", "StartItem_" + (selectedStageIndex + 1) + "_" + (BackgroundManager.BackgroundTheme)selectedStageIndex);
                            break;
                    }

                    // A count of 1 becomes 0 here and sets the run-out flag. Slots not used this
                    // time keep whatever run-out flag they had.
                    if (gadgetCount == 0)
                    {
                        CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[i] = true;
                    }
                    else
                    {
                        CharacterInfoManager.GetSharedInstance()._isGadgetRunOut[i] = false;
                    }
                }
                else
                {
                    CharacterInfoManager.GetSharedInstance()._isGadgetUse[i] = false;
                }
            }
            PlugInManager.GetInstance().FlurryLogEventSend("StageHome", "StageSelect", "Stage_UI");
            PlugInManager.GetInstance().FlurryLogEventSend("StageHome", Constants._stageName[selectedStageIndex], "StagePopularity");
            // 컬렉션 버튼이 꺼져 있으면 로비 튜토리얼 진행 중.
            if (!_stageCollectionButton.isEnabled)
            {
                PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "ItemTutorial5_EnterStage", "ItemTutorial");
                PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "ItemTutorial_AllComplete", "ItemTutorial");
            }
            Application.LoadLevel("GameLoadingScene");    
        }
    }

    /// <summary>
    /// Fills one stage button: which lock panel shows, the layout of the locked message, a random
    /// order for its three thumbnails, and the localized name and number.
    /// </summary>
    void SetStageSelectItemInfo(GameObject stageSelectItem, int index, bool isUnlock)
    {
        UITexture bgSprite1 = stageSelectItem.transform.Find("StageViewSprite_Type1").GetComponent<UITexture>();
        UITexture bgSprite2 = stageSelectItem.transform.Find("StageViewSprite_Type2").GetComponent<UITexture>();
        UITexture bgSprite3 = stageSelectItem.transform.Find("StageViewSprite_Type3").GetComponent<UITexture>();
        UILabel stageNameLabel = stageSelectItem.transform.Find("StageNameLabel").GetComponent<UILabel>();
        UILabel stageNumberlabel = stageSelectItem.transform.Find("StageNameNumber").GetComponent<UILabel>();

        GameObject lockedPanel = stageSelectItem.transform.Find("Locked").gameObject;
        GameObject unlockedPanel = stageSelectItem.transform.Find("Unlocked").gameObject;

        // Master Stage는 Dark Mater 50 스위치까지 처음부터 끝까지 해야지만 열리는 스테이지이다.
        // 여기에 관련된 예외처리들이 다수.
        GameObject hoverLockedPanel = stageSelectItem.transform.Find("Hover_Locked").gameObject;

        // The unlocked and locked panels are exclusive. For the last stage, the hover-locked panel
        // replaces both until the last bike reaches Master.
        unlockedPanel.SetActive(isUnlock);
        lockedPanel.SetActive(!isUnlock);
        hoverLockedPanel.SetActive(false);
        
        // Master Stage 언락 조건 미달성상황 처리.
        if (index == Constants._stageCount - 1 && GameDataManager.GetBikeUnlockState(Constants._bikeCount - 1) != ShopUIController.BikeUnlockState.Master)
        {
            hoverLockedPanel.SetActive(true);
            lockedPanel.SetActive(false);
            unlockedPanel.SetActive(false);
        }
    
        UILabel clearTheStageTextLabel = lockedPanel.transform.Find("ClearTheStageTextLabel").GetComponent<UILabel>();
        UISprite alertSprite = lockedPanel.transform.Find("AlretSprite").GetComponent<UISprite>();
        UISprite backgroundSprite = lockedPanel.transform.Find("BackgroundSprite").GetComponent<UISprite>();

        // The alert icon and text are centered as a pair. With text 200 wide and an icon 30 wide,
        // the text goes to x 18, the icon to x -103, and the backing sprite becomes 290 by 34.
        clearTheStageTextLabel.transform.localPosition = new Vector3(alertSprite.localSize.x * 0.5f + 3f, -88f, 0f);
        alertSprite.transform.localPosition = new Vector3(clearTheStageTextLabel.localSize.x * -0.5f - 3f, -87f, 0f);
        backgroundSprite.SetDimensions((int)clearTheStageTextLabel.localSize.x + 90, 34);

        // Inserting 1 and then 2 at random positions into [0] gives a random order of 0, 1 and 2,
        // because the integer Random.Range excludes its upper bound. Each of the six orders is
        // equally likely.
        List<int> temp = new List<int>();
        temp.Add(0);
        temp.Insert(UnityEngine.Random.Range(0, temp.Count + 1), 1);
        temp.Insert(UnityEngine.Random.Range(0, temp.Count + 1), 2);
        // Stage 2 thus uses textures 6, 7 and 8, spread across the three slots in that shuffled
        // order.
        bgSprite1.mainTexture = _stageShortCutTexture[temp[0] + (index * 3)];
        bgSprite2.mainTexture = _stageShortCutTexture[temp[1] + (index * 3)];
        bgSprite3.mainTexture = _stageShortCutTexture[temp[2] + (index * 3)];

        LocalizationManager.GetSharedInstance().SetStageNameLabelLocalization(index, ref stageNameLabel);
        LocalizationManager.GetSharedInstance().SetLabelLocalization("STAGE", ref stageNumberlabel);
        // The localized STAGE word gets the 1-based number appended, so index 0 shows number 1.
        stageNumberlabel.text = stageNumberlabel.text + " " + (index + 1);
    }

	public void	SetOnOff(bool isOn)
    {        
        if (isOn == true)
        {
            // The main camera stays off while this screen is shown; CloseUI turns it back on.
            GameObject.Find("Main Camera").camera.enabled = false;
            gameObject.SetActive(true);
            transform.localPosition = new Vector3(0, 0, 0);

            // 원활한 스테이지 선택을 위해, 이전에 고른 선택지로 가려는 버릇이 있다.
            int selectedStageIndex = _selectedThemeIndex < GameDataManager.GetStageUnlockIndex() ? _selectedThemeIndex : GameDataManager.GetStageUnlockIndex();
            // The view first jumps to one stage short of the target, then the spring pulls it the
            // last 880 units. Starting from x 0, stage 3 jumps to -1760 and springs to -2640.
            _scrollView.MoveRelative(new Vector3((selectedStageIndex - 1) * -880, 0, 0));
            _scrollView.GetComponent<SpringPanel>().target = new Vector3(selectedStageIndex * -880, 0, 0);
            _scrollView.GetComponent<SpringPanel>().enabled = true;
           
            _stageUnlockIndex = GameDataManager.GetStageUnlockIndex();
            // Recomputed from the saved unlock index each time the screen opens.
            _stageCount = _stageUnlockIndex == 6 ? Constants._stageCount : Constants._stageCount - 1;
            // 각 스테이지들마다 서로다른 썸네일 스프라이트를 보여준다.
            for (int i = 0; i < _stageCount; ++i )
            {
                // Stages up to and including the unlock index are shown unlocked.
                SetStageSelectItemInfo(_stageSelectButton[i].gameObject, i, i <= _stageUnlockIndex ? true : false);
            }
            BackButtonEventManager.GetSharedInstance().AddEventHandler(CloseUI);
        }
        else
        {
            CloseUI(null);
        }
	}

    /// <summary>
    /// Called from the back button, from the back-button manager and from SetOnOff(false). The
    /// stored close callback receives null.
    /// </summary>
    void CloseUI(object obj)
    {
        GameObject.Find("Main Camera").camera.enabled = true;
        gameObject.SetActive(false);
        transform.localPosition = new Vector3(5000, 0, 0);
        if (_closeUIEventHandler != null)
        {
            _closeUIEventHandler(null);
        }
    }

    public void LobbyTutorialSetting()
    {
        // During the lobby tutorial only stage play stays available. ProcessPlayButton reads the
        // collection button's disabled state to log tutorial completion.
        _stageCollectionButton.isEnabled = false;
        _youtubeButton.isEnabled = false;
        _backButton.isEnabled = false;
        BackButtonEventManager.GetSharedInstance().SetIsEnableBackButton(false);
    }

    void Update()
    {
        _currPos = _scrollView.transform.localPosition.x;
        
        // While the view moves, the highlight fades out at 10 alpha per second, about 0.1 s from
        // full, and the thumbnail timer is held at 3 s.
        if(_currPos != _oldPos)
        {
            if(_highlightSprite.alpha > 0.0f)
            {
                _highlightSprite.alpha -= 10 * Time.deltaTime;
            }

            _shortCutRefreshTime = 3.0f;
        }
        else if (_scrollView.isDragging == false)
        {
            if(_highlightSprite.alpha < 1.0f)
            {
                _highlightSprite.alpha += 10 * Time.deltaTime;
            }

            _shortCutRefreshTime -= Time.deltaTime;
            if(_shortCutRefreshTime < 0.0f)
            {
                _shortCutRefreshTime = 3.0f;
                
                _shortCutIndex++;
                if(_shortCutIndex == 3)
                {
                    _shortCutIndex = 0;
                }

                UITexture bgSprite1 = _stageSelectButton[_currentSelectedThemeIndex].transform.Find("StageViewSprite_Type1").GetComponent<UITexture>();
                UITexture bgSprite2 = _stageSelectButton[_currentSelectedThemeIndex].transform.Find("StageViewSprite_Type2").GetComponent<UITexture>();
                UITexture bgSprite3 = _stageSelectButton[_currentSelectedThemeIndex].transform.Find("StageViewSprite_Type3").GetComponent<UITexture>();
                
                if(_shortCutIndex == 0)
                {
                    TweenAlpha.Begin(bgSprite1.gameObject, 0.3f, 1.0f);
                    TweenAlpha.Begin(bgSprite2.gameObject, 0.3f, 0.0f);
                    TweenAlpha.Begin(bgSprite3.gameObject, 0.3f, 0.0f);
                }
                else if(_shortCutIndex == 1)
                {
                    TweenAlpha.Begin(bgSprite1.gameObject, 0.3f, 0.0f);
                    TweenAlpha.Begin(bgSprite2.gameObject, 0.3f, 1.0f);
                    TweenAlpha.Begin(bgSprite3.gameObject, 0.3f, 0.0f);
                }
                else
                {
                    TweenAlpha.Begin(bgSprite1.gameObject, 0.3f, 0.0f);
                    TweenAlpha.Begin(bgSprite2.gameObject, 0.3f, 0.0f);
                    TweenAlpha.Begin(bgSprite3.gameObject, 0.3f, 1.0f);
                }
            }
        }
        else
        {
            // A drag that holds the view still counts as not idle, so the timer restarts.
            _shortCutRefreshTime = 3.0f;
        }

        // The centered stage is the scroll x divided by -880 and rounded: x -1800 gives 2.05,
        // which is stage 2. This runs after the thumbnail step, so that step uses the previous
        // frame's index.
        _currentSelectedThemeIndex = Mathf.RoundToInt(-_currPos / 880);

        // 페이지 컨트롤러 표시.
        // 스테이지 수 만큼 스프라이트가 생성되서 현재 선택된 스테이지 인덱스의 것이 활성화된다.
        for (int i = 0; i < _stageCount; i++)
        {
            _pageControllDotSprite[i].spriteName = (i == _currentSelectedThemeIndex) ? "pagecontrol_active" : "pagecontrol_dim";
        }
        
        _oldPos = _currPos;
    }
}
