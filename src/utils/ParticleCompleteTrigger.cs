/*
 * Raises OnPlayComplete _duration seconds after each Play call, once per call even when calls
 * overlap; Reset cancels all pending waits, so none of them fires.
 */
using System;
using System.Collections;
using UnityEngine;

namespace utils
{
	/// <summary>
	/// A particle effect that tells when one play of it is over.
	/// </summary>
	public class ParticleCompleteTrigger : MonoBehaviour
	{
		[SerializeField] private bool _withAnimation;
		[SerializeField] private float _duration = 1f;

		public event Action<ParticleCompleteTrigger> OnPlayComplete;

		public bool WithAnimation
		{
			get { return _withAnimation; }
		}

		public RectTransform RectTransform
		{
			// The cast fails if the object's transform is not a RectTransform.
			get { return (RectTransform) transform; }
		}

		public void Reset()
		{
			StopAllCoroutines();
		}

		public void Play()
		{
			StartCoroutine(playing());
		}

		private IEnumerator playing()
		{
			yield return new WaitForSeconds(_duration);
			if (OnPlayComplete != null)
			{
				OnPlayComplete(this);
			}
		}
	}
}
