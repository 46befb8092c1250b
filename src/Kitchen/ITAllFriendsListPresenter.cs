/*
 * Defines a presenter forwarding an ask press with a friend list, and close.
 */
using Engine;
using Models;
using System.Collections.Generic;

namespace Kitchen
{
    public interface ITAllFriendsListPresenter : IWindowPresenter
    {
        void askPressed(List<BaseUser> friends);

        void closePressed();
    }
}
