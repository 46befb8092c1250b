/*
 * A delegate for purchase manager events with an untyped data payload.
 */
namespace Purchases
{
    public delegate void PurchasesManagerEventHandler(object data);
}
