/*
 * Shifts every active SortingGroup and Canvas on a window object and its children by baseOrder,
 * which keeps their relative order.
 */
using UnityEngine;
using UnityEngine.Rendering;

public static class SortingOrderAdjuster
{
	public static void adjustOrdersInView(GameObject windowGo, int baseOrder)
	{
		foreach (SortingGroup sg in windowGo.GetComponentsInChildren<SortingGroup>())
		{
			// This adds to the existing order rather than setting it, so repeated calls add up.
			sg.sortingOrder += baseOrder;
		}
		foreach (Canvas canvas in windowGo.GetComponentsInChildren<Canvas>())
		{
			canvas.sortingOrder += baseOrder;
		}
	}
}
