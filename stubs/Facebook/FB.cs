// Stand-in for the Facebook SDK (Facebook.Unity): a local login whose user and friends come from facebook.json in the
// game's data folder when there is one (so another player can sign in on this machine), else beside the assembly; graph calls are answered from that file, app requests and shares succeed; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET
	}

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	internal class Result : IGraphResult, ILoginResult, IShareResult, IAppRequestResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; private set; }

		internal AccessToken(string userId)
		{
			UserId = userId;
		}
	}

	public static class FB
	{
		// The login survives a restart, as the SDK's cached access token does.
		private const string SAVED_USER_KEY = "FB.UserId";
		private static JObject _setting;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static class Mobile
		{
			public static void SetAutoLogAppEventsEnabled(bool enabled)
			{
				Debug.Log("FB :: auto log app events " + enabled);
			}
		}

		public static void Init(Action onInitComplete, Action<bool> onHideUnity)
		{
			string file = Path.Combine(Application._dataFolder, "facebook.json");
			if (!File.Exists(file))
			{
				file = Path.Combine(AppContext.BaseDirectory, "Facebook", "facebook.json");
			}
			_setting = JObject.Parse(File.ReadAllText(file));
			string savedUser = PlayerPrefs.GetString(SAVED_USER_KEY, "");
			if (savedUser != "")
			{
				AccessToken.CurrentAccessToken = new AccessToken(savedUser);
			}
			IsInitialized = true;
			onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("FB :: activate app");
		}

		/// <summary>
		/// Unlike the SDK, no login dialog opens and the call never fails or is cancelled: the
		/// file's user is logged in, and every requested permission comes back as granted.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			string userId = (string)_setting["user"]["id"];
			AccessToken.CurrentAccessToken = new AccessToken(userId);
			PlayerPrefs.SetString(SAVED_USER_KEY, userId);
			var raw = new JObject { ["user_id"] = userId, ["granted_permissions"] = new JArray(permissions) };
			callback(new Result { RawResult = raw.ToString(Newtonsoft.Json.Formatting.None) });
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			PlayerPrefs.DeleteKey(SAVED_USER_KEY);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Debug.Log("FB :: API " + method + " " + query);
			string[] parts = query.Split('?');
			string path = parts[0].Trim('/');
			string fieldsParam = parts.Length > 1 ? parts[1].Split('&').FirstOrDefault(p => p.StartsWith("fields=")) : null;
			string[] fields = fieldsParam == null ? null : fieldsParam.Substring(7).Split(',').Select(f => f.Split('.', '(')[0]).ToArray();

			JObject answer = null;
			if (!IsLoggedIn)
			{
				callback(new Result { Error = "An active access token must be used to query information about the current user." });
				return;
			}
			// The method is ignored, and only the friend lists and the users in the file are
			// answered, where the SDK sends any query to the Graph API.
			if (path == "me/friends" || path == "me/invitable_friends")
			{
				var data = new JArray(users(path.Substring(3)).Select(u => pick(u, fields)));
				answer = new JObject { ["data"] = data };
				if (path == "me/friends")
				{
					answer["summary"] = new JObject { ["total_count"] = data.Count };
				}
			}
			else
			{
				string id = path == "me" ? AccessToken.CurrentAccessToken.UserId : path;
				JObject user = users("user").Concat(users("friends")).Concat(users("invitable_friends")).FirstOrDefault(u => (string)u["id"] == id);
				answer = user == null ? null : pick(user, fields);
			}
			callback(answer == null
				? new Result { Error = "Unsupported get request: " + query }
				: new Result { RawResult = answer.ToString(Newtonsoft.Json.Formatting.None) });
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			// No request dialog opens: when no recipients are given, all invitable friends get the
			// request, and filters, exclusions, the cap, data and title are ignored.
			List<string> recipients = to != null ? to.ToList() : users("invitable_friends").Select(u => (string)u["id"]).ToList();
			string requestId = DateTime.UtcNow.Ticks.ToString();
			Debug.Log("FB :: app request " + requestId + " \"" + message + "\" to " + string.Join(",", recipients));
			var raw = new JObject { ["request"] = requestId, ["to"] = new JArray(recipients) };
			callback(new Result { RequestID = requestId, To = recipients, RawResult = raw.ToString(Newtonsoft.Json.Formatting.None) });
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture,
			string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			Debug.Log("FB :: feed share " + link);
			// No share dialog opens and nothing is posted; the empty result reads as success.
			callback(new Result());
		}

		// The setting's "user" object, or its "friends" / "invitable_friends" list.
		private static IEnumerable<JObject> users(string key)
		{
			JToken token = _setting[key];
			if (token == null)
			{
				return Enumerable.Empty<JObject>();
			}
			return token is JArray ? token.Children<JObject>() : new[] { (JObject)token };
		}

		// Only the requested fields (and the id), as the graph answers.
		private static JObject pick(JObject user, string[] fields)
		{
			var result = new JObject();
			foreach (JProperty property in user.Properties())
			{
				if (fields == null || property.Name == "id" || fields.Contains(property.Name))
				{
					result.Add(property.Name, property.Value);
				}
			}
			return result;
		}
	}
}
