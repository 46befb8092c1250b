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
		public virtual Texture mainTexture => null;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => (RectTransform)transform;

		public Rect GetPixelAdjustedRect() => rectTransform.rect;
		public virtual void SetNativeSize() { }
		public virtual void SetAllDirty() { }
		protected virtual void OnPopulateMesh(VertexHelper vh) { }
	}

	public class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get => _override ?? sprite; set => _override = value; }
		private Sprite _override;
		public Type type { get; set; }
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
		public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
		public override Texture mainTexture => texture;

		public override void SetNativeSize()
		{
			if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
		}
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
		public int resizeTextMinSize { get; set; } = 10;
		public bool supportRichText { get; set; } = true;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
		public virtual bool IsInteractable() => interactable;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private bool m_IsOn;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public ToggleGroup group { get; set; }

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (value && group != null)
					foreach (Toggle t in group.GetComponentsInChildren<Toggle>(true))
						if (t != this && t.group == group) t.isOn = false;
				onValueChanged.Invoke(value);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour { }

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_Value;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;

		public float value
		{
			get => m_Value;
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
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
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		public Vector2 normalizedPosition
		{
			get => _normalized;
			set
			{
				_normalized = value;
				onValueChanged.Invoke(value);
			}
		}

		public float horizontalNormalizedPosition { get => _normalized.x; set => normalizedPosition = new Vector2(value, _normalized.y); }
		public float verticalNormalizedPosition { get => _normalized.y; set => normalizedPosition = new Vector2(_normalized.x, value); }
		public void StopMovement() => velocity = Vector2.zero;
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
		public int characterLimit { get; set; }
		public bool isFocused { get; private set; }

		public string text
		{
			get => m_Text;
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == m_Text) return;
				m_Text = v;
				onValueChanged.Invoke(v);
			}
		}

		public void ActivateInputField() => isFocused = true;

		public void DeactivateInputField()
		{
			isFocused = false;
			onEndEdit.Invoke(m_Text);
		}
	}

	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic { get; set; } = true;
	}

	public class LayoutGroup : UIBehaviour
	{
		public TextAnchor childAlignment { get; set; }
		public RectOffset padding { get; set; } = new RectOffset();
	}

	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
	}

	public class BaseMeshEffect : UIBehaviour
	{
		public virtual void ModifyMesh(VertexHelper helper) { }
	}

	public class GraphicRaycaster : BaseRaycaster { }
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}
}
