// The start: the engine's own part for the game's scripts. It builds the scenes Mainmenu and
// GamePlay as the scripts look them up, runs frames, and hands in a player's clicks, trigger
// contacts and the VR viewer, read as commands from standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Gvr.Internal;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the VR device shared by the vr command and Main's exit; scene objects, frames and
/// coroutines live in Engine, and every command goes through Engine.
/// </summary>
public static class Program {
	/// <summary>
	/// Null until the first vr command builds it, so Main calls OnApplicationQuit only when the
	/// viewer was used.
	/// </summary>
	internal static GvrNativeDevice device;

	public static void Main(string[] args) {
		// Opened before anything runs so that Save has a file to write and GameLoader.Start, on
		// the first frame, can read a saved unlock.
		PlayerPrefs.Open("playerprefs.txt");
		Boot(args.Length > 0 ? args[0] : null);
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null) Do(line);
		device?.OnApplicationQuit();
	}

	/// <summary>Points the more-apps link at the given one, or at stubs/moreapps.json, and opens Mainmenu.</summary>
	public static void Boot(string moreAppsLink) {
		GameManager.MOREAPPSLINK = moreAppsLink ?? new Uri(Path.Combine(AppContext.BaseDirectory, "moreapps.json")).AbsoluteUri;
		// Set before the first Load because Engine.Load calls it, and every later
		// Application.LoadLevel reaches Build through it too.
		Engine.loader = Build;
		Engine.Load("Mainmenu");
	}

	public static void Do(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			// A blank line splits into no words and falls to the empty case, which does nothing.
			switch (words.Length == 0 ? "" : words[0]) {
				case "": break;
				case "frames":
					// frames N [SECONDS] runs N frames of SECONDS each, 0.02 by default; "frames
					// 50" advances 1 second at time scale 1. The invariant culture parses "0.5"
					// the same in every locale.
					float seconds = words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0.02f;
					for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame(seconds);
					break;
				case "click": Click(words); break;
				case "enter": Enter(string.Join(" ", words.Skip(1))); break;
				case "show": Show(); break;
				case "vr": Vr(words[1]); break;
				default: throw new Exception("unknown command " + words[0]);
			}
		} catch (Exception e) {
			// Methods called through reflection wrap the real exception, so its inner message is
			// printed; any failed command, including one with a missing word, only prints and the
			// loop goes on.
			Console.WriteLine("error: " + (e.InnerException ?? e).Message);
		}
	}

	/// <summary>A path is the names from the scene's root joined with /; it reaches inactive objects too.</summary>
	internal static GameObject Find(string path) {
		// Only the first name picks a root: the first parentless object in creation order with
		// that name. The rest goes whole to Transform.Find, which walks the remaining names;
		// "CanvLevels/LevelsPanel" gives root CanvLevels, then its child LevelsPanel, even while
		// inactive.
		string[] names = path.Split('/', 2);
		Transform t = Engine.objects.Select(o => o.transform).FirstOrDefault(r => r.parent == null && r.name == names[0]);
		if (t != null && names.Length > 1) t = t.Find(names[1]);
		if (t == null) throw new Exception("no object at " + path);
		return t.gameObject;
	}

	/// <summary>click PATH METHOD [INT]: a button wired to METHOD of the object's behaviour.</summary>
	static void Click(string[] words) {
		int value;
		// A trailing integer is the argument. For "click CanvLevels OnClickLevel 3", withValue is
		// true and m = 4 - 2 = 2, so the path is words[1] and the method is words[2]; path words
		// are joined by spaces, so names like "Main Camera" work.
		bool withValue = int.TryParse(words[^1], out value);
		int m = words.Length - (withValue ? 2 : 1);
		GameObject o = Find(string.Join(" ", words[1..m]));
		// Behaviours are tried in the order they were added, and only the first one with a public
		// instance method of that name is called.
		foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>()) {
			MethodInfo method = b.GetType().GetMethod(words[m], BindingFlags.Public | BindingFlags.Instance);
			if (method == null) continue;
			method.Invoke(b, withValue ? new object[] { value } : null);
			return;
		}
		throw new Exception("no method " + words[m] + " on " + o.name);
	}

	/// <summary>enter PATH: the player touches the trigger at PATH.</summary>
	static void Enter(string path) {
		Collider trigger = Find(path).GetComponent<Collider>();
		// A disabled collider or an inactive object can't be touched, so the command fails instead
		// of sending a contact.
		if (trigger == null || !trigger.enabled || !trigger.gameObject.activeInHierarchy) throw new Exception("no contact with " + path);
		// The player is the first object carrying OnRoadPlyerEffect, which is Head in GamePlay;
		// Mainmenu has none, so First throws and Do prints the error.
		GameObject player = Engine.objects.First(o => o.GetComponent<OnRoadPlyerEffect>() != null);
		// The copied list lets handlers add components while this loop runs; Send skips disabled
		// behaviours, and a behaviour without OnTriggerEnter does nothing.
		foreach (MonoBehaviour b in player.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, "OnTriggerEnter", trigger);
	}

	static void Show() {
		foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy)) {
			// Only active objects are printed, in creation order, each with its path and world
			// position.
			string s = PathOf(o.transform) + " " + o.transform.position;
			if (o.GetComponent<Text>() != null) s += " text=\"" + o.GetComponent<Text>().text + "\"";
			if (o.GetComponent<Image>() != null) s += " sprite=" + o.GetComponent<Image>().sprite?.name;
			if (o.GetComponent<Camera>() != null) s += " mask=" + o.GetComponent<Camera>().cullingMask;
			Console.WriteLine(s);
		}
		Console.WriteLine("volume " + AudioListener.volume + ", time scale " + Time.timeScale);
	}

	static string PathOf(Transform t) {
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>vr N | recenter | pause | resume: the viewer, made and set up on first use.</summary>
	static void Vr(string what) {
		// Built once and kept for later vr commands and for Main's exit; the setters run after
		// Init.
		if (device == null) {
			device = new GvrNativeDevice();
			device.Init();
			device.SetDefaultDeviceProfile(new Uri("https://viewer.example/profile?p=builtin"));
			device.SetDistortionCorrectionEnabled(true);
			device.SetNeckModelScale(1f);
			device.SetAutoDriftCorrectionEnabled(true);
			device.SetElectronicDisplayStabilizationEnabled(true);
		}
		if (what == "recenter") {
			device.Recenter();
		} else if (what == "pause" || what == "resume") {
			device.OnPause(what == "pause");
		} else {
			// vr N runs N state updates, then one render pass, and prints the head pose and eye
			// data; "vr 0" only renders and prints. Any other word fails int.Parse, and Do prints
			// the error.
			for (int i = int.Parse(what); i > 0; i--) device.UpdateState();
			device.PostRender(new RenderTexture());
			Console.WriteLine("head " + device.headPose.Matrix);
			Console.WriteLine("left eye " + device.leftEyeUndistortedViewport + " " + device.leftEyeDistortedProjection);
			Console.WriteLine("right eye " + device.rightEyeUndistortedViewport + " " + device.rightEyeDistortedProjection);
		}
	}

	/// <summary>
	/// The parent is set here, before any At, so the position At gives is a world position and a
	/// new child starts on its parent. Setting activeSelf directly sends no OnEnable, so an
	/// inactive panel's behaviours first get it when a script turns the panel on with SetActive.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", bool active = true) {
		GameObject o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		o.tag = tag;
		o.activeSelf = active;
		return o;
	}

	/// <summary>
	/// Returns the object so that calls chain, as in Obj(...).At(...).AddComponent&lt;...&gt;().
	/// </summary>
	static GameObject At(this GameObject o, float x, float y, float z) {
		o.transform.position = new Vector3(x, y, z);
		return o;
	}

	/// <summary>The objects, tags, child order and inspector fields that the scripts look up.</summary>
	static void Build(string scene) {
		if (scene == "Mainmenu") {
			Obj("GameManager").AddComponent<GameManager>();
			GameObject panel = Obj("Panel", Obj("CanvMainm"));
			UIMainMenu menu = panel.AddComponent<UIMainMenu>();
			menu.sprtOnAudio = new Sprite { name = "sound_on" };
			menu.sprtOffAudio = new Sprite { name = "sound_off" };
			Obj("btnSound", panel).AddComponent<Image>();
			Obj("btnOthergame1", panel, active: false);
			Obj("btnOthergame2", panel, active: false);
			GameObject levels = Obj("CanvLevels");
			levels.AddComponent<GameLoader>();
			Obj("LevelsPanel", levels, active: false);
			Obj("InfoPanel", Obj("Canv_Info"), active: false);
			Obj("ExitPanel", Obj("CanvMoreApps"), active: false).AddComponent<UIMoreApps>();
			Obj("FaceBShare").AddComponent<FaceBShare>();
			Obj("JsonLoading").AddComponent<JsonLoading>();
		} else if (scene == "GamePlay") {
			GameController_ controller = Obj("CanvGameController").AddComponent<GameController_>();
			controller.sprtplay = new Sprite { name = "play" };
			controller.sprtpause = new Sprite { name = "pause" };
			GameObject canvas = Obj("Canvas", controller.gameObject);
			Obj("mainmenu_Panel", canvas);
			Obj("btnpause", Obj("gameplay_Panel", canvas)).AddComponent<Image>().sprite = controller.sprtpause;
			Obj("txtslookDown", Obj("CanvMsg", tag: "canvas_msg")).AddComponent<ToastMsg>().timeToDeActivate = 3;
			Obj("Canvas", Obj("CanSettings"), active: false).AddComponent<UISettings>();
			GameObject over = Obj("GameOverPanel", Obj("CanvGameOver"), active: false);
			over.AddComponent<UIGameOver>();
			// On the same object as UIGameOver, whose OnEnable writes the game-over reason into
			// GetComponent<Text>().
			over.AddComponent<Text>();

			// Head is the player: Enter finds it by its OnRoadPlyerEffect, and it also carries the
			// AudioSource and Collider.
			GameObject head = Obj("Head", Obj("GvrMainPlayerME"));
			head.AddComponent<walkFrwrd>();
			OnRoadPlyerEffect effect = head.AddComponent<OnRoadPlyerEffect>();
			head.AddComponent<AudioSource>();
			head.AddComponent<Collider>();
			GameObject camera = Obj("Main Camera", head, "MainCamera");
			GameObject score = Obj("CanvScore", camera);
			Obj("txtslevel", score).AddComponent<Text>();
			GameObject text = Obj("txtsscore", score);
			text.AddComponent<Text>();
			text.AddComponent<ScoreUpdae>();
			text = Obj("txtslife", score);
			text.AddComponent<Text>();
			text.AddComponent<lifeUpdate>();
			text = Obj("txtstimer", score);
			text.AddComponent<Text>();
			text.AddComponent<TimerText>();
			Camera left = Obj("Main Camera Left", camera).AddComponent<Camera>();
			Camera right = Obj("Main Camera Right", camera).AddComponent<Camera>();
			Obj("RadarCamera").At(0, 30, 0).AddComponent<Camera>();

			GameObject groups = Obj("PnT_Transform");
			// Group i has its player point at x = 10i and its target 10 ahead on z: Group1 runs
			// from (0, 0, 0) to (0, 0.5, 10), Group2 from (10, 0, 0) to (10, 0.5, 10).
			for (int i = 0; i < 2; i++) {
				GameObject group = Obj("Group" + (i + 1), groups);
				Obj("playerTrans", group).At(10 * i, 0, 0);
				Obj("tagerTrans", group).At(10 * i, 0.5f, 10);
			}
			Obj("TargetPockman", tag: "FinishTarget").AddComponent<Collider>();
			Obj("ArrowCube").At(0, 2, 0).AddComponent<LookArrowAtTarget>();
			// Pickups and hazards lie along z; each PathMiss sits 1.5 left of one group's line, at
			// x -1.5 and 8.5.
			Obj("SpeedUp", tag: "or_speedup").At(1.5f, 0.5f, 3).AddComponent<Collider>();
			Obj("SpeedDown", tag: "or_speeddown").At(1.5f, 0.5f, 5).AddComponent<Collider>();
			Obj("Obstacle", tag: "obstacle").At(-1.5f, 0.5f, 7).AddComponent<Collider>();
			// CapsuleCollider derives from Collider, so GetComponent<Collider> in Enter and in
			// Physics.Raycast still finds it.
			Obj("PathMiss1", tag: "or_pathmiss").At(-1.5f, 0.5f, 4).AddComponent<CapsuleCollider>();
			Obj("PathMiss2", tag: "or_pathmiss").At(8.5f, 0.5f, 4).AddComponent<CapsuleCollider>();

			GameObject fade = Obj("CanvFade");
			fade.AddComponent<CanvasGroup>().alpha = 0;
			fade.AddComponent<FadeImage>();
			effect.Canvfadeimge = fade;
			effect.CanvScore = score;
			effect.audSpeedup = new AudioClip { name = "speedup" };
			effect.audSpeedDown = new AudioClip { name = "speeddown" };
			effect.audPathmiss = new AudioClip { name = "pathmiss" };
			effect.audLifeLose = new AudioClip { name = "lifelose" };
			effect.audLevelfinishSound = new AudioClip { name = "levelfinish" };
			Obj("Admob_DnD").AddComponent<Admob_scripts>();
			Obj("GampPlayLoader").AddComponent<GampPlayLoader>();
			Obj("GameManager").AddComponent<GameManager>();
			testcameraRay test = Obj("testcameraRay").AddComponent<testcameraRay>();
			test.cam1 = left;
			test.cam2 = right;
		} else {
			throw new Exception("no scene " + scene);
		}
	}
}
