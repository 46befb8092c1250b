/*
 * Two shop price currencies; Crystal is zero and so the default value.
 */
namespace Kitchen
{
    public enum ShopPriceType
    {
		Crystal,
		Money
	}
}
