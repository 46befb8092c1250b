/*
 * Wraps the Facebook Unity SDK behind the ISocialNetwork contract. It handles SDK setup, login and
 * logout, Graph API lookups of users and friend lists, and share and app-request dialogs, and each
 * result comes back through the caller's callback. Friend lists are not kept here. They are read
 * from the static ProfileSocial lists, which SocialManager fills from loadFriends. Invites that
 * succeed are also reported to the server through the injected server facade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine;
using LitJson;
using app;
using Facebook.Unity;
using Net;
using UnityEngine;
using Zenject;

namespace Social
{
	public class WallPostData
	{
		public string	toId;
		public string	link;
		public string	linkName;
		public string	linkCaption;
		public string	linkDescription;
		public string 	picture;
		public string	mediaSource;
	}
	
	public class FacebookAdapter : BaseSocialNetwork
	{
		[Inject]
		private ICoroutineHost		_coroutineHost;

		[Inject]
		private IServerFacade		_serverFacade;
		
		public FacebookAdapter(ICoroutineHost coroutineHost, FlashVars fvars) : base(coroutineHost, fvars)
		{
			this._coroutineHost = coroutineHost;
		}

		/// <summary>
		/// The callback gets true from the SDK's init-complete handler, possibly after this method
		/// returns, and gets false only if FB.Init throws at once. Automatic app-event logging is
		/// turned on after the caller has been told.
		/// </summary>
		public override void init(Action<bool> callback)
		{
			try
			{
				FB.Init(() =>
				{
					callback(true);
					FB.Mobile.SetAutoLogAppEventsEnabled(true);
				},
					OnHideUnity);
			}
			catch (Exception exception)
			{
				Debug.LogFormat("FacebookAdapter :: init | error {0}", exception);
				callback(false);
			}
		}

		/// <summary>
		/// This is the SDK's visibility handler. While the SDK hides the game, time scale is 0,
		/// which pauses time-scaled updates, and it goes back to 1 when the game is shown again.
		/// </summary>
		private void OnHideUnity(bool isGameShown)
		{
			Time.timeScale = !isGameShown ? 0 : 1;
		}

		public override int networkIdPrefix()
		{
			return 2;
		}

        public override bool isInitialized()
        {
            return FB.IsInitialized;
        }
		
		public override void activateApp()
		{
			FB.ActivateApp();
		}

		public override void reportGameLaunched()
		{
			Debug.Log("FacebookAdapter :: REPORT_GAME_LAUNCHED");
		}
		
		/// <summary>
		/// This returns the invitable friends, not the app friends. Both lists are null until
		/// SocialManager has loaded them.
		/// </summary>
		public override FBInvitableFriendList getFriends()
		{
			return ProfileSocial.fbInvitableFriends;
		}

		public override FBFriendList getAppFriends()
		{
			return ProfileSocial.fbFriends;
		}

        public override bool isLoggedIn()
        {
            return FB.IsLoggedIn;
        }
		
		public override void loadFriends(Action<FBFriendList, FBInvitableFriendList> callback)
		{
			_coroutineHost.StartCoroutine(loadFriendsImp(callback));
		}

		/// <summary>
		/// The two Graph requests run strictly in sequence, and the coroutine waits on isFinished
		/// after each one. A failed request leaves its list null, and the end of the method swaps
		/// any null for an empty object. The callback therefore always gets two non-null lists,
		/// though an empty list's data is null.
		/// </summary>
		private IEnumerator loadFriendsImp(Action<FBFriendList, FBInvitableFriendList> callback)
		{
			FBFriendList				friendList			= null;
			FBInvitableFriendList 		invitableFriends	= null;
			bool						isFinished			= false;
			
			// step 1 - load all friends
			FB.API("/me/friends?limit=5000&fields=locale,devices,gender,email,birthday,last_name,first_name,id,currency,installed,picture.type(square).width(100).height(100)",
				HttpMethod.GET, (null == friendList)?(FacebookDelegate<IGraphResult>)(result =>
				{
					// friendList is still null when the request is made, so this lambda is always
					// the delegate passed. isFinished is set on error too, so the wait ends once
					// the SDK answers.
					if (string.IsNullOrEmpty(result.Error))
					{
						friendList = JsonMapper.ToObject<FBFriendList>(result.RawResult);
					}
					isFinished = true;
				}) : null);
			yield return new WaitUntil(() => { return isFinished; });
			
			// step 2 - load invitable friends
			isFinished = false;
			// isFinished was reset just above, so the wait after this request cannot pass on the
			// value left by step 1.
			FB.API("/me/invitable_friends?limit=5000&fields=id,first_name,last_name,picture.width(100).height(100)",
				HttpMethod.GET, (null == invitableFriends)?(FacebookDelegate<IGraphResult>)(result =>
				{
					if (string.IsNullOrEmpty(result.Error))
					{
						invitableFriends	= JsonMapper.ToObject<FBInvitableFriendList>(result.RawResult);
					}
					isFinished = true;
				}) : null);

			yield return new WaitUntil(() => isFinished);
			
			// just in case
			if (null == friendList)
			{
				friendList = new FBFriendList();
			}
			
			if (null == invitableFriends)
			{
				invitableFriends = new FBInvitableFriendList();
			}

			callback(friendList, invitableFriends);
		}

		public override void loadUser(string userid, Action<FBUserData> callback)
		{
			FB.API(string.Format("/{0}?fields=id,name,first_name,last_name,picture.type(square).width(128).height(128)", userid), HttpMethod.GET, result =>
			{
				FBUserData user = null;
				if (!string.IsNullOrEmpty(result.Error))
				{
					Debug.LogError(result.Error);
				}
				else
				{
					user = JsonMapper.ToObject<FBUserData>(result.RawResult);
				}
				callback(user);
			});
		}

		public override void loadCurrentUser(Action<FBUserData> callback)
		{
			FB.API("/me?fields=id,name,first_name,last_name,picture.type(square).width(100).height(100)", HttpMethod.GET,
				result =>
				{
					Debug.Log("loadCurrentUser  " + result.RawResult);
					FBUserData user = null;
					if (string.IsNullOrEmpty(result.Error))
					{
						user = JsonMapper.ToObject<FBUserData>(result.RawResult);
					}
					callback(user);
				});
		}

		/// <summary>
		/// Success depends only on FB.IsLoggedIn after the dialog, not on result.Error. When it
		/// succeeds, the token's user id is stored as USER_ID, and SocialManager clears that value
		/// on logout.
		/// </summary>
		public override void login(Action<bool> callback)
		{
			FB.LogInWithReadPermissions(AppConstants.FB_USER_PERMITIONS, (ILoginResult result) =>
			{
				bool success = false;
				if (!string.IsNullOrEmpty(result.Error))
				{
					Debug.Log("FacebookAdapter : login error: " + result.Error);
				}
				
				if (!FB.IsLoggedIn)
				{
					Debug.Log("FacebookAdapter : Login cancelled by Player ");
				}
				else
				{
					_flashVars.setVar(FlashVars.USER_ID, AccessToken.CurrentAccessToken.UserId);
					success = true;
				}
				callback(success);
			} );
		}

		public override void logout()
		{
			FB.LogOut();
		}

		/// <summary>
		/// Only data.link reaches the share dialog; the other arguments are empty strings or null.
		/// Cancel, error or no session each report false.
		/// </summary>
		public override void wallPost(WallPostData data, Action<bool> callback)
		{
			if (FB.IsLoggedIn)
			{
				FB.FeedShare("", new Uri(data.link), "", "", "", null, "", delegate(IShareResult result)
				{
					if (result.Cancelled)
					{
						callback(false);
						return;
					}

					if (!string.IsNullOrEmpty(result.Error))
					{
						Debug.LogWarning("FacebookAdapter wallPost error: " + result.Error);
						callback(false);
						return;
					}
					
					callback(true);
				});
			}
			else
			{
				callback(false);
			}
		}
		
		/// <summary>
		/// The dialog is limited to friends without the app. The result goes through the INVITE
		/// branch, which also reports to the server, and true means a request id came back.
		/// </summary>
		public override void inviteFriend(Action<bool> callback)
		{
			FB.AppRequest("Choose friend to invite", null, new List<object>() {"app_non_users"}, null, null, null, null, result =>
			{
				Debug.Log("inviteFriend :: " + result.RawResult);
				
				processAppRequestResult(result, "INVITE", (rId, toIds) =>
				{
					if (null != callback)
					{
						callback(!string.IsNullOrEmpty(rId));
					}
				});
			});
		}

		public override void sendNotification(string title, string message, IEnumerable<string> idArray, string type, Action<string, string[]> callback)
		{
			if(type != "")
			{
				Debug.LogFormat("FacebookAdapter :: sendNotification ({0}) and idArray ({1})", type, idArray.ToArray());
				foreach (string id in idArray)
					Debug.Log(" >> " + id);
			}
			
			FB.AppRequest(message, idArray, null, null, null, "", "", delegate (IAppRequestResult result)
			{
				processAppRequestResult(result, type, callback);
			});
		}

		/// <summary>
		/// Обработка результата от AppRequest
		/// </summary>
		private void processAppRequestResult(IAppRequestResult result, string type, Action<string, string[]> callback)
		{
			// A non-null callback runs once on every path. Cancel, error, or a missing RequestID
			// or To all give an empty id and a null array.
			if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
			{
				Debug.LogFormat("FacebookAdapter :: AppRequest Error ({0}) or canceled ({1})", result.Error, result.Cancelled);
				if (null != callback)
				{
					callback("", null);
				}
				
				return;
			}
			
			if (null != result.RequestID && null != result.To)
			{
				Debug.LogFormat("FacebookAdapter ::  AppRequest SUCCESS ({0}) or To ({1})", result.RequestID, result.To);
				// For example, To [a, b] with RequestID r sends {"to":["a","b"],"request":"r"} to
				// the server.
				if (type == "INVITE")
				{
					JsonData rootJson = new JsonData();
					rootJson.SetJsonType(JsonType.Array);
					JsonData jsonT = new JsonData();
					jsonT.SetJsonType(JsonType.Object);
					foreach (string to in result.To)
					{
						rootJson.Add(to);
					}
					jsonT["to"] = rootJson;
					jsonT["request"] = result.RequestID;
					_serverFacade.inviteFriendFBRespond(null, null, externalLib.Json.ToJson(jsonT, false, false));
				}
				
				if (callback != null)
				{
					callback(result.RequestID, new List<string>(result.To).ToArray());
				}
			}
			else
			{
				if (null != callback)
				{
					callback("", null);
				}
			}
		}
		
		/// <summary>
		/// The list is built from the cached friend lists, with no request made. A single counter
		/// spans both loops, so at most MAX_FRIEND_COUNT entries are added in total. With a limit
		/// of 3, two friends and five invitable friends, the result is both friends and one
		/// invitable friend.
		/// </summary>
		public override void getProfiles(List<string> ids, Action<object> completeHandler, Action errorHandler)
		{
			List<FBUserData>	list	= new List<FBUserData>();
			int 				cnt		= 0;
			if (null != ProfileSocial.fbFriends && null != ProfileSocial.fbFriends.data)
			{
				foreach (FBFriendData c in ProfileSocial.fbFriends.data)
				{
					cnt++;
					if (cnt > ui.TFriends.MAX_FRIEND_COUNT)
						break;
					
					list.Add(c);
				}
			}
			if (null != ProfileSocial.fbInvitableFriends && null != ProfileSocial.fbInvitableFriends.data)
			{
				foreach (FBFriendData c in ProfileSocial.fbInvitableFriends.data)
				{
					cnt++;
					if (cnt > ui.TFriends.MAX_FRIEND_COUNT)
						break;
					
					list.Add(c);
				}
			}
			
			if (null != ProfileSocial.userData)
			{
				// FBUserData does not override Equals, so this checks for the same object, not the
				// same id.
				if (!list.Contains(ProfileSocial.userData))
				{
					list.Add(ProfileSocial.userData);
				}
			}

			// The list goes to JSON and back so that the handler receives a LitJson JsonData
			// array.
			JsonData json = JsonMapper.ToObject(JsonMapper.ToJson(list));
			completeHandler(json);
		}
		
	}
}
