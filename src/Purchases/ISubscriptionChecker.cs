/*
 * Tells whether the subscription for the given product id is active.
 */
namespace Purchases
{
    internal interface ISubscriptionChecker
    {
        bool isSubscriptionActive(string productID);
    }
}
