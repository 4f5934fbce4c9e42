/*
 * Drives a three-tab ranking screen (world, weekly, friends) built from child objects that Awake
 * finds by name. Choosing a tab through SetRankTab swaps the visible scroll view and header. On a
 * tab's first visit it also shows a loading indicator and asks PlugInManager for scores. The
 * matching callback splits the reply into lines, RankTabItem builds one row prefab per entry, and
 * the tab is marked as fetched. _myRank and _isRetrieve are indexed by the RankTabType value and
 * shared between SetRankTab and the callbacks, while Update pins short lists and animates
 * whichever indicator is showing.
 */
using UnityEngine;



public class RankingUIController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so GetSharedInstance returns null until this component has woken.
	/// </summary>
	private static RankingUIController _sharedInstance;
	
	/// <summary>
	/// Value order matters: each value is cast to int to index _myRank and _isRetrieve, and
	/// SetRankTab passes the same 0, 1 and 2 to RetrieveGameCenterScores.
	/// </summary>
	public enum RankTabType
	{
		World,
		Weekly,
		Friends
	}
	
	/// <summary>
	/// Tab currently shown; RankTabItem compares against it to decide whether a reply that arrives
	/// late may update the header rank labels.
	/// </summary>
	private RankTabType _rankTabType;
	
	/// <summary>
	/// Player's own rank per tab, where 0 means unranked or not yet fetched; 0 hides the rank
	/// labels.
	/// </summary>
	private int[] _myRank = new int[3];
	
	/// <summary>
	/// Becomes true once a tab's scores arrive non-empty; while it is false, every visit to the tab
	/// sends a new request.
	/// </summary>
	private bool[] _isRetrieve = new bool[3];
	
	private GameObject _topUIAnchor;
	
	private UIButton _closeButton;
		
	private UILabel _rankTabNameLabel;
	
	private UILabel _rankLabel;
	
	private UILabel _rankTextLabel;
	
	private UIButton _moreButton;
	
	private UIButton _friendTabButton;

	private UIButton _weeklyTabButton;
	
	private UIButton _worldTabButton;
	
	private UIScrollView _worldScrollView;
	
	private UIScrollView _weeklyScrollView;
	
	private UIScrollView _friendsScrollView;
	
	private UIScrollBar _worldScrollBar;
	
	private UIScrollBar _weeklyScrollBar;
	
	private UIScrollBar _friendsScrollBar;
	
	private UITexture _backgroundTexture;
	
	//indicator
	private GameObject _worldRankIndicatorPanel;
	
	private UISprite _worldRankIndicatorSprite;
	
	private GameObject _weeklyRankIndicatorPanel;
	
	private UISprite _weeklyRankIndicatorSprite;
	
	private GameObject _friendsRankIndicatorPanel;
	
	private UISprite _friendsRankIndicatorSprite;
	
	/// <summary>
	/// Seconds left before the loading indicator advances a frame; one timer is shared by all three
	/// indicators, along with _frameIndex.
	/// </summary>
	private float _animationTime = 0.1f;
	
	/// <summary>
	/// Number of the next loading_circle_ sprite, cycling from 0 to 11.
	/// </summary>
	private int _frameIndex = 0;
	
	/// <summary>
	/// Turned off while the ranking screen is shown and turned back on by CloseUI.
	/// </summary>
	private Camera _mainCam;
	
	void Awake()
	{
		_sharedInstance = this.GetComponent<RankingUIController>();
		
		// Every lookup here uses a fixed child name; if a child is renamed, FindChild returns null
		// and Awake throws at that line.
		_topUIAnchor = transform.FindChild("TopUIAnchor").gameObject;
		
		//IMAX 대응 - 상단 앵커 포인트 상향 조정
		LandScapeUIUtility.Set_IMAX_UIAlignment(_topUIAnchor, LandScapeUIUtility.AlignmentType.Alignment_Top);
		
		_closeButton = _topUIAnchor.transform.FindChild("CloseButton").GetComponent<UIButton>();
		
		_rankTabNameLabel = _topUIAnchor.transform.FindChild("Label_Title").GetComponent<UILabel>();
		
		_rankLabel = _topUIAnchor.transform.FindChild("Label_MyRank_Num").GetComponent<UILabel>();
		
		_rankTextLabel = _topUIAnchor.transform.FindChild("Label_MyRank").GetComponent<UILabel>();
				
		_moreButton = this.transform.FindChild("MoreRankButton").GetComponent<UIButton>();
		
		//IMAX 대응 - 버튼 하향조정
		LandScapeUIUtility.Set_IMAX_UIAlignment(_moreButton.transform.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		
		UIEventListener.Get(_moreButton.gameObject).onClick += ProcessMoreButton;
		
		_friendTabButton = _topUIAnchor.transform.FindChild("Button_Friends").GetComponent<UIButton>();
		_weeklyTabButton = _topUIAnchor.transform.FindChild("Button_Weekly").GetComponent<UIButton>();
		_worldTabButton = _topUIAnchor.transform.FindChild("Button_World").GetComponent<UIButton>();
		
		UIEventListener.Get(_closeButton.gameObject).onClick += ProcessCloseButton;
		
		UIEventListener.Get(_worldTabButton.gameObject).onClick += ProcessWorldRankTab;
		UIEventListener.Get(_weeklyTabButton.gameObject).onClick += ProcessWeeklyRankTab;
		UIEventListener.Get(_friendTabButton.gameObject).onClick += ProcessFriendRankTab;

		//IMAX 대응 - 리스트 세로크기 보정
		_worldScrollView = this.transform.FindChild("WorldRankScrollView").GetComponent<UIScrollView>();
		_weeklyScrollView = this.transform.FindChild("WeeklyRankScrollView").GetComponent<UIScrollView>();
		_friendsScrollView = this.transform.FindChild("FriendsRankScrollView").GetComponent<UIScrollView>();
		
		// List height grows with the manual height above 640: it is 428 at 640 and 508 at 720. The
		// other two lists use the same size.
		_worldScrollView.GetComponent<UIPanel>().SetRect(0f, 0f, 1136f, 428 + LandScapeUIUtility.GetManualHeight() - 640);
		_weeklyScrollView.GetComponent<UIPanel>().SetRect(0f, 0f, 1136f, 428 + LandScapeUIUtility.GetManualHeight() - 640);
		_friendsScrollView.GetComponent<UIPanel>().SetRect(0f, 0f, 1136f, 428 + LandScapeUIUtility.GetManualHeight() - 640);
		
		_worldScrollBar = this.transform.FindChild("WorldRankScrollBar").GetComponent<UIScrollBar>();
		_weeklyScrollBar = this.transform.FindChild("WeeklyRankScrollBar").GetComponent<UIScrollBar>();
		_friendsScrollBar = this.transform.FindChild("FriendsRankScrollBar").GetComponent<UIScrollBar>();
		
		//IMAX 대응 - 배경을 늘린다
		_backgroundTexture = this.transform.FindChild("BackgroundTexture").GetComponent<UITexture>();
		// Scales the background by manual height over 640, for example 1.125 at 720.
		_backgroundTexture.transform.localScale = Vector3.one * LandScapeUIUtility.GetManualHeight() / 640;
		
		//IMAX 대응 - 스크롤바 컬라이더 사이즈 조정
		_worldScrollBar.backgroundWidget.GetComponent<BoxCollider>().size = new Vector3(8f, _worldScrollView.GetComponent<UIPanel>().GetViewSize().y, 0);
		_worldScrollBar.backgroundWidget.SetDimensions(8, (int)_worldScrollView.GetComponent<UIPanel>().GetViewSize().y);
		_worldScrollBar.foregroundWidget.SetDimensions(8, (int)_worldScrollView.GetComponent<UIPanel>().GetViewSize().y);

		_weeklyScrollBar.backgroundWidget.GetComponent<BoxCollider>().size = new Vector3(8f, _weeklyScrollView.GetComponent<UIPanel>().GetViewSize().y, 0);
		_weeklyScrollBar.backgroundWidget.SetDimensions(8, (int)_weeklyScrollView.GetComponent<UIPanel>().GetViewSize().y);
		_weeklyScrollBar.foregroundWidget.SetDimensions(8, (int)_weeklyScrollView.GetComponent<UIPanel>().GetViewSize().y);
		
		_friendsScrollBar.backgroundWidget.GetComponent<BoxCollider>().size = new Vector3(8f, _friendsScrollView.GetComponent<UIPanel>().GetViewSize().y, 0);
		_friendsScrollBar.backgroundWidget.SetDimensions(8, (int)_friendsScrollView.GetComponent<UIPanel>().GetViewSize().y);
		_friendsScrollBar.foregroundWidget.SetDimensions(8, (int)_friendsScrollView.GetComponent<UIPanel>().GetViewSize().y);
		
		//Indicator
		_worldRankIndicatorPanel = this.transform.FindChild("WorldRankIndicatorPanel").gameObject;
		_worldRankIndicatorSprite = _worldRankIndicatorPanel.transform.FindChild("IndicatorSprite").GetComponent<UISprite>();
		
		_weeklyRankIndicatorPanel = this.transform.FindChild("WeeklyRankIndicatorPanel").gameObject;
		_weeklyRankIndicatorSprite = _weeklyRankIndicatorPanel.transform.FindChild("IndicatorSprite").GetComponent<UISprite>();
		
		_friendsRankIndicatorPanel = this.transform.FindChild("FriendsRankIndicatorPanel").gameObject;
		_friendsRankIndicatorSprite = _friendsRankIndicatorPanel.transform.FindChild("IndicatorSprite").GetComponent<UISprite>();
		

		// Finds the camera by object name; it stays off while this screen is shown.
		_mainCam = GameObject.Find("Main Camera").camera;
	}
	
	//=============================================================================================

					#region Public Method
	public static RankingUIController GetSharedInstance()
	{
		return _sharedInstance;
	}
	
					#endregion
	//=============================================================================================

					#region Private Method
	void RetrieveWorldScoreCallback(object obj)
	{
		// The reply is one newline-separated string. An empty reply builds no rows and leaves the
		// tab unfetched, so it is requested again on the next visit, but the indicator is hidden
		// either way.
		string result = obj as string;
		if(result != string.Empty)
		{
			string[] resultDatas = result.Split('\n');
			RankTabItem(RankTabType.World, resultDatas);
			_isRetrieve[(int)(RankTabType.World)] = true;
		}
		
		_worldRankIndicatorPanel.SetActive(false);
	}

	/// <summary>
	/// Same handling as the world callback, for the weekly tab.
	/// </summary>
	void RetrieveWeeklyScoreCallback(object obj)
	{
		string result = obj as string;
		if(result != string.Empty)
		{
			string[] resultDatas = result.Split('\n');
			RankTabItem(RankTabType.Weekly, resultDatas);
			_isRetrieve[(int)(RankTabType.Weekly)] = true;
		}
		
		_weeklyRankIndicatorPanel.SetActive(false);
	}
	
	/// <summary>
	/// Same handling as the world callback, for the friends tab.
	/// </summary>
	void RetrieveFriendsScoreCallback(object obj)
	{
		string result = obj as string;
		if(result != string.Empty)
		{
			string[] resultDatas = result.Split('\n');
			RankTabItem(RankTabType.Friends, resultDatas);
			_isRetrieve[(int)(RankTabType.Friends)] = true;
		}
		
		_friendsRankIndicatorPanel.SetActive(false);
	}
	
	/// <summary>
	/// Reads the reply as follows: entry 2 is the player's rank ("-" when unranked, stored as 0),
	/// and from entry 3 on come repeating triplets of name, distance and rank. With 9 entries the
	/// loop makes 9/3-1 = 2 rows, from entries 3-5 and 6-8. Entries 0 and 1 are not read.
	/// </summary>
	void RankTabItem(RankTabType type, string[] scoreDatas)
	{
		int idx = 0;
		UIScrollView scrollView = null;
		int rank = 0;
		
		switch(type)
		{
			case RankTabType.World:
				scrollView = _worldScrollView;
				_myRank[(int)(RankTabType.World)] = scoreDatas[2] == "-" ? 0: int.Parse(scoreDatas[2]);
				rank = _myRank[(int)(RankTabType.World)]; 
			break;
			
			case RankTabType.Weekly:
				scrollView = _weeklyScrollView;
				_myRank[(int)(RankTabType.Weekly)] = scoreDatas[2] == "-" ? 0: int.Parse(scoreDatas[2]);
				rank = _myRank[(int)(RankTabType.Weekly)]; 
			break;
			
			case RankTabType.Friends:
				scrollView = _friendsScrollView;
				_myRank[(int)(RankTabType.Friends)] = scoreDatas[2] == "-" ? 0: int.Parse(scoreDatas[2]);
				rank = _myRank[(int)(RankTabType.Friends)]; 
			break;
			default:
			break;
		}
		
		// Header labels change only if this tab is still selected, because the reply can arrive
		// after the user has switched tabs; otherwise SetRankTab shows the stored rank later.
		if(type == _rankTabType && rank == 0)
		{
			_rankTextLabel.enabled = false;
			_rankLabel.enabled = false;
		}
		else if(type == _rankTabType)
		{
			_rankTextLabel.enabled = true;
			_rankLabel.enabled = true;
			_rankLabel.text = rank.ToString();
		}
		
		
		// Rows are stacked 66 units apart starting at y=179, so the third row (idx 2) sits at
		// y=47.
		for(idx = 0; idx < scoreDatas.Length / 3 - 1; idx ++)
		{
			GameObject itemClone  = (GameObject)Instantiate((GameObject)Resources.Load("Prefab/UI/Rank_Item"));
	
			// Parenting each row under the scroll view makes childCount equal the row count, which
			// Update relies on.
			itemClone.transform.parent = scrollView.transform;
			itemClone.transform.localScale = Vector3.one;
			
			itemClone.transform.localPosition = new Vector3(0, 179-(idx * 66), 0);
			int curRank = int.Parse(scoreDatas[(idx * 3) +5]);
			// A row whose rank equals the player's rank is drawn as the player's own row. With
			// rank 0 (unranked), only a row ranked 0 would match.
			SetScrollItem(itemClone, curRank, scoreDatas[(idx*3)+3], int.Parse(scoreDatas[(idx*3)+4]), (curRank == rank ? true:false ));
		}			
		// Moves the list back to its start once all rows are added.
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// Fills one row's labels and picks its background: the player's own row uses rank_line_type3,
	/// and other rows alternate by rank parity. For example, rank 4 gets rank_line_type2 and rank 5
	/// gets rank_line_type1.
	/// </summary>
	void SetScrollItem(GameObject itemObj, int rank, string playerNameStr, int distance, bool isMyItem)
	{
		itemObj.transform.FindChild("Label_Rank").GetComponent<UILabel>().text = rank.ToString(); 
		itemObj.transform.FindChild("Label_Name").GetComponent<UILabel>().text = playerNameStr;
		itemObj.transform.FindChild("Label_Distance").GetComponent<UILabel>().text = distance.ToString() + "m";
		
		itemObj.GetComponent<UIButton>().normalSprite = (isMyItem ? "rank_line_type3": (rank % 2 == 0 ? "rank_line_type2" : "rank_line_type1"));
	}
	
	/// <summary>
	/// Opens the platform leaderboard through PlugInManager; no scores are fetched here.
	/// </summary>
	void ProcessMoreButton(GameObject uiObject)
	{
		//BP0-2464 : 그룹2 랭킹 뷰 진입점 추가 수정 요청
		PlugInManager.GetInstance().ShowGameCenterLeaderBoard();
	}
	
					#endregion

	//=============================================================================================

					#region UI Action
	public void SetOnOffRankUI(bool isOn, RankTabType tabType)
	{
		// Showing moves the screen to the origin, selects the tab (which may start a fetch), turns
		// off the main camera and registers CloseUI for the back button. Hiding unregisters the
		// handler before closing.
		if(isOn == true)
		{
			//show ui
			this.transform.localPosition = new Vector3(0f, 0f, 0f);
			SetRankTab(tabType);
			
			_mainCam.enabled = false;
			
			//Back Button Event
			BackButtonEventManager.GetSharedInstance().AddEventHandler(CloseUI);
		}
		else
		{
			//Back Button Event
			BackButtonEventManager.GetSharedInstance().RemoveEventHandler(CloseUI);
			
			//hide ui
			this.CloseUI(null);
		}
	}
	
	/// <summary>
	/// Hides the screen by parking it 5000 units to the right rather than deactivating it, so
	/// Update keeps running. CloseUI itself does not unregister the back-button handler; only the
	/// SetOnOffRankUI(false) path does.
	/// </summary>
	void CloseUI(object obj)
	{
		this.transform.localPosition = new Vector3(5000f, 0f, 0f);
		
		_mainCam.enabled = true;
	}
	
	void ProcessCloseButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");	
		// The tab argument is ignored when hiding.
		this.SetOnOffRankUI(false, RankTabType.World);
	}
				
	void ProcessWorldRankTab(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		this.SetRankTab(RankTabType.World);
	}
	
	void ProcessWeeklyRankTab(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		this.SetRankTab(RankTabType.Weekly);
	}
	
	void ProcessFriendRankTab(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		this.SetRankTab(RankTabType.Friends);
	}
	
	/// <summary>
	/// Each case makes its own tab button show its Active child and the other two show Deactive. It
	/// then sets the localized title, shows or hides the stored rank, shows only its own scroll
	/// view and hides the other indicators. A request goes out whenever the tab's _isRetrieve is
	/// still false, so returning to a tab whose reply is still pending sends another request.
	/// </summary>
	void SetRankTab(RankTabType tabType)
	{
		_rankTabType = tabType;
		
		switch(tabType)
		{
			case RankTabType.World:
				_worldTabButton.transform.FindChild("Active").gameObject.SetActive(true);
				_worldTabButton.transform.FindChild("Deactive").gameObject.SetActive(false);
				
				//World Weekly, Friends 탭 이미지 셋팅
				_weeklyTabButton.transform.FindChild("Active").gameObject.SetActive(false);
				_weeklyTabButton.transform.FindChild("Deactive").gameObject.SetActive(true);
				
				_friendTabButton.transform.FindChild("Active").gameObject.SetActive(false);
				_friendTabButton.transform.FindChild("Deactive").gameObject.SetActive(true);
				
				LocalizationManager.GetSharedInstance().SetLabelLocalization("WORLD_RANK", ref _rankTabNameLabel);
				
				// Zero means unranked or not yet fetched, so both rank labels are hidden.
				if(_myRank[(int)(RankTabType.World)] == 0)
				{
					_rankTextLabel.enabled = false;
					_rankLabel.enabled = false;
				}
				else
				{
					_rankTextLabel.enabled = true;
					_rankLabel.enabled = true;
					_rankLabel.text = _myRank[(int)(RankTabType.World)].ToString();
				}
				
				_worldScrollView.gameObject.SetActive(true);
				_weeklyScrollView.gameObject.SetActive(false);
				_friendsScrollView.gameObject.SetActive(false);
				
				//Indicator 
				_weeklyRankIndicatorPanel.SetActive(false);
				_friendsRankIndicatorPanel.SetActive(false);
				
				if(_isRetrieve[(int)(RankTabType.World)] == false)
				{
					_worldRankIndicatorPanel.SetActive(true);
					
					_weeklyRankIndicatorPanel.SetActive(false);
					_friendsRankIndicatorPanel.SetActive(false);
					
					// Passes 0 for world scores; the callback hides this indicator when the reply
					// comes.
					PlugInManager.GetInstance().RetrieveGameCenterScores(0, RetrieveWorldScoreCallback);
				}
			break;
			
			case RankTabType.Weekly:
				_worldTabButton.transform.FindChild("Active").gameObject.SetActive(false);
				_worldTabButton.transform.FindChild("Deactive").gameObject.SetActive(true);
				
				_weeklyTabButton.transform.FindChild("Active").gameObject.SetActive(true);
				_weeklyTabButton.transform.FindChild("Deactive").gameObject.SetActive(false);
				
				_friendTabButton.transform.FindChild("Active").gameObject.SetActive(false);
				_friendTabButton.transform.FindChild("Deactive").gameObject.SetActive(true);
				
				LocalizationManager.GetSharedInstance().SetLabelLocalization("WEEKLY", ref _rankTabNameLabel);
				
				if(_myRank[(int)(RankTabType.Weekly)] == 0)
				{
					_rankTextLabel.enabled = false;
					_rankLabel.enabled = false;
				}
				else
				{
					_rankTextLabel.enabled = true;
					_rankLabel.enabled = true;
					_rankLabel.text = _myRank[(int)(RankTabType.Weekly)].ToString();
				}
				
				_worldScrollView.gameObject.SetActive(false);
				_weeklyScrollView.gameObject.SetActive(true);
				_friendsScrollView.gameObject.SetActive(false);
				
				//Indicator
				_worldRankIndicatorPanel.SetActive(false);
				_friendsRankIndicatorPanel.SetActive(false);
				
				if(_isRetrieve[(int)(RankTabType.Weekly)] == false)
				{
					_worldRankIndicatorPanel.SetActive(false);
					_weeklyRankIndicatorPanel.SetActive(true);
					_friendsRankIndicatorPanel.SetActive(false);
					
					// Passes 1 for weekly scores.
					PlugInManager.GetInstance().RetrieveGameCenterScores(1, RetrieveWeeklyScoreCallback);
				}
			break;
			
			case RankTabType.Friends:
				_worldTabButton.transform.FindChild("Active").gameObject.SetActive(false);
				_worldTabButton.transform.FindChild("Deactive").gameObject.SetActive(true);
				
				_weeklyTabButton.transform.FindChild("Active").gameObject.SetActive(false);
				_weeklyTabButton.transform.FindChild("Deactive").gameObject.SetActive(true);
				
				_friendTabButton.transform.FindChild("Active").gameObject.SetActive(true);
				_friendTabButton.transform.FindChild("Deactive").gameObject.SetActive(false);
				
				LocalizationManager.GetSharedInstance().SetLabelLocalization("FRIENDS", ref _rankTabNameLabel);
				
				if(_myRank[(int)(RankTabType.Friends)] == 0)
				{
					_rankTextLabel.enabled = false;
					_rankLabel.enabled = false;
				}
				else
				{
					_rankTextLabel.enabled = true;
					_rankLabel.enabled = true;
					_rankLabel.text = _myRank[(int)(RankTabType.Friends)].ToString();
				}
				
				_worldScrollView.gameObject.SetActive(false);
				_weeklyScrollView.gameObject.SetActive(false);
				_friendsScrollView.gameObject.SetActive(true);
				
				//Indicator
				_worldRankIndicatorPanel.SetActive(false);
				_weeklyRankIndicatorPanel.SetActive(false);
				
				if(_isRetrieve[(int)(RankTabType.Friends)] == false)
				{
					_worldRankIndicatorPanel.SetActive(false);
					_weeklyRankIndicatorPanel.SetActive(false);
					_friendsRankIndicatorPanel.SetActive(true);
					
					// Passes 2 for friends scores.
					PlugInManager.GetInstance().RetrieveGameCenterScores(2, RetrieveFriendsScoreCallback);
				}
			break;
		}
	}
	
					#endregion

	//=============================================================================================

					#region HUD
	
	void Update()
	{
		//IMAX 대응
		if(_worldScrollView.transform.childCount * 66 < 428 + LandScapeUIUtility.GetManualHeight() - 640)
		{
			// When the rows' total height (66 each) is less than the list height, a spring pins
			// the list at y = -43 + (H-640)/2. At H=640 this covers up to 6 rows (396 < 428) and
			// pins the list at -43. The spring is paused while the user drags.
			_worldScrollView.GetComponent<SpringPanel>().target = new Vector3( 0, -43 + (LandScapeUIUtility.GetManualHeight() - 640) * 0.5f , 0);
			_worldScrollView.GetComponent<SpringPanel>().enabled = !_worldScrollView.isDragging;
		}
		if(_weeklyScrollView.transform.childCount * 66 < 428 + LandScapeUIUtility.GetManualHeight() - 640)
		{			
			_weeklyScrollView.GetComponent<SpringPanel>().target = new Vector3( 0, -43 + (LandScapeUIUtility.GetManualHeight() - 640) * 0.5f , 0);
			_weeklyScrollView.GetComponent<SpringPanel>().enabled = !_weeklyScrollView.isDragging;
		}
		
		if(_friendsScrollView.transform.childCount * 66 < 428 + LandScapeUIUtility.GetManualHeight() - 640)
		{	
			_friendsScrollView.GetComponent<SpringPanel>().target = new Vector3( 0, -43 + (LandScapeUIUtility.GetManualHeight() - 640) * 0.5f , 0);
			_friendsScrollView.GetComponent<SpringPanel>().enabled = !_friendsScrollView.isDragging;
		}
		
		//change indicator
		if(_worldRankIndicatorPanel.gameObject.activeInHierarchy == true)
		{
			// All indicators share one timer and one frame counter. Every 0.1 s the visible
			// indicator moves to the next of 12 frames, 0 through 11, then wraps back to 0.
			_animationTime -= Time.deltaTime;
			if(_animationTime < 0f)
			{
				_animationTime = 0.1f;
				_worldRankIndicatorSprite.spriteName = "loading_circle_" + _frameIndex;
				_frameIndex ++;
                if(_frameIndex == 12)
				{
					_frameIndex = 0;
				}
			}
		}
		
		if(_weeklyRankIndicatorPanel.gameObject.activeInHierarchy == true)
		{
			_animationTime -= Time.deltaTime;
			if(_animationTime < 0f)
			{
				_animationTime = 0.1f;
				_weeklyRankIndicatorSprite.spriteName = "loading_circle_" + _frameIndex;
				_frameIndex ++;
                if(_frameIndex == 12)
				{
					_frameIndex = 0;
				}
			}
		}
		
		if(_friendsRankIndicatorPanel.gameObject.activeInHierarchy == true)
		{
			_animationTime -= Time.deltaTime;
			if(_animationTime < 0f)
			{
				_animationTime = 0.1f;
				_friendsRankIndicatorSprite.spriteName = "loading_circle_" + _frameIndex;
				_frameIndex ++;
                if(_frameIndex == 12)
				{
					_frameIndex = 0;
				}
			}
		}
	}
	
					#endregion
	
}
