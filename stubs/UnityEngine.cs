// Stand-in for the game engine (UnityEngine, UnityEngine.UI): a plain version of the members the
// scripts call, following the engine rules they rely on, plus the scene and frame hooks
// (Engine) that the start program drives. No rendering, audio or real physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using N = System.Numerics;

namespace UnityEngine {
	/// <summary>The engine's loop: the objects of the loaded scene, frames and coroutines.</summary>
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static Action<string> loader;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static string pendingScene;
		internal static double time;
		internal static int frameCount;

		public static void Load(string scene) {
			objects.Clear();
			coroutines.Clear();
			loader(scene);
		}

		/// <summary>Start for new behaviours, Update, coroutines, LateUpdate, then a scene load asked for.</summary>
		public static void Frame(float seconds) {
			frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			foreach (MonoBehaviour b in Live()) if (!b.started && Send(b, "Start")) b.started = true;
			foreach (MonoBehaviour b in Live()) Send(b, "Update");
			foreach (Coroutine c in coroutines.ToList()) if (c.Ready()) c.Step();
			foreach (MonoBehaviour b in Live()) Send(b, "LateUpdate");
			if (pendingScene != null) {
				string scene = pendingScene;
				pendingScene = null;
				Load(scene);
			}
		}

		static List<MonoBehaviour> Live() {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>Calls a message on an active, enabled behaviour; an error is logged, as the engine does.</summary>
		public static bool Send(MonoBehaviour b, string message, params object[] args) {
			if (!b.enabled || !b.gameObject.activeInHierarchy) return false;
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { m?.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
			return true;
		}
	}

	public class Coroutine {
		IEnumerator routine;
		object wait;
		int frame;
		double until;

		public Coroutine(IEnumerator routine) { this.routine = routine; }

		public bool Ready() {
			if (wait is WaitForSeconds) return Engine.time >= until;
			if (wait is WWW) return ((WWW)wait).isDone;
			return Engine.frameCount > frame;
		}

		public void Step() {
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.Log(e); more = false; }
			if (!more) { Engine.coroutines.Remove(this); return; }
			wait = routine.Current;
			frame = Engine.frameCount;
			if (wait is WaitForSeconds) until = Engine.time + ((WaitForSeconds)wait).seconds;
		}
	}

	public class Object {
		static int lastId;
		readonly int id = ++lastId;
		public string name;
		public int GetInstanceID() { return id; }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine(routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { Engine.coroutines.Remove(routine); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Nothing is called when a component is added here, while Unity runs Awake and OnEnable at
		/// once for a behaviour added to an active object; here a behaviour's first call is Start
		/// in the next Frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>OnEnable goes to the behaviours that this call makes active.</summary>
		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			// Turning an object off sends no OnDisable here, unlike Unity, which sends OnDisable
			// to each behaviour that goes inactive.
			if (was || !activeInHierarchy) return;
			foreach (GameObject o in Engine.objects.ToList())
				if (o.activeInHierarchy && o.transform.IsChildOf(transform))
					foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, "OnEnable");
		}

		public static GameObject Find(string name) {
			// A name containing / is compared whole here, while Unity treats it as a path down the
			// hierarchy.
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}
	}

	/// <summary>A position is kept relative to the parent (a new child sits on it); rotation is the object's own.</summary>
	public class Transform : Component {
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		Vector3 localPosition;
		public Vector3 eulerAngles;

		public Transform parent {
			get { return parentTransform; }
			// Here a null parent throws, the old parent keeps listing the child, and the local
			// position is kept, so the child moves onto its new parent. In Unity, null unparents,
			// the child leaves its old parent, and the world position is kept.
			set { parentTransform = value; value.children.Add(this); }
		}
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A child by name, or by a path of names joined with /.</summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == n);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		internal bool IsChildOf(Transform t) { return this == t || (parent != null && parent.IsChildOf(t)); }

		N.Quaternion rotation {
			get { return N.Quaternion.CreateFromYawPitchRoll(eulerAngles.y * Mathf.Deg2Rad, eulerAngles.x * Mathf.Deg2Rad, eulerAngles.z * Mathf.Deg2Rad); }
		}
		public Vector3 TransformDirection(Vector3 d) { return N.Vector3.Transform(d, rotation); }
		public void Translate(Vector3 d) { position = position + TransformDirection(d); }

