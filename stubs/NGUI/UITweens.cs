// Stand-in for the NGUI kit's tweens (UITweener, TweenAlpha, TweenScale) and its RealTime clock.
using System.Collections.Generic;
using UnityEngine;

// Time that runs on while the game is paused (timeScale 0).
public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

// Plays its value from 'from' to 'to' over duration seconds (after delay), once, looping or
// ping-ponging; a tween played once switches itself off at the end and calls onFinished.
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay, duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool _started;
	float _startTime, _factor, _direction = 1f;

	protected abstract void OnUpdate(float factor);

	void Update()
	{
		float time = ignoreTimeScale ? RealTime.time : Time.time;
		if (!_started)
		{
			_started = true;
			_startTime = time + delay;
		}
		if (time < _startTime) return;
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		_factor += (duration > 0f ? 1f / duration : 1000f) * _direction * delta;
		if (style == Style.Loop && _factor > 1f)
			_factor -= Mathf.FloorToInt(_factor);
		else if (style == Style.PingPong && (_factor > 1f || _factor < 0f))
		{
			_factor = _factor > 1f ? 1f - (_factor - Mathf.FloorToInt(_factor)) : -_factor - Mathf.FloorToInt(-_factor);
			_direction = -_direction;
		}
		if (style == Style.Once && (duration == 0f || _factor > 1f || _factor < 0f))
		{
			OnUpdate(Mathf.Clamp01(_factor));
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else OnUpdate(_factor);
	}

	// Readies the object's tween of type T (adding one if it has none) to play once from the start.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp._started = false;
		comp._factor = 0f;
		comp._direction = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	// A tween of no duration shows its end at once and stops.
	protected void FinishIfInstant()
	{
		if (duration > 0f) return;
		OnUpdate(1f);
		enabled = false;
	}
}

// Fades the object's widget or panel (else the first one below it).
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	UIRect target
	{
		get
		{
			UIRect r = GetComponent<UIRect>();
			if (r == null) r = GetComponentInChildren<UIRect>();
			return r != null ? r : GetComponent<UIWidget>();
		}
	}

	public float value
	{
		get { UIRect r = target; return r != null ? r.alpha : 1f; }
		set { UIRect r = target; if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor) { value = from + (to - from) * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		comp.FinishIfInstant();
		return comp;
	}
}
