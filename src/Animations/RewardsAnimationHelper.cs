using System.Collections;
using Engine;
using UnityEngine;

namespace Animations
{
	/// <summary>
	/// Flies a reward icon from where it was won to its holder, then calls the finish callback.
	/// </summary>
	public class RewardsAnimationHelper
	{
		private const float DEFAULT_TIME = 0.5f;

		private readonly ICoroutineHost _coroutineHost;

		public RewardsAnimationHelper(ICoroutineHost coroutineHost)
		{
			_coroutineHost = coroutineHost;
		}

		public void AddRewardAnimation(RewardAnimationData data)
		{
			_coroutineHost.StartCoroutine(fly(data, data.From));
		}

		/// <summary>
		/// In a level the icon appears on its holder (a star marker) and grows there.
		/// </summary>
		public void AddIngameRewardAnimation(RewardAnimationData data)
		{
			_coroutineHost.StartCoroutine(fly(data, data.ParentHolder.position));
		}

		private IEnumerator fly(RewardAnimationData data, Vector3 from)
		{
			GameObject icon = new GameObject("Reward" + data.RewardType);
			icon.transform.SetParent(data.ParentHolder, false);
			icon.transform.position = from;
			float time = data.Time > 0 ? data.Time : DEFAULT_TIME;
			for (float passed = 0; passed < time; passed += UnityEngine.Time.deltaTime)
			{
				icon.transform.position = Vector3.Lerp(from, data.ParentHolder.position, passed / time);
				yield return null;
			}
			Object.Destroy(icon);
			if (data.FinishCallback != null)
			{
				data.FinishCallback();
			}
		}
	}
}
