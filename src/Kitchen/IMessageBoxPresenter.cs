/*
 * Defines a presenter for close and next presses.
 */
using Engine;

namespace Kitchen
{
    public interface IMessageBoxPresenter : IWindowPresenter
    {
        void closePressed();

        void nextPressed();
    }
}
