/*
 * Reward kinds; each value's name follows "Reward" in the flying icon's name.
 */
namespace Animations
{
	public enum RewardAnimationType
	{
		None,
		Gold,
		Money,
		Energy,
		Key,
		Chest,
		Star,
		IngameStar0,
		IngameStar1,
		IngameStar2
	}
}
