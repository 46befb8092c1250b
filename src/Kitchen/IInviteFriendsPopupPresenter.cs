/*
 * Defines a presenter for receive and close presses.
 */
using Engine;

namespace Kitchen
{
    public interface IInviteFriendsPopupPresenter : IWindowPresenter
    {
        void receivePressed();
        void closePressed();
    }
}
