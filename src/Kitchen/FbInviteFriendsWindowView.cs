/*
 * Keeps the presenter from init and forwards its two buttons, close and invite, to it; the invite
 * path ends with the window closing too.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class FbInviteFriendsWindowView : MonoBehaviour, IWindowView
    {
        private IFbInviteFriendsWindowPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IFbInviteFriendsWindowPresenter)presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void invitePressed()
        {
            _presenter.invitePressed();
        }
    }
}
