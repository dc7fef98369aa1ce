// Stand-in for the Unity engine, not the engine: the host's side, which the engine does not have.
// It runs frames, builds scenes in build order, takes keys and axes, and resets everything
// between tests. The frame: input, Start, FixedUpdate (none while Time.timeScale is 0), Update,
// coroutines, LateUpdate, then deferred destroys and a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Host {
		public const float FrameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float time)> _doomed = new List<(Object, float)>();
		static readonly List<Routine> _routines = new List<Routine>();
		static readonly List<(string name, Action build)> _scenes = new List<(string, Action)>();
		static int _pendingScene = -1, _activeScene;
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// The scene that SceneManager.LoadScene last asked for, by name or build index.
		public static string RequestedScene { get; private set; }

		sealed class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float until;
			public int frame;
		}

		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) Kill(g);
			objects.Clear();
			_doomed.Clear();
			_routines.Clear();
			_scenes.Clear();
			_pendingScene = -1;
			_activeScene = 0;
			RequestedScene = null;
			Time.time = Time.deltaTime = Time.smoothDeltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.held.Clear();
			Input.now.Clear();
			Input.before.Clear();
			Input.axes.Clear();
			PlayerPrefs.DeleteAll();
			Random.InitState(0);
			Screen.fullScreen = true;
			Cursor.visible = true;
		}

		// Scenes are numbered in the order they are added; a scene is built anew each time it loads.
		public static void AddScene(string name, Action build) { _scenes.Add((name, build)); }

		// A prefab: an asset that gets no messages and is not found; Instantiate makes live copies.
		// Give it children before adding their components; a UI prefab's root has a RectTransform.
		public static GameObject Prefab(string name, bool ui = false) { return new GameObject(name, ui ? new[] { typeof(RectTransform) } : new Type[0]) { asset = true }; }

		public static void Press(KeyCode key) { Input.held.Add(key); }
		public static void Release(KeyCode key) { Input.held.Remove(key); }
		public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }

		public static void Run(float seconds) {
			for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Frame();
		}

		public static void Frame() {
			Time.frameCount++;
			Time.deltaTime = Time.smoothDeltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.before.Clear();
			Input.before.UnionWith(Input.now);
			Input.now.Clear();
			Input.now.UnionWith(Input.held);
			Starts();
			if (Time.timeScale > 0) Call("FixedUpdate");
			Starts();
			Call("Update");
			foreach (Routine r in _routines.ToArray()) {
				if (!r.owner || !r.owner.gameObject.live) _routines.Remove(r);
				else if (r.frame < Time.frameCount && r.until <= Time.time && !Step(r)) _routines.Remove(r);
			}
			Call("LateUpdate");
			foreach (var d in _doomed.ToArray()) {
				if (d.time <= Time.time) {
					_doomed.Remove(d);
					Kill(d.obj);
				}
			}
			if (_pendingScene >= 0) {
				_activeScene = _pendingScene;
				_pendingScene = -1;
				foreach (GameObject g in objects.ToArray()) if (!g.transform.root.gameObject.keep) Kill(g);
				_scenes[_activeScene].build();
			}
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.live).ToArray(); }

		static MonoBehaviour[] Behaviours() { return Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray(); }

		static void Starts() {
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started && b.enabled && b.gameObject.live) {
					b.started = true;
					Invoke(b, "Start");
				}
			}
		}

		static void Call(string method) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && b.enabled && !b.destroyed && b.gameObject.live) Invoke(b, method);
			}
		}

		internal static void Invoke(object target, string method, object value = null) {
			MethodInfo m = target.GetType().GetMethod(method, Members);
			if (m == null) return;
			try {
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		// Awake for each behaviour under this object that is live and not yet awake.
		internal static void Wake(GameObject g) {
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) {
				if (!b.awoken && g.live) {
					b.awoken = true;
					Invoke(b, "Awake");
				}
			}
			foreach (Transform child in g.transform.children.ToArray()) Wake(child.gameObject);
		}

		// What the engine stores for a script's unset public fields: "" for a string, an empty
		// array, an event with no listeners.
		internal static void Defaults(MonoBehaviour b) {
			foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (f.DeclaringType.Assembly == typeof(Host).Assembly || f.GetValue(b) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(b, "");
				else if (f.FieldType.IsArray) f.SetValue(b, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType == typeof(UnityEvent)) f.SetValue(b, new UnityEvent());
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
			Routine r = new Routine { owner = owner, steps = steps };
			if (Step(r)) _routines.Add(r);
			return new Coroutine();
		}

		static bool Step(Routine r) {
			if (!r.steps.MoveNext()) return false;
			r.frame = Time.frameCount;
			r.until = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
			return true;
		}

		internal static void Destroy(Object obj, float t) { _doomed.Add((obj, Time.time + t)); }

		static void Kill(Object obj) {
			if (obj.destroyed) return;
			obj.destroyed = true;
			if (obj is GameObject g) {
				foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				foreach (Component c in g.components) c.destroyed = true;
				objects.Remove(g);
			} else if (obj is Component c) {
				c.gameObject.components.Remove(c);
			}
		}

		internal static void LoadScene(int index, string name) {
			RequestedScene = name ?? index.ToString();
			if (name != null) index = _scenes.FindIndex(s => s.name == name);
			if (index < 0 || index >= _scenes.Count) {
				Debug.LogError("Scene '" + RequestedScene + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			_pendingScene = index;
		}

		internal static Scene ActiveScene() { return new Scene { buildIndex = _activeScene }; }

		// Copies the object's whole tree; references that led inside the original lead inside the copy.
		internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Clone(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			if (copy.live) Wake(copy);
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			g.tag = source.tag;
			g.layer = source.layer;
			g.active = source.active;
			g.transform.SetParent(parent, false);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localScale = source.transform.localScale;
			g.transform.rotation = source.transform.rotation;
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (Component c in source.components.Where(c => !(c is Transform))) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in source.transform.children) Clone(child.gameObject, g.transform, map);
			return g;
		}

		// A script's public fields and all the state of the engine's own components; lists and other
		// runtime state start fresh, as the engine's copy does.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly)) {
					if (t.Assembly != typeof(Host).Assembly && !f.IsPublic) continue;
					object v = f.GetValue(from);
					if (v is Object o) {
						v = map.TryGetValue(o, out Object m) ? m : o;
					} else if (v is Array a) {
						Array b = (Array)a.Clone();
						for (int i = 0; i < b.Length; i++) {
							if (b.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) b.SetValue(m, i);
						}
						v = b;
					} else if (v is UnityEvent ev) {
						UnityEvent copy = new UnityEvent();
						foreach (UnityAction call in ev.calls) {
							copy.calls.Add(call.Target is Object target && map.TryGetValue(target, out Object m) ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), m, call.Method) : call);
						}
						v = copy;
					} else if (v != null && !(v is string) && !f.FieldType.IsValueType) {
						continue;
					}
					f.SetValue(to, v);
				}
			}
		}
	}
}
