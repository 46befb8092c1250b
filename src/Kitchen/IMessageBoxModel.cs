/*
 * Defines a model with a cancel-flag close and a settable disableClose switch.
 */
using Models;
using Engine;

namespace Kitchen
{
    public interface IMessageBoxModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);

        bool disableClose { get; set; }
    }
}
