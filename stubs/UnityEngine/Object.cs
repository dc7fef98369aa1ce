// Stand-in for the Unity engine, not the engine: objects, components and behaviours, with only
// what the game's scripts use. Host.cs drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Objects, components and behaviours, driven by Host. A GameObject registers with Host when it
	/// is built, attaches its transform first and then its components, and wakes its behaviours
	/// through Host whenever it is live. Equality treats a destroyed object as null.
	/// </summary>
	public class Object {
		internal bool destroyed;
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }

		// A destroyed object compares equal to null and tests false, as in the engine.
		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public static void Destroy(Object obj, float t = 0) { Host.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { ((target as Component)?.gameObject ?? (GameObject)target).keep = true; }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Host.Instantiate(original, position, rotation); }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Host.Live().SelectMany(g => g.components).OfType<T>().ToArray(); }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, asset;
		internal bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] componentTypes) {
			this.name = name;
			transform = (Transform)Attach(componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Host.objects.Add(this);
			foreach (Type t in componentTypes.Where(t => t != typeof(RectTransform))) AddComponent(t);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		// In a loaded scene and active: prefabs are assets and never live.
		internal bool live { get { return !destroyed && activeInHierarchy && !transform.root.gameObject.asset; } }

		/// <summary>
		/// Only Awake reaches the behaviours here; OnEnable and OnDisable are never sent, unlike in
		/// the engine.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
			if (live) Host.Wake(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = Attach((Component)Activator.CreateInstance(type));
			if (c is MonoBehaviour) Host.Defaults((MonoBehaviour)c);
			if (live) Host.Wake(this);
			return c;
		}
		internal Component Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		// Calls the method, public or private, on each behaviour of this object; the value is passed
		// to a method that takes one.
		public void SendMessage(string methodName, object value = null) {
			// A name that no behaviour defines is passed over silently here, whereas the engine by
			// default logs an error for a message that has no receiver.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) Host.Invoke(b, methodName, value);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Live().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
	}

	// A child sits at its parent's position plus localPosition; the parent's rotation and scale do
	// not carry over to it.
	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}
		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform p, bool worldPositionStays = true) {
			Vector3 world = position;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) position = world;
		}
	}

	public class RectTransform : Transform { }

	public sealed class Coroutine { }

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
