/*
 * One quest reward: its kind and amount, which QuestsManager adds to the player's money or gold.
 */
namespace Models
{
	public class QuestRewardData
	{
		public QuestRewardType QuestRewardType { get; set; }
		public int QuestRewardCount { get; set; }
	}
}
