/*
 * Defines a presenter whose retry and close presses each carry a share flag.
 */
using Engine;

namespace Kitchen
{
    public interface ITutorialCompletePresenter : IWindowPresenter
    {
        void retryPressed(bool isShare);

        void closePressed(bool isShare);
    }
}
