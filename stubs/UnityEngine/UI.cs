// Stand-in for Unity's UnityEngine.UI components: they hold their values and raise real UnityEvents; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
		public Vector2 uv0;
	}

	public class VertexHelper
	{
		private readonly List<UIVertex> _verts = new List<UIVertex>();
		private readonly List<int> _indices = new List<int>();

		public int currentVertCount => _verts.Count;
		public void Clear() { _verts.Clear(); _indices.Clear(); }
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => _verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
		public void AddTriangle(int idx0, int idx1, int idx2) => _indices.AddRange(new[] { idx0, idx1, idx2 });
		public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = _verts[i];
		public void SetUIVertex(UIVertex vertex, int i) => _verts[i] = vertex;

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in _indices) stream.Add(_verts[i]);
		}
	}

	public class Graphic : UIBehaviour
	{
		[SerializeField] protected Material m_Material;
		private Color _color = Color.white;

		public virtual Color color { get => _color; set => _color = value; }
		public virtual Material material { get => m_Material; set => m_Material = value; }
		/// <summary>
		/// This gives null, unlike Unity, where a Graphic with no texture of its own reports a
		/// built-in white texture.
		/// </summary>
		public virtual Texture mainTexture => null;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => (RectTransform)transform;

		public Rect GetPixelAdjustedRect() => rectTransform.rect;
		public virtual void SetNativeSize() { }
		/// <summary>
		/// The body is empty and nothing here calls it, unlike Unity, which builds a quad for the
		/// rect when the graphic is rebuilt.
		/// </summary>
		protected virtual void OnPopulateMesh(VertexHelper vh) { }
	}



	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get => _override ?? sprite; set => _override = value; }
		private Sprite _override;
		public float fillAmount { get; set; } = 1f;
		public bool preserveAspect { get; set; }
		public float alphaHitTestMinimumThreshold { get; set; }
		public override Texture mainTexture => overrideSprite?.texture;

		public override void SetNativeSize()
		{
			if (overrideSprite != null) rectTransform.sizeDelta = overrideSprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public override Texture mainTexture => texture;

		public override void SetNativeSize()
		{
			if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
		}
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int resizeTextMaxSize { get; set; } = 40;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		private Image _image;
		public Image image { get => _image ?? GetComponent<Image>(); set => _image = value; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// The event data is ignored, so a click with any button fires onClick, unlike Unity,
			// which reacts only to the left button.
			if (IsActive() && interactable) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private bool m_IsOn;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && interactable) isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_Value;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float value
		{
			get => m_Value;
			set
			{
				// The value is clamped to 0..1 because the slider has no minValue, maxValue or
				// wholeNumbers; this matches Unity only for its default range.
				float v = Mathf.Clamp01(value);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		private Vector2 _normalized;
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		public float verticalNormalizedPosition { get => _normalized.y; set => normalizedPosition = new Vector2(_normalized.x, value); }

		public Vector2 normalizedPosition
		{
			get => _normalized;
			set
			{
				_normalized = value;
				onValueChanged.Invoke(value);
			}
		}

	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] private string m_Text = "";
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

		public string text
		{
			get => m_Text;
			set
			{
				string v = value ?? "";
				if (v == m_Text) return;
				m_Text = v;
				onValueChanged.Invoke(v);
			}
		}

		public void ActivateInputField() { }

		public void DeactivateInputField() => onEndEdit.Invoke(m_Text);
	}

	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic { get; set; } = true;
	}

	public class LayoutGroup : UIBehaviour
	{
		public TextAnchor childAlignment { get; set; }
	}

	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup { }

	public class BaseMeshEffect : UIBehaviour
	{
		public virtual void ModifyMesh(VertexHelper helper) { }
	}

	public class GraphicRaycaster : BaseRaycaster { }
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
