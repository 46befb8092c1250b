/*
 * Defines a presenter for the next press, a time-over notice and close.
 */
using Engine;

namespace Kitchen
{
    public interface IWarningUpdatePresenter : IWindowPresenter
    {
        void nextPressed();
        void timeOver();
        void close();
    }
}
