/*
 * Declares a value type carrying one soft price and one hard price, both integers.
 */
namespace Kitchen
{
    public struct ConfirmShopBuyStruct
    {
        public int SoftPriceValue;
        public int HardPriceValue;
    }
}
