// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour. No renderer or physics; the frame loop is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string _name;
		internal bool _destroyed;
		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return Alive(a) == Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) Engine.DestroyLater(obj, t); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			// A child object marks its root here, so the whole tree survives, unlike Unity, which
			// accepts only root objects (or their components) and warns otherwise.
			if (go != null) go.transform.root.gameObject._dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }

		public static T FindObjectOfType<T>() where T : Object { return Engine.AllComponents().OfType<T>().FirstOrDefault(); }

		// Copies the asset-side state of this object onto a fresh clone (Instantiate).
		internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroy;
		internal bool _inScene;
		// A placeholder stands for scene or prefab content that is not shipped (see README.md).
		public bool isPlaceholder;
		Transform _transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			_inScene = inScene;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (inScene) Engine.AddRoot(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return _inScene && !_destroyed && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) Engine.HierarchyActiveChanged(this, !was);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c._gameObject = this;
			_components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			// On a placeholder, a missing concrete component is created and returned through
			// Engine.AddToPlaceholder, where Unity would give null.
			if (isPlaceholder && !type.IsAbstract && typeof(Component).IsAssignableFrom(type)) return Engine.AddToPlaceholder(this, type);
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in _components) if (!c._destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component { return _components.Where(c => !c._destroyed).OfType<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !_activeSelf) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in _transform._children.ToArray()) child.gameObject.Collect(list, includeInactive);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}

		// Finds an active object by name, or by a path from a root ("UI Root/QuickStartButton").
		public static GameObject Find(string path)
		{
			// A leading slash is trimmed off, so "/Hand" searches every depth like "Hand", unlike
			// Unity, where a leading slash matches only an object with no parent.
			string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject root in Engine.Roots())
			{
				if (!root.activeInHierarchy) continue;
				if (parts.Length == 1)
				{
					GameObject found = FindByName(root, parts[0]);
					if (found != null) return found;
				}
				else if (root.name == parts[0])
				{
					Transform t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}
		static GameObject FindByName(GameObject go, string name)
		{
			if (!go.activeInHierarchy) return null;
			if (go.name == name) return go;
			foreach (Transform child in go._transform._children.ToArray())
			{
				GameObject found = FindByName(child.gameObject, name);
				if (found != null) return found;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return _gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return _gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }

		public Animation animation { get { return _gameObject.animation; } }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
		public Collider collider { get { return _gameObject.collider; } }
		public AudioSource audio { get { return _gameObject.audio; } }
		public Light light { get { return _gameObject.light; } }
		public Camera camera { get { return _gameObject.camera; } }
		public ParticleSystem particleSystem { get { return _gameObject.particleSystem; } }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy; } }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// A new parent keeps the world position and rotation, as the engine's does.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 pos = position; Quaternion rot = rotation;
				bool wasActive = _gameObject.activeInHierarchy;
				if (_parent != null) _parent._children.Remove(this);
				else Engine.RemoveRoot(_gameObject);
				_parent = value;
				if (value != null) { value._children.Add(this); _gameObject._inScene = value._gameObject._inScene; }
				else if (_gameObject._inScene) Engine.AddRoot(_gameObject);
				// Only world position and rotation are kept, and localScale is left unchanged,
				// unlike Unity, which also adjusts localScale so that the world scale stays the
				// same under the new parent.
				position = pos; rotation = rot;
				if (wasActive != _gameObject.activeInHierarchy) Engine.HierarchyActiveChanged(_gameObject, !wasActive);
			}
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }
		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

		// Finds a child by a path of names. On a placeholder a missing child is made, as a placeholder.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = t._children.FirstOrDefault(c => c.name == part && !c._gameObject._destroyed);
				if (next == null)
				{
					if (!t._gameObject.isPlaceholder) return null;
					next = Engine.NewPlaceholder(part, false, t).transform;
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		// In the object's own space, as the engine's defaults are.
		public void Translate(Vector3 d) { position += rotation * d; }
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
	}

	public class Coroutine
	{
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal MonoBehaviour _owner;
		internal string _methodName;
		internal float _waitUntil = -1;
		internal bool _done;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started;
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in _coroutines) if (c._methodName == methodName) c._done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine._done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in _coroutines) c._done = true; }
	}
}
