/*
 * Three kinds of time helper, valued 0 to 2 in declaration order.
 */
namespace utils
{
    public enum TimeHelperType
    {
        BankViewHelper,
        LotteryExchangeHelper,
        LotteryIconHelper
    }
}
