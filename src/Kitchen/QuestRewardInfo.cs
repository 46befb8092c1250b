/*
 * Holds one reward: the sprite that shows it and its amount.
 */
using UnityEngine;

namespace Kitchen
{
	public class QuestRewardInfo
	{
		public Sprite RewardSprite { get; set; }
		public int RewardAmount { get; set; }
	}
}
