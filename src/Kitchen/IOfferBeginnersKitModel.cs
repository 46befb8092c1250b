/*
 * Defines a model that buys by purchase id string, with a cancel-flag close.
 */
using Engine;

namespace Kitchen
{
    public interface IOfferBeginnersKitModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);
        void buy(string purchaseId);
    }
}
