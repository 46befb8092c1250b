/*
 * Defines a presenter for close and connect presses.
 */
using kitchenLib;
using Engine;

namespace Kitchen
{
    public interface ISaveProgressPresenter : IWindowPresenter
    {
        void closePressed();
        void connectPressed();
    }
}
