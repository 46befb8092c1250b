// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, PointerEventData, pointer handler interfaces), headless.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		/// <summary>
		/// The event system argument is dropped here; Unity's BaseEventData keeps it for its
		/// currentInputModule and selectedObject.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public bool dragging { get; set; }
		public GameObject pointerPress { get; set; }
		public List<GameObject> hovered { get; set; } = new List<GameObject>();
		public RaycastResult pointerCurrentRaycast { get; set; }
	}

	public class BaseRaycaster : UIBehaviour { }

	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> _systems = new List<EventSystem>();
		/// <summary>
		/// The most recently enabled event system is current here; Unity's getter returns the first
		/// one in its list of enabled systems.
		/// </summary>
		public static EventSystem current => _systems.LastOrDefault();

		protected override void OnEnable() => _systems.Add(this);
		protected override void OnDisable() => _systems.Remove(this);

		// The raycast-target graphics under the position, topmost first (rects from RectTransform sizes; nothing is drawn).
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			var hits = new List<GameObject>();
			foreach (GameObject root in Headless.roots()) collect(root, eventData.position, hits);
			for (int i = hits.Count - 1; i >= 0; i--) raycastResults.Add(new RaycastResult { gameObject = hits[i] });
		}

		private static void collect(GameObject go, Vector2 p, List<GameObject> hits)
		{
			if (!go.activeInHierarchy) return;
			if (go.GetComponent<UI.Graphic>() is UI.Graphic g && g.raycastTarget && g.enabled)
			{
				var c = new Vector3[4];
				((RectTransform)go.transform).GetWorldCorners(c);
				if (p.x >= c[0].x && p.x <= c[2].x && p.y >= c[0].y && p.y <= c[2].y) hits.Add(go);
			}
			foreach (Transform child in go.transform._children.ToArray()) collect(child.gameObject, p, hits);
		}
	}
}

namespace UnityEngine.Sprites
{
	public static class DataUtility
	{
		// Sprites here cover their whole (blank) texture.
		public static Vector4 GetOuterUV(Sprite sprite) => new Vector4(0, 0, 1, 1);
	}
}
