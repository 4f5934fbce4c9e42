// Stand-in for the NGUI kit's controls and events (UIEventListener, EventDelegate, UIButton, UISlider,
// UIScrollBar, UIInput, UIScrollView, SpringPanel). The UI camera's part (which object a touch hits)
// is the host's: it sends the messages (OnPress, OnClick, OnDrag, ...) that these receive.
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	// Set by code at run time, never part of a copy (as the engine's serialisation leaves them out).
	[System.NonSerialized] public VoidDelegate onClick, onDoubleClick;
	[System.NonSerialized] public BoolDelegate onPress;
	[System.NonSerialized] public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback _callback;

	public EventDelegate(Callback callback) { _callback = callback; }

	// Adds the callback once; adding it again returns the one already there.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
			if (d._callback == callback) return d;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	internal static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d._callback();
	}
}

public class UIButton : MonoBehaviour
{
	[SerializeField] string _normalSprite;
	[SerializeField] Color _defaultColor = Color.white;

	// As in the kit, a disabled button is one whose collider is off, so the UI camera's touches miss it.
	public bool isEnabled
	{
		get
		{
			Collider c = collider;
			return enabled && (c == null || c.enabled);
		}
		set
		{
			Collider c = collider;
			if (c != null) c.enabled = value;
			else enabled = value;
		}
	}

	// The sprite the button shows; setting it shows it on the button's own sprite.
	public string normalSprite
	{
		get { return _normalSprite; }
		set
		{
			_normalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public Color defaultColor
	{
		get { return _defaultColor; }
		set
		{
			_defaultColor = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.color = value;
		}
	}
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float _value = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	// A change (clamped to 0..1) tells the onChange listeners while the slider is active.
	public float value
	{
		get { return _value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == _value) return;
			_value = v;
			if (isActiveAndEnabled) EventDelegate.Execute(onChange);
		}
	}

	public UIWidget backgroundWidget { get { return Part("Background"); } }
	public UIWidget foregroundWidget { get { return Part("Foreground"); } }

	// As in the kit, the listeners hear the starting value once; dragging the thumb moves the value
	// by the drag over the bar's length.
	void Start()
	{
		EventDelegate.Execute(onChange);
		Transform thumb = transform.Find("Thumb");
		if (thumb != null) UIEventListener.Get(thumb.gameObject).onDrag += DragThumb;
	}

	void DragThumb(GameObject go, Vector2 delta) { value += delta.x / Mathf.Max(1f, backgroundWidget.localSize.x); }

	UIWidget Part(string childName)
	{
		Transform t = transform.Find(childName);
		if (t == null)
		{
			t = new GameObject(childName).transform;
			t.parent = transform;
		}
		UIWidget w = t.GetComponent<UIWidget>();
		return w != null ? w : t.gameObject.AddComponent<UISprite>();
	}
}

public class UIScrollBar : UISlider { }

public class UIInput : MonoBehaviour { }

// Moves its panel's content: the transform one way and the panel's clip offset the other, so the
// clipped area stays in place.
public class UIScrollView : MonoBehaviour
{
	Vector3 _startPosition;
	Vector2 _startClipOffset;

	public bool isDragging { get; private set; }

	UIPanel panel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p : gameObject.AddComponent<UIPanel>();
		}
	}

	void Awake()
	{
		_startPosition = transform.localPosition;
		_startClipOffset = panel.clipOffset;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		panel.clipOffset -= (Vector2)relative;
	}

	// Back to where the view started.
	public void ResetPosition()
	{
		DisableSpring();
		transform.localPosition = _startPosition;
		panel.clipOffset = _startClipOffset;
	}

	// The wheel: a negative amount scrolls the content up, 100 units per unit of scroll.
	public void Scroll(float delta)
	{
		DisableSpring();
		MoveRelative(new Vector3(0f, -delta * 100f, 0f));
	}

	void OnPress(bool pressed)
	{
		isDragging = pressed;
		if (pressed) DisableSpring();
	}

	void OnDrag(Vector2 delta) { MoveRelative(delta); }

	void DisableSpring()
	{
		foreach (SpringPanel s in GetComponents<SpringPanel>()) s.enabled = false;
	}
}

// Springs its object's local position to the target in real time, moving the panel's clip offset
// the other way, and switches itself off on arrival.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	const float Strength = 10f;

	void Update()
	{
		float delta = Mathf.Min(RealTime.deltaTime, 1f);
		Vector3 before = transform.localPosition;
		// The kit's spring: a lerp by Strength/1000 for each millisecond.
		Vector3 after = before + (target - before) * (1f - Mathf.Pow(1f - 0.001f * Strength, Mathf.RoundToInt(delta * 1000f)));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		foreach (UIPanel p in GetComponents<UIPanel>()) p.clipOffset -= (Vector2)(after - before);
	}
}
