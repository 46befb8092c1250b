/*
 * Extension methods on Transform, GameObject and Graphic for finding, adding and removing
 * children, toggling activity and scaling alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace utils
{
	public static class UnityAdapter
	{
		public static Transform FindChildRecursive(this Transform transform, string childName) {
			// Transform.Find checks direct children, or a slash path, first; then the search
			// recurses depth-first and returns the first match.
			Transform childTransform = transform.Find(childName);
			if (childTransform != null) {
				return childTransform;
			}
			
			for (int i = 0; i < transform.childCount; ++i) {
				childTransform = FindChildRecursive(transform.GetChild(i), childName);
				if (childTransform != null) {
					return childTransform;
				}
			}
			
			return null;
		}

		public static void RemoveChildren<T>(this Transform holder) where T:Component {
			// GetComponentsInChildren includes the holder and inactive objects, so the holder's
			// own GameObject is destroyed too if it has a T.
			T[] children = holder.GetComponentsInChildren<T>(true);
			for (int i = 0, count = children.Length; i < count; ++i) {
				Object.Destroy(children[i].gameObject);
			}
		}

		public static void RemoveChild(this Transform holder, GameObject child)
		{
			// Only the name is compared, so any direct child with the same name lets child be
			// destroyed.
			if (holder.Find (child.name) != null)
				Object.Destroy(child);
			else
				Debug.LogError ("RemoveChild: Child Not Exist!");
		}

		public static void RemoveChildren(this Transform holder) {
			// Object.Destroy takes effect at the end of the frame, so childCount stays fixed
			// during the loop and every child is reached.
			for (int i = 0; i < holder.childCount; ++i) {
				Object.Destroy(holder.GetChild(i).gameObject);
			}
		}

		public static void addChild(this Transform tr, Transform child, bool zeroLocalPosition=false)
		{
			bool found = false;
			for (int i = 0; i < tr.childCount; ++i) {
				if (tr.GetChild(i) == child) {
					found = true;
					break;
				}
			}
			
			if (!found) {
				child.SetParent(tr);
				// Reparenting resets local scale to one; a transform that is already a direct
				// child is left untouched.
				child.localScale = Vector3.one;
				if (zeroLocalPosition) {
					child.localPosition = Vector3.zero;
				}
			}
		}
		
		public static void visible(this GameObject go, bool visibility) {
			go.SetActive(visibility);
		}

		public static bool isVisible(this GameObject go) {
			return go.activeSelf;
		}

		public static void setAlpha(this Graphic gr, float value)
		{
			Color color = gr.color;
			// Multiplies rather than sets: alpha 0.8 with value 0.5 gives 0.4.
			color.a*=value;
			gr.color = color;
		}
}
}
