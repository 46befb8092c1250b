/*
 * Bridges the game to a social network: one manager starts the network, logs the user in and out,
 * loads the current user and friends, and raises static events as each stage finishes. Network
 * calls report back through callbacks, and the coroutines wait on local flags set inside those
 * callbacks. Loaded profiles go into static ProfileSocial fields and a static per-id user cache,
 * which other code reads. init must run before login can succeed, because loginImp fails at once
 * while the network is uninitialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Engine.Net;
using Net;
using UnityEngine;
using Zenject;

namespace Social
{
	public static class ProfileSocial
	{
		public static FBUserData userData;
		public static FBFriendList fbFriends;
		public static FBInvitableFriendList fbInvitableFriends;

		public static string getFBuserId()
		{
			// Returns an empty string rather than null while no current user has been loaded.
			if (userData == null) return "";
			return userData.id;
		}
		
		/// <summary>
		/// Friend ids come first, then invitable ids, with no de-duplication; 2 friends and 3
		/// invitable friends give 5 ids, and an empty list when neither list is loaded.
		/// </summary>
		public static List<string> getIds()
		{
			List<string> ids = new List<string>();
			if (null != fbFriends && null != fbFriends.data)
			{
				ids = fbFriends.data.Select(c => c.id).ToList();
			}

			var invitableIds = new List<string>();
			if (fbInvitableFriends != null && fbInvitableFriends.data != null)
			{
				invitableIds = fbInvitableFriends.data.Select(c => c.id).ToList();
			}
			ids.AddRange(invitableIds);
			return ids;
		}

	}
	
	public class SocialManager : ISocialManager
	{
		[Inject]
		private ICoroutineHost		_coroutineHost;

		[Inject]
		private FlashVars _flashVars;

		[Inject]
		private IServerFacade _serverFacade;
		
		[Inject]
		private ISocialNetwork		_socialNetwork;
		private IReachability		_reachability;

		public ISocialNetwork socialNetwork
		{
			get { return _socialNetwork; }
		}

		/// <summary>
		/// Static, so it is shared by every instance; the first entry stored for an id is kept, and
		/// nothing in this class removes entries.
		/// </summary>
		private static Dictionary<string, ISocialUserData> _userCache = new Dictionary<string, ISocialUserData>();
		
		public static SocialManager instance;

		private bool _isFriendsLoadingInProgress;
		private bool _friendsLoaded;
		
		public static event SocialManagerEventHandler OnLogin;
		public static event SocialManagerEventHandler OnLogout;
		public static event SocialManagerEventHandler OnFriendsLoaded;
		public static event SocialManagerEventHandler OnLoginError;

		public SocialManager(ICoroutineHost coroutineHost, FlashVars flashVars, IReachability reachability)
		{
			this._coroutineHost = coroutineHost;
			this._flashVars = flashVars;
			this._reachability = reachability;
		}

		public void init()
		{
			_coroutineHost.StartCoroutine(socialNetworkInit());
		}

		private IEnumerator socialNetworkInit()
		{
			Debug.Log("[ SocialManager ] socialNetworkInit ");
			
			bool isSocialNetworkInitialized = false;
			
			// activateApp runs on both branches, after a fresh init completes or straight away if
			// the network was already initialized.
			if (!_socialNetwork.isInitialized())
			{
				bool isFinished = false;

				_socialNetwork.init(isSucceeded =>
				{
					isSocialNetworkInitialized = isSucceeded;
					isFinished = true;
					
					_socialNetwork.activateApp();
				});
				
				// Suspends the coroutine until the init callback sets isFinished; its result
				// decides whether session restore continues.
				yield return new WaitUntil(() => isFinished);
			}
			else
			{
				isSocialNetworkInitialized = true;
				_socialNetwork.activateApp();
			}
			
			Debug.Log("[ SocialManager ] isSocialNetworkInitialized = " + isSocialNetworkInitialized);
			if (!isSocialNetworkInitialized)
			{
				yield break;
			}
			
			Debug.LogFormat("[ SocialManager ] isLoggedIn = {0}, isOnline = {1}, reachability = {2}", _socialNetwork.isLoggedIn(), app.Game.instance.isOnline, _reachability.isOnline());
			// A restored session loads the user only when reachable; offline it calls the network
			// logout directly, which leaves _friendsLoaded and USER_ID untouched and raises no
			// OnLogout.
			if (_socialNetwork.isLoggedIn())
			{
				if (_reachability.isOnline())
				{
					Debug.Log("[ SocialManager ] -> [ INIT CURRENT USER ]");
					yield return _coroutineHost.StartCoroutine(initCurrentUser());
					OnLogin?.Invoke();
				}
				else
				{
					Debug.Log("[ SocialManager ] -> [ LOG OUT ]");
					_socialNetwork.logout();
					yield return new WaitForEndOfFrame();
				}
			}
		}

		public void login(Action<bool> callback)
		{
			Debug.Log("[ SocialManager ] login ");
			
			OnlineChecker.checkOnline(() =>
			{
				_coroutineHost.StartCoroutine(loginImp(callback));
			});
		}

		private IEnumerator loginImp(Action<bool> callback)
		{
			if (!_socialNetwork.isInitialized())
			{
				callback(false);
				yield break;
			}
			
			bool isFinished = false;
			
			// The callback's success flag is ignored; the outcome is read from isLoggedIn after
			// the callback fires.
			_socialNetwork.login(isSucceeded =>
			{
				isFinished = true;
				
			});	
			yield return new WaitUntil(() => isFinished);
			
			if (_socialNetwork.isLoggedIn())
			{
				yield return _coroutineHost.StartCoroutine(initCurrentUser());
				// OnLogin is raised once initCurrentUser finishes, even if that coroutine raised
				// OnLoginError for a null user.
				OnLogin?.Invoke();
				callback(true);
			}
			else
			{
				callback(false);
				OnLoginError?.Invoke();
			}
		}

		public void logout()
		{
			OnFbLogoutComplete(null);
		}

		private void OnFbLogoutComplete(object obj)
		{
			_socialNetwork.logout();
			// Resetting the flag makes the next login reload friends; ProfileSocial and _userCache
			// keep their data.
			_friendsLoaded = false;
			_flashVars.setVar(FlashVars.USER_ID, "");
			OnLogout?.Invoke();
		}

		private void OnFbLogoutError(object obj)
		{
			Debug.Log("OnFbLogoutError " + obj);
		}

		private IEnumerator initCurrentUser()
		{
			bool isFinished = false;
			FBUserData currentUser = null;
			
			_socialNetwork.loadCurrentUser(user =>
			{
				// The shared profile is overwritten even with null, so getFBuserId then returns an
				// empty string.
				ProfileSocial.userData = user;
				currentUser = user;
				isFinished = true;
			});
			
			yield return new WaitUntil(() => isFinished);

			if (null != currentUser)
			{
				addUserToCache(currentUser);
				_socialNetwork.reportGameLaunched();

				if (!_friendsLoaded)
				{
					// Friends are requested without waiting; completion is signalled by
					// OnFriendsLoaded.
					loadFriends(); // load friends
				}
			}
			else
			{
				OnLoginError?.Invoke();
			}
		}

		public void wallPost(string message, Action callback)
		{
			WallPostData wallPostData = new WallPostData()
			{
				link = _flashVars.getVar(FlashVars.STAT_URL).ToString(),
				linkDescription = message
			};

			// The caller's callback runs only on a successful post, never on failure.
			_socialNetwork.wallPost(wallPostData, success =>
			{
				if (success && null != callback)
				{
					callback();
				}
			});
		}

		public bool isLoggedIn { get { return _socialNetwork.isLoggedIn(); } }
		public bool isFriendsLoaded { get { return _friendsLoaded; } }

		public void loadFriends()
		{
			Debug.Log("[ SocialManager ] loadFriends(start)  : "+ _friendsLoaded);
			
			if (_friendsLoaded) 
				return;
			
			_socialNetwork.loadFriends((friendList, invitableFriends) =>
			{
				ProfileSocial.fbFriends = friendList;
				ProfileSocial.fbInvitableFriends = invitableFriends;
				
				// Only real friends go into the user cache; invitable friends are kept in
				// ProfileSocial alone.
				if (null != friendList.data)
				{
					saveFriendsInCache(friendList.data);
				}

				_friendsLoaded = true;
				if (OnFriendsLoaded != null)
				{
					Debug.Log("[ SocialManager ] loadFriends(done)  : "+ _friendsLoaded);
					OnFriendsLoaded();
				}
			} );
		}

		public void loadUser(string userid, Action<ISocialUserData> handler)
		{
			
			ISocialUserData cachedUser;
			// A cache hit calls the handler synchronously; a miss calls it later from the network
			// callback.
			if (_userCache.TryGetValue(userid, out cachedUser))
			{
				handler(cachedUser);
				return;
			}

			try
			{
				_socialNetwork.loadUser(userid, user =>
				{
					addUserToCache(user);
					handler(user);
				});
			}
			catch (Exception)
			{
				handler(null);
			}
		}

		public void inviteFriend(Action<bool> callback)
		{
			_socialNetwork.inviteFriend(callback);
		}

		public void sendInvite(string[] toIds, Action<string, string[]> callback)
		{
			Debug.LogWarning("NOR IMPLEMENTED");
			string title = getValueById("expected title id");
			string message = getValueById("expected message id");
			
			Debug.LogFormat("SEND_INVITE: title={0}, message={1}, currentNetwork={2}", title, message, _socialNetwork.GetType().Name);
			OnlineChecker.checkOnline(() =>
			{
				_socialNetwork.sendNotification(title, message, toIds, "", callback);
			});
		}

		private string getValueById(string valueId)
		{
			return valueId;
		}
		
		private void saveFriendsInCache(List<FBFriendData> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				addUserToCache(list[i]);
			}
		}

		private void addUserToCache(FBUserData user)
		{
			// Null users are skipped and duplicate ids are ignored, so Add cannot throw on an
			// existing key.
			if (user != null && !_userCache.ContainsKey(user.id))
			{
				_userCache.Add(user.id, user);
			}
		}

		public int networkIdPrefix()
		{
			return _socialNetwork.networkIdPrefix();
		}
	}
}
