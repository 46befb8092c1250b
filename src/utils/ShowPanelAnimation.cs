/*
 * Each enable scales the object from zero to full size over _duration seconds, with IsAnimating
 * true meanwhile.
 */
using System.Collections;
using UnityEngine;

namespace utils
{
	/// <summary>
	/// Grows a window's panel in when it is shown.
	/// </summary>
	public class ShowPanelAnimation : MonoBehaviour
	{
		[SerializeField] private float _duration = 0.3f;

		public bool IsAnimating { get; private set; }

		private void OnEnable()
		{
			StartCoroutine(show());
		}

		private IEnumerator show()
		{
			IsAnimating = true;
			for (float time = 0; time < _duration; time += Time.deltaTime)
			{
				transform.localScale = Vector3.one * (time / _duration);
				yield return null;
			}
			// Snaps to exactly one, since the last loop step stops short of it.
			transform.localScale = Vector3.one;
			IsAnimating = false;
		}
	}
}
