// Stand-in for Unity's UI, event system and events (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events), with the members the game's scripts and the host call. Unity can't be
// had here; nothing is drawn, but clicks, submits, selection, toggles, navigation, grid layout
// and scroll positions do their work.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		class PersistentCall
		{
			public Object target;
			public string method;
			public object argument;
		}

		List<PersistentCall> _persistent = new List<PersistentCall>();

		/// <summary>The Inspector's part: a call of a public method of a component, with a fixed argument or the event's own.</summary>
		public void AddPersistentListener(Object target, string method, object argument = null)
		{
			_persistent.Add(new PersistentCall { target = target, method = method, argument = argument });
		}

		protected void InvokePersistent(object eventArgument)
		{
			foreach (PersistentCall call in _persistent.ToList()) {
				object argument = call.argument ?? eventArgument;
				if (call.target is Component component) Engine.Invoke(component, call.method, argument, true);
				else if (call.target != null) Safely(() => call.target.GetType().GetMethod(call.method).Invoke(call.target, new[] { argument }));
			}
		}

		protected static void Safely(Action action)
		{
			try {
				action();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
			copy._persistent = _persistent.Select(c => new PersistentCall {
				target = map.TryGetValue(c.target, out Object t) ? t : c.target,
				method = c.method,
				argument = c.argument is Object o && map.TryGetValue(o, out Object a) ? a : c.argument,
			}).ToList();
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> _calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { _calls.Add(call); }

		public void Invoke()
		{
			InvokePersistent(null);
			foreach (UnityAction call in _calls.ToList()) Safely(() => call());
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { _calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (UnityAction<T0> call in _calls.ToList()) Safely(() => call(arg0));
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		/// <summary>Calls every active handler of T on the object; false when it has none.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			List<T> handlers = target._components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
			foreach (T handler in handlers) {
				try {
					functor(handler, eventData);
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		/// <summary>Climbs from the object to the first one that handles T, and calls it.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent) {
				if (Execute(t.gameObject, eventData, functor)) return t.gameObject;
			}
			return null;
		}
	}

	public class EventSystem : MonoBehaviour
	{
		GameObject _selected;
		bool _selecting;

		public static EventSystem current { get { return Engine.FindAll<EventSystem>().FirstOrDefault(); } }
		public GameObject currentSelectedGameObject { get { return _selected; } }

		public void SetSelectedGameObject(GameObject selected)
		{
			if (_selecting) {
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			if (_selected == selected) return;
			_selecting = true;
			BaseEventData data = new BaseEventData(this);
			ExecuteEvents.Execute<IDeselectHandler>(_selected, data, (h, d) => h.OnDeselect(d));
			_selected = selected;
			ExecuteEvents.Execute<ISelectHandler>(_selected, data, (h, d) => h.OnSelect(d));
			_selecting = false;
		}
	}

	/// <summary>Each frame: the submit button submits the selection, the axes move it along the navigation.</summary>
	public class StandaloneInputModule : MonoBehaviour
	{
		public string horizontalAxis = "Horizontal";
		public string verticalAxis = "Vertical";
		public string submitButton = "Submit";
		public string cancelButton = "Cancel";

		/// <summary>
		/// Any nonzero axis value moves the selection on every frame it is set, with horizontal
		/// winning over vertical, and cancelButton is never read, whereas Unity's module applies a
		/// repeat delay and sends cancel events.
		/// </summary>
		void Update()
		{
			EventSystem es = GetComponent<EventSystem>();
			GameObject selected = es.currentSelectedGameObject;
			if (selected == null) return;
			float h = Input.GetAxisRaw(horizontalAxis), v = Input.GetAxisRaw(verticalAxis);
			UnityEngine.UI.Selectable current = selected.GetComponent<UnityEngine.UI.Selectable>();
			if ((h != 0f || v != 0f) && current != null) {
				UnityEngine.UI.Selectable next = h > 0f ? current.FindSelectableOnRight() : h < 0f ? current.FindSelectableOnLeft()
					: v > 0f ? current.FindSelectableOnUp() : current.FindSelectableOnDown();
				if (next != null) es.SetSelectedGameObject(next.gameObject);
			}
			if (Input.GetButtonDown(submitButton)) {
				ExecuteEvents.Execute<ISubmitHandler>(es.currentSelectedGameObject, new BaseEventData(es), (handler, d) => handler.OnSubmit(d));
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode;
		public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
	}

	public class Selectable : MonoBehaviour, IPointerDownHandler
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }

		public void OnPointerDown(PointerEventData eventData)
		{
			if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null) {
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
		}

		/// <summary>Interactable itself and in every CanvasGroup above it.</summary>
		public bool IsInteractable()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable) return false;
			}
			return m_Interactable;
		}

		/// <summary>
		/// Horizontal and Vertical modes search all four directions here, like Automatic, while in
		/// Unity Horizontal mode gives null for up and down and Vertical mode gives null for left
		/// and right.
		/// </summary>
		public Selectable FindSelectableOnLeft() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft : Nearest(new Vector3(-1f, 0f, 0f)); }
		public Selectable FindSelectableOnRight() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight : Nearest(new Vector3(1f, 0f, 0f)); }
		public Selectable FindSelectableOnUp() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp : Nearest(new Vector3(0f, 1f, 0f)); }
		public Selectable FindSelectableOnDown() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown : Nearest(new Vector3(0f, -1f, 0f)); }

		// Automatic navigation: the closest enabled, interactable selectable that lies in the direction.
		Selectable Nearest(Vector3 dir)
		{
			if (m_Navigation.mode == Navigation.Mode.None) return null;
			Selectable best = null;
			float bestScore = 0f;
			foreach (Selectable other in Engine.FindAll<Selectable>()) {
				if (other == this || !other.isActiveAndEnabled || !other.IsInteractable() || other.m_Navigation.mode == Navigation.Mode.None) continue;
				Vector3 d = other.transform.position - transform.position;
				float dot = d.x * dir.x + d.y * dir.y;
				float score = dot / (d.x * d.x + d.y * d.y);
				if (dot > 0f && score > bestScore) {
					bestScore = score;
					best = other;
				}
			}
			return best;
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public UnityEvent onClick = new UnityEvent();

		public void OnPointerClick(PointerEventData eventData) { Press(); }
		public void OnSubmit(BaseEventData eventData) { Press(); }

		void Press()
		{
			if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn { get { return m_IsOn; } set { Set(value); } }

		public ToggleGroup group
		{
			get { return m_Group; }
			set {
				m_Group = value;
				if (m_IsOn && value != null && isActiveAndEnabled) value.NotifyToggleOn(this);
			}
		}

		void Set(bool value)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && isActiveAndEnabled && (m_IsOn || (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()))) {
				m_IsOn = true;
				m_Group.NotifyToggleOn(this);
			}
			onValueChanged.Invoke(m_IsOn);
		}

		public void OnPointerClick(PointerEventData eventData) { Flip(); }
		public void OnSubmit(BaseEventData eventData) { Flip(); }

		void Flip()
		{
			if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		public bool allowSwitchOff;

		IEnumerable<Toggle> Toggles() { return Engine.FindAll<Toggle>().Where(t => t.group == this && t.isActiveAndEnabled); }

		public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in Toggles().ToList()) {
				if (other != toggle) other.isOn = false;
			}
		}
	}

	/// <summary>Lays its active children out in cells from its start corner, every frame after the scripts' Update.</summary>
	public class GridLayoutGroup : MonoBehaviour
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Corner startCorner;

		/// <summary>
		/// Unlike Unity, there is no spacing, padding or resizing of children: the column count is
		/// the width over the cell width, at least one, and each cell's centre is placed from the
		/// parent's origin. For width 350 and cell 100 there are 3 columns, and 7 children make 3
		/// rows. Child 4 sits at column 1, row 1, at (150, -150), and with LowerLeft child 0 moves
		/// to row 2.
		/// </summary>
		void LateUpdate()
		{
			List<Transform> cells = transform._children.Where(c => c.gameObject.activeSelf && !c._destroyed).ToList();
			int cols = Math.Max(1, (int)(((RectTransform)transform).sizeDelta.x / cellSize.x));
			int rows = (cells.Count + cols - 1) / cols;
			for (int i = 0; i < cells.Count; i++) {
				int col = i % cols, row = i / cols;
				if (startCorner == Corner.UpperRight || startCorner == Corner.LowerRight) col = cols - 1 - col;
				if (startCorner == Corner.LowerLeft || startCorner == Corner.LowerRight) row = rows - 1 - row;
				cells[i].localPosition = new Vector3(col * cellSize.x + cellSize.x / 2, -(row * cellSize.y + cellSize.y / 2), 0f);
			}
		}
	}

	public class HorizontalLayoutGroup : MonoBehaviour
	{
		/// <summary>
		/// Only stores spacing and lays out no children, unlike Unity's HorizontalLayoutGroup.
		/// </summary>
		public float spacing;
	}

	/// <summary>The horizontal position moves the content across the view's width; no dragging or inertia runs.</summary>
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;
		public bool inertia = true;
		public float elasticity = 0.1f;
		[SerializeField] float m_Horizontal;
		[SerializeField] float m_Vertical;

		/// <summary>
		/// Only stores the value and does not move the content, unlike the horizontal setter here
		/// and unlike Unity.
		/// </summary>
		public float verticalNormalizedPosition { get { return m_Vertical; } set { m_Vertical = value; } }

		public float horizontalNormalizedPosition
		{
			get { return m_Horizontal; }
			set {
				m_Horizontal = value;
				if (content == null) return;
				// Pivots and anchors are ignored: content 1000 wide in a view 400 wide gives a
				// travel of 600, so a position of 0.5 puts the content at x = -300.
				float travel = Math.Max(0f, content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x);
				content.anchoredPosition = new Vector2(-value * travel, content.anchoredPosition.y);
			}
		}
	}
}
