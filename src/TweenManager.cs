using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Eases an object's position, scale or rotation, and Time.timeScale, the fog colour and the
/// ambient light, from a start to a target over a duration. Each tween runs as a coroutine on this
/// object and calls the handler passed, with its parameter, when it ends.
/// </summary>
public class TweenManager : MonoBehaviour
{
	public enum EaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutQuart,
		EaseInOutQuart,
		EaseInQuint,
		EaseOutQuint,
		EaseOutSine,
		EaseOutBack,
		EaseOutBounce
	}

	private static TweenManager						_sharedInstance			= null;

	private static int								_tweenId				= 0;

	// Each object has at most one running tween of each kind, by id: a tween that starts takes
	// the object over, and the one it replaces, or one that is stopped, ends without its handler.
	private Dictionary<GameObject, int>				_positionTweenDic		= new Dictionary<GameObject, int>();
	private Dictionary<GameObject, int>				_scaleTweenDic			= new Dictionary<GameObject, int>();
	private Dictionary<GameObject, int>				_rotationTweenDic		= new Dictionary<GameObject, int>();

	// Tweens waiting out their delay, by id, with their object and kind. A stop cancels these too.
	private Dictionary<int, KeyValuePair<GameObject, Dictionary<GameObject, int>>>	_delayedTweenDic	= new Dictionary<int, KeyValuePair<GameObject, Dictionary<GameObject, int>>>();

	/// <summary>
	/// Made on first use and kept across scene loads.
	/// </summary>
	public static TweenManager GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject obj = new GameObject("TweenManager");
			_sharedInstance = obj.AddComponent<TweenManager>();
			
			DontDestroyOnLoad(obj);
		}
		
		return _sharedInstance;
	}

	#region Position

	/// <summary>
	/// Moves obj from where it is to target: its localPosition when isLocal, else its position.
	/// </summary>
	public void PositionEase(GameObject obj, EaseType type, Vector3 target, float duration, bool isLocal = false, bool isIgnoreTimeScale = false, EventHandler hdr = null, object param = null)
	{
		StartPositionTween(obj, type, false, Vector3.zero, target, duration, 0f, isLocal, isIgnoreTimeScale, hdr, param);
	}

	/// <summary>
	/// Puts obj at start, then moves it to target.
	/// </summary>
	public void PositionEase(GameObject obj, EaseType type, Vector3 start, Vector3 target, float duration, bool isLocal = false, bool isIgnoreTimeScale = false, EventHandler hdr = null, object param = null)
	{
		StartPositionTween(obj, type, true, start, target, duration, 0f, isLocal, isIgnoreTimeScale, hdr, param);
	}

	/// <summary>
	/// As PositionEase, after delay seconds. A tween already running on obj goes on until then.
	/// </summary>
	public void PositionEaseDelay(GameObject obj, EaseType type, Vector3 target, float duration, float delay, bool isLocal = false, bool isIgnoreTimeScale = false, EventHandler hdr = null)
	{
		StartPositionTween(obj, type, false, Vector3.zero, target, duration, delay, isLocal, isIgnoreTimeScale, hdr, null);
	}

	public void PositionEaseDelay(GameObject obj, EaseType type, Vector3 start, Vector3 target, float duration, float delay)
	{
		StartPositionTween(obj, type, true, start, target, duration, delay, false, false, null, null);
	}

	/// <summary>
	/// Stops obj's position tween where it is, and any still waiting on its delay.
	/// </summary>
	public void PositionEaseStop(GameObject obj)
	{
		StopTween(_positionTweenDic, obj);
	}

	void StartPositionTween(GameObject obj, EaseType type, bool hasStart, Vector3 start, Vector3 target, float duration, float delay, bool isLocal, bool isIgnoreTimeScale, EventHandler hdr, object param)
	{
		Transform tr = obj.transform;
		
		StartTween(_positionTweenDic, obj, delay, duration, isIgnoreTimeScale, hdr, param,
			delegate()
			{
				if(!hasStart)
				{
					start = isLocal ? tr.localPosition : tr.position;
				}
			},
			delegate(float rate)
			{
				Vector3 position = EaseVector(type, start, target, rate);
				if(isLocal)
				{
					tr.localPosition = position;
				}
				else
				{
					tr.position = position;
				}
			});
	}

	#endregion

	#region Scale

	/// <summary>
	/// Eases obj's localScale from what it is to target.
	/// </summary>
	public void ScaleEase(GameObject obj, EaseType type, Vector3 target, float duration, bool isIgnoreTimeScale = false, EventHandler hdr = null)
	{
		StartScaleTween(obj, type, false, Vector3.zero, target, duration, 0f, isIgnoreTimeScale, hdr);
	}

	public void ScaleEase(GameObject obj, EaseType type, Vector3 start, Vector3 target, float duration, bool isIgnoreTimeScale = false, EventHandler hdr = null)
	{
		StartScaleTween(obj, type, true, start, target, duration, 0f, isIgnoreTimeScale, hdr);
	}

	public void ScaleEaseDelay(GameObject obj, EaseType type, Vector3 target, float duration, float delay)
	{
		StartScaleTween(obj, type, false, Vector3.zero, target, duration, delay, false, null);
	}

	public void ScaleEaseStop(GameObject obj)
	{
		StopTween(_scaleTweenDic, obj);
	}

	void StartScaleTween(GameObject obj, EaseType type, bool hasStart, Vector3 start, Vector3 target, float duration, float delay, bool isIgnoreTimeScale, EventHandler hdr)
	{
		Transform tr = obj.transform;
		
		StartTween(_scaleTweenDic, obj, delay, duration, isIgnoreTimeScale, hdr, obj,
			delegate()
			{
				if(!hasStart)
				{
					start = tr.localScale;
				}
			},
			delegate(float rate)
			{
				tr.localScale = EaseVector(type, start, target, rate);
			});
	}

	#endregion

	#region Rotation

	/// <summary>
	/// Turns obj from its rotation to target (localRotation when isLocal) along the shortest arc.
	/// </summary>
	public void RotationEase(GameObject obj, EaseType type, Quaternion target, float duration, bool isLocal = false, bool isIgnoreTimeScale = false, EventHandler hdr = null)
	{
		RotationEaseDelay(obj, type, target, duration, 0f, isLocal, isIgnoreTimeScale, hdr);
	}

	public void RotationEaseDelay(GameObject obj, EaseType type, Quaternion target, float duration, float delay, bool isLocal = false, bool isIgnoreTimeScale = false, EventHandler hdr = null)
	{
		Transform tr = obj.transform;
		Quaternion start = Quaternion.identity;
		
		StartTween(_rotationTweenDic, obj, delay, duration, isIgnoreTimeScale, hdr, obj,
			delegate()
			{
				start = isLocal ? tr.localRotation : tr.rotation;
			},
			delegate(float rate)
			{
				Quaternion rotation = Quaternion.Slerp(start, target, Ease(type, 0f, 1f, rate));
				if(isLocal)
				{
					tr.localRotation = rotation;
				}
				else
				{
					tr.rotation = rotation;
				}
			});
	}

	#endregion

	#region Global values

	/// <summary>
	/// Eases Time.timeScale from start to target on the real clock.
	/// </summary>
	public void TimeScaleEase(EaseType type, float start, float target, float duration)
	{
		StartTween(null, null, 0f, duration, true, null, null, null,
			delegate(float rate)
			{
				Time.timeScale = Ease(type, start, target, rate);
			});
	}

	public void FogEase(EaseType type, Color start, Color target, float duration)
	{
		StartTween(null, null, 0f, duration, false, null, null, null,
			delegate(float rate)
			{
				RenderSettings.fogColor = EaseColor(type, start, target, rate);
			});
	}

	public void AmbientLightEase(EaseType type, Color start, Color target, float duration)
	{
		StartTween(null, null, 0f, duration, false, null, null, null,
			delegate(float rate)
			{
				RenderSettings.ambientLight = EaseColor(type, start, target, rate);
			});
	}

	#endregion

	#region Tween runner

	void StartTween(Dictionary<GameObject, int> tweenDic, GameObject obj, float delay, float duration, bool isIgnoreTimeScale, EventHandler hdr, object param, System.Action begin, System.Action<float> step)
	{
		int id = ++_tweenId;
		
		if(tweenDic != null && delay > 0f)
		{
			_delayedTweenDic[id] = new KeyValuePair<GameObject, Dictionary<GameObject, int>>(obj, tweenDic);
		}
		
		StartCoroutine(TweenCoroutine(tweenDic, obj, id, delay, duration, isIgnoreTimeScale, hdr, param, begin, step));
	}

	void StopTween(Dictionary<GameObject, int> tweenDic, GameObject obj)
	{
		tweenDic.Remove(obj);
		
		List<int> delayedIds = new List<int>();
		foreach(KeyValuePair<int, KeyValuePair<GameObject, Dictionary<GameObject, int>>> pair in _delayedTweenDic)
		{
			if(pair.Value.Key == obj && pair.Value.Value == tweenDic)
			{
				delayedIds.Add(pair.Key);
			}
		}
		
		foreach(int id in delayedIds)
		{
			_delayedTweenDic.Remove(id);
		}
	}

	float GetDeltaTime(bool isIgnoreTimeScale)
	{
		return isIgnoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
	}

	/// <summary>
	/// Waits out the delay, takes the object over, then applies the eased value each frame, from
	/// rate 0 on the first frame to exactly the target at the end, when the handler is called.
	/// A tween of an object stops if the object is destroyed or another tween takes it over.
	/// </summary>
	IEnumerator TweenCoroutine(Dictionary<GameObject, int> tweenDic, GameObject obj, int id, float delay, float duration, bool isIgnoreTimeScale, EventHandler hdr, object param, System.Action begin, System.Action<float> step)
	{
		float time = 0f;
		
		if(delay > 0f)
		{
			while(time < delay)
			{
				yield return null;
				time += GetDeltaTime(isIgnoreTimeScale);
			}
			
			if(tweenDic != null && !_delayedTweenDic.Remove(id))
			{
				yield break;
			}
			
			time = 0f;
		}
		
		if(tweenDic != null)
		{
			if(obj == null)
			{
				yield break;
			}
			
			tweenDic[obj] = id;
		}
		
		if(begin != null)
		{
			begin();
		}
		
		while(true)
		{
			float rate = (duration > 0f) ? Mathf.Clamp01(time / duration) : 1f;
			step(rate);
			
			if(rate >= 1f)
			{
				break;
			}
			
			yield return null;
			time += GetDeltaTime(isIgnoreTimeScale);
			
			if(tweenDic != null && (obj == null || !IsCurrentTween(tweenDic, obj, id)))
			{
				yield break;
			}
		}
		
		if(tweenDic != null)
		{
			tweenDic.Remove(obj);
		}
		
		if(hdr != null)
		{
			hdr(param);
		}
	}

	bool IsCurrentTween(Dictionary<GameObject, int> tweenDic, GameObject obj, int id)
	{
		int currentId;
		return tweenDic.TryGetValue(obj, out currentId) && currentId == id;
	}

	#endregion

	#region Easing

	static float Ease(EaseType type, float start, float end, float value)
	{
		switch(type)
		{
		case EaseType.EaseInQuad:		return easeInQuad(start, end, value);
		case EaseType.EaseOutQuad:		return easeOutQuad(start, end, value);
		case EaseType.EaseInOutQuad:	return easeInOutQuad(start, end, value);
		case EaseType.EaseOutQuart:		return easeOutQuart(start, end, value);
		case EaseType.EaseInOutQuart:	return easeInOutQuart(start, end, value);
		case EaseType.EaseInQuint:		return easeInQuint(start, end, value);
		case EaseType.EaseOutQuint:		return easeOutQuint(start, end, value);
		case EaseType.EaseOutSine:		return easeOutSine(start, end, value);
		case EaseType.EaseOutBack:		return easeOutBack(start, end, value);
		case EaseType.EaseOutBounce:	return easeOutBounce(start, end, value);
		default:						return linear(start, end, value);
		}
	}

	static Vector3 EaseVector(EaseType type, Vector3 start, Vector3 end, float value)
	{
		return new Vector3(Ease(type, start.x, end.x, value), Ease(type, start.y, end.y, value), Ease(type, start.z, end.z, value));
	}

	static Color EaseColor(EaseType type, Color start, Color end, float value)
	{
		return new Color(Ease(type, start.r, end.r, value), Ease(type, start.g, end.g, value),
			Ease(type, start.b, end.b, value), Ease(type, start.a, end.a, value));
	}

	// The functions below take value as a fraction, usually 0 to 1, and return the eased value
	// from start (at 0) to end (at 1). They do not clamp value.

	public static float linear(float start, float end, float value)
	{
		return start + (end - start) * value;
	}

	public static float easeInQuad(float start, float end, float value)
	{
		end -= start;
		return end * value * value + start;
	}

	public static float easeOutQuad(float start, float end, float value)
	{
		end -= start;
		return -end * value * (value - 2f) + start;
	}

	public static float easeInOutQuad(float start, float end, float value)
	{
		end -= start;
		value *= 2f;
		if(value < 1f)
		{
			return end * 0.5f * value * value + start;
		}
		value -= 1f;
		return -end * 0.5f * (value * (value - 2f) - 1f) + start;
	}

	public static float easeInQuart(float start, float end, float value)
	{
		end -= start;
		return end * value * value * value * value + start;
	}

	public static float easeOutQuart(float start, float end, float value)
	{
		end -= start;
		value -= 1f;
		return -end * (value * value * value * value - 1f) + start;
	}

	public static float easeInOutQuart(float start, float end, float value)
	{
		end -= start;
		value *= 2f;
		if(value < 1f)
		{
			return end * 0.5f * value * value * value * value + start;
		}
		value -= 2f;
		return -end * 0.5f * (value * value * value * value - 2f) + start;
	}

	static float easeInQuint(float start, float end, float value)
	{
		end -= start;
		return end * value * value * value * value * value + start;
	}

	public static float easeOutQuint(float start, float end, float value)
	{
		end -= start;
		value -= 1f;
		return end * (value * value * value * value * value + 1f) + start;
	}

	public static float easeInSine(float start, float end, float value)
	{
		end -= start;
		return -end * Mathf.Cos(value * Mathf.PI * 0.5f) + end + start;
	}

	static float easeOutSine(float start, float end, float value)
	{
		end -= start;
		return end * Mathf.Sin(value * Mathf.PI * 0.5f) + start;
	}

	// Overshoots the end by about 10% before settling on it.
	static float easeOutBack(float start, float end, float value)
	{
		const float overshoot = 1.70158f;
		end -= start;
		value -= 1f;
		return end * (value * value * ((overshoot + 1f) * value + overshoot) + 1f) + start;
	}

	static float easeOutBounce(float start, float end, float value)
	{
		end -= start;
		if(value < 1f / 2.75f)
		{
			return end * (7.5625f * value * value) + start;
		}
		if(value < 2f / 2.75f)
		{
			value -= 1.5f / 2.75f;
			return end * (7.5625f * value * value + 0.75f) + start;
		}
		if(value < 2.5f / 2.75f)
		{
			value -= 2.25f / 2.75f;
			return end * (7.5625f * value * value + 0.9375f) + start;
		}
		value -= 2.625f / 2.75f;
		return end * (7.5625f * value * value + 0.984375f) + start;
	}

	#endregion
}
