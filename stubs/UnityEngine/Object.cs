// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform). Unity can't be had here; this keeps
// the members the game's scripts call, with a real hierarchy and Unity's lifecycle rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x._destroyed;
			bool yNull = ReferenceEquals(y, null) || y._destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && _destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Engine.Clone(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null) {
				go.transform.position = position;
				go.transform.rotation = rotation;
			}
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll<T>(); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject._kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _kept;
		readonly Transform _transform;

		public GameObject(string name)
		{
			this.name = name;
			// Every GameObject gets a RectTransform here, unlike Unity, where new GameObject gets
			// a plain Transform and a RectTransform only comes with UI components.
			_transform = new RectTransform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.AddRoot(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			Engine.ActivityChanged(this, was);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components) {
				if (c is T t && !c._destroyed) return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in _transform._children.ToList()) {
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type);
			c._gameObject = this;
			_components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public static GameObject Find(string name) { return Engine.Find(name); }

		public void SendMessage(string methodName, object value = null)
		{
			if (!Engine.SendMessage(this, methodName, value)) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			Engine.SendMessage(this, methodName, value);
			foreach (Transform child in _transform._children.ToList()) {
				child.gameObject.BroadcastMessage(methodName, value);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool _awoken;
		internal bool _enabledCalled;
		internal bool _started;

		public bool enabled
		{
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && _gameObject != null && _gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = Engine.Invoke(this, methodName, value, true) as IEnumerator;
			return routine == null ? null : StartCoroutine(routine);
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		[SerializeField] Quaternion m_Rotation = Quaternion.identity;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		/// <summary>
		/// rotation is stored per object and not combined with the parents', unlike Unity, where
		/// Transform.rotation is the world rotation.
		/// </summary>
		public Quaternion rotation { get { return m_Rotation; } set { m_Rotation = value; } }

		/// <summary>The rotation as Euler degrees (0..360), in the order Quaternion.Euler applies them: z, x, then y.</summary>
		public Vector3 eulerAngles
		{
			get {
				Quaternion q = m_Rotation;
				double x = Math.Asin(Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1.0, 1.0));
				double y = Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y));
				double z = Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z));
				Func<double, float> degrees = r => (float)((r * 180 / Math.PI + 360) % 360);
				return new Vector3(degrees(x), degrees(y), degrees(z));
			}
		}
		public Vector3 localEulerAngles { set { m_Rotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			// World position here is the sum of local positions up the chain, ignoring parent
			// rotation and scale, unlike Unity: a child at local (1,0,0) under a parent at (5,0,0)
			// scaled by 2 is at (6,0,0) here and at (7,0,0) in Unity.
			get { return _parent == null ? m_LocalPosition : _parent.position + m_LocalPosition; }
			set { m_LocalPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }
		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			bool was = _gameObject.activeInHierarchy;
			Vector3 world = position;
			if (_parent != null) _parent._children.Remove(this);
			else Engine.RemoveRoot(_gameObject);
			_parent = p;
			if (p != null) p._children.Add(this);
			else Engine.AddRoot(_gameObject);
			// Only the world position survives a reparent here; Unity with worldPositionStays also
			// keeps the world rotation and scale.
			if (worldPositionStays) position = world;
			Engine.ActivityChanged(_gameObject, was);
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/')) {
				current = current._children.FirstOrDefault(c => c.name == part && !c._destroyed);
				if (current == null) return null;
			}
			return current;
		}

		public int GetSiblingIndex() { return _parent == null ? 0 : _parent._children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			_parent._children.Remove(this);
			_parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta;
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
		public Vector2 offsetMin;
		public Vector2 offsetMax;

		public Vector2 anchoredPosition
		{
			// anchoredPosition is simply the local x and y here, as anchors aren't modelled,
			// unlike Unity, where it is measured from the anchor reference point.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
