// Stand-in for Unity (UnityEngine), which can't be had here: objects, their scripts, the scripts' life cycle and
// the frame loop. Engine is the host's part, which Unity's player does: NewScene empties the scene before one is
// built in code, PlayFrame plays one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity's, this Object has no equality operators. Here a null check on an object or
	/// component only finds a missing reference, never a destroyed object.
	/// </summary>
	public class Object {
		public string name;

		public static GameObject Instantiate(GameObject original) {
			return Instantiate(original, original.transform.position, Quaternion.identity);
		}

		/// The copy has the original's components with their public field values, its name and tag; it is active
		/// and its scripts have had their Awake when it is returned.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			// Unity names the copy after the original with "(Clone)" added; here the name is kept
			// unchanged.
			GameObject copy = new GameObject(original.name);
			copy.SetActive(false);
			copy.tag = original.tag;
			// The rotation argument is ignored, and the original's children are not copied, unlike
			// Unity.
			copy.transform.position = position;
			foreach (Component component in original.components) {
				if (component is Transform) continue;
				Component added = copy.AddComponent(component.GetType());
				// Only public fields are copied, whereas Unity also copies private fields marked
				// SerializeField.
				foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) field.SetValue(added, field.GetValue(component));
			}
			// Unity leaves a copy of an inactive original inactive; here the copy is always
			// activated.
			copy.SetActive(true);
			return copy;
		}

		public static void DontDestroyOnLoad(Object target) {
			// The host loads one scene a run: there is no later load to survive.
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name) {
			this.name = name;
			AddComponent(typeof(Transform));
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }

		/// Activating an object wakes those of its scripts that have not had their Awake yet.
		public void SetActive(bool value) {
			active = value;
			// No OnEnable or OnDisable is ever called here, unlike Unity.
			if (value) foreach (Component component in components.ToArray()) (component as MonoBehaviour)?.Wake();
		}

		public T GetComponent<T>() {
			foreach (Component component in components) if (component is T found) return found;
			return default(T);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (active) (component as MonoBehaviour)?.Wake();
			return component;
		}

		public static GameObject FindWithTag(string tag) {
			// A tag that is not defined gives null here, unlike Unity, which throws.
			return Engine.objects.Find(o => o.active && o.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		/// Calls the method on every script of this object; an error is logged when none has it.
		public void SendMessage(string methodName) {
			bool received = false;
			foreach (Component component in gameObject.components.ToArray()) received |= component is MonoBehaviour && Engine.Call(component, methodName);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		private bool awake;
		private bool started;

		internal void Wake() {
			if (awake) return;
			awake = true;
			Engine.Call(this, "Awake");
		}

		/// Whether the script runs now: enabled on an active object. Its Start comes once, before all else.
		internal bool Ready() {
			if (!started && enabled && gameObject.activeSelf) {
				started = true;
				Engine.Call(this, "Start");
			}
			return started && enabled && gameObject.activeSelf;
		}

		/// Runs the routine to its first yield; the engine resumes it once a frame, after Update.
		public void StartCoroutine(IEnumerator routine) {
			// What the routine yields is ignored and it resumes every frame, while Unity waits out
			// a yielded WaitForSeconds.
			if (routine.MoveNext()) Engine.coroutines.Add(routine);
		}
	}

	public sealed class Transform : Component {
		public Vector3 position;
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		/// A child given a new parent goes last among that parent's children.
		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}
	}

	public static class Time {
		private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static float gathered; //< Scaled time not yet spent on fixed steps

		/// Empties the scene, the clocks and the input, as before a scene is loaded.
		public static void NewScene() {
			objects.Clear();
			coroutines.Clear();
			gathered = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Input.mousePosition = new Vector3(0f, 0f, 0f);
			Input.keys.Clear();
			Input.axes.Clear();
		}

		/// Plays one frame of the given unscaled length: the Starts that are due, then the fixed steps that the
		/// scaled time gathered reaches, Update, the coroutines started before this frame, OnGUI.
		public static void PlayFrame(float seconds) {
			IEnumerator[] resuming = coroutines.ToArray();
			Run(null);
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			for (gathered += Time.deltaTime; Time.timeScale > 0f && gathered >= Time.fixedDeltaTime; gathered -= Time.fixedDeltaTime) Run("FixedUpdate");
			Run("Update");
			foreach (IEnumerator routine in resuming) if (!routine.MoveNext()) coroutines.Remove(routine);
			Run("OnGUI");
		}

		private static void Run(string methodName) {
			foreach (GameObject o in objects.ToArray()) {
				foreach (Component component in o.components.ToArray()) {
					if (component is MonoBehaviour script && script.Ready() && methodName != null) Call(script, methodName);
				}
			}
		}

		/// Calls a script's method of that name, private ones of its base classes included; false when it has none.
		internal static bool Call(Component target, string methodName) {
			MethodInfo method;
			if (!methods.TryGetValue((target.GetType(), methodName), out method)) {
				for (Type type = target.GetType(); method == null && type != typeof(MonoBehaviour) && type != null; type = type.BaseType) {
					method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[(target.GetType(), methodName)] = method;
			}
			method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
			return method != null;
		}
	}
}
