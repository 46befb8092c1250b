/*
 * Defines a presenter for close and invite presses.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IFbInviteFriendsWindowPresenter:IWindowPresenter
    {
        void closePressed();
        void invitePressed();
    }
}
