// Stand-in for the Unity engine's components and assets (UnityEngine). Nothing is drawn, simulated
// or heard: each keeps what the game sets and answers with it; Animation advances its clips' time,
// AudioSource plays silently for its clip's length, ParticleSystem plays for its duration.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationCullingType { BasedOnRenderers = 1 }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum LightType { Spot, Directional, Point }
	public enum LightShadows { None, Hard }
	public enum RigidbodyInterpolation { None, Interpolate }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeAll = 126
	}
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	// Assets: a blank placeholder stands for each one that is not shipped.
	public class Texture : Object
	{
		public int width = 1, height = 1;
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
	}
	public class Font : Object
	{
		public Material material = new Material();
	}
	public class TextAsset : Object
	{
		string _text;
		public TextAsset() { _text = ""; }
		internal TextAsset(string text) { _text = text; }
		public string text { get { return _text; } }
	}
	public class AudioClip : Object
	{
		/// <summary>
		/// Each clip lasts one second here unless it is set; in Unity the length is read-only and
		/// comes from the clip's audio data.
		/// </summary>
		public float length = 1f;
	}
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public int renderQueue = 2000;
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, object> p in source._properties) _properties[p.Key] = p.Value;
		}
		public void SetColor(string property, Color value) { if (property == "_Color") color = value; else _properties[property] = value; }
		public void SetTexture(string property, Texture value) { if (property == "_MainTex") mainTexture = value; else _properties[property] = value; }
		public void SetFloat(string property, float value) { _properties[property] = value; }
		public float GetFloat(string property) { object v; return _properties.TryGetValue(property, out v) ? (float)v : 0f; }
		internal override Object CloneAsset() { return new Material(this); }
	}
	public class Mesh : Object
	{
		/// <summary>
		/// Every mesh gets a fixed unit box at the origin as its bounds, whereas Unity computes the
		/// bounds from the vertices.
		/// </summary>
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public Material[] sharedMaterials = new Material[] { new Material() };
		bool _instanced;
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; _instanced = false; }
		}
		// Like the engine, the first use of material makes this renderer's own copy.
		public Material material
		{
			get
			{
				if (!_instanced && sharedMaterial != null) { sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray(); _instanced = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; _instanced = true; }
		}
		/// <summary>
		/// This box is centred on the transform and uses its lossy scale as the size, whatever the
		/// mesh; Unity gives the world box around the rendered mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f;
		public LightShadows shadows;
	}

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = Color.black;
		public float fieldOfView = 60f;
		// The main camera is the first enabled camera tagged MainCamera.
		public static Camera main
		{
			get { return Engine.AllComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera"); }
		}
		// Projects a world point to pixels through this camera's perspective.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float f = 1f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
			float z = v.z == 0 ? 1e-5f : v.z;
			return new Vector3((v.x * f / aspect / z + 1) * 0.5f * Screen.width, (v.y * f / z + 1) * 0.5f * Screen.height, v.z);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic, useGravity = true;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		// No simulation: a force only changes the velocity that the game reads back.
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * (Engine.FrameTime / mass); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		/// <summary>
		/// The position is ignored, so no spin results; Unity adds torque when the point is off the
		/// centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
	}

	public class HingeJoint : Component { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.gameObject._components.OfType<Rigidbody>().FirstOrDefault(); if (r != null) return r; } return null; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		/// <summary>
		/// Rotation is ignored, so the box stays aligned to the world axes at the scaled size,
		/// whereas Unity's box grows to enclose a rotated collider.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}
	public class Collision
	{
		public readonly Collider collider;
		public readonly ContactPoint[] contacts;
		internal Collision(Collider other, Vector3 self, Vector3 otherPosition)
		{
			collider = other;
			contacts = new[] { new ContactPoint { point = (self + otherPosition) * 0.5f } };
		}
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> _events = new List<AnimationEvent>();
		// The clip keeps a copy: the caller may reuse the event for the next one.
		public void AddEvent(AnimationEvent e) { _events.Add(new AnimationEvent { functionName = e.functionName, time = e.time }); }
	}
	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time, speed = 1f, weight;
		public bool enabled;
		public WrapMode wrapMode;
		public int layer;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	// Plays clips by name with their time advancing; a clip that is not shipped is a blank one second long.
	public class Animation : Behaviour, IFrameUpdate, System.Collections.IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;
		Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] { get { return State(name); } }
		AnimationState State(string name)
		{
			AnimationState s;
			if (!_states.TryGetValue(name, out s))
			{
				// A name with no state gets a blank one-second clip here; Unity's indexer gives
				// null for it.
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				s = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode };
				_states[name] = s;
			}
			return s;
		}
		public void AddClip(AnimationClip c, string name)
		{
			if (c == null) c = new AnimationClip { name = name };
			_states[name] = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode };
		}
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = State(name);
			foreach (AnimationState o in _states.Values) if (o != s) o.enabled = false;
			s.enabled = true; s.time = 0; s.weight = 1;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// Nothing is blended and the clip starts at once, whereas Unity fades the weights over
		/// fadeLength (0.3 s when none is given).
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop() { foreach (AnimationState s in _states.Values) { s.enabled = false; s.time = 0; } }
		public void Sample() { }
		public System.Collections.IEnumerator GetEnumerator() { return _states.Values.ToList().GetEnumerator(); }

		void IFrameUpdate.FrameUpdate()
		{
			if (!enabled) return;
			foreach (AnimationState s in _states.Values.ToArray())
			{
				if (!s.enabled) continue;
				float from = s.time;
				// The time of a looping clip is not wrapped, so each event fires only on the first
				// pass; Unity fires it on each loop.
				s.time += Time.deltaTime * s.speed;
				// An event whose time the clip passes calls its function on the object's scripts.
				foreach (AnimationEvent e in s.clip._events)
					if (e.time > from && e.time <= s.time) gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
				if (!s.enabled) continue;
				WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (s.time >= s.length && (w == WrapMode.Default || w == WrapMode.Once)) { s.enabled = false; s.time = 0; }
			}
		}
		void IFrameUpdate.AfterClone()
		{
			Dictionary<string, AnimationState> states = _states;
			_states = new Dictionary<string, AnimationState>();
			foreach (AnimationState s in states.Values) AddClip(s.clip, s.name);
		}
	}

	// Plays silently: isPlaying stays true for the clip's length (or until stopped when it loops).
	public class AudioSource : Behaviour, IFrameUpdate
	{
		public AudioClip clip;
		public float volume = 1f, time, maxDistance = 500f;
		public bool loop, mute, playOnAwake = true;
		bool _playing, _paused;
		public bool isPlaying { get { return _playing && !_paused; } }
		// After Pause, Play goes on from where it stopped.
		public void Play() { if (!_paused) time = 0; _playing = clip != null; _paused = false; }
		/// <summary>
		/// Nothing happens here; Unity plays the clip once at volume times volumeScale, alongside
		/// any clip already playing.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { _playing = false; _paused = false; time = 0; }
		public void Pause() { _paused = true; }
		void IFrameUpdate.FrameUpdate()
		{
			if (!isPlaying) return;
			time += Time.deltaTime;
			if (time >= clip.length) { if (loop) time -= clip.length; else Stop(); }
		}
		void IFrameUpdate.AfterClone() { _playing = false; }
	}

	// Plays for its duration (forever when it loops); emits nothing that can be seen.
	public class ParticleSystem : Component, IFrameUpdate
	{
		public float startSize = 1f, duration = 5f, emissionRate = 10f, time;
		public Color startColor = Color.white;
		public bool loop = true, playOnAwake = true;
		bool _playing;
		public bool isPlaying { get { return _playing; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { _playing = true; time = 0; if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { _playing = false; if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false); }
		IEnumerable<ParticleSystem> Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }
		void IFrameUpdate.FrameUpdate()
		{
			if (!_playing) return;
			time += Time.deltaTime;
			if (!loop && time >= duration) _playing = false;
		}
		void IFrameUpdate.AfterClone() { _playing = false; }
	}
}
