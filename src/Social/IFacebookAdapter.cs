/*
 * These interfaces make up the social layer. ISocialManager is the game-facing service that
 * SocialManager implements, and ISocialNetwork is the platform adapter it calls into, implemented
 * by FacebookAdapter. ISocialUserData is the profile shape that FBUserData fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Social
{
	/// <summary>
	/// This is the signature of SocialManager's static login, logout, friends-loaded and
	/// login-error events.
	/// </summary>
	public delegate void SocialManagerEventHandler();
	
	public interface ISocialManager
	{
		void init();
		ISocialNetwork socialNetwork { get; }
		

		void login(Action<bool> callback);
		void logout();
		void wallPost(string message, Action callback);

		bool isLoggedIn { get; }
		bool isFriendsLoaded { get; }
		void loadFriends();
		void loadUser(string userid, Action<ISocialUserData> handler);
		void inviteFriend(Action<bool> callback);
		int networkIdPrefix();
		void sendInvite(string[] toIds, Action<String, string[]> callback);
	}

	public interface ISocialNetwork
	{
		void init(Action<bool> callback);
        bool isInitialized();
		int networkIdPrefix();
		void activateApp();
		void reportGameLaunched();
		bool isLoggedIn();
		void login(Action<bool> callback);
		void logout();

		/// <summary>
		/// Both lists arrive in one callback, and FacebookAdapter never passes null for either.
		/// </summary>
		void loadFriends(Action<FBFriendList, FBInvitableFriendList> callback);
		FBInvitableFriendList getFriends();
		FBFriendList getAppFriends();
		void loadUser(string userid, Action<FBUserData> callback);
		void loadCurrentUser(Action<FBUserData> callback);
		void wallPost(WallPostData data, Action<bool> callback);
		void inviteFriend(Action<bool> callback);
		/// <summary>
		/// type selects extra handling of the result; FacebookAdapter treats INVITE specially.
		/// </summary>
		void sendNotification(string title, string message, IEnumerable<string> idArray, string type, Action<string, string[]> callback);
		void getProfiles(List<string> ids, Action<object> completeHandler, Action errorHandler);
	}

	public interface ISocialUserData
	{
		string id { get; set; }
		string name { get; set; }

		string birthday { get; set; }
		string imageUrl { get; set; }
		string bigImageUrl { get; set; }
		string gender { get; set; }
		bool installed { get; set; } //флаг, что приложение установлено. Если true игрок использовал игру. (установлено из фейсбука)
	}
}
