/*
 * Lists the kinds of random bonus item; None is the zero default.
 */
namespace Kitchen
{
	public enum RandomBonusItemType
    {
		None,
		Money,
		UnlimEnergy
	}
}
