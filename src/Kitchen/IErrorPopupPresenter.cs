/*
 * Defines a presenter with a single close-press handler.
 */
using Engine;

namespace Kitchen
{
    public interface IErrorPopupPresenter : IWindowPresenter
    {
        void closePressed();
    }
}
