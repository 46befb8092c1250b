using UnityEngine;

namespace Animations
{
	/// <summary>
	/// A reward waiting to be shown flying to its counter.
	/// </summary>
	public class RewardAnimationStruct
	{
		public RewardAnimationType RewardType { get; set; }
		public Vector3 From { get; set; }
	}
}
