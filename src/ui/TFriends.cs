using System;
using System.Collections.Generic;
using app;
using Engine;
using LitJson;
using Models;
using Net;
using Social;
using utils;

namespace ui
{
	/// <summary>
	/// The player's friends list; at most MAX_FRIEND_COUNT friends are taken from the social network.
	/// Each time the server answers a logged-in player's flashvars (its log-in, and each new log-in), the friends'
	/// profiles, then their progress from the server (/f/p, by friend id: "m", "c", "bm"), make the user's appFriends:
	/// the friends who have the game.
	/// </summary>
	public class TFriends : ITFriends
	{
		public const int MAX_FRIEND_COUNT = 100;

		private readonly ISocialNetwork _socialNetwork;
		private readonly IServerFacade _serverFacade;
		private readonly ILog _log;

		public Action<string, object, object> OnChanged { get; set; }

		public TFriends(ISocialNetwork socialNetwork, IServerFacade serverFacade, ILog log)
		{
			_socialNetwork = socialNetwork;
			_serverFacade = serverFacade;
			_log = log;
			Game.instance.OnChanged += onGameChanged;
		}

		private void onGameChanged(string field, object oldValue, object newValue)
		{
			if (field == Game.field_flashVarsUpdated)
			{
				_socialNetwork.getProfiles(ProfileSocial.getIds(), onProfiles, null);
			}
		}

		private void onProfiles(object profiles)
		{
			var appProfiles = new List<JsonData>();
			foreach (JsonData profile in JsonDataAdapter.toArray((JsonData)profiles))
			{
				if ((bool)profile["installed"])
				{
					appProfiles.Add(profile);
				}
			}
			_serverFacade.friendsGet(progress => onProgress(appProfiles, (JsonData)progress), null,
				string.Join(",", appProfiles.ConvertAll(profile => profile["id"].ToString())));
		}

		private void onProgress(List<JsonData> appProfiles, JsonData progress)
		{
			var friends = new List<BaseUser>();
			foreach (JsonData profile in appProfiles)
			{
				var friend = new BaseUser(_log);
				string id = profile["id"].ToString();
				friend.initialization(profile, JsonDataAdapter.hasOwnProperty(progress, id) ? progress[id] : null);
				friends.Add(friend);
			}
			Game.instance.user.appFriends = friends;
			OnChanged.safeCall("friendsUpdated", true);
		}
	}
}
