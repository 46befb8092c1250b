/*
 * Quest reward kinds. QuestsManager adds crystals to the user's money and money to the user's
 * gold.
 */
namespace Models
{
	public enum QuestRewardType
	{
		crystals,
		money
	}
}
