/*
 * Holds one parsed reward for use when rewards are granted: either a resource type named by the
 * constants or, for items, an item id.
 */
namespace Payments
{
	public class PaymentReward
	{
		public readonly string type;
		/// <summary>
		/// Kept as text and parsed to int when the reward is granted. energy_max rewards may carry
		/// "max", which is never parsed.
		/// </summary>
		public readonly string count;
		/// <summary>
		/// Set by the parsers for item entries. Granting looks only at type, so any type that is
		/// not a known constant is treated as an item id.
		/// </summary>
		public readonly bool isItem;
		
		public const string REWARD_TYPE_MONEY = "money";
		public const string REWARD_TYPE_GOLD = "gold";
		public const string REWARD_TYPE_ENERGY = "energy";
		public const string REWARD_TYPE_ENERGY_NO_LIMIT = "energy_no_limit";
		public const string REWARD_TYPE_ENERGY_MAX = "energy_max";
		public const string REWARD_TYPE_ENERGY_ADD_MAX = "energy_add_max";
		
		public PaymentReward(string type, string count, bool isItem = false)
		{
			this.type = type;
			this.count = count;
			this.isItem = isItem;
		}
	}

}
