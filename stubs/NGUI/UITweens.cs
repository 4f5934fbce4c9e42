// Stand-in for the NGUI kit's tweens (UITweener, TweenAlpha, TweenScale) and its RealTime clock.
using UnityEngine;

// Time that runs on while the game is paused (timeScale 0).
public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

// Plays its value from 'from' to 'to' over duration seconds of real time, once, then switches itself off.
public abstract class UITweener : MonoBehaviour
{
	float _duration, _factor;

	protected abstract void OnUpdate(float factor);

	void Update()
	{
		_factor += (_duration > 0f ? 1f / _duration : 1000f) * RealTime.deltaTime;
		OnUpdate(Mathf.Clamp01(_factor));
		if (_duration == 0f || _factor > 1f) enabled = false;
	}

	// Readies the object's tween of type T (adding one if it has none) to play from the start; one of
	// no duration shows its end at once and stops.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp._factor = 0f;
		comp._duration = duration;
		comp.enabled = true;
		return comp;
	}

	protected void FinishIfInstant()
	{
		if (_duration > 0f) return;
		OnUpdate(1f);
		enabled = false;
	}
}

// Fades the object's widget or panel (else the first one below it).
public class TweenAlpha : UITweener
{
	float _from = 1f, _to = 1f;

	UIRect target
	{
		get
		{
			UIRect r = GetComponent<UIRect>();
			if (r == null) r = GetComponentInChildren<UIRect>();
			return r != null ? r : GetComponent<UIWidget>();
		}
	}

	float value
	{
		get { UIRect r = target; return r != null ? r.alpha : 1f; }
		set { UIRect r = target; if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(_from, _to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp._from = comp.value;
		comp._to = alpha;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenScale : UITweener
{
	Vector3 _from = Vector3.one, _to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = _from + (_to - _from) * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp._from = go.transform.localScale;
		comp._to = scale;
		comp.FinishIfInstant();
		return comp;
	}
}
