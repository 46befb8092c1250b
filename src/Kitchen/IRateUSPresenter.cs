/*
 * Defines a presenter for the close press and SetPlayerRateUS.
 */
using Engine;

namespace Kitchen
{
    public interface IRateUSPresenter : IWindowPresenter
    {
        void closePressed();
        void SetPlayerRateUS();
    }
}
