/*
 * Runs the loading screen that leads into the play scene. Awake resets the time scale, lays out
 * the UI, decides whether the tip shows, registers a sound and prepares character state. Start,
 * only after the tutorial is cleared, plays that sound, logs the stage start and picks a mission
 * index from the selected bike. It then starts a coroutine that frees memory, clears per-stage run
 * results and loads PlayScene asynchronously. Meanwhile, Update animates the spinner.
 */
using UnityEngine;
using System.Collections;

public class GameLoadingSceneManager : MonoBehaviour {

	private UISprite _loadingIndicatorSprite;
	private int _currFrame		= 0;
	private UILabel _tipTextLabel;
	private float _animTime		= 0.08f;

	void Awake () {
		Time.timeScale = 1f;
		GameObject.Find("UI Root").GetComponent<UIRoot>().manualHeight = LandScapeUIUtility.GetManualHeight();
		_loadingIndicatorSprite = GameObject.Find("UI Root/LoadingIndicatorSprite").GetComponent<UISprite>();
		_tipTextLabel = GameObject.Find("UI Root/TipLabel/Label").GetComponent<UILabel>();
		//아이패드 에어에서 Tip이 화면 밖으로 밀려나서 UIAnchor를 생성하여 처리
		LandScapeUIUtility.Set_IMAX_UIAlignment(_tipTextLabel.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);

		// A first play with the tutorial not cleared always shows the tip; even play counts follow
		// the stored setting; odd counts, such as 3, leave the label as the prefab set it.
		if(GameDataManager.GetGamePlayingCount() == 0 && !GameDataManager.GetIsTutorialClear()) {
			_tipTextLabel.enabled = true;
		}
		else if(GameDataManager.GetGamePlayingCount() % 2 == 0){
			_tipTextLabel.enabled = GameDataManager.GetIsRestoreTipExpose();
		}

		AudioManager.GetSharedInstance().Add2DAudioClip("Sounds/UI/SFX_UI_TaptoPlay_Engine", "Lobby Tap To Play", 1f, false);

		CharacterInfoManager.GetSharedInstance()._isMainMenu = false;

		DailyQuestManager.GetSharedInstance().CheckIsActive();
		if(!GameDataManager.GetIsTutorialClear()) {
			// Before the tutorial is cleared, the speed cap is forced to the first entry of the
			// table.
			CharacterInfoManager.GetSharedInstance()._maxVelocity = Constants._playerMaxVelocity[0];
		}
	}

	void Start () {
		if(GameDataManager.GetIsTutorialClear()) {
			AudioManager.GetSharedInstance().PlayAudioSource("Lobby Tap To Play");

			BackgroundManager.BackgroundTheme stageTheme = (BackgroundManager.BackgroundTheme)CharacterInfoManager.GetSharedInstance()._selectedStageIndex;
			// The stage label is the one-based index plus the theme name; stage index 0 gives "1_"
			// followed by the name of theme 0.
			PlugInManager.GetInstance().FlurryLogEventSend("Bike_StartStage", Constants._bikeName[GameDataManager.GetSelectedBikeIndex()], ((int)stageTheme + 1) + "_" + stageTheme.ToString());

			// The integer Random.Range excludes its upper bound, so 0..4 times 2 gives even
			// missions 0 to 8 for bikes 0 to 2. Bike 5 gets mission 10 about one time in six and
			// otherwise an odd one from 1 to 9, as every other bike does.
			if(GameDataManager.GetSelectedBikeIndex() < 3) {
				CharacterInfoManager.GetSharedInstance()._missionIndex = Random.Range(0, 5) * 2;
			}
			else if(GameDataManager.GetSelectedBikeIndex() == 5){
				if(Random.value < 0.1666f) {
					CharacterInfoManager.GetSharedInstance()._missionIndex = 10;
				}
				else {
					CharacterInfoManager.GetSharedInstance()._missionIndex = Random.Range(0, 5) * 2 + 1;
				}
			}
			else {
				CharacterInfoManager.GetSharedInstance()._missionIndex = Random.Range(0, 5) * 2 + 1;
			}
		}

		StartCoroutine(LoadPlayScene());
	}
	
	// Update is called once per frame
	void Update () {
		// Shows frames 0 to 11 in a loop, moving on about every 0.08 seconds of scaled time.
		_loadingIndicatorSprite.spriteName = "loading_circle_" + _currFrame; 
		_animTime -= Time.deltaTime;
		if(_animTime < 0) {
			_animTime = 0.08f;
			_currFrame++;
			if(_currFrame > 11) {
				_currFrame = 0;
			}
		}
	}
	
	IEnumerator LoadPlayScene () {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		// The short wait lets the loading screen render before the resets and the scene load.
		yield return new WaitForSeconds(0.2f);
		// Clears every per-stage result for each of the Constants._stageCount stages, so the new
		// run starts from zero.
		for(int i=0; i<Constants._stageCount; i++) {
			CharacterInfoManager.GetSharedInstance()._earnedCoins[i] = 0;
			CharacterInfoManager.GetSharedInstance()._earnedBucks[i] = 0;
			CharacterInfoManager.GetSharedInstance()._earnedDamage[i] = 0;
			CharacterInfoManager.GetSharedInstance()._clearTime[i] = 0f;

			CharacterInfoManager.GetSharedInstance()._magnet[i] = 0;
			CharacterInfoManager.GetSharedInstance()._trailler[i] = 0;
			CharacterInfoManager.GetSharedInstance()._skyBoost[i] = 0;
			CharacterInfoManager.GetSharedInstance()._shackles[i] = 0;
			CharacterInfoManager.GetSharedInstance()._curse[i] = 0;
			CharacterInfoManager.GetSharedInstance()._die[i] = 0;
			CharacterInfoManager.GetSharedInstance()._isCollectionComplete[i] = false;
		}
		CharacterInfoManager.GetSharedInstance()._reviveCount = 0;
		
		Application.LoadLevelAsync("PlayScene");
	}
}
