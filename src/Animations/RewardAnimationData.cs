/*
 * Describes one reward flight: its kind, start point, target holder, duration and a callback run
 * on finish.
 */
using System;
using UnityEngine;

namespace Animations
{
	public class RewardAnimationData
	{
		public RewardAnimationType RewardType { get; set; }
		public Vector3 From { get; set; }
		public Transform ParentHolder { get; set; }
		public float Time { get; set; }
		public Action FinishCallback { get; set; }
	}
}
