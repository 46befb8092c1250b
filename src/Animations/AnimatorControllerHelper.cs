using UnityEngine;

namespace Animations
{
	/// <summary>
	/// Plays one of several animators by name; the others stay hidden and stopped.
	/// </summary>
	public class AnimatorControllerHelper : MonoBehaviour
	{
		public AnimatorInfo[] Animators;

		public void ResetAnimators()
		{
			for (int i = 0; i < Animators.Length; i++)
			{
				Animators[i].animator.enabled = false;
				Animators[i].animator.gameObject.SetActive(false);
			}
		}

		public void PlayCurrentAnimator(string name, bool reset = true)
		{
			if (reset)
			{
				ResetAnimators();
			}

			for (int i = 0; i < Animators.Length; i++)
			{
				if (Animators[i].name.Trim() == name)
				{
					Animators[i].animator.gameObject.SetActive(true);
					Animators[i].animator.enabled = true;
					return;
				}
			}
		}
	}
}
