// Stand-in for the Unity engine (a host program, not rebuilt): UnityEngine.UI. Nothing is drawn or laid out;
// components keep what is written to them and fire their UnityEvents when clicked or changed.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine {
	[Serializable]
	public class RectOffset {
		public int left, right, top, bottom;
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour {
		static Material defaultMaterial;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Material m_Material;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material {
			get { return m_Material != null ? m_Material : defaultMaterial ?? (defaultMaterial = new Material()); }
			set { m_Material = value; }
		}
		/// <summary>
		/// This returns the material unchanged, where in Unity an IMaterialModifier such as a Mask
		/// can alter it.
		/// </summary>
		public virtual Material materialForRendering { get { return material; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic {
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : Graphic {
		[SerializeField] float m_FillAmount = 1f;
		[field: SerializeField] public Sprite sprite { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : Graphic {
		[field: SerializeField] public Texture texture { get; set; }
	}

	public class Outline : UIBehaviour { }
	public class CanvasScaler : UIBehaviour { }
	public class GraphicRaycaster : UIBehaviour { }

	[Serializable]
	public struct ColorBlock {
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
	}

	public class Selectable : UIBehaviour {
		[field: SerializeField] public bool interactable { get; set; } = true;
		[field: SerializeField] public ColorBlock colors { get; set; } = new ColorBlock {
			normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
			disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
		};
	}

	public class Button : Selectable, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData eventData) {
			// The pointer data is ignored, so a click with any button counts, while Unity's Button
			// and Toggle react only to the left button; parent CanvasGroups' interactable flags
			// are not checked either.
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		[field: SerializeField] public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn {
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
		public void OnPointerClick(PointerEventData eventData) {
			if (isActiveAndEnabled && interactable) isOn = !isOn;
		}
	}

	public class InputField : Selectable {
		public enum LineType { SingleLine }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		[field: SerializeField] public int characterLimit { get; set; }
		[field: SerializeField] public LineType lineType { get; set; }
		[field: SerializeField] public bool shouldHideMobileInput { get; set; }
		[field: SerializeField] public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		// As in Unity: a single line drops line breaks, the limit cuts the rest, a change fires onValueChanged.
		public string text {
			get { return m_Text; }
			set {
				string v = (value ?? "").Replace("\0", "");
				if (lineType == LineType.SingleLine) v = v.Replace("\n", "").Replace("\r", "");
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == m_Text) return;
				m_Text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable {
		[Serializable]
		public class OptionData {
			[field: SerializeField] public string text { get; set; }
			[field: SerializeField] public Sprite image { get; set; }
		}
		[field: SerializeField] public List<OptionData> options { get; set; } = new List<OptionData>();
	}

	public class ScrollRect : UIBehaviour {
		public enum MovementType { Elastic = 1 }
		[SerializeField] float m_VerticalNormalizedPosition;
		[field: SerializeField] public RectTransform content { get; set; }
		[field: SerializeField] public bool horizontal { get; set; } = true;
		[field: SerializeField] public MovementType movementType { get; set; } = MovementType.Elastic;
		public Vector2 velocity { get; set; }
		public float verticalNormalizedPosition {
			get { return m_VerticalNormalizedPosition; }
			// The position is only stored, clamped to 0..1; Unity derives it from the content and
			// viewport bounds, and it can read outside that range while an elastic view
			// overshoots.
			set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); }
		}
	}

	public interface ILayoutElement {
		void CalculateLayoutInputHorizontal();
		void CalculateLayoutInputVertical();
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}

	public class LayoutElement : UIBehaviour {
		[field: SerializeField] public float minHeight { get; set; } = -1;
		[field: SerializeField] public float preferredWidth { get; set; } = -1;
		[field: SerializeField] public float preferredHeight { get; set; } = -1;
	}

	public abstract class LayoutGroup : UIBehaviour {
		[field: SerializeField] public RectOffset padding { get; set; } = new RectOffset();
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
		[field: SerializeField] public float spacing { get; set; }
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup {
		[field: SerializeField] public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		[field: SerializeField] public Vector2 spacing { get; set; }
		[field: SerializeField] public int constraintCount { get; set; } = 2;
	}
}