		public void LookAt(Transform target) {
			Vector3 d = target.position - position;
			eulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) / Mathf.Deg2Rad, MathF.Atan2(d.x, d.z) / Mathf.Deg2Rad, 0);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static implicit operator N.Vector3(Vector3 v) { return new N.Vector3(v.x, v.y, v.z); }
		public static implicit operator Vector3(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Matrix4x4 {
		N.Matrix4x4 m;
		public float this[int row, int col] { get { return m[row, col]; } set { m[row, col] = value; } }
		public Matrix4x4 inverse { get { Matrix4x4 r = new Matrix4x4(); N.Matrix4x4.Invert(m, out r.m); return r; } }
		public override string ToString() {
			N.Matrix4x4 a = m;
			return string.Join(" | ", Enumerable.Range(0, 4).Select(r => string.Join(" ", Enumerable.Range(0, 4).Select(c => a[r, c].ToString("F3")))));
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public void Set(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct RaycastHit { public Collider collider; }

	public class Collider : Behaviour { }
	public class CapsuleCollider : Collider { }

	public static class Physics {
		/// <summary>Each collider is a sphere of radius 0.5; one the ray starts inside is passed over.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) {
			hit = new RaycastHit();
			N.Vector3 dir = N.Vector3.Normalize(direction);
			float nearest = distance;
			foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy)) {
				Collider c = o.GetComponent<Collider>();
				N.Vector3 to = (N.Vector3)(o.transform.position - origin);
				if (c == null || !c.enabled || to.Length() < 0.5f) continue;
				float along = N.Vector3.Dot(to, dir), off2 = to.LengthSquared() - along * along;
				float t = along - MathF.Sqrt(MathF.Max(0, 0.25f - off2));
				if (off2 <= 0.25f && t >= 0 && t <= nearest) { nearest = t; hit.collider = c; }
			}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour { public int cullingMask = -1; }

	public static class LayerMask {
		/// <summary>
		/// Only these two names are known here; "Default" and the other built-in layers give -1,
		/// while Unity gives 0 for Default.
		/// </summary>
		public static int NameToLayer(string name) { return name == "UI" ? 5 : name == "Ignore Raycast" ? 2 : -1; }
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip) { Debug.Log("(sound) " + clip.name); }
	}
	public static class AudioListener { public static float volume = 1; }

	public class CanvasGroup : Component {
		public float alpha = 1;
		public bool interactable = true;
	}

	public class Sprite : Object { }
	public class Texture : Object { }
	public class RenderTexture : Texture {
		public IntPtr GetNativeTexturePtr() { return new IntPtr(GetInstanceID()); }
	}

	public static class GL {
		public static void IssuePluginEvent(int eventID) { Debug.Log("GL.IssuePluginEvent 0x" + eventID.ToString("X")); }
	}

	/// <summary>No art ships: a blank object of the asked type.</summary>
	public static class Resources {
		/// <summary>
		/// A path with no asset still gives a new object here, while Unity's Resources.Load returns
		/// null in that case.
		/// </summary>
		public static Object Load(string path, Type type) {
			Object o = (Object)Activator.CreateInstance(type);
			o.name = path;
			return o;
		}
	}

	/// <summary>Kept in a file: read by Open, written by Save.</summary>
	public static class PlayerPrefs {
		static string file;
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static void Open(string path) {
			file = path;
			values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		}
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { int v; return values.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		/// <summary>
		/// Only an explicit Save writes the file here, while Unity also writes the prefs when the
		/// application quits.
		/// </summary>
		public static void Save() { File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value)); }
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime;
	}

	public static class Application {
		public static string unityVersion = "5.4.0f3";
		public static bool quitting;
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); quitting = true; }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Mathf {
		public const float Deg2Rad = MathF.PI / 180;
		public static int FloorToInt(float f) { return (int)MathF.Floor(f); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Reads a file:// link at once and downloads any other in the background.</summary>
	public class WWW {
		Task<string> download;

		public WWW(string url) {
			bool local = url.StartsWith("file://");
			download = new Task<string>(() => local ? File.ReadAllText(new Uri(url).LocalPath) : new HttpClient().GetStringAsync(url).Result);
			if (local) download.RunSynchronously(); else download.Start();
		}
		public bool isDone { get { return download.IsCompleted; } }
		public string text { get { return download.IsCompletedSuccessfully ? download.Result : ""; } }
		public string error { get { return download.IsFaulted ? download.Exception.GetBaseException().Message : null; } }
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}

namespace UnityEngine.UI {
	public class Text : Component { public string text; }
	public class Image : Component { public Sprite sprite; }
}
