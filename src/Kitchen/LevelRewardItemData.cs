/*
 * Declares a value type holding key and reward receipt flags, a star amount and a reward count.
 */
namespace Kitchen
{
	public struct LevelRewardItemData
	{
		public bool IsKeyReceived;
		public bool IsReceived;
		public int StarsAmount;
		public int RewardCount;
	}
}
