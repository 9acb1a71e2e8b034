// Plain stand-in for the Unity engine: objects, components, prefabs and a frame loop on simulated
// time that call the game's scripts as the engine would. It draws nothing; sounds and scene loads
// are printed. Engine is its host side, for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// As in the engine, a destroyed object equals null.
		/// </summary>
		public static bool operator == (Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals (a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object other) => ReferenceEquals (this, other);
		public override int GetHashCode () => base.GetHashCode ();

		/// <summary>
		/// Without a delay, this stub destroys the object immediately, marking it destroyed and
		/// removing it from the scene. Unity, by contrast, destroys it only after the current
		/// Update loop.
		/// </summary>
		public static void Destroy (Object obj, float t = 0f)
		{
			if (t > 0) {
				Engine.delayed.Add ((Time.time + t, obj));
				return;
			}
			obj.destroyed = true;
			if (obj is Component component)
				component.gameObject.components.Remove (component);
			if (obj is GameObject root)
				foreach (GameObject gameObject in root.Hierarchy ()) {
					gameObject.destroyed = true;
					gameObject.components.ForEach (c => c.destroyed = true);
					Engine.scene.Remove (gameObject);
				}
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return Engine.scene.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<T> ()).ToArray ();
		}

		/// <summary>
		/// Copies the whole hierarchy into the scene; references that pointed inside the original
		/// point at the copy's own parts.
		/// </summary>
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			var copies = new Dictionary<Object, Object> ();
			GameObject copy = Copy (original, copies);
			foreach (Component component in copies.Values.OfType<Component> ())
				for (Type type = component.GetType (); type != typeof (Object); type = type.BaseType)
					foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.GetValue (component) is Object target && copies.TryGetValue (target, out Object found))
							field.SetValue (component, found);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Awake (copy);
			return copy;
		}

		static GameObject Copy (GameObject original, Dictionary<Object, Object> copies)
		{
			var copy = new GameObject (original.name) { tag = original.tag, active = original.active };
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			foreach (Component component in original.components.Where (c => !(c is Transform))) {
				// MemberwiseClone copies fields shallowly, so arrays and other non-Object
				// references stay shared between the copy and the prefab. Unity, by contrast,
				// gives the copy its own serialized arrays and lists.
				var clone = (Component) component.MemberwiseClone ();
				if (clone is MonoBehaviour script)
					script.awoken = script.started = false;
				copy.components.Add (clone);
				copies[component] = clone;
			}
			foreach (Transform child in original.transform.children)
				Copy (child.gameObject, copies).transform.parent = copy.transform;
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool active = true, inScene = true;

		public GameObject (string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add (transform);
			Engine.scene.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// This stub only triggers Awake and sends no OnEnable or OnDisable message, unlike Unity,
		/// which sends them when an object becomes active or inactive.
		/// </summary>
		public void SetActive (bool value)
		{
			active = value;
			Engine.Awake (this);
		}

		internal IEnumerable<GameObject> Hierarchy () => transform.children.SelectMany (child => child.gameObject.Hierarchy ()).Prepend (this);

		public T AddComponent<T> () where T : Component, new ()
		{
			var component = new T { gameObject = this };
			components.Add (component);
			if (component is MonoBehaviour script)
				Engine.Awake (script);
			return component;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();
		public T[] GetComponents<T> () where T : Component => components.OfType<T> ().ToArray ();
		public T GetComponentInChildren<T> () where T : Component => GetComponentsInChildren<T> ().FirstOrDefault ();
		public T[] GetComponentsInChildren<T> () where T : Component => Hierarchy ().Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<T> ()).ToArray ();
		public T GetComponentInParent<T> () where T : Component => GetComponent<T> () ?? transform.parent?.gameObject.GetComponentInParent<T> ();

		public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag (tag).FirstOrDefault ();
		public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.scene.Where (o => o.activeInHierarchy && o.tag == tag).ToArray ();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
		public T GetComponentInChildren<T> () where T : Component => gameObject.GetComponentInChildren<T> ();
		public T[] GetComponentsInChildren<T> () where T : Component => gameObject.GetComponentsInChildren<T> ();
	}

	public class Transform : Component
	{
		Vector3 place;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		/// <summary>
		/// This is a plain field: setting it turns neither the children nor their positions, unlike
		/// Unity, where children rotate with their parent.
		/// </summary>
		public Quaternion rotation;

		/// <summary>
		/// World position; children move with their parent.
		/// </summary>
		public Vector3 position {
			get => place;
			set {
				children.ForEach (child => child.position += value - place);
				place = value;
			}
		}

		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler (value.x, value.y, value.z);
		}

		public Transform parent {
			get => parentTransform;
			// In this stub a null value throws, and the old parent keeps the child in its list. In
			// Unity, a null parent detaches the transform.
			set {
				parentTransform = value;
				value.children.Add (this);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var coroutine = new Coroutine (this, routine);
			if (coroutine.Resume ())
				Engine.coroutines.Add (coroutine);
			return coroutine;
		}

		public static void print (object message) => Debug.Log (message);
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		Stack<IEnumerator> routines = new Stack<IEnumerator> ();
		float until;
		int frame;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			routines.Push (routine);
		}

		internal bool Due => frame < Time.frameCount && until <= Time.time + 0.001f;

		/// <summary>
		/// Runs to the next yield, into nested routines; false once the routine has ended.
		/// </summary>
		internal bool Resume ()
		{
			while (routines.Count > 0) {
				IEnumerator routine = routines.Peek ();
				if (!routine.MoveNext ())
					routines.Pop ();
				else if (routine.Current is IEnumerator nested)
					routines.Push (nested);
				else {
					until = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
					frame = Time.frameCount;
					return true;
				}
			}
			return false;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static List<(float time, Object target)> delayed = new List<(float, Object)> ();
		internal static string sceneToLoad;
		static bool loading;

		/// <summary>
		/// The host builds the named scene's objects here, as the editor would have placed them.
		/// </summary>
		public static Action<string> BuildScene;
		public static string Scene { get; private set; }

		/// <summary>
		/// Takes the hierarchy out of the scene: a prefab is not found or updated until instantiated.
		/// </summary>
		public static GameObject Prefab (GameObject root)
		{
			foreach (GameObject gameObject in root.Hierarchy ()) {
				gameObject.inScene = false;
				scene.Remove (gameObject);
			}
			return root;
		}

		public static void Load (string name)
		{
			scene.ToList ().ForEach (o => Object.Destroy (o));
			coroutines.Clear ();
			delayed.Clear ();
			Physics.touching.Clear ();
			Physics.ignored.Clear ();
			Scene = name;
			Debug.Log ("Scene loaded: " + name);
			loading = true;
			BuildScene (name);
			loading = false;
			foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour> ())
				Awake (script);
		}

		/// <summary>
		/// One frame of Time.deltaTime with the given keys and buttons pressed; "axis=value" sets an axis.
		/// </summary>
		public static void Frame (params string[] pressed)
		{
			foreach (string name in pressed) {
				string[] axis = name.Split ('=');
				if (axis.Length == 2)
					Input.axes[axis[0]] = float.Parse (axis[1], System.Globalization.CultureInfo.InvariantCulture);
				else
					Input.keys.Add (name);
			}
			Time.frameCount++;
			foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour> ())
				if (!script.started && Live (script)) {
					script.started = true;
					Call (script, "Start");
				}
			// FixedUpdate runs exactly once per frame here, whereas Unity may run it zero or
			// several times in one frame.
			Run ("FixedUpdate");
			Physics.Step ();
			Run ("Update");
			foreach (var due in delayed.Where (d => d.time <= Time.time + 0.001f).ToList ()) {
				delayed.Remove (due);
				Object.Destroy (due.target);
			}
			foreach (Coroutine coroutine in coroutines.ToList ())
				if (coroutine.owner.destroyed || Live (coroutine.owner) && coroutine.Due && !coroutine.Resume ())
					coroutines.Remove (coroutine);
			Input.keys.Clear ();
			Input.axes.Clear ();
			if (sceneToLoad != null) {
				string name = sceneToLoad;
				sceneToLoad = null;
				Load (name);
			}
		}

		static void Run (string method)
		{
			foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour> ())
				if (script.started)
					Call (script, method);
		}

		static bool Live (MonoBehaviour script) => !script.destroyed && script.gameObject.inScene && script.gameObject.activeInHierarchy;

		internal static void Awake (GameObject root)
		{
			foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour> ())
				Awake (script);
		}

		internal static void Awake (MonoBehaviour script)
		{
			if (!loading && !script.awoken && Live (script)) {
				script.awoken = true;
				Call (script, "Awake");
			}
		}

		/// <summary>
		/// The scripts' lifecycle and message methods are private, so they are called by name.
		/// </summary>
		internal static void Call (MonoBehaviour script, string method, params object[] arguments)
		{
			if (Live (script))
				script.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					?.Invoke (script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
		}
	}
}
