/*
 * Defines a presenter for OK and close presses.
 */
using Engine;

namespace Kitchen
{
    public interface ITContinuationPresenter : IWindowPresenter
    {
        void OkPressed();

        void closePressed();
    }
}
