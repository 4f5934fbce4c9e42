/*
 * Builds and runs the scrolling backdrop behind the main menu for one background theme, and loops
 * its music. SetAdventure applies the theme's fog, light, skybox and particle effects, lays out
 * road and roadside tiles under two anchor objects, starts the music coroutines, and hands object
 * placement to MainMenuObjectTileManager. Each frame, Update reads the MainMenuCharacterController
 * position and moves the rearmost tile to the front, so a fixed set of tiles keeps ahead of the
 * character along +z. Materials gathered from every tile are kept so SetBackgroundTwist can push
 * shader offsets to all of them at once. Awake must find its scene objects first, and
 * RemoveAllTile must run before another SetAdventure builds new anchors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuUIBackgroundController : MonoBehaviour {

	/// <summary>
	/// Lazily created singleton returned by GetSharedInstance.
	/// </summary>
	private static MainMenuUIBackgroundController 	_sharedInstance 					= null;

	private Light									_directionalLight					= null;
	/// <summary>
	/// Selected theme; its integer value indexes the per-theme tables in Constants, so those tables
	/// need an entry for every theme.
	/// </summary>
	private BackgroundManager.BackgroundTheme		_backgroundTheme					= 0;
	private ParticleSystem							_rainEffect							= null;
	private ParticleSystem							_tornadoSnowEffect					= null;
	private ParticleSystem							_snowStormEffect					= null;
	private ParticleSystem							_rippleEffect						= null;
	private ParticleSystem							_rainFogEffect						= null;
	private ParticleSystem							_snowFogEffect						= null;
	private ParticleSystem							_lavaTrackFogEffect					= null;
	private ParticleSystem							_lavaFireFlyEffect					= null;
	private GameObject								_snowVilleBackgroundPlane			= null;

	private GameObject 								_roadAnchor							= null;
	private List<GameObject>						_activeRoadTileList					= new List<GameObject>();
	private GameObject 								_roadSideAnchor						= null;
	private List<GameObject>						_activeRoadSideTileList				= new List<GameObject>();
	/// <summary>
	/// Every distinct material used by the spawned tiles, filled as tiles are built and read by
	/// SetBackgroundTwist.
	/// </summary>
	private List<Material>							_sharedMaterialList					= new List<Material>();
	/// <summary>
	/// Static, so it is shared across instances and themes: a shared mesh is an asset, and
	/// enlarging its bounds twice would multiply them by 500 again.
	/// </summary>
	private static HashSet<Mesh>					_enlargedMeshSet					= new HashSet<Mesh>();

	/// <summary>
	/// Playback time in seconds at which the playing music source hands over to the other one.
	/// </summary>
	private float									_bgmDelay							= 0.0f;

	/// <summary>
	/// Seek position given to the second source on the first handover only; PlayBGM resets it to 0
	/// afterwards.
	/// </summary>
	private float									_startTime							= 0.0f;
	private float									_fadeInTime							= 0.0f;
	/// <summary>
	/// Index into _bgmSrc of the source now playing, always 0 or 1.
	/// </summary>
	private int										_currentBgmIndex					= 0;
	/// <summary>
	/// Seconds until the next thunder flash in the JungleForest theme; starts at 10 so the first
	/// flash comes sooner than later ones.
	/// </summary>
	private float									_thunderCoolTime					= 10.0f;
	private bool 									_isFirstPlay						= true;
	/// <summary>
	/// Running count of lava tracks created, used to alternate tile kinds in blocks of ten.
	/// </summary>
	private int 									_lavaTrackIndex						= 0;
	/// <summary>
	/// Two sources carrying the same clip, so one can fade in while the other is still playing.
	/// </summary>
	private AudioSource[] 							_bgmSrc 							= new AudioSource[2];

	/// <summary>
	/// Creates a host GameObject on first call. AddComponent runs Awake straight away, so the scene
	/// objects that Awake looks up must already exist at that moment.
	/// </summary>
	public static MainMenuUIBackgroundController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject go = new GameObject("MainMenuUIBackgroundController");
			go.AddComponent<MainMenuUIBackgroundController>();
			_sharedInstance = go.GetComponent<MainMenuUIBackgroundController>();
		}
		
		return _sharedInstance;
	}

	/// <summary>
	/// Gathers weather effects and the background plane from children of the main camera, so they
	/// move with it. Ripple and fog effects are instantiated from Resources at scene root instead,
	/// because Update places them relative to the character.
	/// </summary>
	void Awake()
	{
		// Looked up by the exact name "Directional light"; SetAdventure and DelayThunder both
		// depend on this light.
		_directionalLight 			= GameObject.Find("Directional light").light;
		_rainEffect					= (ParticleSystem) Camera.main.transform.Find("RainEffect").GetComponent<ParticleSystem>();
		_tornadoSnowEffect			= (ParticleSystem) Camera.main.transform.Find("TornadoSnowEffect").GetComponent<ParticleSystem>();
		_snowStormEffect			= (ParticleSystem) Camera.main.transform.Find("SnowStormEffect").GetComponent<ParticleSystem>();
		_lavaFireFlyEffect			= (ParticleSystem) Camera.main.transform.Find("FireFly").GetComponent<ParticleSystem>();
		_snowVilleBackgroundPlane	= (GameObject) Camera.main.transform.Find("SnowVilleBackgroundPlane").gameObject;

		// The same local variable is reused for each prefab instance; only the ParticleSystem of
		// each is kept.
		GameObject effect			= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Effect/Ripple0"));
		_rippleEffect 				= effect.GetComponent<ParticleSystem>();	

		effect						= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Effect/SnowFog"));
		_snowFogEffect 				= effect.GetComponent<ParticleSystem>();
		
		effect						= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Effect/RainFog"));
		_rainFogEffect 				= effect.GetComponent<ParticleSystem>();

		effect						= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Effect/LavaTrackFog"));
		_lavaTrackFogEffect 		= effect.GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Applies a theme in full: visual settings, tiles, music, and menu objects. Each run creates
	/// new road anchors, and the old ones are destroyed only by RemoveAllTile.
	/// </summary>
	public void SetAdventure(BackgroundManager.BackgroundTheme theme)
	{
		_backgroundTheme 						= theme;

		// Stops every effect and hides the plane first, so a theme switch leaves only the effects
		// that the switch below turns back on.
		_rainEffect.Stop();
		_tornadoSnowEffect.Stop();
		_snowStormEffect.Stop();
		_rippleEffect.Stop();
		_snowFogEffect.Stop();
		_rainFogEffect.Stop();
		_lavaTrackFogEffect.Stop();
		_lavaFireFlyEffect.Stop();
		
		_snowVilleBackgroundPlane.SetActive(false);

		// Example: a theme whose enum value is 3 reads entry 3 of every Constants table used
		// below.
		int idx = (int) _backgroundTheme;
		
		RenderSettings.fog						= true;
		RenderSettings.fogColor 				= Constants._fogColor[idx];
		RenderSettings.fogDensity 				= Constants._fogDensity[idx];
		
		_directionalLight.enabled				= Constants._isDirectionLightEnabled[idx];
		_directionalLight.intensity 			= Constants._directionalLightIntensity[idx];
		_directionalLight.color					= Constants._directionalLightColor[idx];
		_directionalLight.shadowStrength 		= Constants._shadowStrength[idx];
		_directionalLight.transform.rotation 	= Constants._directionalLightRot[idx];		
		RenderSettings.ambientLight				= Constants._ambientLightColor[idx];

		//Skybox
		switch(_backgroundTheme)
		{
		// Themes with a null skybox rely on the fog and the SnowVille background plane to fill the
		// view.
		case BackgroundManager.BackgroundTheme.WheatField:
			RenderSettings.skybox					= Resources.Load("SkyboxMaterial/SunnyDayMaterial") as Material;
			break;
		case BackgroundManager.BackgroundTheme.JungleForest:
			RenderSettings.skybox					= null;
			_rainEffect.Play();
			_rippleEffect.Play();
			_snowVilleBackgroundPlane.SetActive(true);
			_rainFogEffect.Play();
			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			RenderSettings.skybox					= Resources.Load("SkyboxMaterial/SunnyDayMaterial") as Material;			
			break;
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:
			RenderSettings.skybox					= null;
			_lavaTrackFogEffect.Play();
			_lavaFireFlyEffect.Play();
			_snowVilleBackgroundPlane.SetActive(true);
			break;
		case BackgroundManager.BackgroundTheme.SnowStorm:
			RenderSettings.skybox					= null;	
			_snowStormEffect.Play();
			_snowFogEffect.Play();
			// Sets the snow fog emission rate to 60 particles per second.
			_snowFogEffect.emissionRate				= 60;	
			_snowVilleBackgroundPlane.SetActive(true);		
			break;
		case BackgroundManager.BackgroundTheme.HalloweenFestival:
			RenderSettings.skybox					= Resources.Load("SkyboxMaterial/GraveyardSkyboxMaterial") as Material;			
			break;
		case BackgroundManager.BackgroundTheme.ChallengeRoad:
			RenderSettings.skybox					= null;
			_snowVilleBackgroundPlane.SetActive(true);
			break;
		}
		
		// Tiles are built before the music and object tiles, and all of them are appended to the
		// shared material list.
		AddRoadTile(_backgroundTheme);
		AddRoadSideTile(_backgroundTheme);

		// Runs alongside the rest of this method, so the music starts about 0.1 seconds after
		// SetAdventure returns.
		StartCoroutine(BGMStartCoroutine());
		// ChallengeRoad gets two chasing cops, one with true and one with false, instead of the
		// usual object tiles.
		if(_backgroundTheme == BackgroundManager.BackgroundTheme.ChallengeRoad)
		{
			MainMenuObjectTileManager.GetSharedInstance().AddChallengeRoadChasingCop(true);
			MainMenuObjectTileManager.GetSharedInstance().AddChallengeRoadChasingCop(false);
		}
		else
		{
			MainMenuObjectTileManager.GetSharedInstance().AddObjectTile(_backgroundTheme);
		}
	}
	
	/// <summary>
	/// Drops the previous theme's music sources and stops any running loop. StopCoroutine with a
	/// string only stops coroutines started by the same name, which is why PlayBGM is started with
	/// a string below.
	/// </summary>
	IEnumerator BGMStartCoroutine()
	{
		AudioManager.GetSharedInstance().RemoveBgmAudioClip();
		StopCoroutine("PlayBGM");
		
		// Short wait between removing the old clips and adding new ones.
		yield return new WaitForSeconds(0.1f);
		
		// The new loop always begins on source 0, which PlayBGM(0) starts in each case.
		_currentBgmIndex = 0;
		
		switch(_backgroundTheme)
		{
		case BackgroundManager.BackgroundTheme.WheatField:
			// Both sources load the same clip; false is passed as the second argument of
			// AddBgmAudioClip.
			_bgmSrc[0]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/01_WheatFieldBGM", false);
			_bgmSrc[1]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/01_WheatFieldBGM", false);
			// WheatField does not assign _startTime, so it keeps whatever value the field already
			// holds.
			_bgmDelay				= 87.79f;
			_fadeInTime				= 0.38f;
			
			AudioManager.GetSharedInstance().PlayBGM(0);
			
			StartCoroutine("PlayBGM");
			break;
		case BackgroundManager.BackgroundTheme.JungleForest:
			_bgmSrc[0]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/02_JungleForestBGM", false);
			_bgmSrc[1]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/02_JungleForestBGM", false);
			_startTime				= 1.5f;
			_bgmDelay				= 81.127f;
			_fadeInTime				= 1.69f;
			
			AudioManager.GetSharedInstance().PlayBGM(0);
			
			StartCoroutine("PlayBGM");
			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			_bgmSrc[0]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/03_ExpressRailway", false);
			_bgmSrc[1]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/03_ExpressRailway", false);
			
			_startTime				= 2.0f;
			_bgmDelay				= 64.719f;
			_fadeInTime				= 8.764f;
			
			AudioManager.GetSharedInstance().PlayBGM(0);
			
			StartCoroutine("PlayBGM");
			break;
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:
			_bgmSrc[0]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/04_VolcanoTunnelBGM", false);
			_bgmSrc[1]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/04_VolcanoTunnelBGM", false);
			_startTime				= 1.9f;
			_bgmDelay				= 96.394f;
			_fadeInTime				= 1.967f;
			
			AudioManager.GetSharedInstance().PlayBGM(0);
			
			StartCoroutine("PlayBGM");
			break;
		case BackgroundManager.BackgroundTheme.SnowStorm:
			_bgmSrc[0]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/05_SnowStormBGM", false);
			_bgmSrc[1]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/05_SnowStormBGM", false);
			_startTime				= 1.9f;
			_bgmDelay				= 96.00f;
			_fadeInTime				= 2.0f;
			
			AudioManager.GetSharedInstance().PlayBGM(0);
			
			StartCoroutine("PlayBGM");
			break;
		case BackgroundManager.BackgroundTheme.HalloweenFestival:
			_bgmSrc[0]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/06_HalloweenFestivalBGM", false);
			_bgmSrc[1]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/06_HalloweenFestivalBGM", false);
			
			_startTime				= 1.0f;	
			_bgmDelay				= 67.368f;
			_fadeInTime				= 4.211f;
			
			AudioManager.GetSharedInstance().PlayBGM(0);
			
			StartCoroutine("PlayBGM");
			break;
		case BackgroundManager.BackgroundTheme.ChallengeRoad:
			_bgmSrc[0]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/07_ChallengeRoadBGM", false);
			_bgmSrc[1]				= (AudioSource) AudioManager.GetSharedInstance().AddBgmAudioClip("Sounds/BGM/07_ChallengeRoadBGM", false);
			_startTime				= 4.0f;
			_bgmDelay				= 82.223f;
			_fadeInTime				= 4.444f;
			
			AudioManager.GetSharedInstance().PlayBGM(0);
			
			StartCoroutine("PlayBGM");
			break;		
		}
	}
	
	/// <summary>
	/// Polls every 0.1 seconds. When the playing source passes _bgmDelay, it fades in the other
	/// source for _fadeInTime seconds and seeks it to _startTime. Example for JungleForest: at
	/// 81.127 s on source 0, source 1 fades in over 1.69 s starting at 1.5 s. Later handovers start
	/// at 0 s. Because of the 0.1-second polling, a handover can come up to about 0.1 s after the
	/// loop point.
	/// </summary>
	IEnumerator PlayBGM()
	{
		while(true)
		{			
			if(_bgmSrc[_currentBgmIndex].time >= _bgmDelay)
			{	
				// Toggles between the two sources: 0 becomes 1 and 1 becomes 0.
				_currentBgmIndex	= (_currentBgmIndex == 0) ? 1 : 0;
				
				AudioSource audioSrc = AudioManager.GetSharedInstance().PlayBgmWithFadeIn(_currentBgmIndex, _fadeInTime);
				
				audioSrc.time 		= _startTime;
				// Cleared so that only the first handover skips into the clip.
				_startTime			= 0;
			}	
			
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public BackgroundManager.BackgroundTheme GetBackgroundTheme()
	{
		return _backgroundTheme;
	}
	
	/// <summary>
	/// Creates a new RoadAnchor under this object and fills it. Other themes get 300 tiles 10 units
	/// apart along local z (0 to 2990). VolcanoTunnel gets 25 lava tracks 20 units apart (0 to
	/// 480). Update later recycles these by moving or replacing index 0 of _activeRoadTileList.
	/// </summary>
	public void AddRoadTile(BackgroundManager.BackgroundTheme theme)
	{
		_roadAnchor 									= new GameObject();
		_roadAnchor.transform.parent					= this.transform;
		_roadAnchor.name								= "RoadAnchor";
		
		if(theme != BackgroundManager.BackgroundTheme.VolcanoTunnel)
		{
			for(int i = 0; i < 300; ++i)
			{
				GameObject road							= null;
				switch(theme)
				{
				case BackgroundManager.BackgroundTheme.WheatField:
					road				= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/WheatTheme/WheatThemeRoad_Android"));
					break;
				case BackgroundManager.BackgroundTheme.JungleForest:
					road				= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_Road"));
					break;
				case BackgroundManager.BackgroundTheme.ExpressRailway:
					road				= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Road"));
					break;		
				case BackgroundManager.BackgroundTheme.SnowStorm:
					road				= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/VillageTheme/ANB_T5_Road"));
					break;
				case BackgroundManager.BackgroundTheme.HalloweenFestival:
					road				= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/ANB_T7_Road"));
					break;
				case BackgroundManager.BackgroundTheme.ChallengeRoad:
					road				= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/ChallengeRoadTheme/ChallengeRoadThemeRoad"));
					break;
				}	
				road.name				= "Road" + i;
				road.transform.parent	= _roadAnchor.transform;
				// Tiles abut every 10 units; Update relies on this same spacing when it moves a
				// tile to the front.
				road.transform.localPosition			= new Vector3(0.0f, 0.0f, i * 10.0f);
				road.transform.localRotation 			= Quaternion.Euler(-90, 180, 0);
				
				// Collects the materials of every renderer in the tile into _sharedMaterialList
				// once each, so SetBackgroundTwist reaches them. List.Contains is a linear scan,
				// but most tiles reuse the same few materials.
				Renderer[] roadRender			= road.GetComponentsInChildren<Renderer>();
				foreach(Renderer render in roadRender)
				{
					foreach(Material material in render.sharedMaterials)
					{
						if(_sharedMaterialList.Contains(material) == false)
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				
				_activeRoadTileList.Add(road);
			}
		}
		else
		{
			for(int i = 0; i < 25; ++i)
			{
				// AddLavaTrack leaves the track at the anchor origin, so the position is set
				// afterwards here. Update does the same by copying the last track's position.
				GameObject lavaTrack			= AddLavaTrack();
				lavaTrack.transform.localPosition		= new Vector3(0.0f, 0.0f, i * 20);
			}
		}
	}
	
	/// <summary>
	/// Builds one lava track under the road anchor, appends it to the end of _activeRoadTileList,
	/// and returns it. (_lavaTrackIndex / 10) % 2 alternates in blocks of ten: indices 0 to 9 get
	/// start tiles, 10 to 19 break tiles, 20 to 29 start tiles again, and so on. The index is never
	/// reset here, so the pattern carries on as Update adds tracks.
	/// </summary>
	GameObject AddLavaTrack()
	{
		GameObject track					= new GameObject("Road");
		track.transform.parent				= _roadAnchor.transform;
		
		if((_lavaTrackIndex / 10) % 2 == 0)
		{
			LavaTrackRoadManager.GetSharedInstance().AddStartTile(track.transform, false);
		}
		else
		{
			LavaTrackRoadManager.GetSharedInstance().AddBreakTrackTile(track.transform, false, false);
		}
		
		Renderer[] roadRender							= track.GetComponentsInChildren<Renderer>();
		foreach(Renderer render in roadRender)
		{
			foreach(Material material in render.sharedMaterials)
			{
				if(_sharedMaterialList.Contains(material) == false)
				{
					_sharedMaterialList.Add(material);
				}
			}
		}
		
		_activeRoadTileList.Add(track);
		++_lavaTrackIndex;
		
		return track;
	}

	/// <summary>
	/// Creates RoadSideAnchor and places 9 roadside groups 60 units apart (z 0 to 480). Each group
	/// holds theme-specific side pieces and one randomly chosen prop. Most themes also enlarge the
	/// bounds of each mesh they use.
	/// </summary>
	public void AddRoadSideTile(BackgroundManager.BackgroundTheme theme)
	{
		_roadSideAnchor										= new GameObject("RoadSideAnchor");
		_roadSideAnchor.transform.parent					= this.transform;
		
		switch(theme)
		{
		case BackgroundManager.BackgroundTheme.WheatField:
			for(int i = 0; i < 9; ++i)
			{
				GameObject roadSide							= new GameObject("RoadSideTile" + i);
				
				// Random.Range with ints excludes the upper bound, so this picks prop 1 to 4.
				int roadRoadProp							= Random.Range(1, 5);
				GameObject roadProp							= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/WheatTheme/ANB_T2_Prop" + roadRoadProp));
				roadProp.transform.parent					= roadSide.transform;
				// A 0 or 1 coin flip. When it is 1, the prop is turned 180 degrees and shifted
				// back 60 units, so the turned prop covers the same 60-unit span as the group.
				int roadPropRot								= Random.Range(0, 2);
				roadProp.transform.rotation					= Quaternion.Euler(-90, (roadPropRot == 0) ? 0 : 180, 0);
				roadProp.transform.localPosition			= new Vector3(0, 0, (roadPropRot == 0) ? 0 : -60);
				
				roadSide.transform.parent					= _roadSideAnchor.transform;
				roadSide.transform.localPosition			= new Vector3(0, 0, i * 60.0f);
				
				Renderer[] roadSideRender					= roadSide.GetComponentsInChildren<Renderer>();
				foreach(Renderer render in roadSideRender)
				{
					foreach(Material material in render.sharedMaterials)
					{
						if(_sharedMaterialList.Contains(material) == false)
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				
				// Scales each shared mesh's bounds by 500 about its centre, so Unity treats the
				// mesh as far larger when frustum culling and keeps it drawn. _enlargedMeshSet.Add
				// returns false for a mesh already done, which stops the scale compounding.
				MeshFilter[] roadProps						= roadSide.GetComponentsInChildren<MeshFilter>();
				foreach(MeshFilter mf in roadProps)
				{
					if(_enlargedMeshSet.Add(mf.sharedMesh))
						mf.sharedMesh.bounds				= new Bounds(mf.sharedMesh.bounds.center, mf.sharedMesh.bounds.size * 500);
				}
				
				_activeRoadSideTileList.Add(roadSide);	
			}
			break;
		case BackgroundManager.BackgroundTheme.JungleForest:
			for(int i = 0; i < 9; ++i)
			{
				GameObject roadSide							= new GameObject("RoadSideTile" + i);
				roadSide.transform.parent					= _roadSideAnchor.transform;
				roadSide.transform.localPosition			= new Vector3(0, 0, i * 60.0f);
				
				GameObject roadRightSide					= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_Side"));
				roadRightSide.transform.parent				= roadSide.transform;
				// The side piece sits at local z 60, the far end of its 60-unit group.
				roadRightSide.transform.localPosition		= new Vector3(0, 0, 60);
				roadRightSide.transform.localRotation 		= Quaternion.Euler(-90, 180, 0);
				roadRightSide.name							= "RoadRightSideTile";
				
				int roadRoadProp							= Random.Range(1, 5);
				GameObject roadProp							= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/JungleTheme/ANB_T6_Prop" + roadRoadProp));
				roadProp.transform.parent					= roadSide.transform;
				roadProp.transform.rotation					= Quaternion.Euler(-90, 180, 0);
				roadProp.transform.localPosition			= new Vector3(0, 0, 0);
				roadProp.name								= "RoadSideObject";
				
				// Parent and position were already set just above; these lines set the same values
				// again.
				roadSide.transform.parent					= _roadSideAnchor.transform;
				roadSide.transform.localPosition			= new Vector3(0, 0, i * 60.0f);
				
				Renderer[] roadSideRender					= roadSide.GetComponentsInChildren<Renderer>();
				foreach(Renderer render in roadSideRender)
				{
					foreach(Material material in render.sharedMaterials)
					{
						if(_sharedMaterialList.Contains(material) == false)
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				
				MeshFilter[] roadProps						= roadSide.GetComponentsInChildren<MeshFilter>();
				foreach(MeshFilter mf in roadProps)
				{
					if(_enlargedMeshSet.Add(mf.sharedMesh))
						mf.sharedMesh.bounds				= new Bounds(mf.sharedMesh.bounds.center, mf.sharedMesh.bounds.size * 500);
				}
				
				_activeRoadSideTileList.Add(roadSide);
			}
			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			for(int i = 0; i < 9; ++i)
			{
				GameObject roadSide							= new GameObject("RoadSideTile" + i);
				
				GameObject roadRightSide					= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Canyon"));
				roadRightSide.transform.parent				= roadSide.transform;
				roadRightSide.transform.localPosition		= new Vector3(0, 0, 60);
				roadRightSide.transform.localRotation 		= Quaternion.Euler(-90, 180, 0);
				roadRightSide.name							= "RoadRightSideTile";
				
				roadRightSide								= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Sea"));
				roadRightSide.transform.parent 				= roadSide.transform;
				// Although it reuses the roadRightSide variable, this piece is named
				// RoadLeftSideTile and is raised 20 units.
				roadRightSide.transform.localPosition		= new Vector3(0, 20, 0);
				roadRightSide.transform.localRotation 		= Quaternion.Euler(-90, 180, 0);
				roadRightSide.name							= "RoadLeftSideTile";
				
				// Random.value lies in [0, 1], so an island is added to roughly 30% of the groups.
				// Range(1, 3) picks island 1 or 2.
				if(0.7f < Random.value)
				{
					roadRightSide							= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Isle" + Random.Range(1, 3)));
					roadRightSide.transform.parent			= roadSide.transform;
					roadRightSide.transform.localPosition	= new Vector3(0, 0, 0);
					roadRightSide.transform.localRotation 	= Quaternion.Euler(-90, 180, 0);
				}
				
				int roadRoadProp							= Random.Range(1, 5);
				GameObject roadProp							= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/RailroadTheme/ANB_T3_Prop" + roadRoadProp));
				roadProp.transform.parent					= roadSide.transform;
				roadProp.transform.rotation					= Quaternion.Euler(-90, 180, 0);
				roadProp.transform.localPosition			= new Vector3(0, 0, 0);
				roadProp.name								= "RoadSideObject";
				
				roadSide.transform.parent					= _roadSideAnchor.transform;
				roadSide.transform.localPosition			= new Vector3(0, 0, i * 60.0f);
				
				Renderer[] roadSideRender					= roadSide.GetComponentsInChildren<Renderer>();
				foreach(Renderer render in roadSideRender)
				{
					foreach(Material material in render.sharedMaterials)
					{
						if(_sharedMaterialList.Contains(material) == false)
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				
				MeshFilter[] roadProps						= roadSide.GetComponentsInChildren<MeshFilter>();
				foreach(MeshFilter mf in roadProps)
				{
					if(_enlargedMeshSet.Add(mf.sharedMesh))
						mf.sharedMesh.bounds				= new Bounds(mf.sharedMesh.bounds.center, mf.sharedMesh.bounds.size * 500);
				}
				
				_activeRoadSideTileList.Add(roadSide);
			}
			break;
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:
			for(int i = 0; i < 9; ++i)
			{
				GameObject roadSide							= new GameObject("RoadSideTile" + i);
				
				// Picks stand road 1 or 2; the variable is reused below to pick prop 1 to 5.
				int roadRoadProp							= Random.Range(1, 3);
				GameObject roadPath							= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_T4_StandRoad" + roadRoadProp));
				roadPath.transform.parent					= roadSide.transform;
				roadPath.transform.localPosition			= new Vector3(0, 0, 0);
				roadPath.transform.localRotation 			= Quaternion.Euler(-90, 180, 0);
				
				roadRoadProp								= Random.Range(1, 6);
				GameObject roadProp							= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_T4_Prop" + roadRoadProp));
				roadProp.transform.parent					= roadSide.transform;
				roadProp.transform.rotation					= Quaternion.Euler(-90, 180, 0);
				roadProp.transform.localPosition			= new Vector3(0, 0, 0);
				roadProp.name								= "RoadSideObject";
				
				roadSide.transform.parent					= _roadSideAnchor.transform;
				roadSide.transform.localPosition			= new Vector3(0, 0, i * 60.0f);
				
				Renderer[] roadSideRender					= roadSide.GetComponentsInChildren<Renderer>();
				foreach(Renderer render in roadSideRender)
				{
					foreach(Material material in render.sharedMaterials)
					{
						if(_sharedMaterialList.Contains(material) == false)
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				
				MeshFilter[] roadProps						= roadSide.GetComponentsInChildren<MeshFilter>();
				foreach(MeshFilter mf in roadProps)
				{
					if(_enlargedMeshSet.Add(mf.sharedMesh))
						mf.sharedMesh.bounds				= new Bounds(mf.sharedMesh.bounds.center, mf.sharedMesh.bounds.size * 500);
				}
				
				_activeRoadSideTileList.Add(roadSide);
			}
			break;
		case BackgroundManager.BackgroundTheme.SnowStorm:
			for(int i = 0; i < 9; ++i)
			{
				GameObject roadSide							= new GameObject("RoadSideTile" + i);
				
				GameObject roadRightSide					= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/VillageTheme/ANB_T5_Canyon"));
				roadRightSide.transform.parent				= roadSide.transform;
				roadRightSide.transform.localPosition		= new Vector3(0, 0, 0);
				roadRightSide.transform.localRotation 		= Quaternion.Euler(-90, 180, 0);
				roadRightSide.name							= "RoadRightSideTile";
				
				// Picks village prop 1 to 6.
				int roadRoadProp							= Random.Range(1, 7);
				GameObject roadProp							= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/VillageTheme/ANB_T5_Prop" + roadRoadProp));
				roadProp.transform.parent					= roadSide.transform;
				roadProp.transform.rotation					= Quaternion.Euler(-90, 180, 0);
				roadProp.transform.localPosition			= new Vector3(0, 0, 0);
				roadProp.name								= "RoadSideObject";
				
				roadSide.transform.parent					= _roadSideAnchor.transform;
				roadSide.transform.localPosition			= new Vector3(0, 0, i * 60.0f);
				
				Renderer[] roadSideRender					= roadSide.GetComponentsInChildren<Renderer>();
				foreach(Renderer render in roadSideRender)
				{
					foreach(Material material in render.sharedMaterials)
					{
						if(_sharedMaterialList.Contains(material) == false)
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				
				MeshFilter[] roadProps						= roadSide.GetComponentsInChildren<MeshFilter>();
				foreach(MeshFilter mf in roadProps)
				{
					if(_enlargedMeshSet.Add(mf.sharedMesh))
						mf.sharedMesh.bounds				= new Bounds(mf.sharedMesh.bounds.center, mf.sharedMesh.bounds.size * 500);
				}
				
				_activeRoadSideTileList.Add(roadSide);
			}
			break;
		case BackgroundManager.BackgroundTheme.HalloweenFestival:
			for(int i = 0; i < 9; ++i)
			{
				GameObject roadSide							= new GameObject("RoadSideTile" + i);
				
				GameObject roadSideObject					= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/ANB_T7_Side"));
				roadSideObject.transform.parent				= roadSide.transform;
				roadSideObject.transform.localPosition		= new Vector3(0, 0, 0);
				roadSideObject.transform.localRotation 		= Quaternion.Euler(-90, 180, 0);
				
				// Picks graveyard prop 2 or 3. This theme collects materials but does not enlarge
				// mesh bounds.
				GameObject roadProp							= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/GraveyardTheme/ANB_T7_Prop" + Random.Range(2, 4)));
				roadProp.transform.parent					= roadSide.transform;
				roadProp.transform.localPosition			= new Vector3(0, 0, 0);
				roadProp.name								= "RoadSideObject";
				
				roadSide.transform.parent					= _roadSideAnchor.transform;
				roadSide.transform.localPosition			= new Vector3(0, 0, i * 60.0f);
				
				Renderer[] roadSideRender					= roadSide.GetComponentsInChildren<Renderer>();
				foreach(Renderer render in roadSideRender)
				{
					foreach(Material material in render.sharedMaterials)
					{
						if(_sharedMaterialList.Contains(material) == false)
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				
				
				_activeRoadSideTileList.Add(roadSide);
			}
			break;
		case BackgroundManager.BackgroundTheme.ChallengeRoad:
			for(int i = 0; i < 9; ++i)
			{
				// Every group in this theme has the same name and keeps normal mesh bounds. The
				// left wall sits at local z 0 and the right wall at 60.
				GameObject roadSide							= new GameObject("RoadSideTile");
				
				GameObject roadSideObject					= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/ChallengeRoadTheme/ChallengeRoadThemeLeftWall"));
				roadSideObject.transform.parent				= roadSide.transform;
				roadSideObject.transform.localPosition		= new Vector3(0, 0, 0);
				
				roadSideObject								= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/ChallengeRoadTheme/ChallengeRoadThemeRightWall"));
				roadSideObject.transform.parent				= roadSide.transform;
				roadSideObject.transform.localPosition		= new Vector3(0, 0, 60);
				
				// Picks prop 1 to 3.
				int propsIndex 								= Random.Range(1, 4);
				roadSideObject 								= (GameObject) GameObject.Instantiate(Resources.Load("Prefab/Background/Road/ChallengeRoadTheme/ANB_TE_Prop" + propsIndex));
				roadSideObject.transform.parent				= roadSide.transform;
				roadSideObject.transform.localPosition		= Vector3.zero;
				if(propsIndex == 1)
				{
					roadSideObject.transform.localRotation 		= Quaternion.Euler(-90, 180, 0);
					// Prop 1 has a child named ANB_TE_Prop1Sub, which is spun to a random angle of
					// 0 to 359 degrees about its local z; Find returns null if the child is
					// missing.
					roadSideObject.transform.Find("ANB_TE_Prop1Sub").localRotation 		= Quaternion.Euler(0, 0, UnityEngine.Random.Range(0,360));
				}
				else
				{
					roadSideObject.transform.localRotation 		= Quaternion.Euler(-90, 180, 0);		
				}
				
				roadSide.transform.parent					= _roadSideAnchor.transform;
				roadSide.transform.localPosition			= new Vector3(0, 0, i * 60);
				
				Renderer[] roadSideRender					= roadSide.GetComponentsInChildren<Renderer>();
				foreach(Renderer render in roadSideRender)
				{
					foreach(Material material in render.sharedMaterials)
					{
						if(_sharedMaterialList.Contains(material) == false)
						{
							_sharedMaterialList.Add(material);
						}
					}
				}
				
				_activeRoadSideTileList.Add(roadSide);
			}
			break;
		}
	}
	
	/// <summary>
	/// Empties both tile lists and destroys the anchors, which takes all tiles with them. With the
	/// lists empty, Update does no recycling until new tiles are added. The material list and
	/// _lavaTrackIndex are left as they are.
	/// </summary>
	public void RemoveAllTile()
	{
		if(_roadAnchor != null)
		{
			_activeRoadTileList.Clear();
			GameObject.Destroy(_roadAnchor);
		}
		
		if(_roadSideAnchor != null)
		{
			_activeRoadSideTileList.Clear();
			GameObject.Destroy(_roadSideAnchor);
		}
	}

	#region Background Twist
	/// <summary>
	/// Writes both offsets into every collected material. Because these are shared materials, the
	/// change reaches every renderer that uses them, including ones outside this backdrop.
	/// </summary>
	public void SetBackgroundTwist(float xValue, float yValue)
	{
		foreach(Material material in _sharedMaterialList)
		{
			material.SetFloat("_QOffset", xValue);
			material.SetFloat("_yOffset", yValue);
		}
	}
	#endregion
	
	#region Thunder
	/// <summary>
	/// Flashes the light and fog white 1 to 3 times, each flash 0.05 s on and 0.05 s off. It
	/// restores the values at index 1 of the Constants tables, not those of _backgroundTheme. The
	/// random wait at the end only delays the end of the coroutine.
	/// </summary>
	IEnumerator DelayThunder()
	{
		int thounderCount			= Random.Range(1, 4);
		
		for(int i = 0; i < thounderCount; ++i)
		{
			_directionalLight.intensity 	= 15.0f;
			_directionalLight.color			= Color.white;
			RenderSettings.fogColor 		= Color.white;
			
			yield return new WaitForSeconds(0.05f);
		
			_directionalLight.intensity 	= Constants._directionalLightIntensity[1];
			_directionalLight.color			= Constants._directionalLightColor[1];
			RenderSettings.fogColor 		= Constants._fogColor[1];
			
			yield return new WaitForSeconds(0.05f);
		}
		
		yield return new WaitForSeconds(0.3f + Random.value * 0.5f);
	}
	#endregion	
	
	/// <summary>
	/// Recycles tiles on the character's world z position and moves effects that follow the
	/// character. Only the tile at index 0 is checked, so at most one road tile and one roadside
	/// tile move per frame.
	/// </summary>
	void Update()
	{
		Vector3 playerPos 												= Vector3.zero;
		
		playerPos					= MainMenuCharacterController.GetSharedInstance().transform.position;
			
		// Needs at least two tiles, because the lava branch reads Count - 2.
		if(_activeRoadTileList.Count > 1)
		{
			GameObject road												= _activeRoadTileList[0];
			// Example: the first tile is at z 0 and the character passes z 250; that tile is then
			// moved to the front (or replaced, for lava) before the character runs off the end of
			// the strip.
			if(playerPos.z 											> 250 + road.transform.position.z)	
			{
				if(_backgroundTheme		== BackgroundManager.BackgroundTheme.VolcanoTunnel)
				{
					// Lava tracks are replaced rather than moved, so each new track follows the
					// start/break alternation. The new track is the last entry, and Count - 2 is
					// the previous front track, 20 units behind it.
					_activeRoadTileList.Remove(road);
					GameObject.Destroy(road);
					
					AddLavaTrack();
					
					_activeRoadTileList[_activeRoadTileList.Count - 1].transform.localPosition = _activeRoadTileList[_activeRoadTileList.Count - 2].transform.localPosition + new Vector3(0, 0, 20);
				}
				else
				{
					// Moves the rear tile to 10 units past the current front tile, then sends it
					// to the end of the list, so index 0 is always the rearmost tile. Example:
					// with 300 tiles from 0 to 2990, the tile at 0 moves to 3000.
					road.transform.position	= _activeRoadTileList[_activeRoadTileList.Count - 1].transform.position + new Vector3(0, 0, 10.0f);
	
					_activeRoadTileList.Remove(road);
					_activeRoadTileList.Add(road);
				}
			}
		}
		
		if(_activeRoadSideTileList.Count > 1)
		{
			GameObject roadSide											= _activeRoadSideTileList[0];
			// Roadside groups recycle once the character is 200 units past the rear group; it
			// moves to 60 past the front one. Example: from 0 to 480, the group at 0 goes to 540.
			if(playerPos.z 											> 200 + roadSide.transform.position.z)
			{
				roadSide.transform.position				= _activeRoadSideTileList[_activeRoadSideTileList.Count - 1].transform.position + new Vector3(0, 0, 60.0f);
				
				_activeRoadSideTileList.Remove(roadSide);
				_activeRoadSideTileList.Add(roadSide);
			}
		}

		if(_backgroundTheme == BackgroundManager.BackgroundTheme.JungleForest)
		{
			// Counts down in real frame time. After each flash the next comes 25 to 26 seconds
			// later.
			_thunderCoolTime										-= Time.deltaTime;
			if(_thunderCoolTime										< 0)
			{
				StartCoroutine(DelayThunder());	
				_thunderCoolTime										= 25.0f + Random.value * 1.0f;
			}
			
			// Rain fog stays 20 units ahead of the character on the road's centre line, while the
			// ripples follow the character's x and z at ground level.
			_rainFogEffect.transform.position 						=  new Vector3(0, 0.5f, playerPos.z + 20.0f);		
			_rippleEffect.transform.position						=  new Vector3(playerPos.x, 0, playerPos.z);
		}
		else if(_backgroundTheme == BackgroundManager.BackgroundTheme.SnowStorm)
		{
			_snowFogEffect.transform.position 						=  new Vector3(0, 1.0f, playerPos.z + 30.0f);
		}
		
		if(_backgroundTheme == BackgroundManager.BackgroundTheme.VolcanoTunnel)
		{
			// Lava fog sits 1 unit below the road and 20 units ahead of the character.
			_lavaTrackFogEffect.transform.position 					=  new Vector3(0, -1.0f, playerPos.z + 20.0f);	
		}
	}
}
