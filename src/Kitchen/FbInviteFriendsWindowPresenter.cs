/*
 * Casts the window model to IFbInviteFriendsWindowModel and forwards the close and invite presses
 * to it; the view is not kept.
 */
using Engine;

namespace Kitchen
{
    public class FbInviteFriendsWindowPresenter : IFbInviteFriendsWindowPresenter
    {
        private IFbInviteFriendsWindowModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IFbInviteFriendsWindowModel)model;
        }

        public void closePressed()
        {
            _model.close();
        }

        public void invitePressed()
        {
            _model.inviteFriends();
        }

        public void destroy()
        {
        }
    }
}
