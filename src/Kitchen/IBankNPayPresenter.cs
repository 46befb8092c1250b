/*
 * Defines a presenter exposing its payment model and handling one close press.
 */
using Engine;

namespace Kitchen
{
    public interface IBankNPayPresenter : IWindowPresenter
    {
        void closePressed();

        IBankNPayModel model { get; }
    }
}
