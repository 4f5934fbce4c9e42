using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds. Effects are clips from Resources loaded onto AudioSources under a
/// name (2D ones under this object, 3D ones on the transform they follow) and played by that
/// name. The music (BGM) sources are kept in a list and played by index. The BGM and SFX volumes
/// start from the saved settings (GameDataManager) and are applied to every source.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private static AudioManager					_sharedInstance				= null;

	public float								_bgmVolume					= 0.5f;
	
	private float								_sfxVolume					= 0.5f;
	
	private bool								_isMute						= false;

	// Named effect sources, with the volume each was added with (scaled by _sfxVolume when set).
	private Dictionary<string, AudioSource>		_audioSourceDic				= new Dictionary<string, AudioSource>();
	private Dictionary<string, float>			_audioVolumeDic				= new Dictionary<string, float>();

	private List<AudioSource>					_bgmSourceList				= new List<AudioSource>();
	private List<AudioSource>					_pausedBgmList				= new List<AudioSource>();
	private Dictionary<AudioSource, Coroutine>	_bgmFadeDic					= new Dictionary<AudioSource, Coroutine>();

	// Plays the one-shot 2D sounds of PlaySimpleSound.
	private AudioSource							_simpleAudioSource;

	/// <summary>
	/// Made on first use and kept across scene loads.
	/// </summary>
	public static AudioManager GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject obj = new GameObject("AudioManager");
			_sharedInstance = obj.AddComponent<AudioManager>();
			
			DontDestroyOnLoad(obj);
		}
		
		return _sharedInstance;
	}

	void Awake()
	{
		_bgmVolume = GameDataManager.GetBGM_Volume();
		_sfxVolume = GameDataManager.GetSFX_Volume();
		
		_simpleAudioSource = gameObject.AddComponent<AudioSource>();
		_simpleAudioSource.playOnAwake = false;
	}

	AudioClip LoadClip(string path)
	{
		return Resources.Load(path, typeof(AudioClip)) as AudioClip;
	}

	/// <summary>
	/// Returns the live source of that name, or null when none was added or it was destroyed with
	/// its scene.
	/// </summary>
	AudioSource GetAudioSource(string name)
	{
		AudioSource source;
		if(_audioSourceDic.TryGetValue(name, out source) && source != null)
		{
			return source;
		}
		
		return null;
	}

	void SetAudioSource(AudioSource source, string path, string name, float volume, bool isLoop)
	{
		source.clip = LoadClip(path);
		source.loop = isLoop;
		source.playOnAwake = false;
		source.volume = volume * _sfxVolume;
		
		_audioSourceDic[name] = source;
		_audioVolumeDic[name] = volume;
	}

	/// <summary>
	/// A 2D effect, kept under this object across scene loads. Adding a name again reloads its
	/// source.
	/// </summary>
	public void Add2DAudioClip(string path, string name, float volume = 1f, bool isLoop = false)
	{
		AudioSource source = GetAudioSource(name);
		if(source == null)
		{
			GameObject obj = new GameObject(name);
			obj.transform.parent = transform;
			source = obj.AddComponent<AudioSource>();
		}
		
		SetAudioSource(source, path, name, volume, isLoop);
	}

	/// <summary>
	/// A 3D effect that follows parent, heard up to maxDistance. It goes with parent when parent
	/// is destroyed.
	/// </summary>
	public void Add3DAudioClip(string path, string name, Transform parent, float volume, float maxDistance, bool isLoop)
	{
		AudioSource source = GetAudioSource(name);
		if(source == null)
		{
			source = new GameObject(name).AddComponent<AudioSource>();
		}
		
		source.transform.parent = parent;
		source.transform.localPosition = Vector3.zero;
		source.maxDistance = maxDistance;
		
		SetAudioSource(source, path, name, volume, isLoop);
	}

	/// <summary>
	/// A name that was never added (or whose source is gone) plays nothing.
	/// </summary>
	public void PlayAudioSource(string name)
	{
		AudioSource source = GetAudioSource(name);
		if(source != null)
		{
			source.Play();
		}
	}

	public void StopAudioSource(string name)
	{
		AudioSource source = GetAudioSource(name);
		if(source != null)
		{
			source.Stop();
		}
	}

	/// <summary>
	/// Plays a clip once in 2D. With isAbsoluteVolume the volume is used as given (the sound
	/// settings preview plays at the slider's value); otherwise it is scaled by the SFX volume.
	/// </summary>
	public void PlaySimpleSound(string path, float volume, bool isAbsoluteVolume)
	{
		_simpleAudioSource.PlayOneShot(LoadClip(path), isAbsoluteVolume ? volume : volume * _sfxVolume);
	}

	/// <summary>
	/// Plays a clip once at position, at the SFX volume, from an object that is destroyed when the
	/// clip ends.
	/// </summary>
	public void PlaySimple3DSound(string path, Vector3 position)
	{
		GameObject obj = new GameObject("SimpleSound");
		obj.transform.position = position;
		
		AudioSource source = obj.AddComponent<AudioSource>();
		source.clip = LoadClip(path);
		source.volume = _sfxVolume;
		source.Play();
		
		Destroy(obj, source.clip.length);
	}

	/// <summary>
	/// Music sources belong to the scene that adds them: they are not kept across scene loads, so
	/// each scene's list starts at index 0. Returns the source, at the BGM volume and not playing.
	/// </summary>
	public AudioSource AddBgmAudioClip(string path, bool isLoop)
	{
		_bgmSourceList.RemoveAll(source => source == null);
		
		AudioSource bgmSource = new GameObject("BGM").AddComponent<AudioSource>();
		bgmSource.clip = LoadClip(path);
		bgmSource.loop = isLoop;
		bgmSource.playOnAwake = false;
		bgmSource.volume = _bgmVolume;
		bgmSource.mute = _isMute;
		
		_bgmSourceList.Add(bgmSource);
		
		return bgmSource;
	}

	/// <summary>
	/// Stops and removes every music source.
	/// </summary>
	public void RemoveBgmAudioClip()
	{
		foreach(AudioSource source in _bgmSourceList)
		{
			StopBgmFade(source);
			if(source != null)
			{
				source.Stop();
				Destroy(source.gameObject);
			}
		}
		
		_bgmSourceList.Clear();
		_pausedBgmList.Clear();
	}

	public void PlayBGM(int index)
	{
		AudioSource source = _bgmSourceList[index];
		StopBgmFade(source);
		source.volume = _bgmVolume;
		source.Play();
	}

	/// <summary>
	/// Plays the source from silence, rising to the BGM volume over fadeTime seconds. Returns it
	/// so the caller can seek.
	/// </summary>
	public AudioSource PlayBgmWithFadeIn(int index, float fadeTime)
	{
		AudioSource source = _bgmSourceList[index];
		source.volume = 0f;
		source.Play();
		StartBgmFade(source, true, fadeTime);
		
		return source;
	}

	/// <summary>
	/// Lowers the source from its volume to silence over fadeTime seconds, then stops it.
	/// </summary>
	public void BgmFadeOut(int index, float fadeTime)
	{
		StartBgmFade(_bgmSourceList[index], false, fadeTime);
	}

	/// <summary>
	/// Pauses the music sources that are playing. A second call before ResumeBGM keeps the first
	/// call's list.
	/// </summary>
	public void PauseBGM()
	{
		foreach(AudioSource source in _bgmSourceList)
		{
			if(source != null && source.isPlaying && !_pausedBgmList.Contains(source))
			{
				source.Pause();
				_pausedBgmList.Add(source);
			}
		}
	}

	public void ResumeBGM()
	{
		foreach(AudioSource source in _pausedBgmList)
		{
			if(source != null)
			{
				source.Play();
			}
		}
		
		_pausedBgmList.Clear();
	}

	public void SetBgmVolume(float volume)
	{
		_bgmVolume = volume;
		
		foreach(AudioSource source in _bgmSourceList)
		{
			if(source != null)
			{
				source.volume = volume;
			}
		}
	}

	public void SetSfxVolume(float volume)
	{
		_sfxVolume = volume;
		
		foreach(KeyValuePair<string, AudioSource> pair in _audioSourceDic)
		{
			if(pair.Value != null)
			{
				pair.Value.volume = _audioVolumeDic[pair.Key] * volume;
			}
		}
	}

	/// <summary>
	/// Mutes the music, e.g. while the device's own music player is playing.
	/// </summary>
	public void SetMute(bool isMute)
	{
		_isMute = isMute;
		
		foreach(AudioSource source in _bgmSourceList)
		{
			if(source != null)
			{
				source.mute = isMute;
			}
		}
	}

	void StartBgmFade(AudioSource source, bool isFadeIn, float fadeTime)
	{
		StopBgmFade(source);
		_bgmFadeDic[source] = StartCoroutine(BgmFadeCoroutine(source, isFadeIn, fadeTime));
	}

	void StopBgmFade(AudioSource source)
	{
		Coroutine fade;
		if(_bgmFadeDic.TryGetValue(source, out fade))
		{
			StopCoroutine(fade);
			_bgmFadeDic.Remove(source);
		}
	}

	/// <summary>
	/// Runs on the real clock, so a fade keeps its length whatever Time.timeScale is. A fade-in
	/// follows the BGM volume if it changes meanwhile.
	/// </summary>
	IEnumerator BgmFadeCoroutine(AudioSource source, bool isFadeIn, float fadeTime)
	{
		float startVolume = source.volume;
		float time = 0f;
		
		while(time < fadeTime)
		{
			float rate = time / fadeTime;
			source.volume = isFadeIn ? _bgmVolume * rate : startVolume * (1f - rate);
			
			yield return null;
			
			if(source == null)
			{
				yield break;
			}
			
			time += RealTime.deltaTime;
		}
		
		_bgmFadeDic.Remove(source);
		
		if(isFadeIn)
		{
			source.volume = _bgmVolume;
		}
		else
		{
			source.volume = 0f;
			source.Stop();
		}
	}
}
