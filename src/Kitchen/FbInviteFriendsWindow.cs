/*
 * Joins the invite-friends model, view and presenter into one base Window.
 */
using Engine;

namespace Kitchen
{
    public class FbInviteFriendsWindow : Window
    {
        public FbInviteFriendsWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
