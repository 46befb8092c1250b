/*
 * Declares a lower-level social network. init, login, wallPost and inviteFriend report through
 * bool callbacks, and friend and user loads through typed callbacks. The user id, auth key and
 * session key come back as strings.
 */
using System;
using System.Collections.Generic;

namespace Social
{
    public interface ISocialNetwork
    {
        bool isInitialized();

        void init(Action<bool> callback);
        void activateApp();
        void reportGameLaunched();

        void login(Action<bool> callback);
        void logout();

        void loadFriends(Action<FBFriendList, FBInvitableFriendList> finished);
        void loadUser(string userid, Action<FBUserData> callback);
        void loadCurrentUser(Action<FBUserData> callback);
        /// <summary>
        /// Takes a list of ids with separate complete and error handlers.
        /// </summary>
        void getProfiles(List<string> ids, Action<object> completeHandler, Action errorHandler);
        /// <summary>
        /// The callback receives a string and a string array.
        /// </summary>
        void sendNotification(string title, string message, IEnumerable<string> toIds, string type, Action<string, string[]> callback);
        void wallPost(WallPostData data, Action<bool> callback);
        void inviteFriend(Action<bool> callback);
        void getAvailableForCall(Action completeHandler, Action errorHandler);

        string getUserId();
        string getAuthKey();
        string getSessionKey();
        bool callFriendActive { get; }

        /// <summary>
        /// Returns the network's id prefix as an int.
        /// </summary>
        int networkIdPrefix();

        bool isLoggedIn();
        FBInvitableFriendList getFriends();
        FBFriendList getAppFriends();
    }
}
