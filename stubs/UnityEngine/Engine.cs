// Stand-in for the Unity engine's player loop: scenes, levels, lifecycle messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Instantiate and
// Destroy, SendMessage and 2D trigger overlaps. Unity can't be had here. The host (example/)
// registers a builder per level, starts the first one and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal int _yieldFrame;
		internal float _resumeAt;
		internal Coroutine _waitFor;
		internal bool _done;
	}

	public class WaitForSeconds
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public static class Engine
	{
		static readonly List<GameObject> _roots = new List<GameObject>();
		static readonly Dictionary<string, Action> _levels = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo[]> _methods = new Dictionary<string, MethodInfo[]>();
		static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
		static int _suspend;
		static string _pendingLevel;

		static int frameCount;
		public static bool quitRequested;

		/// <summary>Work the frames still have to do: coroutines, a level to load, objects to destroy, scripts to start.</summary>
		public static bool HasPendingWork
		{
			get {
				return _coroutines.Count > 0 || _pendingLevel != null || _destroyQueue.Count > 0
					|| Behaviours().Any(b => b._awoken && !b._started && b.isActiveAndEnabled);
			}
		}

		public static void RegisterLevel(string name, Action build) { _levels[name] = build; }

		/// <summary>Runs a builder with the lifecycle held back, then wakes what it made (Awake, OnEnable).</summary>
		public static void Build(Action build)
		{
			List<GameObject> before = _roots.ToList();
			_suspend++;
			try {
				build();
			} finally {
				_suspend--;
			}
			foreach (GameObject root in _roots.Except(before).ToList()) EnableTree(root);
		}

		/// <summary>A GameObject kept out of the scene, as a prefab asset is.</summary>
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			RemoveRoot(go);
			return go;
		}

		public static void LoadLevel(string name)
		{
			if (!_levels.ContainsKey(name)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			_pendingLevel = name;
		}

		/// <summary>Loads the first level at once, as the player does when it starts.</summary>
		public static void StartFirstLevel(string name) { LoadLevel(name); LoadPendingLevel(); }

		static void LoadPendingLevel()
		{
			string name = _pendingLevel;
			_pendingLevel = null;
			foreach (GameObject root in _roots.ToList()) {
				if (!root._kept) DestroyNow(root);
			}
			_coroutines.RemoveAll(c => c._done);
			Application.loadedLevelName = name;
			Build(_levels[name]);
		}

		public static void Step(float dt)
		{
			frameCount++;
			Time.deltaTime = dt;
			Time.time += dt;
			List<Behaviour> all = Behaviours();
			foreach (Behaviour b in all) {
				if (!b._destroyed && b._awoken && !b._started && b.isActiveAndEnabled) {
					b._started = true;
					Call(b, "Start");
				}
			}
			Triggers();
			foreach (Behaviour b in all) {
				if (!b._destroyed && b._started && b.isActiveAndEnabled) Call(b, "Update");
			}
			foreach (Coroutine c in _coroutines.ToList()) {
				if (!c._done && c._yieldFrame < frameCount && Time.time >= c._resumeAt && (c._waitFor == null || c._waitFor._done)) Resume(c);
			}
			_coroutines.RemoveAll(c => c._done);
			foreach (Behaviour b in all) {
				if (!b._destroyed && b._started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			}
			foreach (KeyValuePair<Object, float> entry in _destroyQueue.ToList()) {
				if (entry.Value <= Time.time) {
					_destroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
			Input.EndFrame();
			if (_pendingLevel != null) LoadPendingLevel();
		}

		/// <summary>Sends OnApplicationFocus to every active script, as the player does when it loses or regains focus.</summary>
		public static void Focus(bool focus)
		{
			foreach (Behaviour b in Behaviours()) {
				if (b.isActiveAndEnabled) Invoke(b, "OnApplicationFocus", focus, false);
			}
		}

		// ---- scene bookkeeping ----

		internal static void AddRoot(GameObject go) { _roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { _roots.Remove(go); }

		static bool InScene(GameObject go) { return _roots.Contains(go.transform.root.gameObject); }

		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject root in _roots.ToList()) {
				foreach (GameObject go in Tree(root)) yield return go;
			}
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform._children.ToList()) {
				foreach (GameObject d in Tree(child.gameObject)) yield return d;
			}
		}

		static List<Behaviour> Behaviours()
		{
			return SceneObjects().SelectMany(go => go._components.OfType<Behaviour>()).ToList();
		}

		internal static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in SceneObjects()) {
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		internal static T[] FindAll<T>()
		{
			return SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go._components.OfType<T>()).ToArray();
		}

		// ---- lifecycle ----

		internal static void ComponentAdded(Component c)
		{
			if (_suspend == 0 && c is Behaviour b && c.gameObject.activeInHierarchy && InScene(c.gameObject)) Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (!b._awoken) {
				b._awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b._enabledCalled && b.gameObject.activeInHierarchy && !b._destroyed) {
				b._enabledCalled = true;
				Call(b, "OnEnable");
			}
		}

		static void EnableTree(GameObject go)
		{
			if (!go.activeInHierarchy || go._destroyed) return;
			foreach (Behaviour b in go._components.OfType<Behaviour>().ToList()) Wake(b);
			foreach (Transform child in go.transform._children.ToList()) EnableTree(child.gameObject);
		}

		static void DisableTree(GameObject go)
		{
			foreach (Behaviour b in go._components.OfType<Behaviour>().ToList()) {
				if (b._enabledCalled) {
					b._enabledCalled = false;
					Call(b, "OnDisable");
				}
				StopCoroutines(b);
			}
			foreach (Transform child in go.transform._children.ToList()) {
				if (child.gameObject._activeSelf) DisableTree(child.gameObject);
			}
		}

		internal static void ActivityChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now || _suspend > 0 || !InScene(go)) return;
			if (now) EnableTree(go);
			else DisableTree(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (_suspend > 0 || b._gameObject == null || !b._gameObject.activeInHierarchy || !InScene(b._gameObject)) return;
			if (b.enabled) {
				Wake(b);
			} else if (b._enabledCalled) {
				b._enabledCalled = false;
				Call(b, "OnDisable");
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (!ReferenceEquals(obj, null)) _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			if (obj is GameObject go) {
				if (go.activeInHierarchy && InScene(go)) DisableTree(go);
				foreach (GameObject d in Tree(go).ToList()) {
					foreach (Component c in d._components.ToList()) {
						if (c is Behaviour b && b._awoken) Call(b, "OnDestroy");
						if (c is MonoBehaviour mb) StopCoroutines(mb);
						c._destroyed = true;
					}
					d._destroyed = true;
				}
				if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
				else RemoveRoot(go);
			} else if (obj is Component comp && !(comp is Transform)) {
				if (comp is Behaviour b && b._enabledCalled) {
					b._enabledCalled = false;
					Call(b, "OnDisable");
				}
				if (comp is MonoBehaviour mb) StopCoroutines(mb);
				comp._destroyed = true;
				comp.gameObject._components.Remove(comp);
			} else {
				obj._destroyed = true;
			}
		}

		// ---- messages ----

		static void Call(Behaviour b, string method) { Invoke(b, method, null, false); }

		// The methods of a type and its bases so named, of any visibility, with at most one parameter.
		static MethodInfo[] Methods(Type type, string method)
		{
			string key = type.FullName + ":" + method;
			if (!_methods.TryGetValue(key, out MethodInfo[] found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType) {
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == method && m.GetParameters().Length <= 1));
				}
				found = list.ToArray();
				_methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls a method of any visibility by name, as Unity's messages do; an exception is logged, not thrown.</summary>
		internal static object Invoke(Component target, string method, object value, bool required)
		{
			MethodInfo[] found = Methods(target.GetType(), method);
			MethodInfo chosen = found.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? found.FirstOrDefault();
			if (chosen == null) {
				if (required) Debug.LogError("Method '" + method + "' not found on " + target.GetType().Name);
				return null;
			}
			try {
				return chosen.Invoke(target, chosen.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool SendMessage(GameObject go, string method, object value)
		{
			bool received = false;
			foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToList()) {
				if (Methods(mb.GetType(), method).Length > 0) {
					received = true;
					Invoke(mb, method, value, false);
				}
			}
			return received;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { _owner = owner };
			c._stack.Push(routine);
			_coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			c._waitFor = null;
			c._resumeAt = 0f;
			while (c._stack.Count > 0) {
				IEnumerator top = c._stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					c._done = true;
					return;
				}
				if (!moved) {
					c._stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) {
					c._stack.Push(nested);
					continue;
				}
				c._yieldFrame = frameCount;
				if (y is WaitForSeconds wait) c._resumeAt = Time.time + wait._seconds;
				if (y is Coroutine other) c._waitFor = other;
				return;
			}
			c._done = true;
		}

		static void StopCoroutines(Behaviour owner)
		{
			foreach (Coroutine c in _coroutines) {
				if (ReferenceEquals(c._owner, owner)) c._done = true;
			}
		}

		// ---- 2D triggers: overlapping active colliders get OnTriggerStay2D, and OnTriggerExit2D when they part ----

		static void Triggers()
		{
			// Every enabled pair whose boxes, centred on their positions and sized by size,
			// overlap gets OnTriggerStay2D each frame. No Rigidbody2D or trigger flag is needed,
			// and OnTriggerEnter2D is never sent. Unity needs a Rigidbody2D and a trigger
			// collider, and sends OnTriggerEnter2D when contact begins.
			Collider2D[] colliders = FindAll<Collider2D>().Where(c => c.enabled).ToArray();
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D a in colliders) {
				foreach (Collider2D b in colliders) {
					Vector3 d = a.transform.position - b.transform.position;
					if (a == b || Math.Abs(d.x) > (a.size.x + b.size.x) / 2 || Math.Abs(d.y) > (a.size.y + b.size.y) / 2) continue;
					touching.Add((a, b));
					SendMessage(a.gameObject, "OnTriggerStay2D", b);
				}
			}
			foreach ((Collider2D a, Collider2D b) in _touching) {
				if (!touching.Contains((a, b)) && colliders.Contains(a) && colliders.Contains(b)) SendMessage(a.gameObject, "OnTriggerExit2D", b);
			}
			_touching = touching;
		}

		// ---- Instantiate: a deep copy whose references inside the original point at the copies ----

		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a GameObject nor a Component comes back as the same object,
			// uncopied. Unity's Instantiate returns a copy, for example of a ScriptableObject.
			if (source == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject copy;
			_suspend++;
			try {
				copy = CloneTree(source, map, sources);
				copy.name = source.name + "(Clone)";
				foreach (Component c in sources) CopySerialized(c, (Component)map[c], map);
			} finally {
				_suspend--;
			}
			EnableTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject copy = new GameObject(source.name);
			copy._activeSelf = source._activeSelf;
			map[source] = copy;
			foreach (Component c in source._components) {
				Component n = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType());
				if (!(c is Transform)) {
					n._gameObject = copy;
					copy._components.Add(n);
				}
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in source.transform._children) {
				GameObject childCopy = CloneTree(child.gameObject, map, sources);
				RemoveRoot(childCopy);
				childCopy.transform._parent = copy.transform;
				copy.transform._children.Add(childCopy.transform);
			}
			return copy;
		}

		static void CopySerialized(Component source, Component target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					if (TryCopy(f.FieldType, f.GetValue(source), map, out object value)) f.SetValue(target, value);
				}
			}
		}

		static bool TryCopy(Type type, object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (typeof(Object).IsAssignableFrom(type)) {
				if (value is Object o && map.TryGetValue(o, out Object mapped)) copy = mapped;
				return true;
			}
			if (type.IsValueType || type == typeof(string)) return true;
			if (typeof(UnityEventBase).IsAssignableFrom(type)) {
				copy = ((UnityEventBase)value)?.CopyFor(map);
				return true;
			}
			Type element = type.IsArray ? type.GetElementType()
				: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			// A field of another class type, or a list or array of one, is skipped and keeps what
			// the new instance's constructor gave it. Unity copies fields whose type is marked
			// [Serializable].
			if (element == null || !(typeof(Object).IsAssignableFrom(element) || element.IsValueType || element == typeof(string))) return false;
			if (value == null) return true;
			IList list = (IList)value;
			IList result = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
			for (int i = 0; i < list.Count; i++) {
				TryCopy(element, list[i], map, out object item);
				if (type.IsArray) result[i] = item;
				else result.Add(item);
			}
			copy = result;
			return true;
		}
	}
}
