// Stand-in for the Unity engine's player loop (UnityEngine): the scene's objects, the MonoBehaviour
// lifecycle, coroutines, messages, Instantiate/Destroy, scene loading from the host's scene
// table, and physics contacts delivered as messages. The host and the tests drive it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		// The host's scene table: scene name -> builds that scene's root objects.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		// Each exception thrown by the game's code during a frame (logged, as the engine does).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested;

		static readonly List<GameObject> _roots = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Component> _engineComponents = new List<Component>();
		static List<MonoBehaviour> _suspended;
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> _nextFrame = new List<Action>();
		static string _pendingScene;
		static AsyncOperation _pendingOperation;

		// Empties the scene and the clock (a new start, for the tests).
		public static void Reset()
		{
			foreach (GameObject root in _roots.ToArray()) DestroyNow(root);
			_roots.Clear(); _behaviours.Clear(); _engineComponents.Clear(); _destroyQueue.Clear(); _nextFrame.Clear();
			Exceptions.Clear();
			_pendingScene = null; _pendingOperation = null; QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reload();
		}

		public static IEnumerable<GameObject> Roots() { return _roots.Where(r => !r._destroyed).ToArray(); }
		internal static IEnumerable<Component> AllComponents() { return _roots.ToArray().SelectMany(r => r.GetComponentsInChildren<Component>(true)); }
		internal static void AddRoot(GameObject go) { if (!_roots.Contains(go)) _roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { _roots.Remove(go); }

		// The host's table of the named nodes that a placeholder of the given name holds, for the game's
		// searches by name through a hierarchy (Find makes the others on demand).
		public static readonly Dictionary<string, string[]> PlaceholderNodes = new Dictionary<string, string[]>();

		internal static GameObject NewPlaceholder(string name, bool inScene, Transform parent)
		{
			GameObject go = new GameObject(name, inScene) { isPlaceholder = true };
			if (parent != null)
			{
				go.transform._parent = parent;
				go._inScene = parent._gameObject._inScene;
				parent._children.Add(go.transform);
			}
			string[] nodes;
			if (PlaceholderNodes.TryGetValue(name, out nodes))
				foreach (string node in nodes) go.transform.Find(node);
			return go;
		}

		// Makes a root object that stands for scene content that is not shipped (a placeholder).
		public static GameObject Placeholder(string name, params Type[] components)
		{
			GameObject go = NewPlaceholder(name, true, null);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		public static void NextFrame(Action action) { _nextFrame.Add(action); }

		// ---- lifecycle ----

		static readonly Dictionary<Tuple<Type, string>, MethodInfo> _methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			Tuple<Type, string> key = Tuple.Create(type, name + "/" + (arg == null ? "" : arg.GetType().Name));
			MethodInfo found;
			if (_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(All | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 0 || (p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))))
					{
						if (found == null || p.Length == 1) found = m;
					}
				}
			}
			_methods[key] = found;
			return found;
		}

		static bool Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name, arg);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(b, routine, null);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}
		static void Call(MonoBehaviour b, string name) { Call(b, name, null); }

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (!go._inScene) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) { if (c is IFrameUpdate) _engineComponents.Add(c); return; }
			_behaviours.Add(b);
			if (go.isPlaceholder) FillFields(b, go);
			if (_suspended != null) { _suspended.Add(b); return; }
			Activate(b);
		}

		// A placeholder had the component all along: it awakes even where its object is inactive now.
		internal static Component AddToPlaceholder(GameObject go, Type type)
		{
			Component c = go.AddComponent(type);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b._awoken && go._inScene && _suspended == null) { b._awoken = true; Call(b, "Awake"); }
			return c;
		}

		static void Activate(MonoBehaviour b)
		{
			if (b._destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b._awoken) { b._awoken = true; Call(b, "Awake"); }
			if (b._enabled && !b._destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b._destroyed || !go._inScene) continue;
				if (nowActive) Activate(b);
				else
				{
					if (b._enabled && b._awoken) Call(b, "OnDisable");
					b.StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform._children.ToArray())
				if (child.gameObject._activeSelf) HierarchyActiveChanged(child.gameObject, nowActive);
		}

		internal static void EnabledChanged(Behaviour c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.gameObject.activeInHierarchy || !b.gameObject._inScene) return;
			if (b._enabled) Activate(b);
			else if (b._awoken) Call(b, "OnDisable");
		}

		// Delivers a message to each script of the object; true when one has the method.
		internal static bool Send(GameObject go, string method, object value)
		{
			if (go._destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b._destroyed && Call(b, method, value)) received = true;
			}
			return received;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { _owner = owner, _methodName = methodName };
			c._stack.Push(routine);
			// On an inactive object the routine is dropped silently and is marked done; Unity logs
			// an error that the coroutine could not be started.
			if (!owner.gameObject.activeInHierarchy) { c._done = true; return c; }
			owner._coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			while (!c._done)
			{
				IEnumerator top = c._stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c._done = true; return; }
				if (c._done) return;
				if (!more)
				{
					c._stack.Pop();
					if (c._stack.Count == 0) { c._done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is WaitForSeconds) c._waitUntil = Time.time + ((WaitForSeconds)y)._seconds;
				else if (y is IEnumerator) { c._stack.Push((IEnumerator)y); continue; }
				else if (y is Coroutine) c._stack.Push(WaitFor(() => ((Coroutine)y)._done));
				else if (y is AsyncOperation) c._stack.Push(WaitFor(() => ((AsyncOperation)y).isDone));
				return;
			}
		}

		static IEnumerator WaitFor(Func<bool> done)
		{
			while (!done()) yield return null;
		}

		// ---- the frame ----

		public static void Play(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds / FrameTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		public static void Frame()
		{
			Time.Advance();
			Action[] posted = _nextFrame.ToArray();
			_nextFrame.Clear();
			foreach (Action a in posted)
			{
				try { a(); } catch (Exception e) { Report(e); }
			}

			for (int guard = 0; guard < 10; guard++)
			{
				MonoBehaviour[] toStart = Live().Where(b => !b._started && b._awoken && b._enabled).ToArray();
				if (toStart.Length == 0) break;
				foreach (MonoBehaviour b in toStart)
				{
					if (b._started || !b.isActiveAndEnabled) continue;
					b._started = true;
					Call(b, "Start");
				}
			}
			// Each frame here is exactly 1/60 s, and FixedUpdate runs once per frame before
			// Update; Unity runs it on its own fixed step (0.02 s by default), zero or more times
			// a frame.
			if (Time.timeScale > 0) Each("FixedUpdate");
			Each("Update");

			foreach (MonoBehaviour b in _behaviours.ToArray())
			{
				if (b._destroyed || !b.gameObject.activeInHierarchy) continue;
				foreach (Coroutine c in b._coroutines.ToArray())
				{
					if (!c._done && c._waitUntil <= Time.time) { c._waitUntil = -1; Step(c); }
				}
				b._coroutines.RemoveAll(c => c._done);
			}
			foreach (Component c in _engineComponents.ToArray())
			{
				if (c._destroyed) _engineComponents.Remove(c);
				else if (c.gameObject.activeInHierarchy) ((IFrameUpdate)c).FrameUpdate();
			}
			Each("LateUpdate");
			EndOfFrame();
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return _behaviours.Where(b => !b._destroyed && b.gameObject.activeInHierarchy).ToArray();
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour b in Live())
				if (b._started && b.isActiveAndEnabled && !b._destroyed) Call(b, method);
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in _destroyQueue.ToArray())
			{
				if (d.Value > Time.time) continue;
				_destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			_behaviours.RemoveAll(b => b._destroyed);
			if (_pendingScene != null)
			{
				string name = _pendingScene;
				_pendingScene = null;
				LoadScene(name);
				// The request completes at the end of the frame in which it was made; Unity's
				// asynchronous load may take several frames.
				if (_pendingOperation != null) { _pendingOperation.isDone = true; _pendingOperation = null; }
			}
			Input.EndFrame();
			PlayerPrefs.Flush();
		}

		// ---- scenes ----

		public static void LoadScene(string name)
		{
			Action build;
			if (!Scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' is not in the scene table"); return; }
			foreach (GameObject root in _roots.ToArray())
				if (!root._dontDestroy) DestroyNow(root);
			_behaviours.RemoveAll(b => b._destroyed);
			Application.loadedLevelName = name;
			Console.WriteLine("[scene] " + name);
			_suspended = new List<MonoBehaviour>();
			try { build(); }
			finally
			{
				List<MonoBehaviour> built = _suspended;
				_suspended = null;
				foreach (MonoBehaviour b in built) Activate(b);
			}
		}

		internal static AsyncOperation RequestScene(string name)
		{
			_pendingScene = name;
			_pendingOperation = new AsyncOperation();
			return _pendingOperation;
		}

		// ---- destroy ----

		internal static void DestroyLater(Object obj, float t)
		{
			_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			GameObject go = obj as GameObject;
			Transform tr = obj as Transform;
			// A Transform passed here takes its whole object with it; Unity refuses to destroy a
			// Transform on its own and logs an error.
			if (tr != null) go = tr.gameObject;
			if (go != null)
			{
				bool wasActive = go.activeInHierarchy;
				foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go._components.ToArray()) DestroyComponent(c, wasActive);
				go._destroyed = true;
				if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
				_roots.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null) { DestroyComponent(comp, comp.gameObject.activeInHierarchy); comp.gameObject._components.Remove(comp); return; }
			obj._destroyed = true;
		}

		static void DestroyComponent(Component c, bool wasActive)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b._awoken && wasActive)
			{
				if (b._enabled) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			if (b != null) b.StopAllCoroutines();
			c._destroyed = true;
		}

		// ---- instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (go == null) go = comp.gameObject;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneHierarchy(go, map);
			clone.name = go.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;

			clone._inScene = true;
			AddRoot(clone);
			Register(clone);
			return comp == null ? clone : map[comp];
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name, false) { isPlaceholder = source.isPlaceholder, tag = source.tag, layer = source.layer };
			clone._activeSelf = source._activeSelf;
			Transform st = source.transform, ct = clone.transform;
			ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
			map[source] = clone;
			map[st] = ct;
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy._gameObject = clone;
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)copy)._enabled = b._enabled;
				clone._components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st._children)
			{
				if (child._gameObject._destroyed) continue;
				GameObject cc = CloneHierarchy(child.gameObject, map);
				cc.transform._parent = ct;
				ct._children.Add(cc.transform);
			}
			return clone;
		}

		static void Register(GameObject go)
		{
			go._inScene = true;
			foreach (Component c in go._components.ToArray()) if (!(c is Transform)) ComponentAdded(c);
			foreach (Transform child in go.transform._children.ToArray()) Register(child.gameObject);
		}

		// Copies what the engine would serialize: the engine's own state, and a script's public fields.
		static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			bool engineType = source.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool ownEngineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!ownEngineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					if (!ownEngineType && !Serializable(f.FieldType)) continue;
					f.SetValue(target, Remap(f.GetValue(source), map));
				}
			}
			IFrameUpdate u = target as IFrameUpdate;
			if (engineType && u != null) u.AfterClone();
		}

		static bool Serializable(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t.IsSerializable;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = value as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// An instance of a serializable class is returned as the same object, so the clone
			// shares it with the original; Unity's Instantiate gives the clone its own copy.
			return value;
		}

		// What the scene or prefab would have set in a game script's serialized fields is not shipped
		// either: each empty one of an engine type gets a blank placeholder (an object of its own under
		// the script's, a blank asset, or an array of PlaceholderArrayLength of them).
		public const int PlaceholderArrayLength = 8;
		static void FillFields(object target, GameObject owner)
		{
			for (Type t = target.GetType(); t != null && t.Assembly.GetName().Name == "Assembly-CSharp"; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsStatic || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(target) != null) continue;
					object value = Blank(f.FieldType, f.Name, owner);
					if (value != null) f.SetValue(target, value);
				}
			}
		}

		static object Blank(Type type, string name, GameObject owner)
		{
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				if (!typeof(Object).IsAssignableFrom(element) && !(element.IsClass && element.IsSerializable)) return null;
				Array a = Array.CreateInstance(element, PlaceholderArrayLength);
				for (int i = 0; i < a.Length; i++) a.SetValue(Blank(element, name + i, owner), i);
				return a;
			}
			if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Engine).Assembly))
			{
				GameObject child = owner.transform.Find(name).gameObject;
				return type == typeof(GameObject) ? (object)child : type == typeof(Transform) ? child.transform : child.GetComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type)) return type.IsAbstract || typeof(Component).IsAssignableFrom(type) ? null : Activator.CreateInstance(type);
			if (type.IsClass && type.IsSerializable && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object o = Activator.CreateInstance(type);
				FillFields(o, owner);
				return o;
			}
			return null;
		}

		// ---- physics contacts ----

		// Delivers a contact between two objects to both, as the physics engine would.
		public static void Contact(GameObject a, GameObject b)
		{
			Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
			bool trigger = (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger);
			if (trigger)
			{
				ContactTo(a, "OnTriggerEnter", cb);
				ContactTo(b, "OnTriggerEnter", ca);
			}
			else
			{
				// Only the Enter messages are sent, once per call, and neither side needs a
				// Rigidbody; Unity needs one on at least one side and also sends the Stay and Exit
				// messages.
				ContactTo(a, "OnCollisionEnter", new Collision(cb, a.transform.position, b.transform.position));
				ContactTo(b, "OnCollisionEnter", new Collision(ca, b.transform.position, a.transform.position));
			}
		}

		static void ContactTo(GameObject go, string message, object value)
		{
			Send(go, message, value);
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				if (t.gameObject._components.OfType<Rigidbody>().Any()) { Send(t.gameObject, message, value); break; }
			}
		}

		// Ray against the bounds of the enabled box colliders in the scene.
		internal static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			direction = direction.normalized;
			// Only box colliders can be hit here, with no layer mask and no hit details; Unity
			// tests colliders of every shape.
			foreach (BoxCollider c in AllComponents().OfType<BoxCollider>())
			{
				if (!c.enabled || c.isTrigger || !c.gameObject.activeInHierarchy) continue;
				Bounds box = c.bounds;
				// Because tmin starts at 0, a ray whose origin lies inside a box counts as a hit,
				// whereas Unity's raycast misses a collider it starts inside. Example: origin
				// (0,0,0), a box from -1 to 1 and direction +x give t1 -1 and t2 1, so tmin 0 and
				// tmax 1, which is a hit.
				float tmin = 0, tmax = distance;
				bool hit = true;
				for (int i = 0; i < 3 && hit; i++)
				{
					if (Mathf.Abs(direction[i]) < 1e-6f) { if (origin[i] < box.min[i] || origin[i] > box.max[i]) hit = false; continue; }
					float t1 = (box.min[i] - origin[i]) / direction[i], t2 = (box.max[i] - origin[i]) / direction[i];
					tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
					tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
					if (tmin > tmax) hit = false;
				}
				if (hit) return true;
			}
			return false;
		}
	}

	// Engine components that advance with the frame (animations, sounds, particles).
	internal interface IFrameUpdate
	{
		void FrameUpdate();
		void AfterClone();
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone;
	}
}
