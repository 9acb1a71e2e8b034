// Plain stand-in for the Unity engine's values, components, physics, input, sound and scene loading,
// with only the members that the game's scripts, the example and the tests use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public record struct Vector3 (float x, float y, float z)
	{
		public static Vector3 zero => default;
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 down => new Vector3 (0, -1, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 back => new Vector3 (0, 0, -1);
		public static Vector3 left => new Vector3 (-1, 0, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static float Distance (Vector3 a, Vector3 b) => MathF.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp (t, 0f, 1f);
		public override string ToString () => FormattableString.Invariant ($"({x:0.##}, {y:0.##}, {z:0.##})");
	}

	/// <summary>
	/// Kept as Euler angles.
	/// </summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity => default;
		public static Quaternion Euler (float x, float y, float z) => new Quaternion { eulerAngles = new Vector3 (x, y, z) };
	}

	public record struct Color (float r, float g, float b, float a = 1)
	{
		public static Color red => new Color (1, 0, 0);
		public static Color green => new Color (0, 1, 0);
		public static Color blue => new Color (0, 0, 1);
		public static Color cyan => new Color (0, 1, 1);
	}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs (f);
		public static float Round (float f) => MathF.Round (f);
		public static float Min (float a, float b) => Math.Min (a, b);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0f, 1f);
	}

	public static class Random
	{
		/// <summary>
		/// This stub seeds the generator with 0, so every run gives the same sequence unless
		/// InitState is called. Unity seeds differently on each run.
		/// </summary>
		static System.Random generator = new System.Random (0);
		public static void InitState (int seed) => generator = new System.Random (seed);
		public static int Range (int minInclusive, int maxExclusive) => generator.Next (minInclusive, maxExclusive);
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 seconds, unlike Unity, where it is the measured length of the last frame.
		/// Time.time is therefore frameCount times 0.02; for example, frame 50 gives 1 second.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static int frameCount { get; internal set; }
		public static float time => frameCount * deltaTime;
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}

	public class UnityException : Exception
	{
		public UnityException (string message) : base (message) { }
	}

	public enum KeyCode { C }

	/// <summary>
	/// Fed by the host with what is pressed during one frame.
	/// </summary>
	public static class Input
	{
		internal static HashSet<string> keys = new HashSet<string> ();
		internal static Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static bool anyKey => keys.Count > 0;
		public static bool GetKeyDown (KeyCode key) => keys.Contains (key.ToString ());
		public static bool GetButtonDown (string buttonName) => keys.Contains (buttonName);
		public static float GetAxis (string axisName) => axes.GetValueOrDefault (axisName);
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public void Play () => PlayOneShot (clip);
		public void PlayOneShot (AudioClip clip) => Debug.Log ("Sound: " + clip.name);
	}

	public class Animator : Component
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		public void SetBool (string name, bool value) => bools[name] = value;
		public bool GetBool (string name) => bools.GetValueOrDefault (name);
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which removes the system's live particles.
		/// </summary>
		public void Clear () { }
		public void Play () => isPlaying = true;
	}

	public class Material : Object
	{
		public Color color;
		Dictionary<string, float> floats = new Dictionary<string, float> ();
		Dictionary<string, Vector3> vectors = new Dictionary<string, Vector3> ();

		public Material (string name) { this.name = name; }
		public Material (Material source) : this (source.name)
		{
			color = source.color;
			floats = new Dictionary<string, float> (source.floats);
			vectors = new Dictionary<string, Vector3> (source.vectors);
		}

		public void SetFloat (string name, float value) => floats[name] = value;
		public float GetFloat (string name) => floats.GetValueOrDefault (name);
		public void SetVector (string name, Vector3 value) => vectors[name] = value;
		public Vector3 GetVector (string name) => vectors.GetValueOrDefault (name);
	}

	/// <summary>
	/// Reading material or materials gives this renderer its own copies, as in the engine.
	/// </summary>
	public class Renderer : Component
	{
		Material[] shared = { new Material ("Default") };
		bool own;

		public Material[] materials {
			get {
				if (!own)
					shared = shared.Select (m => new Material (m)).ToArray ();
				own = true;
				return (Material[]) shared.Clone ();
			}
			set {
				shared = (Material[]) value.Clone ();
				own = false;
			}
		}

		public Material material {
			get => materials[0];
			set => materials = new[] { value };
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	/// <summary>
	/// A box of size 1 around its object.
	/// </summary>
	public class Collider : Component
	{
		public bool isTrigger;
		internal virtual float extent => 0.5f;
	}

	/// <summary>
	/// A box of twice its radius around its object.
	/// </summary>
	public class SphereCollider : Collider
	{
		public float radius;
		internal override float extent => radius;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> (), ignored = new HashSet<(Collider, Collider)> ();

		public static void IgnoreCollision (Collider collider1, Collider collider2)
		{
			foreach (var pair in new[] { (collider1, collider2), (collider2, collider1) }) {
				ignored.Add (pair);
				touching.Remove (pair);
			}
		}

		/// <summary>
		/// Moves each rigidbody by its velocity, then tells both objects' scripts of each pair, one of
		/// them with a rigidbody, that starts or stops overlapping in x and z.
		/// </summary>
		internal static void Step ()
		{
			// There is no gravity, drag or collision response: a rigidbody moves by its velocity
			// straight through walls. Unity would stop it at solid colliders and pull it down.
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody> ())
				body.transform.position += body.velocity * Time.deltaTime;
			Collider[] colliders = Object.FindObjectsOfType<Collider> ();
			bool[] moving = colliders.Select (c => c.gameObject.GetComponentInParent<Rigidbody> () != null).ToArray ();
			var now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
					if ((moving[i] || moving[j]) && Overlap (colliders[i], colliders[j]) && !ignored.Contains ((colliders[i], colliders[j])))
						now.Add ((colliders[i], colliders[j]));
			var entered = now.Except (touching).ToList ();
			var left = touching.Except (now).ToList ();
			touching = now;
			entered.ForEach (pair => Send (pair, "Enter"));
			left.ForEach (pair => Send (pair, "Exit"));
		}

		static bool Overlap (Collider a, Collider b)
		{
			Vector3 distance = a.transform.position - b.transform.position;
			return a.gameObject != b.gameObject
				&& Math.Abs (distance.x) < a.extent + b.extent && Math.Abs (distance.z) < a.extent + b.extent;
		}

		static void Send ((Collider a, Collider b) pair, string phase)
		{
			bool trigger = pair.a.isTrigger || pair.b.isTrigger;
			foreach (var (to, other) in new[] { pair, (pair.b, pair.a) })
				foreach (MonoBehaviour script in to.gameObject.GetComponents<MonoBehaviour> ())
					Engine.Call (script, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object) other : new Collision { gameObject = other.gameObject });
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// Done at the frame's end: the scene is destroyed and the host builds the named one.
		/// </summary>
		public static void LoadScene (string sceneName) => Engine.sceneToLoad = sceneName;
	}
}
