/*
 * Lists the kinds of reward image; Energy, the first member, is the default.
 */
namespace Kitchen {
    public enum RewardImageType {
		Energy,
		Gold,
		Money,
		Item,
		Unlim
	}
}
