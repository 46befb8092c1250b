/*
 * Closes the gift window and can then open the friend-invite window in its place.
 */
using Engine;

namespace Kitchen
{
    public class GiftWindowModel : IGiftWindowModel
    {
        public System.Action<string, object, object> OnChanged { get; set; }
        private readonly IUIManager _uiManager;

        public GiftWindowModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close(false);
        }

        /// <summary>
        /// This window is closed first; the invite window opens only when openInvite is true.
        /// Closing by tap never opens it.
        /// </summary>
        public void close(bool openInvite)
        {
            _uiManager.closeWindow(this);
            if (openInvite)
            {
                _uiManager.showWindow(typeof(FbInviteFriendsWindow));
            }
        }
    }
}
