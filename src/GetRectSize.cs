/*
 * Copies the RectTransform's rect into the public size field each time OnValidate runs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GetRectSize : MonoBehaviour
{

	public Rect size;
	RectTransform rtransform;

	void Start()
	{
		rtransform = GetComponent<RectTransform>();
	}

	void OnValidate()
	{
		rtransform = rtransform ?? GetComponent<RectTransform>();
		size = rtransform.rect;
	}
}
