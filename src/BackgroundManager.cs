/*
 * Builds the scrolling road and roadside scenery for the current background theme, streams it past
 * the camera, and sets that theme's lighting, fog, skybox, particle effects and looping music. A
 * single lazily created instance looks up its scene objects in Awake, and Start lays out the road
 * through LoadStartRoad. SetAdventure picks the theme from a run phase and configures the
 * environment. The builders create hundreds of tiles up front: a few near the start are active and
 * the rest wait inactive in queues. Update then retires tiles behind the camera and activates
 * queued ones ahead, while every collected shared material receives SetBackgroundTwist offsets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
	/// <summary>
	/// Values 0 to 6 double as indexes into the per-theme arrays read in SetAdventure. Max is not
	/// added to _bgThemeList, so SetAdventure can never select it.
	/// </summary>
	public enum BackgroundTheme
	{
		WheatField = 0,
		JungleForest = 1,
		ExpressRailway = 2,
		VolcanoTunnel = 3,
		SnowStorm = 4,
		HalloweenFestival = 5,
		ChallengeRoad = 6,
		Max = 7
	}

	/// <summary>
	/// Backing field for GetSharedInstance; stays null until the first call creates the host
	/// GameObject.
	/// </summary>
	private static BackgroundManager _sharedInstance;

	/// <summary>
	/// Defaults to WheatField (enum value 0) until SetAdventure assigns it, so road building that
	/// runs before SetAdventure uses the WheatField layout.
	/// </summary>
	private BackgroundTheme _backgroundTheme;

	/// <summary>
	/// Public, but Awake overwrites it with the light found on the scene object named "Directional
	/// light".
	/// </summary>
	public Light _directionalLight;

	/// <summary>
	/// Zero-based position in _bgThemeList, set to runPhase - 1 by SetAdventure.
	/// </summary>
	private int _themeSeedIndex;

	private ParticleSystem _rainEffect;

	private ParticleSystem _tornadoSnowEffect;

	private ParticleSystem _snowStormEffect;

	private ParticleSystem _rippleEffect;

	private ParticleSystem _rainFogEffect;

	private ParticleSystem _snowFogEffect;

	private ParticleSystem _lavaTrackFogEffect;

	private ParticleSystem _lavaFireFlyEffect;

	/// <summary>
	/// Enabled only for the JungleForest, VolcanoTunnel, SnowStorm and ChallengeRoad themes;
	/// SetAdventure hides it first on every call.
	/// </summary>
	private GameObject _snowVilleBackgroundPlane;

	/// <summary>
	/// Road tiles currently shown, ordered by increasing z; index 0 is the next one Update retires
	/// once the camera passes it.
	/// </summary>
	private List<GameObject> _activeRoadTileList = new List<GameObject>();

	/// <summary>
	/// Queue of hidden road tiles in build order; Update activates index 0 next, and ChallengeRoad
	/// recycles retired tiles onto its end.
	/// </summary>
	private List<GameObject> _deActiveRoadTileList = new List<GameObject>();

	private GameObject _roadAnchor;

	private GameObject _roadSideAnchor;

	private List<GameObject> _activeRoadSideTileList = new List<GameObject>();

	private List<GameObject> _deActiveRoadSideTileList = new List<GameObject>();

	/// <summary>
	/// Every distinct shared material found on road and roadside tiles. The Contains check keeps
	/// each material once, and SetBackgroundTwist writes to all of them.
	/// </summary>
	private List<Material> _sharedMaterialList = new List<Material>();

	/// <summary>
	/// Playback time in seconds that the current BGM source must reach before PlayBGM starts the
	/// other source.
	/// </summary>
	private float _bgmDelay;

	/// <summary>
	/// Fade-in duration in seconds passed to PlayBgmWithFadeIn when PlayBGM switches sources.
	/// </summary>
	private float _fadeInTime;

	/// <summary>
	/// Index 0 or 1 into _bgmSrc of the source PlayBGM is watching.
	/// </summary>
	private int _currentBgmIndex;

	/// <summary>
	/// Two sources loaded with the same clip, so one can fade in while the other is still playing.
	/// </summary>
	private AudioSource[] _bgmSrc = new AudioSource[2];

	private List<BackgroundTheme> _bgThemeList = new List<BackgroundTheme>();

	/// <summary>
	/// Ensures the WheatField end wall is attached to exactly one tile; the WheatField branch
	/// resets it after its loop so a later rebuild adds the wall again.
	/// </summary>
	private bool _isSceneChangeProp;

	/// <summary>
	/// Number of lava tunnel road segments to skip before the next geyser pair. It starts at 6,
	/// resets to 3 after each pair and is not reset between AddRoadSideTile calls.
	/// </summary>
	private int _lavaGeyserCoolTime = 6;

	/// <summary>
	/// Lane (0, 1 or 2) left without a lava geyser in the next geyser pair.
	/// </summary>
	private int _lavaGeyserOpenIndex = 1;

	/// <summary>
	/// Unity's overloaded bool test also treats a destroyed instance as missing, so a new host is
	/// created in that case. AddComponent runs Awake at once, so the scene lookups happen inside
	/// this call.
	/// </summary>
	public static BackgroundManager GetSharedInstance()
	{
		if (!_sharedInstance)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = "BackgroundManager";
			gameObject.AddComponent<BackgroundManager>();
			_sharedInstance = gameObject.GetComponent<BackgroundManager>();
		}
		return _sharedInstance;
	}

	/// <summary>
	/// Caches scene objects and registers theme sounds. "Directional light" and the named children
	/// of the main camera must exist, or the chained calls throw a NullReferenceException.
	/// </summary>
	private void Awake()
	{
		_directionalLight = GameObject.Find("Directional light").light;
		_rainEffect = Camera.main.transform.Find("RainEffect").GetComponent<ParticleSystem>();
		_tornadoSnowEffect = Camera.main.transform.Find("TornadoSnowEffect").GetComponent<ParticleSystem>();
		_snowStormEffect = Camera.main.transform.Find("SnowStormEffect").GetComponent<ParticleSystem>();
		_lavaFireFlyEffect = Camera.main.transform.Find("FireFly").GetComponent<ParticleSystem>();
		_snowVilleBackgroundPlane = Camera.main.transform.Find("SnowVilleBackgroundPlane").gameObject;
		// Ripple and fog effects are instantiated at world level rather than under the camera;
		// Update moves them after the character each frame.
		GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Effect/Ripple0"));
		_rippleEffect = gameObject.GetComponent<ParticleSystem>();
		gameObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Effect/SnowFog"));
		_snowFogEffect = gameObject.GetComponent<ParticleSystem>();
		gameObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Effect/RainFog"));
		_rainFogEffect = gameObject.GetComponent<ParticleSystem>();
		gameObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Effect/LavaTrackFog"));
		_lavaTrackFogEffect = gameObject.GetComponent<ParticleSystem>();
		// Entries are added in enum order, so SetAdventure maps run phase n to the theme with
		// value n - 1, for example run phase 3 to ExpressRailway.
		_bgThemeList.Add(BackgroundTheme.WheatField);
		_bgThemeList.Add(BackgroundTheme.JungleForest);
		_bgThemeList.Add(BackgroundTheme.ExpressRailway);
		_bgThemeList.Add(BackgroundTheme.VolcanoTunnel);
		_bgThemeList.Add(BackgroundTheme.SnowStorm);
		_bgThemeList.Add(BackgroundTheme.HalloweenFestival);
		_bgThemeList.Add(BackgroundTheme.ChallengeRoad);
		// Each clip is attached to the camera transform under a name; "RainSound", "Thunder0",
		// "Thunder1" and "RailroadTunnelAmbience" are the names started and stopped later in this
		// class.
		AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Theme/SFX_STG2_Jungle_Rain_loop", "RainSound", CameraController.GetSharedInstance().transform, 0.5f, 500f, true);
		AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Theme/SFX_STG2_Jungle_Thunder_01_Stereo", "Thunder0", CameraController.GetSharedInstance().transform, 0.5f, 100f, false);
		AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Theme/SFX_STG2_Jungle_Thunder_02_Stereo", "Thunder1", CameraController.GetSharedInstance().transform, 0.5f, 100f, false);
		AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Theme/SFX_STG3_Railway_Ambiance", "RailroadTunnelAmbience", CameraController.GetSharedInstance().transform, 1f, 500f, true);
		AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Theme/SFX_STG7_Challenge_Police_Radio_01", "Walkie talkie0", CameraController.GetSharedInstance().transform, 1f, 100f, false);
		AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Theme/SFX_STG7_Challenge_Police_Radio_02", "Walkie talkie1", CameraController.GetSharedInstance().transform, 1f, 100f, false);
		AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Theme/SFX_STG7_Challenge_Police_Radio_03", "Walkie talkie2", CameraController.GetSharedInstance().transform, 1f, 100f, false);
		// Tiles are parented under these two anchors so RemoveAllRoad can destroy them by walking
		// the anchors' children.
		_roadAnchor = new GameObject("RoadAnchor");
		_roadAnchor.transform.parent = base.transform;
		_roadSideAnchor = new GameObject("RoadSideAnchor");
		_roadSideAnchor.transform.parent = base.transform;
	}

	/// <summary>
	/// Builds the road for whatever theme is set at this point; a later theme change needs
	/// RemoveAllRoad and LoadStartRoad to rebuild it.
	/// </summary>
	private void Start()
	{
		LoadStartRoad();
	}

	/// <summary>
	/// Road tiles are built first, then roadside tiles, then the object tiles. In the tutorial,
	/// LoadTutorialTile is used instead, and ResetSharedMaterialList is not called.
	/// </summary>
	public void LoadStartRoad()
	{
		AddRoadTile();
		AddRoadSideTile();
		if (!GameManager.GetSharedInstance()._isTutorial)
		{
			ObjectManager.GetSharedInstance().LoadObjectTile();
			ObjectManager.GetSharedInstance().ResetSharedMaterialList();
		}
		else
		{
			ObjectManager.GetSharedInstance().LoadTutorialTile();
		}
	}

	/// <summary>
	/// Applies a theme without rebuilding the road. runPhase must be 1 to 7: 0 gives index -1, and
	/// 8 or more runs past _bgThemeList, and either throws ArgumentOutOfRangeException.
	/// </summary>
	public void SetAdventure(int runPhase)
	{
		_themeSeedIndex = runPhase - 1;
		_backgroundTheme = _bgThemeList[_themeSeedIndex];
		// Every effect, the background plane and the rain loop are stopped first, so only the
		// effects the chosen theme restarts below stay on.
		_rainEffect.Stop();
		_tornadoSnowEffect.Stop();
		_snowStormEffect.Stop();
		_rippleEffect.Stop();
		_snowFogEffect.Stop();
		_rainFogEffect.Stop();
		_lavaTrackFogEffect.Stop();
		_lavaFireFlyEffect.Stop();
		_snowVilleBackgroundPlane.SetActive(false);
		AudioManager.GetSharedInstance().StopAudioSource("RainSound");
		// The theme value indexes each Constants array, so each of those arrays needs at least
		// seven entries.
		int themeIndex = (int)_backgroundTheme;
		RenderSettings.fog = true;
		RenderSettings.fogColor = Constants._fogColor[themeIndex];
		RenderSettings.fogDensity = Constants._fogDensity[themeIndex];
		_directionalLight.enabled = Constants._isDirectionLightEnabled[themeIndex];
		_directionalLight.intensity = Constants._directionalLightIntensity[themeIndex];
		_directionalLight.color = Constants._directionalLightColor[themeIndex];
		_directionalLight.shadowStrength = Constants._shadowStrength[themeIndex];
		_directionalLight.transform.rotation = Constants._directionalLightRot[themeIndex];
		RenderSettings.ambientLight = Constants._ambientLightColor[themeIndex];
		switch (_backgroundTheme)
		{
		case BackgroundTheme.WheatField:
			RenderSettings.skybox = Resources.Load("SkyboxMaterial/SunnyDayMaterial") as Material;
			break;
		case BackgroundTheme.JungleForest:
			// A null skybox leaves the sky to the camera's own background and the fog, and the
			// SnowVille plane is shown instead in this and the other null-skybox themes.
			RenderSettings.skybox = null;
			_rainEffect.Play();
			_rippleEffect.Play();
			_snowVilleBackgroundPlane.SetActive(true);
			_rainFogEffect.Play();
			break;
		case BackgroundTheme.ExpressRailway:
			RenderSettings.skybox = Resources.Load("SkyboxMaterial/SunnyDayMaterial") as Material;
			break;
		case BackgroundTheme.VolcanoTunnel:
			RenderSettings.skybox = null;
			_lavaTrackFogEffect.Play();
			_lavaFireFlyEffect.Play();
			_snowVilleBackgroundPlane.SetActive(true);
			AudioManager.GetSharedInstance().PlayAudioSource("RailroadTunnelAmbience");
			// The tunnel ambience is played once and stopped by a coroutine 8.5 seconds later, as
			// its clip was registered to loop in Awake.
			StartCoroutine(VolcanoTunnelAmbienceSoundStop());
			break;
		case BackgroundTheme.SnowStorm:
			RenderSettings.skybox = null;
			_snowStormEffect.Play();
			_snowFogEffect.Play();
			// The snow fog emission is forced to 60 particles per second every time this theme is
			// chosen.
			_snowFogEffect.emissionRate = 60f;
			_snowVilleBackgroundPlane.SetActive(true);
			break;
		case BackgroundTheme.HalloweenFestival:
			RenderSettings.skybox = Resources.Load("SkyboxMaterial/GraveyardSkyboxMaterial") as Material;
			break;
		case BackgroundTheme.ChallengeRoad:
			RenderSettings.skybox = null;
			_snowVilleBackgroundPlane.SetActive(true);
			break;
		}
		// The theme is read back through the shared instance, which is this object when it was
		// created through GetSharedInstance.
		CollectionUIController.GetSharedInstance().SetCollectionSlot(GetSharedInstance().GetBackgroundTheme());
		// Music is restarted for the new theme after a short delay inside the coroutine.
		StartCoroutine(BGMStartCoroutine());
		TrainController.GetSharedInstance().SetOffTrain();
		SnowplowCarController.GetSharedInstance().SetOffSnowplowCar();
	}

	private IEnumerator VolcanoTunnelAmbienceSoundStop()
	{
		yield return new WaitForSeconds(8.5f);
		AudioManager.GetSharedInstance().StopAudioSource("RailroadTunnelAmbience");
	}

	/// <summary>
	/// Replaces the theme music. Old BGM clips are removed, and the running PlayBGM loop is stopped
	/// by name, which only works because PlayBGM is always started with its string name. The 0.1
	/// second wait comes before new clips load.
	/// </summary>
	private IEnumerator BGMStartCoroutine()
	{
		AudioManager.GetSharedInstance().RemoveBgmAudioClip();
		StopCoroutine("PlayBGM");
		yield return new WaitForSeconds(0.1f);
		// Starts from source 0 so PlayBGM watches the clip that PlayBGM(0) starts below.
		_currentBgmIndex = 0;
		switch (_backgroundTheme)
		{
		case BackgroundTheme.WheatField:
			_bgmSrc[0] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/01_WheatFieldBGM", false);
			_bgmSrc[1] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/01_WheatFieldBGM", false);
			// With these values, once source 0 reaches 87.79 seconds, PlayBGM fades in source 1
			// over 0.38 seconds. It then waits for source 1 to reach 87.79 seconds before
			// switching back.
			_bgmDelay = 87.79f;
			_fadeInTime = 0.38f;
			AudioManager.GetSharedInstance().PlayBGM(0);
			// Started by name so a later BGMStartCoroutine can stop it with
			// StopCoroutine("PlayBGM").
			StartCoroutine("PlayBGM");
			break;
		case BackgroundTheme.JungleForest:
			_bgmSrc[0] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/02_JungleForestBGM", false);
			_bgmSrc[1] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/02_JungleForestBGM", false);
			_bgmDelay = 81.127f;
			_fadeInTime = 1.69f;
			AudioManager.GetSharedInstance().PlayBGM(0);
			StartCoroutine("PlayBGM");
			break;
		case BackgroundTheme.ExpressRailway:
			_bgmSrc[0] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/03_ExpressRailway", false);
			_bgmSrc[1] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/03_ExpressRailway", false);
			_bgmDelay = 64.719f;
			_fadeInTime = 8.764f;
			AudioManager.GetSharedInstance().PlayBGM(0);
			StartCoroutine("PlayBGM");
			break;
		case BackgroundTheme.VolcanoTunnel:
			_bgmSrc[0] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/04_VolcanoTunnelBGM", false);
			_bgmSrc[1] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/04_VolcanoTunnelBGM", false);
			_bgmDelay = 96.394f;
			_fadeInTime = 1.967f;
			AudioManager.GetSharedInstance().PlayBGM(0);
			StartCoroutine("PlayBGM");
			break;
		case BackgroundTheme.SnowStorm:
			_bgmSrc[0] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/05_SnowStormBGM", false);
			_bgmSrc[1] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/05_SnowStormBGM", false);
			_bgmDelay = 96f;
			_fadeInTime = 2f;
			AudioManager.GetSharedInstance().PlayBGM(0);
			StartCoroutine("PlayBGM");
			break;
		case BackgroundTheme.HalloweenFestival:
			_bgmSrc[0] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/06_HalloweenFestivalBGM", false);
			_bgmSrc[1] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/06_HalloweenFestivalBGM", false);
			_bgmDelay = 67.368f;
			_fadeInTime = 4.211f;
			AudioManager.GetSharedInstance().PlayBGM(0);
			StartCoroutine("PlayBGM");
			break;
		case BackgroundTheme.ChallengeRoad:
			_bgmSrc[0] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/07_ChallengeRoadBGM", false);
			_bgmSrc[1] = AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/07_ChallengeRoadBGM", false);
			_bgmDelay = 82.223f;
			_fadeInTime = 4.444f;
			AudioManager.GetSharedInstance().PlayBGM(0);
			StartCoroutine("PlayBGM");
			break;
		}
	}

	/// <summary>
	/// Endless polling loop that alternates the two BGM sources. When the watched source's time
	/// reaches _bgmDelay, the index flips (0 to 1, 1 to 0) and the other source fades in. It ends
	/// only when stopped by name or when this object stops running coroutines.
	/// </summary>
	private IEnumerator PlayBGM()
	{
		while (true)
		{
			if (_bgmSrc[_currentBgmIndex].time >= _bgmDelay)
			{
				_currentBgmIndex = ((_currentBgmIndex != 0) ? 0 : 1);
				AudioManager.GetSharedInstance().PlayBgmWithFadeIn(_currentBgmIndex, _fadeInTime);
			}
			// Checks every frame in the tutorial and otherwise every 0.1 seconds, so outside the
			// tutorial a switch can start up to about 0.1 seconds after the threshold.
			if (GameManager.GetSharedInstance()._isTutorial)
			{
				yield return null;
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	public BackgroundTheme GetBackgroundTheme()
	{
		return _backgroundTheme;
	}

	/// <summary>
	/// Meant to be called every frame: each call moves the light intensity by 1 per second toward
	/// the graveyard target, or down to a floor of 0.1. At 60 fps a step is about 0.0167, so 0.1 to
	/// 1.0 takes about 0.9 seconds. The last step can pass the bound by up to one step, and the
	/// next call snaps it back.
	/// </summary>
	public void SetOnOffGraveyardLight(bool isOn)
	{
		if (isOn)
		{
			if (_directionalLight.intensity < ThemeLightController.GetSharedInstance()._graveyardThemeDirectionalLightIntensity)
			{
				_directionalLight.intensity += 1f * Time.deltaTime;
			}
			else
			{
				_directionalLight.intensity = ThemeLightController.GetSharedInstance()._graveyardThemeDirectionalLightIntensity;
			}
		}
		else if (_directionalLight.intensity > 0.1f)
		{
			_directionalLight.intensity -= 1f * Time.deltaTime;
		}
		else
		{
			_directionalLight.intensity = 0.1f;
		}
	}

	/// <summary>
	/// Starts the chain that thins the fog and then halves the music volume.
	/// </summary>
	public void SetSnowVilleTornado()
	{
		StartCoroutine(SetTornadoFogDensity());
	}

	public void FadeInSnowStormBgm()
	{
		StartCoroutine(SetTornadoBgmFadeIn());
	}

	/// <summary>
	/// Lowers fog density by 0.01 per second until it is no more than 0.01; from 0.05 this takes
	/// about 4 seconds. The BGM fade-out starts only after the loop ends.
	/// </summary>
	private IEnumerator SetTornadoFogDensity()
	{
		while (RenderSettings.fogDensity > 0.01f)
		{
			RenderSettings.fogDensity -= 0.01f * Time.deltaTime;
			yield return null;
		}
		StartCoroutine(SetTornadoBgmFadeOut());
	}

	/// <summary>
	/// Tweens BGM volume linearly from its current value to half of it over 3 seconds, with t =
	/// tweenTime / 3 reaching 1 on the last frame.
	/// </summary>
	private IEnumerator SetTornadoBgmFadeOut()
	{
		float startVolume = AudioManager.GetSharedInstance()._bgmVolume;
		float targetVolume = startVolume * 0.5f;
		float tweenTime = 0f;
		while (tweenTime < 3f)
		{
			tweenTime += Time.deltaTime;
			AudioManager.GetSharedInstance().SetBgmVolume(TweenManager.linear(startVolume, targetVolume, tweenTime / 3f));
			yield return null;
		}
	}

	/// <summary>
	/// Waits 10 seconds, then tweens from whatever volume is current at that moment back to the
	/// stored BGM volume setting over 3 seconds. The final SetBgmVolume makes the result exact even
	/// if the last frame's t overshoots 1.
	/// </summary>
	private IEnumerator SetTornadoBgmFadeIn()
	{
		yield return new WaitForSeconds(10f);
		float startVolume = AudioManager.GetSharedInstance()._bgmVolume;
		float targetVolume = GameDataManager.GetBGM_Volume();
		float tweenTime = 0f;
		while (tweenTime < 3f)
		{
			tweenTime += Time.deltaTime;
			AudioManager.GetSharedInstance().SetBgmVolume(TweenManager.linear(startVolume, targetVolume, tweenTime / 3f));
			yield return null;
		}
		AudioManager.GetSharedInstance().SetBgmVolume(targetVolume);
	}

	/// <summary>
	/// Swaps the falling snow effect for the tornado snow effect.
	/// </summary>
	public void SetOnTornadoSnow()
	{
		_tornadoSnowEffect.Play();
		_snowStormEffect.Stop();
	}

	/// <summary>
	/// Creates every road tile for the current theme up front and parents each one under
	/// _roadAnchor. Early tiles go to the active list, and later ones are deactivated and queued in
	/// order for Update. Each new renderer's shared materials are collected as well. Each call adds
	/// to the existing lists, so a second call without RemoveAllRoad doubles the road.
	/// </summary>
	private void AddRoadTile()
	{
		switch (_backgroundTheme)
		{
		case BackgroundTheme.WheatField:
		{
			// 510 tiles spaced 10 units apart. Tiles 0 to 450 use the road prefab, while 451 to
			// 509 are empty GameObjects, and tile 500 alone carries the end wall.
			for (int i = 0; i < 510; i++)
			{
				GameObject roadTile = null;
				if (i > 450)
				{
					roadTile = new GameObject();
					if (i == 500 && !_isSceneChangeProp)
					{
						GameObject endWall = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/WheatTheme/ANB_T2_EndWall"));
						endWall.transform.parent = roadTile.transform;
						endWall.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
						endWall.transform.localPosition = new Vector3(0f, 10f, 0f);
						_isSceneChangeProp = true;
					}
				}
				else
				{
					roadTile = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/WheatTheme/WheatThemeRoad_Android"));
				}
				// The threshold is 20 in normal play, so tiles 0 to 20 (21 tiles) start active. In
				// the tutorial it is 510, which i never exceeds, so all 510 tiles start active and
				// nothing is queued.
				if (i > ((!GameManager.GetSharedInstance()._isTutorial) ? 20 : 510))
				{
					roadTile.SetActive(false);
					_deActiveRoadTileList.Add(roadTile);
				}
				else
				{
					_activeRoadTileList.Add(roadTile);
				}
				if (roadTile != null)
				{
					roadTile.name = "Road" + i;
					roadTile.transform.parent = _roadAnchor.transform;
					// Tiles sit at z = i * 10 under the anchor; for example tile 451 is at z 4510.
					roadTile.transform.localPosition = new Vector3(0f, 0f, i * 10);
					roadTile.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					Renderer[] renderers = roadTile.GetComponentsInChildren<Renderer>();
					foreach (Renderer tileRenderer in renderers)
					{
						Material[] sharedMaterials = tileRenderer.sharedMaterials;
						foreach (Material material in sharedMaterials)
						{
							if (!_sharedMaterialList.Contains(material))
							{
								_sharedMaterialList.Add(material);
							}
						}
					}
				}
			}
			_isSceneChangeProp = false;
			break;
		}
		case BackgroundTheme.JungleForest:
		{
			// 499 tiles. Tile 0 carries an end wall whose 13 pieces are thrown forward after a
			// second outside the tutorial. Tile 498 uses the end road prefab with three jumping
			// boards.
			for (int i = 0; i < 499; i++)
			{
				GameObject roadTile = null;
				if (i == 0)
				{
					roadTile = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_Road"));
					GameObject endWall = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/WheatTheme/ANB_T2_EndWall"));
					endWall.transform.parent = roadTile.transform;
					endWall.transform.position = new Vector3(0f, 0f, 0f);
					if (!GameManager.GetSharedInstance()._isTutorial)
					{
						for (int j = 0; j < 13; j++)
						{
							// Each piece named "ANB_T_EndWall" plus an index 0 to 12 gets its own
							// coroutine; a missing piece makes the rigidbody lookup throw.
							StartCoroutine(JungleForestStoneWallCoroutine(endWall.transform.Find("ANB_T_EndWall" + j).rigidbody));
						}
					}
				}
				else if (i == 498)
				{
					roadTile = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_EndRoad"));
					for (int j = 0; j < 3; j++)
					{
						GameObject jumpingBoard = (GameObject)Object.Instantiate(Resources.Load("Prefab/Object/JungleTheme/Jungle_JumpingBoard"));
						jumpingBoard.transform.parent = roadTile.transform;
						jumpingBoard.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
						// x = -3 + j * 3 puts the boards at -3, 0 and 3, one per lane.
						jumpingBoard.transform.localPosition = new Vector3(-3 + j * 3, 0f, 0f);
					}
				}
				else
				{
					roadTile = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_Road"));
				}
				if (i > 20)
				{
					roadTile.SetActive(false);
					_deActiveRoadTileList.Add(roadTile);
				}
				else
				{
					_activeRoadTileList.Add(roadTile);
				}
				if (roadTile != null)
				{
					roadTile.name = "Road" + i;
					roadTile.transform.parent = _roadAnchor.transform;
					roadTile.transform.localPosition = new Vector3(0f, 0f, i * 10);
					roadTile.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
					Renderer[] renderers = roadTile.GetComponentsInChildren<Renderer>();
					foreach (Renderer tileRenderer in renderers)
					{
						Material[] sharedMaterials = tileRenderer.sharedMaterials;
						foreach (Material material in sharedMaterials)
						{
							if (!_sharedMaterialList.Contains(material))
							{
								_sharedMaterialList.Add(material);
							}
						}
					}
				}
			}
			break;
		}
		case BackgroundTheme.ExpressRailway:
		{
			// Counter that steps from 0 to 7 and wraps to 0, one step per tunnel tile that has
			// stones, and chooses which stones call SetFalling.
			int fallingStoneCount = 0;
			for (int i = 0; i < 510; i++)
			{
				GameObject roadTile = null;
				if (i == 0)
				{
					// Tile 0 is an empty holder. Its tunnel entrance is placed at world z 38 while
					// the holder is still at the origin, and the holder is then put at local z 0,
					// so the entrance keeps that offset.
					roadTile = new GameObject();
					GameObject tunnelEntrance = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_StartTunnelEntrance"));
					tunnelEntrance.transform.parent = roadTile.transform;
					tunnelEntrance.transform.position = new Vector3(0f, 0f, 38f);
					tunnelEntrance.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
				}
				else if (i > 450)
				{
					// Tiles 451 to 493 use the tunnel road, and of these 451 to 486 also get a
					// stone on each side at x -5.5 and 5.5. Tiles 494 to 509 use the last tunnel
					// prefab.
					if (i < 494)
					{
						roadTile = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_TunnelRoad"));
						if (i < 487)
						{
							GameObject fallingWallAnchor = new GameObject("FallingWallAnchor");
							fallingWallAnchor.transform.parent = roadTile.transform;
							fallingWallAnchor.transform.localPosition = Vector3.zero;
							GameObject fallingStone = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/FallingWallStone"));
							fallingStone.transform.parent = fallingWallAnchor.transform;
							fallingStone.transform.localPosition = new Vector3(-5.5f, 0.1f, 5f);
							fallingStone.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
							// The left stone gets SetFalling(true) while the counter is 0, 1 or 2,
							// and the right stone gets SetFalling(false) while it is 4, 5 or 6. At
							// 3 and 7 neither stone calls it. From tile 451, tiles 451 to 453 get
							// left-stone calls, 455 to 457 get right-stone calls, and the pattern
							// repeats every 8 tiles.
							if (fallingStoneCount < 3)
							{
								fallingStone.GetComponent<FallingStoneController>().SetFalling(true);
							}
							fallingStone = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/FallingWallStone"));
							fallingStone.transform.parent = fallingWallAnchor.transform;
							fallingStone.transform.localPosition = new Vector3(5.5f, 0.1f, 5f);
							fallingStone.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
							if (fallingStoneCount > 3 && fallingStoneCount < 7)
							{
								fallingStone.GetComponent<FallingStoneController>().SetFalling(false);
							}
							fallingStoneCount++;
							if (fallingStoneCount == 8)
							{
								fallingStoneCount = 0;
							}
						}
					}
					else
					{
						roadTile = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_TunnelRoadLast"));
					}
					// Tile 488 gets three jumping boards (indexes 0 to 2) from ObjectManager.
					// Tiles 491 to 493 hide only the renderer on the tile's root object, which
					// leaves renderers on child objects visible.
					if (i == 488)
					{
						GameObject jumpingBoardAnchor = new GameObject();
						jumpingBoardAnchor.transform.parent = roadTile.transform;
						jumpingBoardAnchor.transform.rotation = Quaternion.identity;
						jumpingBoardAnchor.transform.localPosition = Vector3.zero;
						ObjectManager.GetSharedInstance().LoadJumpingBoard(jumpingBoardAnchor.transform, 0);
						ObjectManager.GetSharedInstance().LoadJumpingBoard(jumpingBoardAnchor.transform, 1);
						ObjectManager.GetSharedInstance().LoadJumpingBoard(jumpingBoardAnchor.transform, 2);
					}
					else if (i > 490 && i < 494)
					{
						roadTile.renderer.enabled = false;
					}
				}
				else
				{
					roadTile = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Road"));
				}
				if (i > 20)
				{
					roadTile.SetActive(false);
					_deActiveRoadTileList.Add(roadTile);
				}
				else
				{
					_activeRoadTileList.Add(roadTile);
				}
				if (roadTile != null)
				{
					roadTile.name = "Road" + i;
					roadTile.transform.parent = _roadAnchor.transform;
					roadTile.transform.localPosition = new Vector3(0f, 0f, i * 10);
					Renderer[] renderers = roadTile.GetComponentsInChildren<Renderer>();
					foreach (Renderer tileRenderer in renderers)
					{
						Material[] sharedMaterials = tileRenderer.sharedMaterials;
						foreach (Material material in sharedMaterials)
						{
							if (!_sharedMaterialList.Contains(material))
							{
								_sharedMaterialList.Add(material);
							}
						}
					}
				}
			}
			break;
		}
		case BackgroundTheme.VolcanoTunnel:
		{
			// Lays tiles of varying length by z until roadZ reaches 4500. Start tiles run from
			// -240 to 380, and only the first gets true because up is then false. Break tiles
			// follow from 400 to 660. At 680, a 60-long tile moves breakTrackEnd to 1100 and roadZ
			// to 740. The cycle repeats every 700 units: three break tiles, then start tiles, then
			// break tiles. At roadZ 4000, roadZ + 20 exceeds 4000, so a 1500-long last break track
			// ends the loop at 5500.
			float roadZ = -240f;
			int tileIndex = 0;
			float breakTrackEnd = 400f;
			bool up = false;
			while (roadZ < 4500f)
			{
				float tileLength = 0f;
				GameObject roadTile = null;
				roadTile = new GameObject("Road" + tileIndex);
				roadTile.transform.parent = _roadAnchor.transform;
				if (roadZ < breakTrackEnd)
				{
					// After the first cycle, this range covers the three 20-long break tiles right
					// after each 60-long tile, for example 740, 760 and 780 when breakTrackEnd is
					// 1100.
					if (roadZ > 700f && roadZ < breakTrackEnd - 300f)
					{
						LavaTrackRoadManager.GetSharedInstance().AddBreakTrackTile(roadTile.transform, false, false);
						tileLength = 20f;
					}
					else
					{
						LavaTrackRoadManager.GetSharedInstance().AddStartTile(roadTile.transform, !up);
						up = true;
						tileLength = 20f;
					}
				}
				else if (roadZ < breakTrackEnd + 300f)
				{
					if (roadZ + 20f > 4000f)
					{
						LavaTrackRoadManager.GetSharedInstance().AddLastBreakTrack(roadTile.transform);
						tileLength = 1500f;
					}
					else if (roadZ + 20f >= breakTrackEnd + 300f)
					{
						LavaTrackRoadManager.GetSharedInstance().AddBreakTrackTile(roadTile.transform, true, true);
						tileLength = 60f;
						// Moving breakTrackEnd 700 ahead starts the next cycle of start tiles
						// followed by break tiles.
						breakTrackEnd += 700f;
					}
					else
					{
						LavaTrackRoadManager.GetSharedInstance().AddBreakTrackTile(roadTile.transform, false, false);
						tileLength = 20f;
					}
				}
				if (roadTile != null)
				{
					roadTile.transform.parent = _roadAnchor.transform;
					roadTile.transform.localPosition = new Vector3(0f, 0f, roadZ);
					roadZ += tileLength;
					Renderer[] renderers = roadTile.GetComponentsInChildren<Renderer>();
					foreach (Renderer tileRenderer in renderers)
					{
						Material[] sharedMaterials = tileRenderer.sharedMaterials;
						foreach (Material material in sharedMaterials)
						{
							if (!_sharedMaterialList.Contains(material))
							{
								_sharedMaterialList.Add(material);
							}
						}
					}
				}
				// Unlike the other themes, this decides activation after the materials are
				// collected and counts by tileIndex, so tiles 0 to 10 (11 tiles) start active.
				if (tileIndex > 10)
				{
					roadTile.SetActive(false);
					_deActiveRoadTileList.Add(roadTile);
				}
				else
				{
					_activeRoadTileList.Add(roadTile);
				}
				tileIndex++;
			}
			break;
		}
		case BackgroundTheme.SnowStorm:
		{
			// 515 tiles from z -50 in steps of 10. Tiles 0 to 25 (z -50 to 200) start active. Tile
			// 0 carries the start manhole 50 units above it, and it is animated after 3 seconds
			// outside the tutorial.
			for (int i = 0; i < 515; i++)
			{
				GameObject roadTile = null;
				roadTile = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/VillageTheme/ANB_T5_Road"));
				if (i == 0)
				{
					GameObject manhole = (GameObject)Object.Instantiate(Resources.Load("Prefab/Object/SnowvilleTheme/SnowVilleStartManhole"));
					manhole.transform.parent = roadTile.transform;
					manhole.transform.localPosition = new Vector3(0f, 50f, 0f);
					if (!GameManager.GetSharedInstance()._isTutorial)
					{
						StartCoroutine(StartManholePlay(manhole));
					}
				}
				if (i > 25)
				{
					roadTile.SetActive(false);
					_deActiveRoadTileList.Add(roadTile);
				}
				else
				{
					_activeRoadTileList.Add(roadTile);
				}
				if (roadTile != null)
				{
					roadTile.name = "Road" + i;
					roadTile.transform.parent = _roadAnchor.transform;
					roadTile.transform.localPosition = new Vector3(0f, 0f, -50 + i * 10);
					roadTile.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					Renderer[] renderers = roadTile.GetComponentsInChildren<Renderer>();
					foreach (Renderer tileRenderer in renderers)
					{
						Material[] sharedMaterials = tileRenderer.sharedMaterials;
						foreach (Material material in sharedMaterials)
						{
							if (!_sharedMaterialList.Contains(material))
							{
								_sharedMaterialList.Add(material);
							}
						}
					}
				}
			}
			break;
		}
		case BackgroundTheme.HalloweenFestival:
		{
			for (int i = 0; i < 510; i++)
			{
				GameObject roadTile = null;
				// Tiles 0 to 79 and 310 to 509 use the plain graveyard road, and tiles 80 to 309
				// use the town road.
				roadTile = ((i >= 80) ? ((i >= 310) ? ((GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/ANB_T7_Road"))) : ((GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/ANB_T7_TownRoad")))) : ((GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/ANB_T7_Road"))));
				if (i > 20)
				{
					roadTile.SetActive(false);
					_deActiveRoadTileList.Add(roadTile);
				}
				else
				{
					_activeRoadTileList.Add(roadTile);
				}
				if (roadTile != null)
				{
					roadTile.name = "Road" + i;
					roadTile.transform.parent = _roadAnchor.transform;
					roadTile.transform.localPosition = new Vector3(0f, 0f, i * 10);
					roadTile.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					Renderer[] renderers = roadTile.GetComponentsInChildren<Renderer>();
					foreach (Renderer tileRenderer in renderers)
					{
						Material[] sharedMaterials = tileRenderer.sharedMaterials;
						foreach (Material material in sharedMaterials)
						{
							if (!_sharedMaterialList.Contains(material))
							{
								_sharedMaterialList.Add(material);
							}
						}
					}
				}
			}
			break;
		}
		case BackgroundTheme.ChallengeRoad:
		{
			for (int i = 0; i < 510; i++)
			{
				GameObject roadTile = null;
				// Every tile is the same prefab, which is what lets Update recycle ChallengeRoad
				// tiles to the end of the queue instead of destroying them.
				roadTile = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/ChallengeRoadTheme/ChallengeRoadThemeRoad"));
				if (i > 20)
				{
					roadTile.SetActive(false);
					_deActiveRoadTileList.Add(roadTile);
				}
				else
				{
					_activeRoadTileList.Add(roadTile);
				}
				if (roadTile != null)
				{
					roadTile.name = "Road" + i;
					roadTile.transform.parent = _roadAnchor.transform;
					roadTile.transform.localPosition = new Vector3(0f, 0f, i * 10);
					roadTile.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					Renderer[] renderers = roadTile.GetComponentsInChildren<Renderer>();
					foreach (Renderer tileRenderer in renderers)
					{
						Material[] sharedMaterials = tileRenderer.sharedMaterials;
						foreach (Material material in sharedMaterials)
						{
							if (!_sharedMaterialList.Contains(material))
							{
								_sharedMaterialList.Add(material);
							}
						}
					}
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// After one second the wall piece is handed to physics and launched forward at 30 units per
	/// second, with a random sideways speed between -3 and 3.
	/// </summary>
	private IEnumerator JungleForestStoneWallCoroutine(Rigidbody rig)
	{
		yield return new WaitForSeconds(1f);
		rig.isKinematic = false;
		rig.velocity = new Vector3(-3f + Random.value * 6f, 0f, 30f);
	}

	/// <summary>
	/// After three seconds, plays the manhole's "fly" animation and its particle child; both must
	/// exist on the instantiated manhole.
	/// </summary>
	private IEnumerator StartManholePlay(GameObject manhole)
	{
		yield return new WaitForSeconds(3f);
		manhole.animation.Play("fly");
		manhole.transform.Find("FX_Manhole_Fly").particleSystem.Play();
	}

	/// <summary>
	/// Creates roadside tiles about 60 units apart under _roadSideAnchor, collecting their
	/// materials the same way AddRoadTile does. In most themes tiles 0 to 4 start active and the
	/// rest are queued. Like AddRoadTile, each call adds to the existing lists.
	/// </summary>
	public void AddRoadSideTile()
	{
		switch (_backgroundTheme)
		{
		case BackgroundTheme.WheatField:
		{
			// 85 tiles. Tiles 0 to 74 hold one random prop, tile 75 holds the canyon entrance, and
			// tiles 76 to 84 hold stone road.
			for (int i = 0; i < 85; i++)
			{
				GameObject sideTile = new GameObject("RoadSideTile");
				if (i == 75)
				{
					GameObject sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/WheatTheme/ANB_TEXAS_StoneRoad_1"));
					sideObject.transform.parent = sideTile.transform;
					sideObject.transform.localPosition = new Vector3(0f, 0f, 60f);
					sideObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
					for (int j = 0; j < 2; j++)
					{
						sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/WheatTheme/ANB_TEXAS_CanyonEntrance"));
						sideObject.transform.parent = sideTile.transform;
						sideObject.transform.localPosition = new Vector3(0f, 0f, 0f);
						sideObject.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
						// The second entrance copy is mirrored with an x scale of -1, so the pair
						// covers both sides of the road.
						sideObject.transform.localScale = ((j != 0) ? new Vector3(-1f, 1f, 1f) : Vector3.one);
					}
				}
				else if (i >= 76)
				{
					GameObject stoneRoad = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/WheatTheme/ANB_TEXAS_StoneRoad_678"));
					stoneRoad.transform.parent = sideTile.transform;
					stoneRoad.transform.localPosition = new Vector3(0f, 0f, 60f);
					stoneRoad.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				}
				else
				{
					// Random.Range with integers excludes the upper bound, so this picks prop 1 to
					// 4. The second roll turns the prop 180 degrees and moves it back 60 units
					// half of the time.
					int randomValue = Random.Range(1, 5);
					GameObject prop = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/WheatTheme/ANB_T2_Prop" + randomValue));
					prop.transform.parent = sideTile.transform;
					randomValue = Random.Range(0, 2);
					prop.transform.rotation = Quaternion.Euler(-90f, (randomValue == 0) ? 0 : 180, 0f);
					prop.transform.localPosition = new Vector3(0f, 0f, (randomValue == 0) ? 0 : (-60));
				}
				sideTile.transform.parent = _roadSideAnchor.transform;
				sideTile.transform.localPosition = new Vector3(0f, 0f, i * 60);
				Renderer[] renderers = sideTile.GetComponentsInChildren<Renderer>();
				foreach (Renderer tileRenderer in renderers)
				{
					Material[] sharedMaterials = tileRenderer.sharedMaterials;
					foreach (Material material in sharedMaterials)
					{
						if (!_sharedMaterialList.Contains(material))
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				if (i > 4)
				{
					sideTile.SetActive(false);
					_deActiveRoadSideTileList.Add(sideTile);
				}
				else
				{
					_activeRoadSideTileList.Add(sideTile);
				}
			}
			break;
		}
		case BackgroundTheme.JungleForest:
		{
			// 83 tiles. Tiles 0 to 69 use the normal jungle side, and tiles 70 to 82 use the end
			// side. Tiles 74 to 82 also get four end traps alternating left and right at z 0, 30,
			// 30 and 60.
			for (int i = 0; i < 83; i++)
			{
				GameObject sideTile = new GameObject("RoadSideTile");
				if (i >= 70)
				{
					GameObject endSide = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_EndSide"));
					endSide.transform.parent = sideTile.transform;
					endSide.transform.localPosition = new Vector3(0f, 0f, 0f);
					endSide.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					endSide.name = "RearBackgroundLeftTile";
					int propIndex = Random.Range(1, 5);
					GameObject prop = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_Prop" + propIndex));
					prop.transform.parent = sideTile.transform;
					prop.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
					prop.transform.localPosition = new Vector3(0f, 0f, 0f);
					prop.name = "RoadSideObject";
					if (i > 73)
					{
						GameObject endTrap = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_EndTrap"));
						endTrap.transform.parent = sideTile.transform;
						endTrap.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
						endTrap.transform.localPosition = new Vector3(-5.5f, 0f, 0f);
						// Each trap gets a StingerCollisionController and loses its "WaterCannon"
						// child, which must exist or the Find chain throws.
						endTrap.AddComponent<StingerCollisionController>();
						GameObject waterCannon = endTrap.transform.Find("WaterCannon").gameObject;
						Object.Destroy(waterCannon);
						endTrap = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_EndTrap"));
						endTrap.transform.parent = sideTile.transform;
						endTrap.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
						endTrap.transform.localPosition = new Vector3(6f, 0f, 30f);
						endTrap.AddComponent<StingerCollisionController>();
						waterCannon = endTrap.transform.Find("WaterCannon").gameObject;
						Object.Destroy(waterCannon);
						endTrap = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_EndTrap"));
						endTrap.transform.parent = sideTile.transform;
						endTrap.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
						endTrap.transform.localPosition = new Vector3(-6f, 0f, 30f);
						endTrap.AddComponent<StingerCollisionController>();
						waterCannon = endTrap.transform.Find("WaterCannon").gameObject;
						Object.Destroy(waterCannon);
						endTrap = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_EndTrap"));
						endTrap.transform.parent = sideTile.transform;
						endTrap.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
						endTrap.transform.localPosition = new Vector3(5.5f, 0f, 60f);
						endTrap.AddComponent<StingerCollisionController>();
						waterCannon = endTrap.transform.Find("WaterCannon").gameObject;
						Object.Destroy(waterCannon);
					}
				}
				else
				{
					GameObject side = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_Side"));
					side.transform.parent = sideTile.transform;
					side.transform.localPosition = new Vector3(0f, 0f, 60f);
					side.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					side.name = "RoadRightSideTile";
					int propIndex = Random.Range(1, 5);
					GameObject prop = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_Prop" + propIndex));
					prop.transform.parent = sideTile.transform;
					prop.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
					prop.transform.localPosition = new Vector3(0f, 0f, 0f);
					prop.name = "RoadSideObject";
				}
				sideTile.transform.parent = _roadSideAnchor.transform;
				sideTile.transform.position = new Vector3(0f, 0f, i * 60);
				Renderer[] renderers = sideTile.GetComponentsInChildren<Renderer>();
				foreach (Renderer tileRenderer in renderers)
				{
					Material[] sharedMaterials = tileRenderer.sharedMaterials;
					foreach (Material material in sharedMaterials)
					{
						if (!_sharedMaterialList.Contains(material))
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				if (i > 4)
				{
					sideTile.SetActive(false);
					_deActiveRoadSideTileList.Add(sideTile);
				}
				else
				{
					_activeRoadSideTileList.Add(sideTile);
				}
			}
			break;
		}
		case BackgroundTheme.ExpressRailway:
		{
			// 90 tiles. Tiles 0 to 74 carry canyon and sea scenery and a prop, with prop 1 fixed
			// on tile 0. Tile 75 carries the tunnel entrance plus tunnel, and tiles 76 to 89 carry
			// tunnel only.
			for (int i = 0; i < 90; i++)
			{
				GameObject sideTile = new GameObject("RoadSideTile");
				if (i == 75)
				{
					GameObject tunnel = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_TunnelEntrance"));
					tunnel.transform.parent = sideTile.transform;
					tunnel.transform.localPosition = new Vector3(0f, 0f, 0f);
					tunnel.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					tunnel.transform.localScale = Vector3.one;
					tunnel.name = "RearBackgroundLeftStartTile";
					tunnel = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Tunnel"));
					tunnel.transform.parent = sideTile.transform;
					tunnel.transform.localPosition = new Vector3(0f, 0f, 0f);
					tunnel.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					tunnel.name = "RearBackgroundLeftTile";
				}
				else if (i > 75)
				{
					GameObject tunnel = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Tunnel"));
					tunnel.transform.parent = sideTile.transform;
					tunnel.transform.localPosition = new Vector3(0f, 0f, 0f);
					tunnel.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					tunnel.name = "RearBackgroundLeftTile";
				}
				else
				{
					GameObject scenery = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Canyon"));
					scenery.transform.parent = sideTile.transform;
					scenery.transform.localPosition = new Vector3(0f, 0f, 60f);
					scenery.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					scenery.name = "RoadRightSideTile";
					scenery = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Sea"));
					scenery.transform.parent = sideTile.transform;
					scenery.transform.localPosition = new Vector3(0f, 20f, 0f);
					scenery.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					scenery.name = "RoadLeftSideTile";
					// An island (1 or 2) is added to about 30 percent of the scenery tiles,
					// because Random.value is above 0.7 that often.
					if (Random.value > 0.7f)
					{
						scenery = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Isle" + Random.Range(1, 3)));
						scenery.transform.parent = sideTile.transform;
						scenery.transform.localPosition = new Vector3(0f, 0f, 0f);
						scenery.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					}
					int propIndex = ((i == 0) ? 1 : Random.Range(1, 5));
					GameObject prop = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Prop" + propIndex));
					prop.transform.parent = sideTile.transform;
					prop.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
					prop.transform.localPosition = new Vector3(0f, 0f, 0f);
					prop.name = "RoadSideObject";
				}
				sideTile.transform.parent = _roadSideAnchor.transform;
				sideTile.transform.position = new Vector3(0f, 0f, i * 60);
				Renderer[] renderers = sideTile.GetComponentsInChildren<Renderer>();
				foreach (Renderer tileRenderer in renderers)
				{
					Material[] sharedMaterials = tileRenderer.sharedMaterials;
					foreach (Material material in sharedMaterials)
					{
						if (!_sharedMaterialList.Contains(material))
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				if (i > 4)
				{
					// Tile 70 is queued like the others but left active, so it is visible from the
					// start at z 4200. Update later calls SetActive(true) on it again with no
					// further effect.
					if (i != 70)
					{
						sideTile.SetActive(false);
					}
					_deActiveRoadSideTileList.Add(sideTile);
				}
				else
				{
					_activeRoadSideTileList.Add(sideTile);
				}
			}
			break;
		}
		case BackgroundTheme.VolcanoTunnel:
		{
			// 94 tiles from i = -4 to 89, so side tiles start at z -240 to match the first lava
			// road tile. Tiles -4 to 4 (nine tiles) start active.
			for (int i = -4; i < 90; i++)
			{
				GameObject sideTile = new GameObject("RoadSideTile");
				if (i == 75)
				{
					GameObject tunnelEntrance = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_T4_TunnelEntrance"));
					tunnelEntrance.transform.parent = sideTile.transform;
					tunnelEntrance.transform.localPosition = new Vector3(0f, 0f, 0f);
					tunnelEntrance.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					tunnelEntrance.transform.localScale = Vector3.one;
					GameObject entranceRoad = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_T4_TunnelRoad"));
					entranceRoad.transform.parent = sideTile.transform;
					entranceRoad.transform.localPosition = new Vector3(0f, 0f, -10f);
				}
				if (i >= 75)
				{
					// Tiles 75 to 82 use the tunnel prefab, and 83 to 89 use the tunnel end. Only
					// the first group gets six inner road segments each, so 48 segments in total.
					GameObject tunnel = (GameObject)Object.Instantiate(Resources.Load((i >= 83) ? "Prefab/Background/Road/LavaTheme/ANB_T4_TunnelEnd" : "Prefab/Background/Road/LavaTheme/ANB_T4_Tunnel"));
					tunnel.transform.parent = sideTile.transform;
					tunnel.transform.localPosition = new Vector3(0f, 0f, 60f);
					tunnel.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
					if (i < 83)
					{
						for (int j = 0; j < 6; j++)
						{
							GameObject tunnelRoad = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_T4_TunnelRoad"));
							tunnelRoad.transform.parent = sideTile.transform;
							tunnelRoad.transform.localPosition = new Vector3(0f, 0f, j * 10);
							// With the cooldown starting at 6, the first six segments get no
							// geysers and the seventh gets a pair; after that, every fourth
							// segment does. The pair fills the two lanes other than
							// _lavaGeyserOpenIndex. For example, open lane 1 leaves lanes 0 and 2,
							// which puts geysers at x -3 and 3.
							if (_lavaGeyserCoolTime == 0)
							{
								_lavaGeyserCoolTime = 3;
								GameObject lavaCrater = (GameObject)Object.Instantiate(Resources.Load("Prefab/Object/LavaTrackTheme/LavaCrater"));
								lavaCrater.transform.parent = tunnelRoad.transform;
								lavaCrater.name = "LavaGeyser";
								List<int> laneList = new List<int>();
								laneList.Add(0);
								laneList.Add(1);
								laneList.Add(2);
								laneList.Remove(_lavaGeyserOpenIndex);
								lavaCrater.transform.localPosition = new Vector3(-3 + 3 * laneList[0], 0f, 0f);
								lavaCrater = (GameObject)Object.Instantiate(Resources.Load("Prefab/Object/LavaTrackTheme/LavaCrater"));
								lavaCrater.transform.parent = tunnelRoad.transform;
								lavaCrater.name = "LavaGeyser";
								lavaCrater.transform.localPosition = new Vector3(-3 + 3 * laneList[1], 0f, 0f);
								_lavaGeyserOpenIndex = Util.RandomCount(_lavaGeyserOpenIndex, 0, 3);
								// From tile 81 on, the lane left open is forced back to the middle
								// lane.
								if (i > 80)
								{
									_lavaGeyserOpenIndex = 1;
								}
							}
							else
							{
								_lavaGeyserCoolTime--;
							}
						}
					}
				}
				else
				{
					// Picks stand road 1 or 2 and prop 1 to 5, because the integer upper bound is
					// excluded.
					GameObject standRoad = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_T4_StandRoad" + Random.Range(1, 3)));
					standRoad.transform.parent = sideTile.transform;
					standRoad.transform.localPosition = new Vector3(0f, 0f, 0f);
					standRoad.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					standRoad = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_T4_Prop" + Random.Range(1, 6)));
					standRoad.transform.parent = sideTile.transform;
					standRoad.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
					standRoad.transform.localPosition = new Vector3(0f, 0f, 0f);
					standRoad.name = "RoadSideObject";
				}
				sideTile.transform.parent = _roadSideAnchor.transform;
				sideTile.transform.position = new Vector3(0f, 0f, i * 60);
				Renderer[] renderers = sideTile.GetComponentsInChildren<Renderer>();
				foreach (Renderer tileRenderer in renderers)
				{
					Material[] sharedMaterials = tileRenderer.sharedMaterials;
					foreach (Material material in sharedMaterials)
					{
						if (!_sharedMaterialList.Contains(material))
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				if (i > 4)
				{
					if (i != 70)
					{
						sideTile.SetActive(false);
					}
					_deActiveRoadSideTileList.Add(sideTile);
				}
				else
				{
					_activeRoadSideTileList.Add(sideTile);
				}
			}
			break;
		}
		case BackgroundTheme.SnowStorm:
		{
			// 90 tiles, each with the canyon side and a random prop from 1 to 6.
			for (int i = 0; i < 90; i++)
			{
				GameObject sideTile = new GameObject("RoadSideTile");
				GameObject sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/VillageTheme/ANB_T5_Canyon"));
				sideObject.transform.parent = sideTile.transform;
				sideObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				sideObject.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
				sideObject.name = "RoadRightSideTile";
				int propIndex = Random.Range(1, 7);
				sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/VillageTheme/ANB_T5_Prop" + propIndex));
				sideObject.transform.parent = sideTile.transform;
				sideObject.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
				sideObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				sideObject.name = "RoadSideObject";
				sideTile.transform.parent = _roadSideAnchor.transform;
				sideTile.transform.position = new Vector3(0f, 0f, i * 60);
				Renderer[] renderers = sideTile.GetComponentsInChildren<Renderer>();
				foreach (Renderer tileRenderer in renderers)
				{
					Material[] sharedMaterials = tileRenderer.sharedMaterials;
					foreach (Material material in sharedMaterials)
					{
						if (!_sharedMaterialList.Contains(material))
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				if (i > 4)
				{
					sideTile.SetActive(false);
					_deActiveRoadSideTileList.Add(sideTile);
				}
				else
				{
					_activeRoadSideTileList.Add(sideTile);
				}
			}
			break;
		}
		case BackgroundTheme.HalloweenFestival:
		{
			// Placement is driven by z, not by tile count, and sideZ is advanced before each tile,
			// so the first tile is at z 60. Prop 5 runs up to 800, prop 6 runs 860 to 1040, random
			// props 1 to 3 run up to 1800, and props 7 or 8 run up to 2100. The same kinds of
			// bands follow, and prop 5 runs from 4160 to the last tile at 5540.
			int sideZ = 0;
			while (sideZ < 5500)
			{
				GameObject sideTile = new GameObject("RoadSideTile");
				int propIndex = 0;
				if (sideZ < 800)
				{
					propIndex = 5;
					sideZ += 60;
					if (sideZ >= 800)
					{
						// Each clamp snaps the band's last step to its boundary. For example, 780
						// + 60 = 840 becomes 800, so that tile sits only 20 units after the
						// previous one.
						sideZ = 800;
					}
				}
				else if (sideZ < 1000)
				{
					propIndex = 6;
					sideZ += 60;
					if (sideZ >= 1100)
					{
						sideZ = 1100;
					}
				}
				else if (sideZ < 1800)
				{
					propIndex = Random.Range(1, 4);
					sideZ += 60;
					if (sideZ >= 1800)
					{
						sideZ = 1800;
					}
				}
				else if (sideZ < 2100)
				{
					propIndex = Random.Range(7, 9);
					sideZ += 60;
					if (sideZ >= 2100)
					{
						sideZ = 2100;
					}
				}
				else if (sideZ < 2800)
				{
					propIndex = Random.Range(1, 4);
					sideZ += 60;
					if (sideZ >= 2800)
					{
						sideZ = 2800;
					}
				}
				else if (sideZ < 3000)
				{
					propIndex = 6;
					sideZ += 60;
					if (sideZ >= 3100)
					{
						sideZ = 3100;
					}
				}
				else if (sideZ < 3800)
				{
					propIndex = 5;
					sideZ += 60;
					if (sideZ >= 3800)
					{
						sideZ = 3800;
					}
				}
				else if (sideZ < 4100)
				{
					propIndex = Random.Range(7, 9);
					sideZ += 60;
					if (sideZ >= 4100)
					{
						sideZ = 4100;
					}
				}
				else
				{
					propIndex = 5;
					sideZ += 60;
				}
				GameObject sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/ANB_T7_Prop" + propIndex));
				sideObject.transform.parent = sideTile.transform;
				sideObject.transform.localPosition = Vector3.zero;
				sideObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				sideTile.transform.parent = _roadSideAnchor.transform;
				sideTile.transform.position = new Vector3(0f, 0f, sideZ);
				sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/ANB_T7_Side"));
				sideObject.transform.parent = sideTile.transform;
				sideObject.transform.localPosition = Vector3.zero;
				sideObject.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
				// Only the tile at z 60 gets the tornado, which is destroyed 10 seconds after
				// creation.
				if (sideZ == 60)
				{
					GameObject tornado = (GameObject)Object.Instantiate(Resources.Load("Prefab/Object/SnowVilleTheme/GraveyardTornado"));
					tornado.transform.parent = sideTile.transform;
					tornado.transform.position = new Vector3(0f, 0f, 0f);
					Object.Destroy(tornado, 10f);
				}
				// The last door is placed at world z 5000 on the tile at that z; 4100 plus fifteen
				// steps of 60 reaches exactly 5000.
				if (sideZ == 5000)
				{
					GameObject lastDoor = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/HalloweenThemeLastDoor"));
					lastDoor.transform.parent = sideTile.transform;
					lastDoor.transform.position = new Vector3(0f, 0f, 5000f);
					lastDoor.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				Renderer[] renderers = sideTile.GetComponentsInChildren<Renderer>();
				foreach (Renderer tileRenderer in renderers)
				{
					Material[] sharedMaterials = tileRenderer.sharedMaterials;
					foreach (Material material in sharedMaterials)
					{
						if (!_sharedMaterialList.Contains(material))
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				// Activation is by z here, so only the tiles at 60, 120, 180 and 240 start active.
				if (sideZ > 240)
				{
					sideTile.SetActive(false);
					_deActiveRoadSideTileList.Add(sideTile);
				}
				else
				{
					_activeRoadSideTileList.Add(sideTile);
				}
			}
			break;
		}
		case BackgroundTheme.ChallengeRoad:
		{
			// 85 tiles, each with left and right walls and a random prop from 1 to 3. Prop 1 also
			// gets its sub-object spun to a random whole-degree angle.
			for (int i = 0; i < 85; i++)
			{
				GameObject sideTile = new GameObject("RoadSideTile");
				GameObject sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/ChallengeRoadTheme/ChallengeRoadThemeLeftWall"));
				sideObject.transform.parent = sideTile.transform;
				sideObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/ChallengeRoadTheme/ChallengeRoadThemeRightWall"));
				sideObject.transform.parent = sideTile.transform;
				sideObject.transform.localPosition = new Vector3(0f, 0f, 60f);
				int propIndex = Random.Range(1, 4);
				sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/ChallengeRoadTheme/ANB_TE_Prop" + propIndex));
				sideObject.transform.parent = sideTile.transform;
				sideObject.transform.localPosition = Vector3.zero;
				if (propIndex == 1)
				{
					sideObject.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
					sideObject.transform.Find("ANB_TE_Prop1Sub").localRotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
				}
				else
				{
					sideObject.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
				}
				// Tile 0 alone reuses the Halloween last door, set up as the challenge load
				// trigger, and adds the challenge start action point.
				if (i == 0)
				{
					sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/HalloweenThemeLastDoor"));
					sideObject.transform.parent = sideTile.transform;
					sideObject.GetComponent<HalloweenThemeLastGateController>().SetChallengeLoadTrigger();
					sideObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/ChallengeRoadStartActionPoint"));
					sideObject.transform.parent = sideTile.transform;
				}
				sideTile.transform.parent = _roadSideAnchor.transform;
				sideTile.transform.localPosition = new Vector3(0f, 0f, i * 60);
				Renderer[] renderers = sideTile.GetComponentsInChildren<Renderer>();
				foreach (Renderer tileRenderer in renderers)
				{
					Material[] sharedMaterials = tileRenderer.sharedMaterials;
					foreach (Material material in sharedMaterials)
					{
						if (!_sharedMaterialList.Contains(material))
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				if (i > 4)
				{
					sideTile.SetActive(false);
					_deActiveRoadSideTileList.Add(sideTile);
				}
				else
				{
					_activeRoadSideTileList.Add(sideTile);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Empties all four tile lists and destroys every child of both anchors, going from the last
	/// child to the first. _sharedMaterialList is left as it is, so materials from earlier themes
	/// keep receiving SetBackgroundTwist values.
	/// </summary>
	public void RemoveAllRoad()
	{
		_activeRoadTileList.Clear();
		_deActiveRoadTileList.Clear();
		for (int i = _roadAnchor.transform.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(_roadAnchor.transform.GetChild(i).gameObject);
		}
		_activeRoadSideTileList.Clear();
		_deActiveRoadSideTileList.Clear();
		for (int i = _roadSideAnchor.transform.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(_roadSideAnchor.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Writes the two offsets to shared materials, so every object using those materials changes,
	/// including objects not created here.
	/// </summary>
	public void SetBackgroundTwist(float xValue, float yValue)
	{
		foreach (Material sharedMaterial in _sharedMaterialList)
		{
			sharedMaterial.SetFloat("_QOffset", xValue);
			sharedMaterial.SetFloat("_yOffset", yValue);
		}
	}

	public void PlayThunder()
	{
		StartCoroutine(DelayThunder());
	}

	/// <summary>
	/// Flashes the light and fog white for 0.15 seconds with a random thunder sound, "Thunder0" or
	/// "Thunder1". It then restores the jungle light and fog values from ThemeLightController,
	/// whatever theme is active.
	/// </summary>
	private IEnumerator DelayThunder()
	{
		yield return new WaitForSeconds(0.1f);
		_directionalLight.intensity = 2.5f;
		_directionalLight.color = Color.white;
		RenderSettings.fogColor = Color.white;
		int index = Random.Range(0, 2);
		AudioManager.GetSharedInstance().PlayAudioSource("Thunder" + index);
		yield return new WaitForSeconds(0.15f);
		_directionalLight.intensity = ThemeLightController.GetSharedInstance()._jungleThemeDirectionalLightIntensity;
		_directionalLight.color = ThemeLightController.GetSharedInstance()._jungleThemeDirectionalColor;
		RenderSettings.fogColor = ThemeLightController.GetSharedInstance()._jungleThemeFogColor;
	}

	/// <summary>
	/// Streams both tile strips, with at most one retirement and one activation per strip per
	/// frame. For example, with the camera at z 0 and WheatField's last active road tile at z 200,
	/// 0 &gt; 200 - 250 holds, so tiles 21 to 25 activate over five frames, until the last active z
	/// reaches 250.
	/// </summary>
	private void Update()
	{
		Vector3 cameraPosition = CameraController.GetSharedInstance().transform.position;
		Vector3 characterPosition = PlayerController.GetSharedInstance().GetCharacterTransform().position;
		if (_activeRoadTileList.Count > 0)
		{
			GameObject firstTile = _activeRoadTileList[0];
			// A road tile is retired once the camera is 100 units past it, or 300 in
			// VolcanoTunnel.
			float removeDistance = ((_backgroundTheme != BackgroundTheme.VolcanoTunnel) ? 100f : 300f);
			if (cameraPosition.z > firstTile.transform.position.z + removeDistance)
			{
				_activeRoadTileList.Remove(firstTile);
				if (_backgroundTheme == BackgroundTheme.ChallengeRoad)
				{
					// ChallengeRoad moves the retired tile 10 units past the last queued tile and
					// queues it again, so its road never runs out.
					firstTile.transform.localPosition = _deActiveRoadTileList[_deActiveRoadTileList.Count - 1].transform.localPosition + new Vector3(0f, 0f, 10f);
					_deActiveRoadTileList.Add(firstTile);
				}
				else
				{
					Object.Destroy(firstTile);
				}
			}
		}
		if (_activeRoadTileList.Count > 0)
		{
			GameObject lastTile = _activeRoadTileList[_activeRoadTileList.Count - 1];
			// The next queued tile is shown once the camera is within 250 units of the last active
			// tile's z.
			if (cameraPosition.z > lastTile.transform.position.z - 250f && _deActiveRoadTileList.Count > 0)
			{
				_deActiveRoadTileList[0].SetActive(true);
				_activeRoadTileList.Add(_deActiveRoadTileList[0]);
				_deActiveRoadTileList.RemoveAt(0);
			}
		}
		// At least two active side tiles are needed; with fewer, neither retirement nor activation
		// runs for the roadside strip.
		if (_activeRoadSideTileList.Count > 1)
		{
			GameObject sideTile = _activeRoadSideTileList[0];
			float sideRemoveDistance = ((_backgroundTheme != BackgroundTheme.VolcanoTunnel) ? 100f : 300f);
			if (cameraPosition.z > sideTile.transform.position.z + sideRemoveDistance)
			{
				_activeRoadSideTileList.Remove(sideTile);
				if (_backgroundTheme == BackgroundTheme.ChallengeRoad)
				{
					// ChallengeRoad side tiles are recycled 60 units past the last queued one,
					// which matches their spacing.
					sideTile.transform.localPosition = _deActiveRoadSideTileList[_deActiveRoadSideTileList.Count - 1].transform.localPosition + new Vector3(0f, 0f, 60f);
					_deActiveRoadSideTileList.Add(sideTile);
				}
				else
				{
					Object.Destroy(sideTile);
				}
			}
			if (_activeRoadSideTileList.Count > 1)
			{
				sideTile = _activeRoadSideTileList[_activeRoadSideTileList.Count - 1];
				// Side tiles use a 200-unit lookahead instead of the road's 250.
				if (cameraPosition.z > sideTile.transform.position.z - 200f && _deActiveRoadSideTileList.Count > 0)
				{
					_deActiveRoadSideTileList[0].SetActive(true);
					_activeRoadSideTileList.Add(_deActiveRoadSideTileList[0]);
					_deActiveRoadSideTileList.RemoveAt(0);
				}
			}
		}
		// Keeps the theme's ground effects under and ahead of the character, since they were
		// instantiated at world level in Awake.
		if (_backgroundTheme == BackgroundTheme.JungleForest)
		{
			_rippleEffect.transform.position = new Vector3(characterPosition.x, 0f, characterPosition.z);
			_rainFogEffect.transform.position = new Vector3(0f, 0.5f, characterPosition.z + 20f);
		}
		else if (_backgroundTheme == BackgroundTheme.SnowStorm)
		{
			_snowFogEffect.transform.position = new Vector3(0f, 1f, characterPosition.z + 30f);
		}
		if (_backgroundTheme == BackgroundTheme.VolcanoTunnel)
		{
			_lavaTrackFogEffect.transform.position = new Vector3(0f, -1f, characterPosition.z + 20f);
		}
	}
}
