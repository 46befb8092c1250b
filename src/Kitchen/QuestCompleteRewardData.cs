/*
 * Holds one completed quest's name, description and list of rewards.
 */
using System.Collections.Generic;

namespace Kitchen
{
	public class QuestCompleteRewardData
	{
		public string RewardName { get; set; }
		public string RewardDescription { get; set; }
		public List<QuestRewardInfo> QuestRewardData { get; set; }
	}
}
