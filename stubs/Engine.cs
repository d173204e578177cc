// Stands in for the Unity engine's player loop and services (Time, Input, PlayerPrefs, Debug,
// Application, Screen, QualitySettings). The host builds the scene and calls Engine.Frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> scene = new();
		internal static readonly List<GameObject> doomed = new();
		static readonly List<Action> nextFrame = new();
		static HashSet<(BoxCollider, BoxCollider)> touching = new();

		// Empties the scene and starts the clock again, for a new scene.
		public static void Reset() {
			scene.Clear();
			doomed.Clear();
			nextFrame.Clear();
			touching.Clear();
			Time.time = 0;
			Input.Clear();
			Application.quitting = false;
		}

		// Runs the action at the start of the next frame.
		public static void Later(Action action) => nextFrame.Add(action);

		internal static IEnumerable<MonoBehaviour> Behaviours(GameObject g) =>
			g.components.OfType<MonoBehaviour>().Concat(g.transform.children.ToList().SelectMany(c => Behaviours(c.gameObject)));

		static List<MonoBehaviour> Live() =>
			scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		public static void SendAll(string message, params object[] args) {
			foreach (var b in Live()) b.Send(message, args);
		}

		static void Each(string message) {
			foreach (var b in Live()) if (b.started && b.gameObject.activeInHierarchy) b.Send(message);
		}

		public static void Frame() {
			Time.time += Time.deltaTime;
			var due = nextFrame.ToList();
			nextFrame.Clear();
			due.ForEach(a => a());
			foreach (var b in Live().Where(b => !b.started)) {
				b.started = true;
				b.Send("Start");
			}
			Each("FixedUpdate");
			Contacts();
			Each("Update");
			foreach (var b in Live()) {
				var ready = b.routines.Where(r => r.until <= Time.time).ToList();
				b.routines.RemoveAll(ready.Contains);
				ready.ForEach(r => b.StartCoroutine(r.routine));
			}
			Each("LateUpdate");
			foreach (var g in doomed.ToList()) Remove(g);
			doomed.Clear();
			Input.Clear();
		}

		static void Remove(GameObject g) {
			foreach (var child in g.transform.children.ToList()) Remove(child.gameObject);
			g.transform.parent?.children.Remove(g.transform);
			g.destroyed = true;
			scene.Remove(g);
		}

		// OnCollisionEnter runs on both objects when their boxes start to overlap.
		static void Contacts() {
			var boxes = scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BoxCollider>()).Where(c => c != null).ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++) {
					var (a, b) = (boxes[i], boxes[j]);
					if (!Overlap(a, b)) continue;
					if (!touching.Contains((a, b))) {
						Enter(a, b);
						Enter(b, a);
					}
					// A contact ends when either object is hidden, so showing it again starts a new one.
					if (Overlap(a, b)) now.Add((a, b));
				}
			touching = now;
		}

		static void Enter(BoxCollider self, BoxCollider other) {
			foreach (var m in self.gameObject.components.OfType<MonoBehaviour>()) m.Send("OnCollisionEnter", new Collision { gameObject = other.gameObject });
		}

		static bool Overlap(BoxCollider a, BoxCollider b) {
			var d = a.transform.position - b.transform.position;
			var reach = (a.size + b.size) * 0.5f;
			return a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy
				&& Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
		}
	}

	public static class Time {
		/// <summary>
		/// Fixed at 0.02 seconds a frame in this stub, unlike Unity, where it is the measured time
		/// of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time { get; internal set; }
	}

	public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow, Escape }

	// What the host sets here holds for the next frame only.
	public static class Input {
		static readonly HashSet<KeyCode> released = new();
		static bool pressed, lifted;
		public static Vector3 mousePosition { get; private set; }
		public static bool GetKeyUp(KeyCode key) => released.Contains(key);
		/// <summary>
		/// The button number is ignored here, unlike Unity, which tells the mouse buttons apart.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => pressed;
		public static bool GetMouseButtonUp(int button) => lifted;
		public static void ReleaseKey(KeyCode key) => released.Add(key);

		public static void Mouse(bool press, Vector3 at) {
			mousePosition = at;
			if (press) pressed = true; else lifted = true;
		}

		internal static void Clear() {
			released.Clear();
			pressed = lifted = false;
		}
	}

	// Kept in memory and written to a plain text file, one key=value a line, by Save.
	public static class PlayerPrefs {
		static string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;
		static Dictionary<string, int> Prefs => prefs ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new();

		public static void Open(string path) {
			file = path;
			prefs = null;
		}
		public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
	}

	public static class Application {
		public static int targetFrameRate;
		public static bool quitting { get; internal set; }

		/// <summary>
		/// Unlike Unity, which writes PlayerPrefs to disk when the application quits, quitting here
		/// saves nothing; only Save writes the file.
		/// </summary>
		public static void Quit() {
			Engine.SendAll("OnApplicationQuit");
			quitting = true;
		}
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class QualitySettings {
		public static int vSyncCount;
	}
}
