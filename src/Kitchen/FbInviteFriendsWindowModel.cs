/*
 * Starts the invite flow through ISocialManager and closes the window; the UI and social managers
 * come in through the constructor.
 */
using System;
using Engine;
using Social;

namespace Kitchen
{
    public class FbInviteFriendsWindowModel : IFbInviteFriendsWindowModel
    {
        private readonly IUIManager _uiManager;
        private readonly ISocialManager _socialManager;

        public Action<string, object, object> OnChanged { get; set; }

        public FbInviteFriendsWindowModel(IUIManager uiManager, ISocialManager socialManager)
        {
            _uiManager = uiManager;
            _socialManager = socialManager;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close();
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }

        public void inviteFriends()
        {
            // close follows the inviteFriend call directly, with null as its argument, so no
            // invite result reaches this model.
            _socialManager.inviteFriend(null);
            close();
        }
    }
}
