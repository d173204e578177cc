// Stands in for Unity's scene objects: Object, GameObject, Component, Transform, MonoBehaviour and
// the small components the game uses. Written from the game's calls; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		// An active copy of a prefab with its children and components, in the scene; Awake runs on it.
		public static GameObject Instantiate(GameObject original) {
			var copy = Copy(original, null);
			copy.SetActive(true);
			foreach (var b in Engine.Behaviours(copy)) b.Send("Awake");
			return copy;
		}

		static GameObject Copy(GameObject from, Transform parent) {
			var g = new GameObject(from.name);
			g.SetActive(from.activeSelf);
			g.transform.parent = parent;
			g.transform.localPosition = from.transform.localPosition;
			g.transform.localRotation = from.transform.localRotation;
			foreach (var c in from.components.Skip(1)) g.components.Add(c.CopyTo(g));
			foreach (var child in from.transform.children) Copy(child.gameObject, g.transform);
			return g;
		}

		// The object and its children leave the scene at the end of the frame.
		public static void Destroy(Object o) => Engine.doomed.Add((GameObject)o);

		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.scene.Where(g => g.activeInHierarchy).OfType<T>().ToArray();
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new();
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.scene.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			(c as MonoBehaviour)?.Send("Awake");
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal virtual Component CopyTo(GameObject g) {
			var c = (Component)MemberwiseClone();
			c.gameObject = g;
			return c;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		internal readonly List<Transform> children = new();
		Transform parentTransform;

		// Keeps the world position and rotation.
		public Transform parent {
			get => parentTransform;
			set {
				var (p, r) = (position, rotation);
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				(position, rotation) = (p, r);
			}
		}
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}
		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}
		public Vector3 forward => rotation * Vector3.forward;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string n) => children.Find(c => c.gameObject.name == n);
		public void Translate(Vector3 v) => position += rotation * v;
		public void Rotate(Vector3 axis, float degrees) => localRotation *= Quaternion.AngleAxis(degrees, axis);
	}

	public class MonoBehaviour : Component {
		static readonly Dictionary<(Type, string), MethodInfo> methods = new();
		internal bool started;
		internal List<(IEnumerator routine, float until)> routines = new();

		// Runs the routine up to its first yield; Engine resumes it once its wait is over.
		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext())
				routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		// Calls the message by name, private methods included, when this behaviour has it.
		internal void Send(string message, params object[] args) {
			var key = (GetType(), message);
			if (!methods.TryGetValue(key, out var m))
				methods[key] = m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal override Component CopyTo(GameObject g) {
			var c = (MonoBehaviour)base.CopyTo(g);
			c.started = false;
			c.routines = new();
			return c;
		}
	}

	public class Camera : Component {
		public static Camera main => Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	// A box of the given size centred on its object; its rotation is ignored.
	public class BoxCollider : Component {
		public Vector3 size = new(1, 1, 1);
	}

	public class Collision {
		public GameObject gameObject;
	}

	// Alive until its duration in seconds has passed since it was made or copied.
	public class ParticleSystem : Component {
		public float duration = 1;
		float born = Time.time;
		public bool IsAlive() => Time.time - born < duration;

		internal override Component CopyTo(GameObject g) {
			var c = (ParticleSystem)base.CopyTo(g);
			c.born = Time.time;
			return c;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class AudioClip : Object {
		public AudioClip(string name) => this.name = name;
	}

	public static class AudioSource {
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound: " + clip.name);
	}
}
