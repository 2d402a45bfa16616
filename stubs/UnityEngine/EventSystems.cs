// Stand-in for the Unity engine (a host program, not rebuilt): UnityEngine.EventSystems. No input module reads a
// real pointer; whoever plays the user builds PointerEventData and calls the handlers.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
		protected virtual void Awake() { }
		protected virtual void OnRectTransformDimensionsChange() { }
	}

	public class BaseEventData {
		public bool used { get; private set; }
		public BaseEventData(EventSystem eventSystem) { }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData {
		public int pointerId { get; set; } = -1;
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult {
		public GameObject gameObject { get; set; }
	}

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }
		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }

		// The active, enabled Graphics whose rect (around the transform's position, scaled, not rotated) holds the
		// pointer, top-most first: later in the hierarchy draws on top.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
			List<KeyValuePair<List<int>, GameObject>> hits = new List<KeyValuePair<List<int>, GameObject>>();
			foreach (Graphic g in FindObjectsOfType<Graphic>()) {
				if (!g.isActiveAndEnabled) continue;
				RectTransform rt = g.rectTransform;
				if (rt == null) continue;
				Rect r = rt.rect;
				Vector3 p = rt.position, sc = rt.lossyScale;
				float x = (eventData.position.x - p.x) / sc.x, y = (eventData.position.y - p.y) / sc.y;
				if (x < r.x || y < r.y || x > r.x + r.width || y > r.y + r.height) continue;
				List<int> path = new List<int>();
				for (Transform t = g.transform; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
				hits.Add(new KeyValuePair<List<int>, GameObject>(path, g.gameObject));
			}
			// Unity orders hits by the raycasters' sorting layer, order and depth; here they go by
			// hierarchy path alone, descending, so a child comes before its parent and a later
			// sibling before an earlier one, e.g. path [0,2] before [0,1,5].
			hits.Sort((a, b) => Compare(b.Key, a.Key));
			foreach (var h in hits) raycastResults.Add(new RaycastResult { gameObject = h.Value });
		}

		static int Compare(List<int> a, List<int> b) {
			for (int i = 0; i < a.Count && i < b.Count; i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
			return a.Count.CompareTo(b.Count);
		}
	}

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler { void OnDrop(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
