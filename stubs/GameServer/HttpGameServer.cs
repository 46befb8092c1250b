// Stand-in for the game's HTTP server: answers, on 127.0.0.1, the WHITE_LIST routes (Net/RequestPrefix.cs) that a job
// calls, in the {"response": {...}} envelope the game parses, from its own small state kept in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class HttpGameServer
	{
		public const int PORT = 8765;
		private HttpListener _listener;
		private readonly string _resources;
		private readonly string _stateFile;
		private readonly JObject _state;
		private readonly string _base;

		public HttpGameServer(string resourcesDir, string dataDir, int port = PORT)
		{
			_resources = resourcesDir;
			_base = "http://127.0.0.1:" + port;
			Directory.CreateDirectory(dataDir);
			_stateFile = Path.Combine(dataDir, "server.json");
			_state = File.Exists(_stateFile) ? JObject.Parse(File.ReadAllText(_stateFile)) : new JObject();
		}

		// The port is this machine's one game server: another game running here holds it until it quits, so wait for it.
		public void start()
		{
			for (var tries = 0; ; tries++)
			{
				try
				{
					_listener = new HttpListener();
					_listener.Prefixes.Add(_base + "/");
					_listener.Start();
					break;
				}
				catch (HttpListenerException) when (tries < 1200)
				{
					Thread.Sleep(250);
				}
			}
			new Thread(() =>
			{
				while (_listener.IsListening)
				{
					HttpListenerContext context;
					try { context = _listener.GetContext(); } catch (Exception) { return; }
					try { answer(context); } catch (Exception e) { Console.WriteLine("[GameServer] " + e.Message); context.Response.StatusCode = 500; context.Response.Close(); }
				}
			}) { IsBackground = true }.Start();
		}

		public void stop()
		{
			_listener.Stop();
		}

		private void answer(HttpListenerContext context)
		{
			var path = context.Request.Url.AbsolutePath;
			var form = readForm(context.Request);
			// A server taken down for maintenance ("unavailable" in its state) answers nothing but 503.
			if ((bool?)_state["unavailable"] == true)
			{
				context.Response.StatusCode = 503; context.Response.Close(); return;
			}
			if (path.StartsWith("/static/"))
			{
				var file = Path.Combine(_resources, "defaultConfig", path.Substring("/static/xml/".Length));
				if (File.Exists(file)) { send(context, File.ReadAllText(file)); return; }
				context.Response.StatusCode = 404; context.Response.Close(); return;
			}
			JToken response;
			lock (_state)
			{
				response = route(path, form);
				File.WriteAllText(_stateFile, _state.ToString());
			}
			send(context, response == null ? "{\"response\":{\"errorCode\":404}}" : new JObject { ["response"] = response }.ToString(Newtonsoft.Json.Formatting.None));
		}

		private JToken route(string path, Dictionary<string, string> form)
		{
			switch (path)
			{
				case "/mo/v":
					var dir = Path.Combine(_resources, "defaultConfig");
					var files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : new string[0];
					return new JObject
					{
						["w"] = new JArray(files.OrderBy(f => f).Select(f => new JObject { ["p"] = "xml/" + Path.GetRelativePath(dir, f).Replace('\\', '/'), ["e"] = 1 })),
						["u"] = _base + "/static/",
						["init"] = new JObject { ["ACTIVE_CLIENT_VERSION"] = activeClientVersion(), ["URL_FOR_LOGGING"] = _base + "/mo/lo", ["URL_FOR_INSTALLS_DATA_RECEIVE"] = _base + "/mo/in", ["USER_REWARD"] = reward() }
					};
				case "/mo/p":
					// A signed-in player ("uid", the social id) plays as itself: its own id, a new session, its own auth block.
					var flashvars = readFlashvars();
					_state["session_" + form["uid"]] = ((int?)_state["session_" + form["uid"]] ?? 0) + 1;
					flashvars["init"]["ACTIVE_CLIENT_VERSION"] = activeClientVersion();
					flashvars["init"]["USER_ID"] = form["uid"];
					flashvars["init"]["SOCIAL_USER_ID"] = form["uid"];
					flashvars["init"]["SESSION"] = _state["session_" + form["uid"]];
					return new JObject { ["init"] = flashvars["init"], ["auth"] = auth(form["uid"]) };
				case "/f/p":
					// The progress ("p" of the saved progress: m, c, bm) of each asked friend ("d", ids by commas) who played here.
					var friends = new JObject();
					foreach (var id in form["d"].Split(',', StringSplitOptions.RemoveEmptyEntries))
						if (_state["progress_" + id] != null)
							friends[id] = _state["progress_" + id]["d"]["p"];
					return friends;
				case "/g/s":
					// Gifts sent ("g", [{"i": friend, "t": type}]): each joins the friend's gifts with the sender and a key to take it by.
					foreach (var gift in JArray.Parse(form["g"]))
						((JArray)auth((string)gift["i"])["g"]["g"]).Add(new JObject { ["i"] = form["uid"], ["t"] = gift["t"], ["k"] = giftKey() });
					return new JObject();
				case "/p/s":
					// A request for energy to a friend ("i"): the sender joins the friend's energy askers.
					((JArray)auth(form["i"])["ap"]["rl"]).Add(new JObject { ["i"] = form["uid"] });
					return new JObject();
				case "/u/s":
					// A request for help with an unlock to a friend ("i"): the sender joins the friend's unlock askers.
					((JArray)auth(form["i"])["ur"]["u"]).Add(new JObject { ["i"] = form["uid"] });
					return new JObject();
				case "/i/s":
					// A request for a premium item ("i") to a friend ("f"): the sender and the item join the friend's premium askers.
					((JArray)auth(form["f"])["a"]["a"]).Add(new JObject { ["i"] = form["uid"], ["p"] = form["i"] });
					return new JObject();
				case "/g/r":
					// A gift taken ("k" its key); "s" True gives its sender one back ("1" energy as "0", "7" gold as "2").
					var taken = take(auth(form["uid"])["g"]["g"], "k", form["k"]);
					if (taken == null)
						return new JObject { ["errorCode"] = 2 };
					if (bool.Parse(form["s"]))
						((JArray)auth((string)taken["i"])["g"]["g"]).Add(new JObject { ["i"] = form["uid"], ["t"] = (string)taken["t"] == "7" ? 2 : 0, ["k"] = giftKey() });
					return new JObject();
				case "/p/r":
					// A friend's request for energy ("i") answered: "a" True sends the energy (the player joins the friend's helpers).
					return answer(auth(form["uid"])["ap"]["rl"], form, bool.Parse(form["a"]), auth(form["i"])["ap"]["sh"]);
				case "/p/k":
					// The energy a friend ("i") sent, taken.
					return answer(auth(form["uid"])["ap"]["sh"], form, false, null);
				case "/u/r":
					// A friend's request for help with an unlock ("i") answered: "a" True helps (the player joins the friend's helpers).
					return answer(auth(form["uid"])["ur"]["u"], form, bool.Parse(form["a"]), auth(form["i"])["u"]["ua"]);
				case "/u/t":
					// The help with an unlock of a friend ("i"), taken.
					return answer(auth(form["uid"])["u"]["ua"], form, false, null);
				case "/i/r":
					// A friend's request for a premium item ("i") answered: "a" 1 gives it (one more given, "a"."d").
					var given = answer(auth(form["uid"])["a"]["a"], form, form["a"] == "1", auth(form["i"])["a"]["b"]);
					if (form["a"] == "1" && given["errorCode"] == null)
						auth(form["uid"])["a"]["d"] = (int)auth(form["uid"])["a"]["d"] + 1;
					return given;
				case "/i/k":
					// The premium item a friend ("i") gave, taken.
					return answer(auth(form["uid"])["a"]["b"], form, false, null);
				case "/p/i":
				case "/i/i":
					// The energy or premium items friends gave have been shown.
					return new JObject();
				case "/mo/in":
					Console.WriteLine("[GameServer] install reported: " + (form.TryGetValue("data", out var install) ? install : ""));
					return new JObject();
				case "/mo/lo":
				case "/mo/l":
					Console.WriteLine("[GameServer] logs received: " + form.Sum(kv => kv.Value.Length) + " chars");
					return new JObject();
				case "/mo/r":
					return reward();
				case "/mo/ss":
					return syncProgress(form);
				case "/b/ar":
					var claims = playerState("claims", form);
					var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					if (now - ((long?)claims[form["bid"]] ?? 0) < 86400)
						return new JObject { ["errorCode"] = 3 };
					claims[form["bid"]] = now;
					var levels = (JObject)playerState("buildings", form)[form["bid"]] ?? new JObject();
					return new JObject { ["g"] = levels.Properties().Sum(e => buildingElement(form["bid"], e.Name, "income", (int)e.Value)), ["t"] = now };
				case "/b/bu":
					var building = playerState("buildings", form);
					if (building[form["bid"]] == null)
						building[form["bid"]] = new JObject();
					building[form["bid"]][form["abid"]] = int.Parse(form["l"]);
					return new JObject();
				case "/b/gb":
					return new JObject(playerState("buildings", form).Properties().Select(b => new JProperty(b.Name, new JObject(((JObject)b.Value).Properties().Select(e => new JProperty(e.Name, e.Value.ToString()))))));
				case "/d/gd":
					return new JObject { ["da"] = daily(form) };
				case "/d/r":
					var da = daily(form);
					if (!dayOver((long)da["drt"]))
						return new JObject { ["errorCode"] = 1 };
					da["d"] = (int)da["d"] % 7 + 1;
					da["drt"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					return new JObject { ["da"] = da };
				case "/f/r":
					// The friends a player invited by a Facebook app request: {"to": [ids], "request": id}.
					var invites = playerState("invites", form);
					foreach (var to in JObject.Parse(form["d"])["to"])
						invites[(string)to] = (string)JObject.Parse(form["d"])["request"];
					Console.WriteLine("[GameServer] friends invited: " + string.Join(",", invites.Properties().Select(p => p.Name)));
					return new JObject();
				case "/m/r":
					// A server notice the player has read: {"i": id}.
					playerState("noticesRead", form)[form["i"]] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					return new JObject();
				case "/q/gq":
					var today = DateTimeOffset.UtcNow.Date;
					return new JObject
					{
						["q"] = quests(form),
						["dt"] = new DateTimeOffset(today.AddDays(1)).ToUnixTimeSeconds(),
						["wt"] = new DateTimeOffset(today.AddDays(7 - ((int)today.DayOfWeek + 6) % 7)).ToUnixTimeSeconds()
					};
				case "/q/qu":
					var quest = quests(form).FirstOrDefault(q => (string)q["qid"] == form["qid"]);
					if (quest == null)
						return new JObject { ["errorCode"] = 2 };
					foreach (var key in new[] { "s", "c" })
						quest[key] = int.Parse(form[key]);
					return new JObject();
			}
			return null;
		}

		// The quests of a player: every quest of quests.xml, in progress from zero until the game reports otherwise.
		private JArray quests(Dictionary<string, string> form)
		{
			form.TryGetValue("sid", out var sid);
			var key = "quests_" + (sid ?? "");
			if (_state[key] == null)
				_state[key] = new JArray(System.Xml.Linq.XDocument.Load(Path.Combine(_resources, "defaultConfig", "quests.xml")).Root.Elements("quest")
					.Select(q => new JObject { ["qid"] = (int)q.Attribute("id"), ["t"] = (string)q.Attribute("type"), ["c"] = 0, ["s"] = 1, ["l"] = "" }));
			return (JArray)_state[key];
		}

		private JObject readFlashvars()
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(_resources, "Config", "flashvars", "flashvars.json")));
		}

		// What a player is sent at its log-in (/mo/p "auth", merged into its saved profile by the game): the flashvars' auth
		// block, then what friends sent it: "g" {"g": gifts}, "ur" {"u": unlock askers}, "u" {"ua": unlock helpers},
		// "ap" energy {"rl": askers, "sh": helpers}, "a" premium items {"a": askers, "b": helpers, "d": given}; each friend
		// is {"i": uid} (with "p" the premium item).
		private JObject auth(string uid)
		{
			var key = "auth_" + uid;
			if (_state[key] == null)
			{
				var auth = (JObject)readFlashvars()["auth"];
				auth["g"] = new JObject { ["g"] = new JArray() };
				auth["ur"] = new JObject { ["u"] = new JArray() };
				auth["u"] = new JObject { ["ua"] = new JArray() };
				_state[key] = auth;
			}
			return (JObject)_state[key];
		}

		// A new gift's key: the count of gifts sent so far ("giftKeys").
		private string giftKey()
		{
			_state["giftKeys"] = ((int?)_state["giftKeys"] ?? 0) + 1;
			return _state["giftKeys"].ToString();
		}

		// Takes out of a list of the auth block its first entry whose field is the value (null when none is).
		private static JToken take(JToken list, string field, string value)
		{
			var entry = list.FirstOrDefault(e => (string)e[field] == value);
			entry?.Remove();
			return entry;
		}

		// A friend's entry ("i") taken out of the player's list; given, it joins the friend's list with the player (and its item).
		private JToken answer(JToken list, Dictionary<string, string> form, bool given, JToken friendList)
		{
			var entry = take(list, "i", form["i"]);
			if (entry == null)
				return new JObject { ["errorCode"] = 2 };
			if (given)
			{
				entry["i"] = form["uid"];
				((JArray)friendList).Add(entry);
			}
			return new JObject();
		}

		// A player's part of the state: "buildings" {building: {element: level}}, "claims" {building: last income claim}.
		private JObject playerState(string name, Dictionary<string, string> form)
		{
			form.TryGetValue("sid", out var sid);
			var key = name + "_" + (sid ?? "");
			if (_state[key] == null)
				_state[key] = new JObject();
			return (JObject)_state[key];
		}

		// A value of buildings_upgrade.xml for an element's level: <building id><element id stars="..." income="..."/>.
		private int buildingElement(string building, string element, string attribute, int level)
		{
			var values = (string)System.Xml.Linq.XDocument.Load(Path.Combine(_resources, "defaultConfig", "buildings_upgrade.xml")).Root.Elements("building")
				.First(b => (string)b.Attribute("id") == building).Elements("element").First(e => (string)e.Attribute("id") == element).Attribute(attribute);
			return level > 0 ? int.Parse(values.Split(',')[level - 1]) : 0;
		}

		// The daily bonus of a player: "d" the day (1..7) to take next, "drt" when the last one was taken (unix seconds).
		private JObject daily(Dictionary<string, string> form)
		{
			form.TryGetValue("sid", out var sid);
			var key = "daily_" + (sid ?? "");
			if (_state[key] == null)
				_state[key] = new JObject { ["d"] = 1, ["drt"] = 0L };
			return (JObject)_state[key];
		}

		// Resources granted by the server ("reward" in its state, e.g. {"g": 100}): handed out once ("e" 0), then nothing
		// to add ("e" 2); "t" is when the client may ask again.
		private JObject reward()
		{
			var answer = new JObject { ["e"] = 2, ["t"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 600 };
			if (_state["reward"] is JObject grant)
			{
				answer["e"] = 0;
				answer["d"] = grant;
				_state.Remove("reward");
			}
			return answer;
		}

		// The oldest client version the server still serves ("activeClientVersion" in its state; any by default).
		private string activeClientVersion()
		{
			return (string)_state["activeClientVersion"] ?? "0.0.0";
		}

		// The saved progress of a player ("d", at revision "r"): a client at the saved revision saves over it; a client at
		// another revision (another device saved since) is answered status 2 (merge) with the saved progress.
		private JObject syncProgress(Dictionary<string, string> form)
		{
			form.TryGetValue("uid", out var uid);
			var key = "progress_" + (uid ?? "");
			var saved = (JObject)_state[key];
			var revision = int.Parse(form["r"]);
			if (saved != null && (int)saved["r"] != revision)
				return new JObject { ["s"] = 2, ["ud"] = saved["d"], ["r"] = saved["r"] };
			_state[key] = new JObject { ["r"] = revision + 1, ["d"] = JObject.Parse(form["d"]) };
			return new JObject { ["r"] = revision + 1 };
		}

		private static bool dayOver(long unixTime)
		{
			var taken = DateTimeOffset.FromUnixTimeSeconds(unixTime).UtcDateTime.Date;
			return DateTime.UtcNow.Date > taken;
		}

		private static Dictionary<string, string> readForm(HttpListenerRequest request)
		{
			var res = new Dictionary<string, string>();
			var query = request.Url.Query.TrimStart('?');
			string body = "";
			if (request.HasEntityBody)
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
			foreach (var pair in (query + "&" + body).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				var kv = pair.Split('=', 2);
				res[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
			}
			return res;
		}

		private static void send(HttpListenerContext context, string text)
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
