// Stand-in for the Unity engine, which can't be had here: only the members that the scripts and the start call.
// One frame loop (MonoBehaviour.Frame), which the start calls, drives coroutines, InvokeRepeating and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}
	public class Texture {}

	public static class Debug { public static void Log (object message) { Console.WriteLine (message); } }
	/// <summary>
	/// Fixed at 1080 by 1920 here; Unity reports the actual screen.
	/// </summary>
	public static class Screen { public static int width = 1080, height = 1920; }
	public static class SystemInfo { public static string deviceUniqueIdentifier = Environment.MachineName; }

	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();
		public static void DeleteAll () { prefs.Clear (); }
		public static void SetString (string key, string value) { prefs [key] = value; }
		public static void SetInt (string key, int value) { prefs [key] = value; }
		public static string GetString (string key, string value) { return prefs.TryGetValue (key, out var v) ? (string) v : value; }
		public static int GetInt (string key, int value) { return prefs.TryGetValue (key, out var v) ? (int) v : value; }
	}

	public class GameObject {
		public string name;
		public List<Component> components = new List<Component> ();
		public GameObject (string name) { this.name = name; AddComponent (typeof (Transform)); }
		public Transform transform => GetComponent<Transform> ();
		public bool activeSelf { get; private set; } = true;
		/// <summary>
		/// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
		/// scripts.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T AddComponent<T> () where T : Component { return (T) AddComponent (typeof (T)); }
		public Component AddComponent (Type type) {
			var c = (Component) Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}
		/// <summary>
		/// A method that no component has is skipped silently here, while Unity's default logs an
		/// error.
		/// </summary>
		public void SendMessage (string method) {
			foreach (var c in components.ToArray ())
				c.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (c, null);
		}
	}

	public class Component {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }

		internal static GameObject Clone (GameObject original, Dictionary<object, object> copies) {
			var g = new GameObject (original.name);
			copies [original] = g;
			g.SetActive (original.activeSelf);
			g.components.Clear ();
			foreach (var c in original.components) {
				var k = (Component) c.MemberwiseClone ();
				k.gameObject = g;
				g.components.Add (k);
				copies [c] = k;
			}
			g.transform.children = new List<Transform> ();
			foreach (var t in original.transform.children)
				Clone (t.gameObject, copies).transform.SetParent (g.transform);
			return g;
		}
	}

	public class Transform : Component {
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public List<Transform> children = new List<Transform> ();
		/// <summary>
		/// Only appends to the new parent's list, so a child stays listed under an earlier parent;
		/// Unity moves it.
		/// </summary>
		public void SetParent (Transform parent) { parent.children.Add (this); }
	}

	public class MonoBehaviour : Component {
		static List<IEnumerator> routines = new List<IEnumerator> (), timers = new List<IEnumerator> ();
		static float time;
		public static bool pending => routines.Count > 0;

		public void StartCoroutine (IEnumerator routine) {
			if (Step (routine))
				routines.Add (routine);
		}

		public void InvokeRepeating (string method, float delay, float rate) { timers.Add (Repeat (method, time + delay, rate)); }

		IEnumerator Repeat (string method, float at, float rate) {
			for (;; at += rate) {
				while (time < at)
					yield return null;
				gameObject.SendMessage (method);
			}
		}

		static bool Step (IEnumerator routine) {
			try {
				return routine.MoveNext ();
			} catch (Exception e) {
				Debug.Log (e);
				return false;
			}
		}

		public static void Frame (float deltaTime) {
			time += deltaTime;
			foreach (var r in timers.ToArray ())
				Step (r);
			routines.RemoveAll (r => !Step (r));
			if (SceneManagement.SceneManager.loading != null) {
				routines.Clear ();
				timers.Clear ();
				var scene = SceneManagement.SceneManager.loading;
				SceneManagement.SceneManager.loading = null;
				SceneManagement.SceneManager.load (scene);
			}
		}

		public static GameObject Instantiate (GameObject original, Transform parent, bool worldPositionStays) {
			var copies = new Dictionary<object, object> ();
			var copy = Clone (original, copies);
			copy.transform.SetParent (parent);
			foreach (var c in copies.Values.OfType<Component> ())
				foreach (var f in c.GetType ().GetFields ())
					if (f.GetValue (c) is object v && copies.TryGetValue (v, out var k))
						f.SetValue (c, k);
			return copy;
		}
	}

	public class AndroidJavaObject {
		Dictionary<string, object> kept = new Dictionary<string, object> ();
		public AndroidJavaObject (string className) {}
		public T Call<T> (string method, params object[] args) {
			kept [method == "putExtra" ? (string) args [0] : method] = args [args.Length - 1];
			return (T) (object) this;
		}
		/// <summary>
		/// Logs the intent's collected values instead of calling Java as Unity does.
		/// </summary>
		public void Call (string method, params object[] args) {
			Debug.Log (method + ": " + string.Join ("; ", ((AndroidJavaObject) args [0]).kept.Select (p => p.Key + " = " + p.Value)));
		}
	}

	public class AndroidJavaClass {
		public AndroidJavaClass (string className) {}
		public T GetStatic<T> (string field) {
			if (typeof (T) == typeof (AndroidJavaObject))
				return (T) (object) new AndroidJavaObject (field);
			return (T) (object) ((field.StartsWith ("ACTION_") ? "android.intent.action." : "android.intent.extra.") + field.Substring (field.IndexOf ('_') + 1));
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static string loading;
		public static Action<string> load;
		public static void LoadScene (string scene) { loading = scene; }
	}
}

namespace UnityEngine.Analytics {
	public static class RemoteSettings {
		public delegate void UpdatedEventHandler ();
		public static event UpdatedEventHandler Updated;
		public static Dictionary<string, string> values = new Dictionary<string, string> ();
		/// <summary>
		/// Raises Updated at once with the stored values; Unity first fetches the settings from its
		/// server.
		/// </summary>
		public static void ForceUpdate () { Updated?.Invoke (); }
		public static int GetInt (string key, int value) { return values.TryGetValue (key, out var v) ? int.Parse (v) : value; }
		public static string GetString (string key, string value) { return values.TryGetValue (key, out var v) ? v : value; }
	}
}
