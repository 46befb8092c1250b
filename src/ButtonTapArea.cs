/*
 * Gives a Button a tap area whose size and position can differ from the button's own rect. On
 * Awake, if no area is assigned, it builds a transparent Image child matched to the button's rect
 * and seeds Center and Size from it. Every frame, Update pushes either the fixed Center and Size
 * or a percentage of the button rect onto that child. Because of ExecuteInEditMode this also runs
 * in the editor, and OnDestroy removes the child there too. The selection gizmo outlines Center
 * and Size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
[ExecuteInEditMode()]
public class ButtonTapArea : MonoBehaviour 
{
	[SerializeField]
	private RectTransform AreaRect;

	public Vector2 Center;

	public Vector2 Size;

	/// <summary>
	/// Multiplier used only in flexible mode: a 200x100 button with 1.5 gives a 300x150 area.
	/// </summary>
	public float FlexibleSizePercent = 1;

	public bool IsFlexibleSize;

	public RectTransform AreaRectTransform
	{
		get { return AreaRect; }
	}

	private RectTransform _cahceRectTransform;

	public RectTransform CacheRectTransform
	{
		get { return _cahceRectTransform ?? (_cahceRectTransform = transform as RectTransform); }
	}

	private void Awake()
	{
		if (AreaRect == null)
		{
			// Alpha 0 keeps the child invisible, but its Image still takes raycasts, which Unity
			// passes up to the parent Button's handlers.
			var areaObject = new GameObject("ButtonArea", new System.Type[] {typeof(UnityEngine.UI.Image)});
			_cahceRectTransform = transform as RectTransform;
			AreaRect = areaObject.GetComponent<RectTransform>();
			AreaRect.SetParent(_cahceRectTransform);
			AreaRect.localPosition = Vector3.zero;
			AreaRect.localScale = Vector3.one;
			AreaRect.sizeDelta = _cahceRectTransform.rect.size;
			areaObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1,1,1,0);

			Center = _cahceRectTransform.rect.center;
			Size = _cahceRectTransform.rect.size;
		}
		var image = GetComponent<Button>().image;
		if (image != null)
		{
			// The sprite is copied only when the Button has a target image; otherwise the area
			// keeps the Image it already has.
			AreaRect.GetComponent<UnityEngine.UI.Image>().sprite = image.sprite;
		}
	}

	private void OnDrawGizmosSelected()
	{
		DrawRect(Center,Size, new Color(1f, 0.4f, 0f));
	}
	
	private void DrawRect(Vector2 center, Vector2 size, Color color )
	{
		Gizmos.color = color;
		var rt = transform as RectTransform;
		// Corners lie at plus and minus half of Size around Center in the button's local space,
		// and TransformPoint maps them to world space for the gizmo lines.
		var BL = center + new Vector2(- size.x * 0.5f, size.y * 0.5f);
		var BR = center + new Vector2( size.x * 0.5f,  size.y * 0.5f);
		var TR = center + new Vector2( size.x * 0.5f,  - size.y * 0.5f);
		var TL = center + new Vector2( - size.x * 0.5f,   - size.y * 0.5f);
		var b = rt.TransformPoint(BL);
		var br = rt.TransformPoint(BR);
		var t = rt.TransformPoint(TR);
		var tl = rt.TransformPoint(TL);
		Gizmos.DrawLine(tl, b);
		Gizmos.DrawLine(tl, t);
		Gizmos.DrawLine(b, br);
		Gizmos.DrawLine(br, t);
	}
	
	

	private void Update()
	{
		// In fixed mode, inspector edits to Size and Center apply on the next frame. In flexible
		// mode the computed size is written back into Size, so Size always shows the current area.
		if (!IsFlexibleSize)
		{
			AreaRect.sizeDelta = Size;
			AreaRect.localPosition = Center;
		}
		else
		{
		    AreaRect.localPosition = Center;
			Size = CacheRectTransform.rect.size * FlexibleSizePercent;
			AreaRect.sizeDelta = CacheRectTransform.rect.size * FlexibleSizePercent;
		}
	}

	private void OnDestroy()
	{
		if (AreaRect != null)
		{
			// DestroyImmediate is used because deferred Destroy does not run in edit mode.
			DestroyImmediate(AreaRect.gameObject);
		}
	}
}
