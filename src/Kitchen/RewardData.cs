/*
 * A single reward: what kind it is, how much, and an item for item rewards.
 */
using Models;

namespace Kitchen
{
    public class RewardData
    {
        public RewardType type;
        public int amount;
        public MItem rewardItem;

        public enum RewardType
        {
            Energy = 0,
            Keys = 1,
            Money = 2,
            Gold = 3,
            Item = 4
        }
    }
}
