// Stand-in for the Unity engine's built-in components and services (Camera, Renderer, Collider, Animator,
// AudioSource, Terrain, NavMesh, Input, Time, Random, PlayerPrefs, Application, Resources, Screen),
// written for this project from the calls the game makes; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				foreach (Camera camera in (Camera[])Object.FindObjectsOfType(typeof(Camera)))
				{
					if (camera.enabled && camera.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		// a pinhole camera at its transform
		public Ray ScreenPointToRay(Vector3 position)
		{
			float focal = Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 direction = new Vector3((position.x - Screen.width * 0.5f) / focal, (position.y - Screen.height * 0.5f) / focal, 1f);
			return new Ray(transform.position, transform.rotation * direction);
		}
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			if (source != null)
			{
				shader = source.shader;
				foreach (KeyValuePair<string, float> pair in source.m_floats)
				{
					m_floats[pair.Key] = pair.Value;
				}
			}
		}

		public void SetFloat(string name, float value) { m_floats[name] = value; }
	}

	public class Renderer : Component
	{
		// the mesh's bounds in the object's own space, set by the prefab
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
		public Material sharedMaterial;
		Material m_material;

		// as in Unity, the first use makes the renderer's own copy of its shared material
		public Material material
		{
			get
			{
				if (m_material == null)
				{
					m_material = new Material(sharedMaterial);
				}
				return m_material;
			}
		}

		/// <summary>
		/// Moves and sizes the local box by position and scale only, ignoring rotation, unlike
		/// Unity, whose renderer bounds enclose the rotated mesh.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(scale, localBounds.center), Vector3.Scale(scale, localBounds.size));
			}
		}
	}

	// a sphere round the object
	public class Collider : Component
	{
		public float radius = 0.5f;

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 m = ray.origin - transform.position;
			float b = Vector3.Dot(m, ray.direction);
			float c = m.sqrMagnitude - radius * radius;
			float discriminant = b * b - c;
			if ((c > 0f && b > 0f) || discriminant < 0f)
			{
				return false;
			}
			float distance = Math.Max(0f, -b - (float)Math.Sqrt(discriminant));
			if (distance > maxDistance)
			{
				return false;
			}
			hitInfo.distance = distance;
			hitInfo.point = ray.GetPoint(distance);
			return true;
		}
	}

	[Serializable]
	public class AnimatorState
	{
		public int hash;
		public float length = 1f;
		public int next;
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
		public float normalizedTime;
	}

	// plays a state by hash; normalizedTime grows with time over the state's length; a state may lead on to
	// a next state when it ends, as the animator controller asset does
	public class Animator : Behaviour
	{
		public List<AnimatorState> states = new List<AnimatorState>();
		int m_current;
		float m_time;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name)
				{
					hash = (hash ^ c) * 16777619;
				}
				return hash;
			}
		}

		public void AddState(string name, float length, string next = null)
		{
			AnimatorState state = new AnimatorState();
			state.hash = StringToHash("Base Layer." + name);
			state.length = length;
			state.next = next == null ? 0 : StringToHash("Base Layer." + next);
			states.Add(state);
		}

		AnimatorState Find(int hash)
		{
			return states.Find(delegate(AnimatorState s) { return s.hash == hash; });
		}

		void Awake()
		{
			if (states.Count > 0)
			{
				m_current = states[0].hash;
			}
		}

		void Update()
		{
			m_time += Time.deltaTime;
			AnimatorState state = Find(m_current);
			if (state != null && state.next != 0 && m_time >= state.length)
			{
				m_current = state.next;
				m_time = 0f;
			}
		}

		/// <summary>
		/// Switches state at once: transitionDuration and layer are ignored, unlike Unity, which
		/// blends into the new state over transitionDuration.
		/// </summary>
		public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = 0f)
		{
			m_current = stateNameHash;
			AnimatorState state = Find(m_current);
			m_time = Math.Max(0f, normalizedTime) * (state == null ? 1f : state.length);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorState state = Find(m_current);
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.nameHash = m_current;
			info.normalizedTime = m_time / (state == null ? 1f : state.length);
			return info;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		bool m_playing;

		/// <summary>
		/// Stays true from Play until Stop, unlike Unity, where isPlaying turns false once a
		/// non-looping clip has played out.
		/// </summary>
		public bool isPlaying { get { return m_playing; } }
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
		/// <summary>
		/// Plays nothing here; Unity plays the clip once, over whatever the source is already
		/// playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	// flat ground
	public class Terrain : Component
	{
		public float SampleHeight(Vector3 worldPosition) { return 0f; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
	}

	// a straight path, always complete
	public static class NavMesh
	{
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None,
		Escape,
		O,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow
	}

	// one finger and the keys, as the start presses them; mouse button 0 follows the first touch
	public static class Input
	{
		internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_frameHeld = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_lastHeld = new HashSet<KeyCode>();
		internal static Vector2? Finger;
		static Vector2? s_lastFinger;
		static Touch[] s_touches = new Touch[0];

		internal static void BeginFrame()
		{
			s_lastHeld = s_frameHeld;
			s_frameHeld = new HashSet<KeyCode>(Held);
			if (Finger.HasValue)
			{
				Touch touch = new Touch();
				touch.position = Finger.Value;
				touch.phase = !s_lastFinger.HasValue ? TouchPhase.Began : (touch.position.x != s_lastFinger.Value.x || touch.position.y != s_lastFinger.Value.y ? TouchPhase.Moved : TouchPhase.Stationary);
				s_touches = new Touch[] { touch };
			}
			else if (s_lastFinger.HasValue)
			{
				Touch touch = new Touch();
				touch.position = s_lastFinger.Value;
				touch.phase = TouchPhase.Ended;
				s_touches = new Touch[] { touch };
			}
			else
			{
				s_touches = new Touch[0];
			}
			s_lastFinger = Finger;
		}

		internal static void Reset()
		{
			Held.Clear();
			s_frameHeld.Clear();
			s_lastHeld.Clear();
			Finger = null;
			s_lastFinger = null;
			s_touches = new Touch[0];
		}

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static bool GetKey(KeyCode key) { return s_frameHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_frameHeld.Contains(key) && !s_lastHeld.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Ended; }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		/// <summary>
		/// Both clocks move by the fixed Engine.FrameTime on each call, not by measured time, so
		/// realtimeSinceStartup is not a wall clock as it is in Unity.
		/// </summary>
		internal static void Advance()
		{
			deltaTime = Engine.FrameTime * timeScale;
			realtimeSinceStartup += Engine.FrameTime;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = 0f;
			realtimeSinceStartup = 0f;
		}
	}

	// seeded and repeatable
	public static class Random
	{
		static System.Random s_random = new System.Random(0);

		internal static void Seed(int seed) { s_random = new System.Random(seed); }

		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
		/// <summary>
		/// This float overload never returns max, because NextDouble stays below 1, while Unity's
		/// float Range can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
	}

	// a plain text file, one "key=value" a line; Engine.PrefsFile chooses its place
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_values;
		static string s_file;

		static Dictionary<string, int> Values
		{
			get
			{
				if (s_values == null || s_file != Engine.PrefsFile)
				{
					s_file = Engine.PrefsFile;
					s_values = new Dictionary<string, int>();
					if (File.Exists(s_file))
					{
						foreach (string line in File.ReadAllLines(s_file))
						{
							int split = line.IndexOf('=');
							if (split > 0)
							{
								s_values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
							}
						}
					}
				}
				return s_values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in Values)
			{
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(s_file, lines);
		}
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		WP8Player
	}

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer here, whatever machine runs the game, unlike Unity, which reports the
		/// platform it is running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void LoadLevel(string name) { Runtime.LoadLevel(name, false); }
		public static void LoadLevelAdditive(string name) { Runtime.LoadLevel(name, true); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1024 by 768 here, unlike Unity, which reports the real window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	// a registered prefab or asset, else a text file under src/Assets/Resources (copied beside the program)
	public static class Resources
	{
		internal static readonly Dictionary<string, Func<Object>> Builders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			if (s_loaded.TryGetValue(path, out asset))
			{
				return asset;
			}
			Func<Object> build;
			if (Builders.TryGetValue(path, out build))
			{
				asset = Runtime.BuildAsset(build);
			}
			else
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				if (!File.Exists(file))
				{
					return null;
				}
				TextAsset text = new TextAsset();
				text.name = path;
				text.text = File.ReadAllText(file);
				asset = text;
			}
			s_loaded[path] = asset;
			return asset;
		}

		/// <summary>
		/// Does nothing here and keeps every loaded asset in the cache; Unity frees unreferenced
		/// assets and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}
}
