// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement,
// UnityEngine.AI): only the members the scripts call, behaving as the engine does where they rely
// on it. Nothing is rendered, heard or simulated; MonoBehaviour.RunFrame(dt) is the stand-in-only
// call that runs one frame, and only the example and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the engine's object and script model inside one process. Every GameObject joins a
	/// static scene list, and script messages such as Awake, OnEnable, Start and Update are found
	/// and called by reflection. RunFrame advances Time, then calls Start, Update, due invokes and
	/// coroutines, and LateUpdate on the live scripts.
	/// </summary>
	public class Object
	{
		public string name;

		/// <summary>Removes a component (the only kind the scripts destroy); a live one gets OnDisable.</summary>
		public static void Destroy(Object obj)
		{
			// Removal happens at once, and a GameObject passed here is left untouched, unlike
			// Unity, which destroys either kind after the current frame's update.
			if (obj is Component c && c.gameObject.components.Remove(c) && c is MonoBehaviour b && b.isEnabled)
			{
				b.SetEnabled(false);
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			scene.Add(this);
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			transform.Refresh();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			if (c is MonoBehaviour b)
			{
				// Awake runs here even when the object is inactive in the hierarchy, unlike Unity,
				// which defers Awake until the object is first activated.
				b.Call("Awake");
				if (activeInHierarchy) b.SetEnabled(true);
			}
			return c;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		/// <summary>Calls the method of that name, public or private, on each component that has it.</summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray()) c.Call(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

		internal object Call(string method, params object[] args)
		{
			MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			try { return m?.Invoke(this, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		Vector3 worldPosition;
		/// <summary>
		/// A plain field: turning a parent neither turns nor moves its children, unlike Unity,
		/// where a child's rotation follows its parent.
		/// </summary>
		public Vector3 eulerAngles;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
		/// <summary>Facing from the yaw only.</summary>
		public Vector3 forward => new Vector3(MathF.Sin(eulerAngles.y * Mathf.Deg2Rad), 0f, MathF.Cos(eulerAngles.y * Mathf.Deg2Rad));

		/// <summary>World position; children move with their parent.</summary>
		public Vector3 position
		{
			get => worldPosition;
			set
			{
				Vector3 d = value - worldPosition;
				foreach (Transform t in Subtree()) t.worldPosition = t.worldPosition + d;
			}
		}

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				Refresh();
			}
		}

		/// <summary>Turns about the vertical axis through point (the only axis the scripts use).</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			float r = angle * axis.y * Mathf.Deg2Rad;
			Vector3 d = position - point;
			position = point + new Vector3(d.x * MathF.Cos(r) + d.z * MathF.Sin(r), d.y, d.z * MathF.Cos(r) - d.x * MathF.Sin(r));
			eulerAngles = eulerAngles + axis * angle;
		}

		internal IEnumerable<Transform> Subtree() => new[] { this }.Concat(children.ToArray().SelectMany(c => c.Subtree()));

		/// <summary>Runs OnEnable or OnDisable where the active-in-hierarchy state has changed.</summary>
		internal void Refresh()
		{
			foreach (Transform t in Subtree().ToArray())
			{
				bool active = t.gameObject.activeInHierarchy && GameObject.scene.Contains(t.gameObject);
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
				{
					if (b.isEnabled != active) b.SetEnabled(active);
				}
			}
		}
	}

	public class MonoBehaviour : Component
	{
		class Routine { public IEnumerator body; public string name; public float wakeAt; public int frame; }
		class Pending { public string method; public float at; public float rate; }
		readonly List<Routine> routines = new List<Routine>();
		readonly List<Pending> invokes = new List<Pending>();
		internal bool isEnabled;
		bool started;

		internal void SetEnabled(bool value)
		{
			isEnabled = value;
			if (value) { Call("OnEnable"); return; }
			routines.Clear();
			Call("OnDisable");
		}

		public void StartCoroutine(IEnumerator routine) => Run(routine, null);
		public void StartCoroutine(string methodName) => Run((IEnumerator)Call(methodName), methodName);
		public void StopCoroutine(string methodName) => routines.RemoveAll(r => r.name == methodName);

		void Run(IEnumerator routine, string name)
		{
			Routine r = new Routine { body = routine, name = name };
			routines.Add(r);
			Step(r);
		}

		void Step(Routine r)
		{
			if (!r.body.MoveNext()) { routines.Remove(r); return; }
			r.frame = Time.frameCount;
			// Any yielded value other than WaitForSeconds, including a nested coroutine, waits
			// only one frame here, unlike Unity, which waits for a nested coroutine to finish.
			r.wakeAt = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0f);
		}

		public void StopAllCoroutines() => routines.Clear();
		public void Invoke(string methodName, float time) => invokes.Add(new Pending { method = methodName, at = Time.time + time, rate = -1f });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add(new Pending { method = methodName, at = Time.time + time, rate = repeatRate });
		public void CancelInvoke(string methodName) => invokes.RemoveAll(p => p.method == methodName);

		bool Live => isEnabled && gameObject.components.Contains(this) && GameObject.scene.Contains(gameObject);

		void Tick()
		{
			foreach (Pending p in invokes.ToArray())
			{
				if (!invokes.Contains(p) || Time.time < p.at) continue;
				if (p.rate < 0f) invokes.Remove(p); else p.at += p.rate;
				Call(p.method);
			}
			foreach (Routine r in routines.ToArray())
			{
				if (routines.Contains(r) && r.frame < Time.frameCount && Time.time >= r.wakeAt) Step(r);
			}
		}

		/// <summary>Stand-in only: one frame of dt seconds (Start, Update, invokes and coroutines, LateUpdate).</summary>
		public static void RunFrame(float dt)
		{
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in All().Where(b => !b.started)) { b.started = true; b.Call("Start"); }
			foreach (MonoBehaviour b in All()) if (b.Live && b.started) b.Call("Update");
			foreach (MonoBehaviour b in All()) if (b.Live) b.Tick();
			foreach (MonoBehaviour b in All()) if (b.Live && b.started) b.Call("LateUpdate");
		}

		static List<MonoBehaviour> All() => GameObject.scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.Live).ToList();
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		/// <summary>Moves at most maxDistanceDelta towards target; a negative delta moves away.</summary>
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0f ? target : current + d * (maxDistanceDelta / m);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180f;
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float DeltaAngle(float current, float target) => ((target - current) % 360f + 540f) % 360f - 180f;
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime;
		public static float time;
		public static int frameCount;
	}

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static int GetInt(string key) => prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
		public static float GetFloat(string key) => prefs.TryGetValue(key, out object v) && v is float f ? f : 0f;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Application
	{
		/// <summary>Stand-in only: the last url opened.</summary>
		public static string openedUrl;
		public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
		public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
		public static void OpenURL(string url) => openedUrl = url;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class QualitySettings
	{
		static int level;
		public static void SetQualityLevel(int index) => level = index;
		public static int GetQualityLevel() => level;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("  log: " + message);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>max is excluded; max at or below min gives min.</summary>
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
	}

	public static class Input
	{
		/// <summary>The device's tilt; the example sets it.</summary>
		public static Vector3 acceleration;
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
	}

	public struct AnimatorStateInfo
	{
		public float length;
	}

	public class Animator : Component
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		/// <summary>Stand-in only: the length of the current state.</summary>
		public float stateLength = 1f;
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = stateLength };
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool mute, loop;
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public void Play() { isPlaying = true; isPaused = false; }
		public void Stop() { isPlaying = false; isPaused = false; }
		public void Pause() { isPaused = isPlaying; isPlaying = false; }
		public void UnPause() { isPlaying = isPaused; isPaused = false; }
	}

	public class Collider : Component { }
	public class Collision { }
	public class Light : Component { }
	public class Sprite : Object { }
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text = ""; }
	public class Slider : Component { public float value; }
	public class Button : Component { public bool interactable = true; }

	public class Image : Component
	{
		float fill = 1f;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0f, 1f); }
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Component { public float speed; }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public int buildIndex; }

	public static class SceneManager
	{
		static int active;
		/// <summary>Tells the example which screen to build.</summary>
		public static event Action<Scene> sceneLoaded;
		public static Scene GetActiveScene() => new Scene { buildIndex = active };

		/// <summary>Disables and drops the current scene's objects, then loads the scene at index.</summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			// The switch happens at once inside this call, old objects get only OnDisable, and
			// sceneLoaded passes just the Scene. Unity instead completes the load on the next
			// frame, also sends OnDestroy, and passes a LoadSceneMode as well.
			List<GameObject> old = GameObject.scene;
			GameObject.scene = new List<GameObject>();
			foreach (GameObject go in old.Where(g => g.transform.parent == null)) go.transform.Refresh();
			active = sceneBuildIndex;
			sceneLoaded?.Invoke(GetActiveScene());
		}
	}
}
