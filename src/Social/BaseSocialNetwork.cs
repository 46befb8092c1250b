/*
 * Serves as the default IBaseSocialNetwork: nearly every virtual member has an empty body or
 * returns false, null or 0, so a subclass overrides just the network calls it supports. The
 * non-virtual identity getters read the session key, auth key and user id from the injected
 * FlashVars, each with its own fallback value. The two protected dictionaries start empty and are
 * left for subclasses to fill.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.Net;
using Zenject;

namespace Social
{
    public class BaseSocialNetwork : IBaseSocialNetwork
    {
        [Inject] private readonly ILog _log;
        [Inject] protected ICoroutineHost coroutineHost;
        protected FlashVars _flashVars;
        /// <summary>
        /// Static, so one assignment through ErrorLogFunction is shared by every instance of every
        /// subclass; the property has only a setter.
        /// </summary>
        private static Action _errorLogFunction;
        /// <summary>
        /// Both maps start empty and are protected so that overriding classes can fill them;
        /// nothing in this class reads them.
        /// </summary>
        protected Dictionary<string, FBUserData> infoAboutMeAndMyFriends = new Dictionary<string, FBUserData>();
        protected Dictionary<string, FBUserData> infoAboutMyFriendsNotApp = new Dictionary<string, FBUserData>();
    
        public BaseSocialNetwork(ICoroutineHost coroutineHost, FlashVars flashVars)
        {
            _flashVars = flashVars;
            this.coroutineHost = coroutineHost;
        }

        public static Action ErrorLogFunction
        {
            set { _errorLogFunction = value; }
        }

        private static string FB_UID = "100000000000001";
        private static string SESSION_KEY = "SESSION_KEY_PLACEHOLDER";

        public virtual bool callFriendActive
        {
            get { return false; }
        }

        public virtual void activateApp()
        {
        }

        public virtual FBFriendList getAppFriends()
        {
            return null;
        }

        public string getSessionKey()
        {
            // Returns SESSION_KEY in two cases: when no FlashVars were supplied, and when
            // FlashVars has no SESSION entry.
            if (_flashVars == null)
                return SESSION_KEY;
            else
                return _flashVars.getVar(FlashVars.SESSION, SESSION_KEY).ToString();
        }

        public string getAuthKey()
        {
            // Without FlashVars, getUserId returns an empty string, and the digest is taken of
            // that. With FlashVars, the fallback digest is computed before the lookup, even when
            // AUTH_KEY is present.
            if (_flashVars == null)
                return HashUtil.md5HexDigest(getUserId());
            return _flashVars.getVar(FlashVars.AUTH_KEY, HashUtil.md5HexDigest(getUserId())).ToString();
        }

        public virtual FBInvitableFriendList getFriends()
        {
            return null;
        }

        public string getUserId()
        {
            // There are two different fallbacks here. No FlashVars gives an empty string, while
            // FlashVars without a USER_ID entry gives FB_UID.
            if (_flashVars == null)
                return "";
            else
                return _flashVars.getVar(FlashVars.USER_ID, FB_UID).ToString();
        }

        public virtual void init(Action<bool> callback)
        {
        }

        public virtual void inviteFriend(Action<bool> callback)
        {
        }

        public virtual bool isInitialized()
        {
            return false;
        }

        public virtual bool isLoggedIn()
        {
            return false;
        }

        public virtual void loadCurrentUser(Action<FBUserData> callback)
        {
        }

        public virtual void loadFriends(Action<FBFriendList, FBInvitableFriendList> finished)
        {
        }

        public virtual void loadUser(string userid, Action<FBUserData> callback)
        {
        }

        public virtual void login(Action<bool> callback)
        {
        }

        public virtual void logout()
        {
        }

        public virtual int networkIdPrefix()
        {
            return 0;
        }

        public virtual void reportGameLaunched()
        {
        }

        public virtual void sendNotification(string title, string message, IEnumerable<string> toIds, string type, Action<string, string[]> callback)
        {
        }
        
        public virtual void wallPost(WallPostData data, Action<bool> callback)
        {
            
        }

        public virtual void getProfiles(List<String> ids, Action<Object> completeHandler, Action errorHandler)
        {
        }

        public virtual void getAvailableForCall(Action completeHandler, Action errorHandler)
        {
            // The base treats availability as known at once: it calls completeHandler
            // synchronously when one is given, and it never calls errorHandler.
            if (completeHandler != null)
                completeHandler();
        }
    }
}
