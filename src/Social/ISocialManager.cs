/*
 * Declares a social layer: login and inviteFriend report success through bool callbacks, wallPost
 * through a plain callback, and socialNetwork exposes the underlying ISocialNetwork.
 */
using System;


namespace Social
{
    public interface ISocialManager
    {
        void init();
        void login(Action<bool> callback);
        void logout();
        void loadFriends();
        void inviteFriend(Action<bool> callback);
        bool isLoggedIn { get; }
        bool isFriendsLoaded { get; }
        void wallPost(string message, Action callback);
        ISocialNetwork socialNetwork { get; }
    }
}
