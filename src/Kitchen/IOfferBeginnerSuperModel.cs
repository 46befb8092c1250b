/*
 * Defines a model with left and right buy actions, each taking bundle pack data, and a cancel-flag
 * close.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IOfferBeginnerSuperModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);

        void buyLeft(BundlePackData packData);
        void buyRight(BundlePackData packData);
    }
}
