/*
 * Runs a stage-based ride scene. Awake reads saved settings and the chosen stage into a run phase.
 * Start loads that stage's background, road curve and opening camera. Update uses the player's z
 * position each frame to drive per-stage spawning, lighting and cinematic triggers. Run distance
 * is the theme's integer value times 5000 plus the character's z; passing the current phase's
 * boundary starts a coroutine that clears the track, moves to the next phase and reapplies the
 * curve to every moving component. The revive path switches the state between Playing, Revive and
 * ResultAction, while gold, cash and per-theme statistics are tallied into shared managers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Playing drives all spawning and stage checks in Update, and Revive only keeps the distance
    /// current. ResultAction matches neither branch, so only the distance label refresh keeps
    /// running.
    /// </summary>
    public enum GameState
    {
        Playing,
        Revive,
        ResultAction
    }

    /// <summary>
    /// Assigned in Awake from this object's own component, so every GetSharedInstance caller gets
    /// whichever GameManager woke last.
    /// </summary>
    private static GameManager _sharedInstance;

    private GameState _gameState;
    private Transform _playerTransform;
    private Transform _characterTransform;
    /// <summary>
    /// Distance across all stages. It starts at the selected stage index times 5000 and is
    /// recomputed from the theme and the character's z in every Playing or Revive frame.
    /// </summary>
    private float _runDistance;
    /// <summary>
    /// One-based stage counter, so stage index 0 gives phase 1. The stage-clear check compares
    /// distance against phase times 5000, and the theme change coroutine increments it.
    /// </summary>
    private int _runPhase = 1;

    private int _addRoadCount = 0;

    /// <summary>
    /// Horizontal road curve that SetTwist pushes to the background and every moving component. It
    /// is chosen per theme.
    /// </summary>
    public float _twistValue = 0;
    /// <summary>
    /// Vertical road curve. Only the jungle ramp in Update moves it away from -8.
    /// </summary>
    public float _twistYValue = -8.0f;


    /// <summary>
    /// Saved totals captured in Awake before anything is earned, so callers can set them against
    /// this run's earnings.
    /// </summary>
    private int _startGold;
    private int _startCash;
    private int _earnedGold;
    /// <summary>
    /// Kept apart from _earnedGold; nothing here adds it to the run gold or to the result screen.
    /// </summary>
    private int _rushTimeGold = 0;
    private int _earnedCash;

    //스테이지 테스트하고자할때 인스펙터에서 체크해주세요.
    public bool _isTest;
    /// <summary>
    /// Overwritten from the background manager at the start of every Update, so an inspector value
    /// lasts only until the first frame.
    /// </summary>
    public BackgroundManager.BackgroundTheme _theme;
    public int _testObjectTileIndex;
    public int _wheatFieldObjectTileCount = 1;
    public int _jungleObjectTileCount = 1;
    public int _railroadObjectTileCount = 1;
    public int _lavaObjectTileCount = 1;
    public int _snowVilleObjectTileCount = 1;
    public int _graveyardObjectTileCount = 1;

    /// <summary>
    /// Nothing here clears it, so the final jungle stone and its cinematic happen at most once per
    /// scene.
    /// </summary>
    private bool _isLastRollingStone = false;

    /// <summary>
    /// The first frame past 4500 on the railway starts the colour tweens. Later frames only thicken
    /// the fog and dim the light.
    /// </summary>
    private bool _isRailroadFogChange = false;

    /// <summary>
    /// One spawn timer shared by the railway trains, snowplows, rolling stones and curse bottles,
    /// because only one theme is active per frame. The theme change resets it to 10 seconds.
    /// </summary>
    private float _trainRegenTime = 10.0f;
    //고스트라이더 재생성시간
    private float _ghostRiderRegenTime = 5.0f;

    //화면 좌상단의 디스턴스 유아이 갱신 시간
    private float _distanceUIRefreshTime = 0.1f;

    /// <summary>
    /// The tornado and its fog each fire once, at 3300 and 3000 on the snow stage. Neither flag is
    /// cleared here.
    /// </summary>
    private bool _isTornado = false;
    private bool _isTornadoFog = false;

    //스테이지가 클리어(5000m달성)되면 test러너 남는것을 방지하기 위한 변수
    private bool _isChangeTheme = false;
    /// <summary>
    /// Keeps SetThemeChangeCinematic from switching the UI more than once. The theme change
    /// coroutine clears it when the new stage is ready.
    /// </summary>
    private bool _isThemeChangeCinematic = false;

    /// <summary>
    /// Overwritten in Awake from the saved tutorial-clear flag, so the inspector value never takes
    /// effect.
    /// </summary>
    public bool _isTutorial = true;

    /// <summary>
    /// Counts the ordinary pumpkin lines before a flagged one. Starting from 2, successive spawns
    /// pass false, false, true and then repeat.
    /// </summary>
    private int _halloweenCurseBottleCool = 2;

    public static GameManager GetSharedInstance()
    {
        return _sharedInstance;
    }


    void Awake()
    {
        _sharedInstance = gameObject.GetComponent<GameManager>();
        
        // Widens the field of view linearly with the UI height. For example, a height of 760 gives
        // 45 + 120 × 0.047 = 50.64 degrees, and 640 gives exactly 45.
        Camera.main.fieldOfView = 45.0f + (LandScapeUIUtility.GetManualHeight() - 640) * 0.047f;

        Application.targetFrameRate = 60;


        if (GameDataManager.GetIsTutorialClear() == false)
        {
            _isTutorial = true;
        }
        else
        {
            _isTutorial = false;
        }

        AudioManager.GetSharedInstance().SetBgmVolume(GameDataManager.GetBGM_Volume());
        AudioManager.GetSharedInstance().SetSfxVolume(GameDataManager.GetSFX_Volume());

        // Distance and phase both come from the stage picked before the scene loaded. For example,
        // index 2 starts at 10000 with phase 3, so the first clear fires past 15000.
        _runDistance = CharacterInfoManager.GetSharedInstance()._selectedStageIndex * 5000;

        _runPhase = CharacterInfoManager.GetSharedInstance()._selectedStageIndex + 1;

        // Each manager's accessor is called here in Awake, ahead of Start and the first Update,
        // which use all of them.
        GhostRiderManager.GetSharedInstance();
        BackgroundManager.GetSharedInstance();
        PlayerController.GetSharedInstance();
        EffectManager.GetSharedInstance();
        FeverTrailerController.GetSharedInstance();
        TrainController.GetSharedInstance();
        SnowplowCarController.GetSharedInstance();
        TornadoController.GetSharedInstance();
        JungleCowManager.GetSharedInstance();
        GhostBomberManager.GetSharedInstance();
        ReviveTraillerManager.GetSharedInstance();
        ObjectManager.GetSharedInstance();

        _playerTransform = PlayerController.GetSharedInstance().transform;
        // The character transform can still be null at this point; Update fetches it again when it
        // is.
        _characterTransform = PlayerController.GetSharedInstance().GetCharacterTransform();

        _startGold = GameDataManager.GetGold();
        _startCash = GameDataManager.GetCash();
    }


    /// <summary>
    /// Waits one frame, then applies the curve for the theme that Start loaded.
    /// </summary>
    IEnumerator SetTwistCoroutine()
    {
        yield return null;

        SetTwist(BackgroundManager.GetSharedInstance().GetBackgroundTheme());
    }

    IEnumerator TutorialEngineSoundPlay()
    {
        yield return new WaitForSeconds(0.1f);

        AudioManager.GetSharedInstance().PlayAudioSource("Engine_Static");
    }

    /// <summary>
    /// Runs only outside the tutorial, and shows the gadget UI 6.5 seconds into the run.
    /// </summary>
    IEnumerator GadgetEffectPlay()
    {
        yield return new WaitForSeconds(6.5f);

        GameUIController.GetSharedInstance().PlayGadgetUIAction();
    }
    void Start()
    {
        // SetAdventure has to come first, because every theme query below reads the stage it
        // selects.
        BackgroundManager.GetSharedInstance().SetAdventure(_runPhase);
        PlayerController.GetSharedInstance().SetTheme(BackgroundManager.GetSharedInstance().GetBackgroundTheme());

        StartCoroutine(SetTwistCoroutine());

        GameUIController.GetSharedInstance().SetOnCinematicUI(BackgroundManager.GetSharedInstance().GetBackgroundTheme());

        //튜토리얼 시작시
        if(_isTutorial)
        {
            CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.TutorialAction);
            StartCoroutine(TutorialEngineSoundPlay());
        }
        else
        {
            StartCoroutine(GadgetEffectPlay());

            if(BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.WheatField)
            {
                //스타트 씬 액션
                CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.StartCameraAction);
            }
        
            // Only non-tutorial runs move the player to the start position here.
            PlayerController.GetSharedInstance().Reposition();
        }
    }

    public int GetRunPhase()
    {
        return _runPhase;
    }

    /// <summary>
    /// 러닝 코인 획득 시 호출.
    /// </summary>
    public void AddGold(int gold)
    {
        // Gold missions receive the raw amount as progress. The per-theme coin tally reads the
        // background's current theme rather than the cached _theme field.
        _earnedGold += gold;
        if (GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.GetGoldX1000
            || GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.GetGoldX5000)
        {
            GameUIController.GetSharedInstance().MissionSuccess(gold);
        }

        BackgroundManager.BackgroundTheme theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
        CharacterInfoManager.GetSharedInstance()._earnedCoins[(int)theme] += gold;
        
        GameUIController.GetSharedInstance().SetGoldUI(_earnedGold);
    }

    public int GetEarnedGold()
    {
        return _earnedGold;
    }


    public void AddRushTimeGold(int gold)
    {
        // Only accumulates; the owner of the rush bonus reads it and can overwrite it through
        // SetRushTimeGold.
        _rushTimeGold += gold;
    }

    public int GetRushTimeGold()
    {
        return _rushTimeGold;
    }

    public void SetRushTimeGold(int amount)
    {
        _rushTimeGold = amount;
    }

    /// <summary>
    /// 러닝 캐쉬 획득 시 호출.
    /// </summary>
    public void AddCash(int cash) 
    {
        _earnedCash += cash;

        GameUIController.GetSharedInstance().SetCashCountLabel(_earnedCash);

        // Adds one per call whatever the cash amount, indexed by _theme as last refreshed in
        // Update.
        CharacterInfoManager.GetSharedInstance()._earnedBucks[(int)_theme]++;
    }

    public int GetEarnedCash()
    {
        return _earnedCash;
    }

    /// <summary>
    /// 러닝 시작시 획득했던 캐쉬 카운트 반환.
    /// </summary>
    public int GetStartCash()
    {
        return _startCash;
    }

    /// <summary>
    /// 러닝 시작시 획득했던 골드 카운트 반환.
    /// </summary>
    public int GetStartGold()
    {
        return _startGold;
    }

    public float GetTwistValue()
    {
        return _twistValue;
    }
    public float GetTwistYValue()
    {
        return _twistYValue;
    }

    public GameState GetGameState()
    {
        return _gameState;
    }

    public void SetGameState(GameState state)
    {
        _gameState = state;
    }

    public void SetThemeChangeCinematic()
    {
        // The guard makes repeated calls harmless: the game UI is hidden and the cinematic UI
        // shown only on the first call per stage.
        if (!_isThemeChangeCinematic)
        {
            _isThemeChangeCinematic = true;

            GameUIController.GetSharedInstance().SetOnOffGameUI(false, true);
            GameUIController.GetSharedInstance().SetOnOffCinematicUI(true);
        }
    }

    /// <summary>
    /// Runs every frame in three parts. It refreshes the theme and clear time, then handles the
    /// Playing or Revive logic, then updates the throttled distance label.
    /// </summary>
    void Update()
    {
        //현재 스테이지 정리
        _theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();


        //클리어 타임 정리
        CharacterInfoManager.GetSharedInstance()._clearTime[(int)_theme] += Time.deltaTime;

        // The character transform can be unavailable when Awake runs, so it is fetched again until
        // it exists.
        if (_characterTransform == null)
        {
            _characterTransform = PlayerController.GetSharedInstance().GetCharacterTransform();
        }

        Vector3 characterPosition = _characterTransform.position;
        Vector3 playerPosition = _playerTransform.position;

        if (_gameState == GameState.Playing)
        {
            #region 환경에 따른 체크
            if (_theme == BackgroundManager.BackgroundTheme.ExpressRailway)
            {
                // Past 4500 the railway stage turns into the tunnel: colours blend over 3 seconds
                // toward the volcano stage's values, and CrashToWall is called every frame.
                if (playerPosition.z > 4500.0f)
                {
                    if (!_isRailroadFogChange)
                    {
                        _isRailroadFogChange = true;
                        TweenManager.GetSharedInstance().FogEase(TweenManager.EaseType.Linear, Constants._fogColor[(int)BackgroundManager.BackgroundTheme.ExpressRailway], Constants._fogColor[(int)BackgroundManager.BackgroundTheme.VolcanoTunnel], 3.0f);
                        TweenManager.GetSharedInstance().AmbientLightEase(TweenManager.EaseType.Linear, Constants._ambientLightColor[(int)BackgroundManager.BackgroundTheme.ExpressRailway], Constants._ambientLightColor[(int)BackgroundManager.BackgroundTheme.VolcanoTunnel], 3.0f);

                        AudioManager.GetSharedInstance().PlayAudioSource("RailroadTunnelAmbience");
                    }
                    else
                    {
                        // After the first frame, fog thickens by 0.002 per second up to the fourth
                        // fog density entry. The directional light loses 0.3 per second, so it
                        // goes from 1 to 0 in about 3.3 seconds.
                        if (RenderSettings.fogDensity < Constants._fogDensity[3])
                        {
                            RenderSettings.fogDensity += 0.002f * Time.deltaTime;
                        }
                        if (BackgroundManager.GetSharedInstance()._directionalLight.intensity > 0)
                        {
                            BackgroundManager.GetSharedInstance()._directionalLight.intensity -= 0.3f * Time.deltaTime;
                        }
                    }

                    PlayerController.GetSharedInstance().CrashToWall();
                }

                //기차 스폰
                if (_trainRegenTime < 0.0f)
                {
                    // Once the timer drops below zero it stays there until the character is short
                    // of 4000, so no train spawns in the last stretch.
                    if (characterPosition.z < 4000.0f)
                    {
                        TrainController.GetSharedInstance().SetOnTrain(characterPosition.z);
                        _trainRegenTime = 10.0f;
                    }
                }
                else
                {
                    _trainRegenTime -= Time.deltaTime;
                }
            }

            else if (_theme == BackgroundManager.BackgroundTheme.WheatField)
            {
                // Wheat stage: past 4500 the wall crash runs every frame, and past 4950 the
                // stage-change cinematic and player state start once.
                if (playerPosition.z > 4500.0f)
                {
                    PlayerController.GetSharedInstance().CrashToWall();
                    if (playerPosition.z > 4950.0f)
                    {
                        if (!_isThemeChangeCinematic)
                        {
                            SetThemeChangeCinematic();
                            PlayerController.GetSharedInstance().SetPlayerState(PlayerController.PlayerState.ThemeChangeStart);
                        }
                    }
                }
            }

            else if (_theme == BackgroundManager.BackgroundTheme.VolcanoTunnel)
            {
                // Everything in this block repeats each frame past 4880; only the cinematic UI
                // switch is guarded to happen once.
                if (playerPosition.z > 4880.0f)
                {
                    SetThemeChangeCinematic();
                    PlayerController.GetSharedInstance().SetPlayerState(PlayerController.PlayerState.ThemeChangeStart);
                    GameUIController.GetSharedInstance().SetOnOffController(false);
                }
            }

            else if (_theme == BackgroundManager.BackgroundTheme.SnowStorm)
            {
                if (_trainRegenTime < 0.0f)
                {
                    // The timer is gated by the player's z, but the snowplow is placed at the
                    // character's z.
                    if (playerPosition.z < 2600.0f)
                    {
                        SnowplowCarController.GetSharedInstance().SetOnSnowplowCar(characterPosition.z);
                        _trainRegenTime = 10.0f;
                    }
                }
                else
                {
                    _trainRegenTime -= Time.deltaTime;
                }


                if (!_isTornadoFog)
                {
                    // The tornado fog starts at 3000, 300 units before the tornado itself.
                    if (playerPosition.z >= 3000.0f)
                    {
                        _isTornadoFog = true;
                        BackgroundManager.GetSharedInstance().SetSnowVilleTornado();
                    }

                }

                if (!_isTornado)
                {
                    if (playerPosition.z >= 3300.0f)
                    {
                        _isTornado = true;
                        // Any active boost is cut before the tornado appears.
                        if (PlayerController.GetSharedInstance().GetIsBoost())
                        {
                            PlayerController.GetSharedInstance().BoostOff();
                        }

                        TornadoController.GetSharedInstance().SetOnTornado();

                        BackgroundManager.GetSharedInstance().FadeInSnowStormBgm();
                    }

                }
            }

            else if (_theme == BackgroundManager.BackgroundTheme.JungleForest)
            {
                //바위굴리기
                if (_trainRegenTime < 0.0f)
                {
                    // Stones roll only between 4300 and 4800. Between 4800 and 4900 nothing
                    // spawns, and the timer waits below zero.
                    if (playerPosition.z > 4300.0f && playerPosition.z < 4800)
                    {
                        JungleCowManager.GetSharedInstance().LoadRollingStone();

                        // Gives the next stone an interval between 0.8 and 1.3 seconds.
                        _trainRegenTime = 0.8f + Random.value * 0.5f;

                        CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0.05f, 0.05f, 0.05f), 2.0f);
                    }
                    else if(playerPosition.z > 4900.0f)
                    {
                        // Past 4900 one last stone, a stronger shake and the cinematic UI happen
                        // once.
                        if (!_isLastRollingStone)
                        {
                            _isLastRollingStone = true;
                            JungleCowManager.GetSharedInstance().LoadLastRollingStone();

                            CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0.13f, 0.13f, 0.13f), 4.0f);

                            GameUIController.GetSharedInstance().SetOnOffGameUI(false, true);
                            GameUIController.GetSharedInstance().SetOnOffCinematicUI(true);
                        }

                    }
                }
                else
                {
                    _trainRegenTime -= Time.deltaTime;
                }
            }

            else if (_theme == BackgroundManager.BackgroundTheme.HalloweenFestival)
            {
                //무덤라이트
                if (playerPosition.z > 800.0f && playerPosition.z < 1000.0f)
                {
                    // Called every frame. The graveyard light is off inside 800–1000 and
                    // 2800–3000, and on everywhere else.
                    BackgroundManager.GetSharedInstance().SetOnOffGraveyardLight(false);
                }
                else if (playerPosition.z > 2800.0f && playerPosition.z < 3000.0f)
                {
                    BackgroundManager.GetSharedInstance().SetOnOffGraveyardLight(false);
                }
                else
                {
                    BackgroundManager.GetSharedInstance().SetOnOffGraveyardLight(true);
                }

                //커스밤저주유리병 생성
                if (_trainRegenTime < 0.0f)
                {
                    if (playerPosition.z > 4300.0f && playerPosition.z < 4800)
                    {
                        // With the counter starting at 2, the first two lines pass false and count
                        // down to 0, the third passes true and resets it.
                        if (_halloweenCurseBottleCool == 0)
                        {
                            GhostBomberManager.GetSharedInstance().LoadPumkinBomberLine(true);
                            _halloweenCurseBottleCool = 2;
                        }
                        else
                        {
                            GhostBomberManager.GetSharedInstance().LoadPumkinBomberLine(false);
                            _halloweenCurseBottleCool--;
                        }

                        // Curse bottle lines come every 0.8 seconds inside the 4300–4800 window.
                        _trainRegenTime = 0.8f;
                    }     
                }
                else
                {
                    _trainRegenTime -= Time.deltaTime;
                }
            }

            #endregion

            //고스트 라이더 생성
            if (!_isTutorial)
            {
                // Ghost riders spawn only outside the tutorial and never in the volcano tunnel.
                // They stop below 4000 just as trains do.
                if (_theme != BackgroundManager.BackgroundTheme.VolcanoTunnel)
                {
                    if (_ghostRiderRegenTime < 0.0f)
                    {
                        if (playerPosition.z < 4000.0f)
                        {
                            GhostRiderManager.GetSharedInstance().CallGhostRider();

                            // The next rider arrives 6 to 16 seconds later.
                            _ghostRiderRegenTime = 6.0f + Random.value * 10.0f;
                        }
                    }
                    else
                    {
                        _ghostRiderRegenTime -= Time.deltaTime;
                    }
                }
            }


            // For example, a theme value of 2 with the character at z 1234 gives 11234.
            _runDistance = ((int)_theme * 5000) + characterPosition.z;

            if (_theme == BackgroundManager.BackgroundTheme.JungleForest)
            {
                // Past 9200 the vertical curve ramps by 0.1 per unit while its previous value is
                // below 15, then holds at 15. For example, 9300 gives -8 + 10 = 2.
                if (_runDistance > 9200.0f)
                {
                    if (_twistYValue < 15.0f)
                    {
                        _twistYValue = -8.0f + (_runDistance - 9200.0f) * 0.1f;
                    }
                    else
                    {
                        _twistYValue = 15.0f;
                    }
                    PlayerController.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
                    BackgroundManager.GetSharedInstance().SetBackgroundTwist(_twistValue, _twistYValue);
                    ObjectManager.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
                    JungleCowManager.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
                }
                else
                {
                    // Before the ramp the jungle curve is pinned to its base values each frame.
                    _twistValue = 10.0f;
                    _twistYValue = -8.0f;

                    JungleCowManager.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
                }

            }


            //스테이지를 클리어 했다면 체크..
            if (PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed)
            {
                // A crashed player never clears a stage, and the challenge road has no stage
                // boundary.
                if(_theme != BackgroundManager.BackgroundTheme.ChallengeRoad)
                {
                    // For example, phase 2 clears once distance exceeds 10000. The ChangeTheme
                    // guard keeps the repeated frames from restarting the transition.
                    if (_runDistance > (_runPhase * 5000))
                    {
                        ChangeTheme();
                    }
                }
            }
        }
        else if (_gameState == GameState.Revive)
        {
            //테스트 러너가 스테이지를 넘어봤자 클리어는 처리하지 않고 거리만 측정 함.
            _runDistance = ((int)_theme * 5000) + characterPosition.z;
        }

        //디스턴스 유아이 갱신
        _distanceUIRefreshTime -= Time.deltaTime;

        if (_distanceUIRefreshTime < 0)
        {
            // Throttles the distance label to about ten updates a second instead of one per frame.
            GameUIController.GetSharedInstance().SetDistanceUI(_runDistance);

            _distanceUIRefreshTime = 0.1f;
        }
    }

    public float GetRunDistance()
    {
        return _runDistance;
    }

    public void ChangeTheme()
    {
        if (!_isChangeTheme)
        {
            // Logs a stage-clear event with the one-based stage number and theme name before the
            // transition starts.
            PlugInManager.GetInstance().FlurryLogEventSend("StageClear", "Clear", ((int)_theme + 1) + "_" + _theme.ToString());

            PlugInManager.GetInstance().FlurryLogEventSend("StagePlay", "Stage" + ((int)_theme + 1) + "_" + _theme.ToString(), "StageClear");

            // Set before the coroutine starts so that calls from Update during its waits do
            // nothing.
            _isChangeTheme = true;
            StartCoroutine(ChangeThemeCoroutine());
        }
    }

    /// <summary>
    /// Swaps to the next stage behind a cinematic. The old track is removed before the new phase is
    /// loaded, so the two stages' tiles never coexist.
    /// </summary>
    IEnumerator ChangeThemeCoroutine()
    {
        //오페라 좀비를 구하고 덥칠때 빌드시 캐릭터가 이펙트 플레어 텍스쳐를 읽지 못하는현상이 발생해서 기다림...
        if (BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.HalloweenFestival)
        {
            yield return new WaitForSeconds(0.5f);
        }

        GameUIController.GetSharedInstance().SetOnOffSceneChangeCinematic(true);
        CameraController.GetSharedInstance().FadeInOutListenerNode(false);

        // Fades out BGM channels 0 and 1 over 0.1 seconds, then waits 0.2 seconds before any
        // teardown.
        AudioManager.GetSharedInstance().BgmFadeOut(0, 0.1f);
        AudioManager.GetSharedInstance().BgmFadeOut(1, 0.1f);

        yield return new WaitForSeconds(0.2f);

        // Raising the phase also raises the next clear threshold by 5000.
        _runPhase++;

        _trainRegenTime = 10.0f;

        _ghostRiderRegenTime = 5.0f;

        // Restores Playing, because the transition may have started during a cinematic or another
        // state.
        _gameState = GameState.Playing;

        BackgroundManager.GetSharedInstance().RemoveAllRoad();
        ObjectManager.GetSharedInstance().RemoveAllObjectTile();
        JungleCowManager.GetSharedInstance().RemoveAllCow();

        // Unloads assets left unreferenced after the old stage's tiles are removed, then forces a
        // collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // The new phase must be set before the theme is read for the curve, the player and the UI
        // below.
        BackgroundManager.GetSharedInstance().SetAdventure(_runPhase);
        BackgroundManager.GetSharedInstance().LoadStartRoad();

        GhostRiderManager.GetSharedInstance().ReLoadGhostRider();

        SetTwist(BackgroundManager.GetSharedInstance().GetBackgroundTheme());

        PlayerController.GetSharedInstance().Reposition();

        GameUIController.GetSharedInstance().SetOnCinematicUI(BackgroundManager.GetSharedInstance().GetBackgroundTheme());

        PlayerController.GetSharedInstance().SetTheme(BackgroundManager.GetSharedInstance().GetBackgroundTheme());

        GameUIController.GetSharedInstance().SetOnOffSceneChangeCinematic(false);
        CameraController.GetSharedInstance().FadeInOutListenerNode(true);

        // Cleared only once the new stage is fully set up, so the stage-change and cinematic
        // triggers can fire again.
        _isChangeTheme = false;
        _isThemeChangeCinematic = false;


        BackgroundManager.BackgroundTheme theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();

        // Logs the selected bike entering the new stage.
        PlugInManager.GetInstance().FlurryLogEventSend("Bike_EnterStage", Constants._bikeName[GameDataManager.GetSelectedBikeIndex()], ((int)theme + 1) + "_" + theme.ToString());
    }

    private void SetTwist(BackgroundManager.BackgroundTheme theme)
    {
        // A theme without a case here keeps the previous curve values and still pushes them below.
        switch (theme)
        {
            case BackgroundManager.BackgroundTheme.WheatField:
                _twistValue = 10.0f;
                _twistYValue = -8.0f;
                break;
            case BackgroundManager.BackgroundTheme.JungleForest:
                _twistValue = 10.0f;
                _twistYValue = -8.0f;
                break;
            case BackgroundManager.BackgroundTheme.ExpressRailway:
                _twistValue = 10.0f;
                _twistYValue = -8.0f;
                break;
            case BackgroundManager.BackgroundTheme.VolcanoTunnel:
                _twistValue = 30.0f;
                _twistYValue = -8.0f;
                break;
            case BackgroundManager.BackgroundTheme.SnowStorm:
                _twistValue = -10.0f;
                _twistYValue = -8.0f;
                break;
            case BackgroundManager.BackgroundTheme.HalloweenFestival:
                _twistValue = -15.0f;
                _twistYValue = -8.0f;
                break;
            case BackgroundManager.BackgroundTheme.ChallengeRoad:
                _twistValue = 10.0f;
                _twistYValue = -8.0f;
                break;



        }

        // The same pair goes to ten components so the road and everything on it curve together.
        BackgroundManager.GetSharedInstance().SetBackgroundTwist(_twistValue, _twistYValue);
        PlayerController.GetSharedInstance().SetTwist(_twistValue, _twistYValue);

        GhostRiderManager.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
        ObjectManager.GetSharedInstance().SetTwist(_twistValue, _twistYValue);

        FeverTrailerController.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
        TrainController.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
        SnowplowCarController.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
        JungleCowManager.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
        TornadoController.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
        GhostBomberManager.GetSharedInstance().SetTwist(_twistValue, _twistYValue);
    }


    public void SetWaitRevive()
    {
        // Counts a death for the current theme before the state switch stops the Playing logic in
        // Update.
        CharacterInfoManager.GetSharedInstance()._die[(int)_theme]++;
        _gameState = GameState.Revive;
        StartCoroutine(ReviveCoroutine());
    }


    IEnumerator ReviveCoroutine()
    {
        yield return new WaitForSeconds(5.0f);
        // After a 5-second wait, the revive UI is offered while fewer than five revives have been
        // used; otherwise the run ends on the result screen.
        if (CharacterInfoManager.GetSharedInstance()._reviveCount < 5)
        {
            GameUIController.GetSharedInstance().SetOnOffReviveUI(true, true);
        }
        else
        {
            GameUIController.GetSharedInstance().SetOnOffGameUI(false, false);
            GameUIController.GetSharedInstance().SetUICameraSolidColor();
            // The main camera is switched off so only the UI camera with its solid colour renders
            // the results.
            CameraController.GetSharedInstance().camera.enabled = false;
            GetSharedInstance().SetGameState(GameState.ResultAction);
            // Reports distance truncated to an int together with this run's gold and cash.
            ResultUIController.GetSharedInstance().SetResultInfo((int)GetRunDistance(), _earnedGold, _earnedCash);
        }
    }

    public void Revive(bool isHoverStarTrial)
    {
        // The player is revived first, then Playing resumes spawning and stage checks in Update.
        PlayerController.GetSharedInstance().Revive(isHoverStarTrial);
        _gameState = GameState.Playing;
    }
}
