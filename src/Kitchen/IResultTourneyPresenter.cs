/*
 * Defines a presenter for open-info and close presses.
 */
using Engine;

namespace Kitchen
{
    public interface IResultTourneyPresenter : IWindowPresenter
    {
        void openInfoWin();

        void closePressed();
    }
}
