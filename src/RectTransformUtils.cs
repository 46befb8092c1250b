/*
 * Extension methods returning a UI transform's rect width and height.
 */
using UnityEngine;

public static class RectTransformUtils
{
	/// <summary>
	/// Throws InvalidCastException when the transform is not a RectTransform.
	/// </summary>
	public static float GetWidth(this Transform transform)
	{
		return ((RectTransform)transform).rect.width;
	}

	public static float GetHeight(this Transform transform)
	{
		return ((RectTransform)transform).rect.height;
	}
}
