/*
 * Sends game client actions to a remote server as HTTP requests through an injected IHTTPService.
 * Most public methods build an Engine.Net.URLRequest with three parts: a url made of the stored
 * server base plus a short fixed path, data made of the identity parameters from
 * defaultUrlVariables plus method-specific keys, and the caller's completion and error handlers.
 * Results come back only through those handlers. The state set by initialization and updateUrls
 * (user id, auth key, session key, base, log and install urls) is read by each later request, so
 * initialization must run before the request methods. Both setters also rebuild the HTTP service's
 * whitelist. Log uploads and the install report skip the shared parameters and use their own urls
 * and payloads.
 */
using Zenject;
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Engine.Net;
using Engine.Guid;
using Models;
using UnityEngine;

namespace Net {
	/// <summary>
	/// Holds the identity and url state for one client and turns each game action into a single
	/// fire-and-forget request. No method returns a result; callers learn the outcome only through
	/// the handlers they pass.
	/// </summary>
	public class ServerFacade  : IServerFacade
	{
		/// <summary>
		/// Zenject fills these fields by field injection after the constructor has run, so they
		/// cannot be read inside the constructor. That is why the constructor takes its own
		/// guidProvider parameter for the device id.
		/// </summary>
		[Inject]
		readonly IUIManager _uiManager;

		[Inject]
		readonly IUserGuidProvider _uidProvider;

		/// <summary>
		/// Raised only from levelComplete's success callback, after the caller's handler, with the
		/// level id parsed to an int. It is static, so subscribers hear completions from every
		/// ServerFacade instance and stay referenced until they unsubscribe.
		/// </summary>
		public static event ServerFacadeEventHandler OnLevenComplete;

		/// <summary>
		/// Assigned once in the constructor. Every request in this class reaches the network
		/// through this service, always with false as the second argument.
		/// </summary>
		readonly	IHTTPService 		_httpService;

		/// <summary>
		/// Sent as "uid" in every default parameter set, and also as "sid" by the building, quest
		/// and daily bonus calls. It is set by initialization and overwritten by flashvarsGet.
		/// </summary>
		string 				_userId;
		/// <summary>
		/// Read once from the guid provider at construction and never changed afterwards, so every
		/// request from this instance carries the same "did".
		/// </summary>
		string 				_deviceId;
		/// <summary>
		/// Sent as "atk" with every request that uses defaultUrlVariables. It is null until
		/// initialization runs.
		/// </summary>
		string 				_authKey;
		/// <summary>
		/// Prefix for almost every request url. Before initialization it is null, and C# string
		/// concatenation treats null as empty, so a url would be only the path, for example "/s/b".
		/// </summary>
		string 				_serverUrl;
		/// <summary>
		/// Used unchanged as the complete target url by sendFullLog. updateWhitelist also inspects
		/// it.
		/// </summary>
		string 				_fullLogsUrl;
		/// <summary>
		/// Set only by updateUrls; initialization does not touch it. sendInstall uses it as the
		/// base of its GET url.
		/// </summary>
		string 				_installsUrl;
		/// <summary>
		/// Optional. An empty or null value makes defaultUrlVariables leave out the "ssn" key
		/// altogether.
		/// </summary>
		string				_sessionKey;

		public ServerFacade (IHTTPService httpService, IUserGuidProvider guidProvider) 
		{
			_httpService = httpService;
			// The guid is fetched once here. Later changes in the provider's value do not reach
			// this instance.
			_deviceId = guidProvider.getGuid();
			Debug.LogFormat("Server Facade DeviceID = {0}", _deviceId);
		}


		/// <summary>
		/// Must be called before any request method, because every url and default parameter set
		/// reads these fields. The default empty sessionKey means requests carry no "ssn". A later
		/// call replaces all five values but keeps any _installsUrl set earlier by updateUrls.
		/// </summary>
		public void initialization (string userId, string authKey, string serverUrl, string fullLogsUrl, string sessionKey = "")
		{
			this._userId		= userId;
			this._authKey		= authKey;
			this._serverUrl 	= serverUrl;
			this._fullLogsUrl 	= fullLogsUrl;
			this._sessionKey	= sessionKey;

			// Rebuilds the whitelist from the new _fullLogsUrl. _installsUrl is added only if
			// updateUrls has already set it.
			updateWhitelist();
		}

		/// <summary>
		/// Replaces the full-log and install urls independently of initialization. The base server
		/// url and credentials are left as they are.
		/// </summary>
		public void updateUrls (string fullLogsUrl, string installsUrl) 
		{
			_fullLogsUrl 	= fullLogsUrl;
			_installsUrl	= installsUrl;

			// Runs after both fields are assigned, so the rebuilt whitelist reflects the new
			// install url and the new full-log url together.
			updateWhitelist();
		}

		/// <summary>
		/// Builds the list of commands that IHTTPService is allowed to send. It starts from
		/// RequestPrefix's base list and adds up to two extra entries, depending on the current log
		/// and install urls.
		/// </summary>
		private void updateWhitelist () 
		{
			// Copying into a new List lets the extra entries be appended without changing whatever
			// collection RequestPrefix returns.
			List<string> whiteListUrls = new List<string>(RequestPrefix.getWhiteListCommands());

			// hack to allow get logs
			if (_fullLogsUrl != null && _fullLogsUrl.IndexOf("/mo/lo") != -1) 
			{
				// Added only when the full-log url contains the substring "/mo/lo". A null url or
				// any url without that substring adds nothing.
				whiteListUrls.Add("/mo/lo");
			}

			// hack to allow send identity
			if (_installsUrl != null) 
			{
				// The install url is added exactly as stored, with no query string. Until
				// updateUrls has set it, the field is null and this entry is skipped.
				whiteListUrls.Add(_installsUrl);
			}

			// Hands over a fresh array built from the list. A later call to updateWhitelist sends
			// another freshly built array.
			_httpService.setWhiteListCommands(whiteListUrls.ToArray());
		}

		/// <summary>
		/// Same call that most methods make directly on _httpService. Routing through this helper
		/// or calling the service inline produces identical behavior.
		/// </summary>
		void sendRequest(URLRequest request) 
		{
			_httpService.sendRequest(request, false);
		}

		#region communication API

		/// <summary>
		/// Posts the default identity parameters plus "i" set to the given map id to the "/s/b"
		/// path. Both handlers are forwarded unchanged.
		/// </summary>
		public void buySaleItem (Action<object> completeHandler,Action<string> errorHandler,string currentMapId)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/s/b",
				data         = Utils.addKeyValues(defaultUrlVariables(), "i", currentMapId),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// Sends only the default identity parameters, with no extra keys.
		/// </summary>
		public void getShopSale (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/s/g",
				data         = defaultUrlVariables(),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// Also records the given id as the current user for the rest of the session.
		/// </summary>
		public void flashvarsGet (Action<object> completeHandler, Action<string> errorHandler, string fbId, string offersIds)
		{
			// The assignment happens before defaultUrlVariables() runs below, so this request
			// already sends fbId as "uid". Every later request does the same.
			_userId = fbId;
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/mo/p",
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"v", Application.version,
						"o", offersIds,
						"loc", 15
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			// Besides the defaults, the request carries the app version from Application.version,
			// the offer ids and the fixed "loc" value 15.
			sendRequest(request);
		}

		public void filesVersionsGet (Action<object> completeHandler, Action<string> errorHandler, string deviceID, string uid)
		{
			// Reads an int flag from PlayerPrefs under the InstallController key. If that key was
			// never written, PlayerPrefs returns the default 0, and that value is sent as "i".
			int analyticsFinished = PlayerPrefs.GetInt (analytics.InstallController.IS_DATA_SENT_SUCCESFULLY, 0);
			// The uid parameter goes out as "sid", next to the default "uid" taken from _userId.
			// The two may differ.
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl+"/mo/v",
				data         = Utils.addKeyValues( defaultUrlVariables(),
					"v", Application.version,
					"sid", uid,
					"i", analyticsFinished
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			sendRequest(request);
		}

		/// <summary>
		/// isSid defaults to true. revision and debug are sent as given, under "r" and "debug".
		/// </summary>
		public void syncProgress (Action<object> completeHandler, Action<string> errorHandler,string progress, string maxLevel,int revision, string deviceId,int debug,bool isSid =true)
		{
			// The "p" key carries the literal string "sid" when isSid is true and "did" when it is
			// false. Example: syncProgress(..., isSid: false) sends p=did.
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl+"/mo/ss",
				data         = Utils.addKeyValues( defaultUrlVariables(), 
					"d", progress,
					"l", maxLevel,
					"debug", debug,
					"r", revision,
					"loc", 15,
					"p", isSid ? "sid" : "did"
				),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			sendRequest(request);
		}

		public void authorize (Action<object> completeHandler, Action<string> errorHandler, string guid) 
		{
			// The nested addKeyValues calls add "g" (the guid) first and then "p" (Platform.name)
			// on top of the defaults. The resulting key set is the same as adding both in one
			// call.
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl+"/a/i",
				data         = Utils.addKeyValues(
					Utils.addKeyValues(
						defaultUrlVariables(),
						"g", guid
					),
					"p", Platform.name
				),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// Sends the tutorial state string unchanged under "t".
		/// </summary>
		public void tutorialUpdate (Action<object> completeHandler, Action<string> errorHandler, string tutorialState) 
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl+"/p/t",
				data         =
					Utils.addKeyValues(defaultUrlVariables(), 
						"t", tutorialState
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// The friend ids are passed as one string under "d". Any splitting or formatting is left
		/// to the caller.
		/// </summary>
		public void friendsGet (Action<object> completeHandler, Action<string> errorHandler, string friendsIds)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/f/p",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"d", friendsIds
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			sendRequest(request);
		}

		/// <summary>
		/// Sends the name under "n" and the avatar link under "i", both as given.
		/// </summary>
		public void sendUserNameAndAvatar (Action<object> completeHandler,Action<string> errorHandler,string name,string avatarLink)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/p/d",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"n", name,
						"i", avatarLink
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			sendRequest(request);
		}

		public void saveOpenedInterface (Action<object> completeHandler,Action<string> errorHandler,string id) 
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/i/o",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", id
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// The extra inventory string and game guid travel under "i" and "g".
		/// </summary>
		public void levelStart (Action<object> completeHandler,Action<string> errorHandler,string levelId, string items, bool isBonus, string gameGUID)
		{
			// isBonus picks the endpoint. For example, levelStart(..., isBonus: true, ...) posts
			// to _serverUrl + "/bl/s", and false posts to "/l/s". The parameter keys are the same
			// in both cases.
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + (isBonus ? "/bl/s" : "/l/s"),

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"l", levelId,
						"i", items,
						"g", gameGUID
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// The success path has a side effect here that the other request methods lack: it raises
		/// the static OnLevenComplete event.
		/// </summary>
		public void levelComplete (Action<object> completeHandler,Action<string> errorHandler,string levelId, int gold, bool status, string task, bool isBonus, string jsonWinReward, 
			int heartsCount, int lotteryFish, int winCount, int moneyCount, int starsCount, int mapId, int attempts, bool isGold)
		{
			// The endpoint follows the same bonus switch as levelStart: "/bl/c" for bonus levels
			// and "/l/c" otherwise. status is converted to 1 or 0 before sending, while isGold is
			// passed to addKeyValues as a raw bool.
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + (isBonus ? "/bl/c" : "/l/c"),

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"l", levelId,
						"g", gold,
						"s", status?1:0,
						"t", task,
						"a", jsonWinReward,
						"h", heartsCount,
						"f", lotteryFish,
						"w", winCount,
						"m", moneyCount,
						"sc", starsCount,
						"at", attempts,
						"ig", isGold,
						"mi", mapId
					),

				onComplete 	 = (s) => 
				{
					// completeHandler is called directly rather than stored, so it must not be
					// null here. It runs before the event, so the caller's handler sees the server
					// response before any OnLevenComplete subscriber does.
					completeHandler(s);
					
					// int.Parse requires levelId to be a plain integer string. For example, "12"
					// raises the event with 12. A non-numeric id throws FormatException inside the
					// callback, after completeHandler has already run.
					if(OnLevenComplete != null)
						OnLevenComplete(int.Parse(levelId));
				},
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		public void getBuildingsUpgrades (Action<object> completeHandler,Action<string> errorHandler)
		{
			// "sid" repeats _userId, the same value already sent as "uid" in the defaults.
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/b/gb",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"sid", _userId
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// The mapId parameter travels under "bid" and elementId under "abid". Callers must keep
		/// that mapping.
		/// </summary>
		public void setBuildingUpgrade (Action<object> completeHandler,Action<string> errorHandler,string mapId, string elementId,int level)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/b/bu",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"bid", mapId,
						"abid", elementId,
						"sid", _userId,
						"l", level
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		public void checkBuildingIncome (Action<object> completeHandler, Action<string> errorHandler, string mapId)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/b/ar",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"bid", mapId,
						"sid", _userId
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// Besides the defaults, sends the fixed value 15 under "l" and the current user id under
		/// "sid".
		/// </summary>
		public void getActiveQuests (Action<object> completeHandler, Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/q/gq",
				data         = 
					Utils.addKeyValues(defaultUrlVariables(),
						"l", 15,
						"sid", _userId
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}


		/// <summary>
		/// Copies five fields out of QuestUpdateStruct and sends each one under its own key.
		/// </summary>
		public void setActiveQuests (Action<object> completeHandler, Action<string> errorHandler, QuestUpdateStruct questData)
		{
			// Each quest field is read when the request is built. Changes the caller makes to
			// questData afterwards do not affect this request.
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/q/qu",
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"qid", questData.QuestId,
						"s", questData.QuestStatus,
						"c", questData.QuestCount,
						"l", questData.QuestLocation,
						"t", questData.QuestType,
						"sid", _userId
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		public void sendFbLogoutRequest (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/mo/lou",

				data         = defaultUrlVariables(),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		public void itemsUse (Action<object> completeHandler,Action<string> errorHandler, string itemId) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/i/u",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", itemId
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// getDailyBonus and receiveDailyBonus send identical parameters. Only the path separates
		/// them.
		/// </summary>
		public void getDailyBonus (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/d/gd",
				data         = 
					Utils.addKeyValues(defaultUrlVariables(),
						"sid", _userId
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		public void receiveDailyBonus (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/d/r",
				data         = 
					Utils.addKeyValues(defaultUrlVariables(),
						"sid", _userId
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		public void levelPass (Action<object> completeHandler,Action<string> errorHandler, string levelId)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/l/p",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"l", levelId
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		public void buyOffer (Action<object> completeHandler,Action<string> errorHandler,string idOffer)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest 
			{
				url 	     = _serverUrl + "/o/b",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", idOffer
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// useItem defaults to false. It is converted with Convert.ToInt32, so the server receives
		/// "u" as 1 or 0 rather than as a bool.
		/// </summary>
		public void itemsBuy (Action<object> completeHandler,Action<string> errorHandler,string itemId, bool useItem = false) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/i/b",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", itemId,
						"u", Convert.ToInt32(useItem)
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// playTime is sent as the given int under "l", with no unit conversion.
		/// </summary>
		public void playTimeUpdate (Action<object> completeHandler,Action<string> errorHandler, int playTime)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/p/l",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"l", playTime
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		public void selectHero (Action<object> completeHandler,Action<string> errorHandler, string heroId)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest 
			{
				url 	     = _serverUrl + "/p/h",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", heroId
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void postOpen (Action<object> completeHandler,Action<string> errorHandler,int postId)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/l/b",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", postId
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// Sends the task id under "t" and the task level under "l".
		/// </summary>
		public void taskRewardGive (Action<object> completeHandler,Action<string> errorHandler,int taskId, int taskLevel)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/r/g",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"t", taskId,
						"l", taskLevel
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(request, false);
		}

		public void sendGift (Action<object> completeHandler, Action<string> errorHandler, string gifts) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/g/s",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"g", gifts
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}
		
		/// <summary>
		/// send is passed as a raw bool under "s". Its textual form depends on how addKeyValues and
		/// the HTTP service serialize values.
		/// </summary>
		public void giftGet (Action<object> completeHandler, Action<string> errorHandler, string gifts, bool send) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/g/r",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"k", gifts,
						"s", send
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void unlockSend (Action<object> completeHandler, Action<string> errorHandler, string receiverUID) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/u/s",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", receiverUID
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}
		
		/// <summary>
		/// answer is sent as a raw bool under "a". The receiver id goes under "i".
		/// </summary>
		public void unlockRequest (Action<object> completeHandler, Action<string> errorHandler, string receiverUID, bool answer) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/u/r",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(),
						"i", receiverUID,
						"a", answer
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}
		
		public void unlockAccept (Action<object> completeHandler, Action<string> errorHandler, string receiverUID) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/u/t",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", receiverUID
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void energySend (Action<object> completeHandler, Action<string> errorHandler, string receiverUID) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/p/s",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", receiverUID
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}
		
		/// <summary>
		/// Same parameters as unlockRequest but aimed at "/p/r", with "a" listed before "i".
		/// </summary>
		public void energyRequest (Action<object> completeHandler, Action<string> errorHandler, string receiverUID, bool answer) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/p/r",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"a", answer,
						"i", receiverUID
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}
		
		public void energyAccept (Action<object> completeHandler, Action<string> errorHandler, string receiverUID) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/p/k",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", receiverUID
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void energyRequestShown (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/p/i",
				data         = defaultUrlVariables(),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void updateNPayOfferData (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/b/g",
				
				data         = defaultUrlVariables(),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void getNPayBonusState (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/b/c",
				
				data         = defaultUrlVariables(),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// The key mapping here is the reverse of its siblings. The item goes under "i" and the
		/// receiver under "f", while premiumSend and premiumAccept put the receiver id under "i".
		/// </summary>
		public void premiumRequest (Action<object> completeHandler, Action<string> errorHandler, string receiverUID, string item) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/i/s",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(),
						"i", item,
						"f", receiverUID
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}
		
		/// <summary>
		/// Unlike the other request-answer methods, answer here is an int. It is sent under "a" as
		/// given.
		/// </summary>
		public void premiumSend (Action<object> completeHandler, Action<string> errorHandler, string receiverUID, int answer) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/i/r",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(),
						"i", receiverUID,
						"a", answer
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}
		
		public void premiumAccept (Action<object> completeHandler, Action<string> errorHandler, string receiverUID) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/i/k",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", receiverUID
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void premiumRequestShown (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/i/i",
				data         = defaultUrlVariables(),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		/// <summary>
		/// Sends the shown message's id under "i" so the server can record it.
		/// </summary>
		public void notifyMessageShown (Action<object> completeHandler,Action<string> errorHandler, string id)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/m/r",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", id
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void lastTransactionInfo (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/t/l",
				data         = 
					defaultUrlVariables(),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void updateUserInfo (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/p/n",
				data         = 
					defaultUrlVariables(),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void updateProductsTimer (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/p/e",
				data         = 
					defaultUrlVariables(),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// The int post id travels under "i". viralGroup uses the same key for its group number.
		/// </summary>
		public void viralPost (Action<object> completeHandler,Action<string> errorHandler,int postId)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/v/p",
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", postId
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void viralGroup (Action<object> completeHandler,Action<string> errorHandler,int group)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/v/g",
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", group
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void viralComplete (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/v/c",
				data         = 
					defaultUrlVariables(),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		/// <summary>
		/// The caller's opaque string goes out under the key "data", not under a single-letter key.
		/// </summary>
		public void buyOnFB (Action<object> completeHandler,Action<string> errorHandler, string data)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/t/e",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(),
						"data", data
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void inviteFriendFBRespond (Action<object> completeHandler,Action<string> errorHandler, string data)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/f/r",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"d", data
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void initOffer (Action<object> completeHandler,Action<string> errorHandler, string offerId)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/o/i",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(),
						"i", offerId
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// Sends the node id under "i" and the chest id under "c".
		/// </summary>
		public void getChestReward (Action<object> completeHandler,Action<string> errorHandler, int chestNodeId, int chestId)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/r/c",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(),
						"i", chestNodeId,
						"c", chestId
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void getChiefReward (Action<object> completeHandler,Action<string> errorHandler, int id)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/r/h",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"i", id
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// Sends the amount under "m" and the round type string under "t".
		/// </summary>
		public void startQuizGame (Action<object> completeHandler,Action<string> errorHandler, int money, string typeRound)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/q/s",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"m", money,
						"t", typeRound
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// This public overload posts one string to "/l/l" with the default identity parameters.
		/// The private sendLog further down uploads file lists instead, and C# picks between the
		/// two by their parameter lists.
		/// </summary>
		public void sendLog (Action<object> completeHandler,Action<string> errorHandler, string data) 
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/l/l",

				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"d", data
					),
					
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void sendStartQuizRound (Action<object> completeHandler,Action<string> errorHandler) 
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/q/o",
					
				data         = defaultUrlVariables(),
					
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		/// <summary>
		/// The int mark is the only answer data sent, under "m".
		/// </summary>
		public void sendQuizAnswer (Action<object> completeHandler,Action<string> errorHandler, int mark) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/q/a",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"m", mark
					),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void getQuizReward (Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/q/r",
				data         = defaultUrlVariables(),
					
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void sendBirthday (Action<object> completeHandler, Action<string> errorHandler, string birthday) 
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/p/b",
				
				data         = 
					Utils.addKeyValues(defaultUrlVariables(), 
						"bd", birthday
					),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void requestOfferType(Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/o/a",
				data         = defaultUrlVariables(),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void sendTourneyGetList(Action<object> completeHandler,Action<string> errorHandler)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url = _serverUrl+"/t/a",
				data = defaultUrlVariables(),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			sendRequest(request);
		}

		/// <summary>
		/// The range id is passed through unchanged under "i".
		/// </summary>
		public void getTournamentReward(Action<object> completeHandler,Action<string> errorHandler, string rangeId)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url = _serverUrl+"/t/r",
				data = Utils.addKeyValues(defaultUrlVariables(), 
					"i", rangeId
				),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			sendRequest(request);
		}

		public void exchangeLotteryFish (Action<object> completeHandler,Action<string> errorHandler) 
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/l/a",
					
				data         = defaultUrlVariables(),
					
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		public void useLotteryTicket (Action<object> completeHandler,Action<string> errorHandler) 
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl + "/l/g",
					
				data         = defaultUrlVariables(),
					
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}
		
		/// <summary>
		/// Uploads log files to the fixed path "/mo/l" under the server base url.
		/// </summary>
		public void sendResLog (Action<object> completeHandler,Action<string> errorHandler,string deviceId,List<FileData> logFiles) 
		{
			sendLog(_serverUrl+"/mo/l", completeHandler, errorHandler, deviceId, logFiles);
		}


		/// <summary>
		/// Uploads to _fullLogsUrl, used as a complete url rather than appended to _serverUrl. It
		/// therefore needs updateUrls or initialization to have set that field first.
		/// </summary>
		public void sendFullLog (Action<object> completeHandler,Action<string> errorHandler,string deviceId,List<FileData> logFiles) 
		{
			sendLog(_fullLogsUrl, completeHandler, errorHandler, deviceId, logFiles);
		}

		/// <summary>
		/// Shared upload path for both log entry points. It sends the file objects and the app
		/// version only, so none of the uid, did, atk or ssn defaults go with it.
		/// </summary>
		private void sendLog (string url, Action<object> completeHandler,Action<string> errorHandler,string deviceId,List<FileData> logFiles)
		{
			// An empty list never reaches the network. The error handler, when one is given,
			// receives the literal message "no files" and the method returns. A null list would
			// throw at the Count check.
			if (logFiles.Count == 0) 
			{
				if (errorHandler != null)
					errorHandler("no files");
				return;
			}

			// A fresh dictionary is built for each upload, so file entries from one call never
			// leak into another.
			Dictionary<string, object> vars = new Dictionary<string, object>();
			for (int i = 0; i < logFiles.Count; i++)
			{
				// Each file is keyed by the device id plus its index. For example, deviceId "abc"
				// with two files gives the keys "abc_0" and "abc_1". Dictionary.Add throws on a
				// duplicate key, which this numbering avoids within one call.
				vars.Add(deviceId + "_" + i, logFiles[i]);
			}

			// "v" is added alongside the file entries, so the version travels with every upload.
			URLRequest r = new URLRequest
			{
				url 	     = url,
				data         = Utils.addKeyValues(vars, "v", Application.version),
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};

			_httpService.sendRequest(r, false);
		}
		
		
		/// <summary>
		/// Reports a status string under "s" to "/mo/r". The deviceId parameter is not placed in
		/// the data; the default "did" comes from the stored device id.
		/// </summary>
		public void reachResourses (Action<object> completeHandler,Action<string> errorHandler,string deviceId,string status)
		{
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl+"/mo/r",
				
				data         = 
					Utils.addKeyValues( defaultUrlVariables(),
					"s", status
				),
				
				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}
		
		/// <summary>
		/// Sends the advertising id under the explicit key "test_device_id" alongside the defaults.
		/// </summary>
		public void registerTester(Action<object> completeHandler,Action<string> errorHandler, string advertisingId) {
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				url 	     = _serverUrl+"/mo/di",
				
				data         = 
					Utils.addKeyValues( defaultUrlVariables(),
						"test_device_id", advertisingId
					),

				onComplete 	 = completeHandler,
				onError 	 = errorHandler
			};
			sendRequest(request);
		}

		/// <summary>
		/// Reports install data to _installsUrl as a signed GET query. It does not use _serverUrl
		/// or the default identity parameters.
		/// </summary>
		public void sendInstall (Action<object> completeHandler,Action<string> errorHandler, Dictionary<string, string> data) 
		{
			// Serializes the whole dictionary to one JSON string, which becomes both the payload
			// and the input to the signature.
			String jsonData = externalLib.Json.ToJson( data, false, false );
			// The JSON is URL-escaped for the query string. The signature on the next line is
			// computed over the unescaped JSON, so the receiver must unescape "data" before
			// checking "s".
			String query = "?data=" + WWW.EscapeURL(jsonData);
			// RequestSigner.simpleSignature is appended as the "s" parameter after "data".
			String sign = "&s=" + RequestSigner.simpleSignature(jsonData);

			// isPreconfigured and the GET method are set, and no data dictionary is supplied, so
			// the whole request is described by the url alone. The url is the same _installsUrl
			// string that updateWhitelist adds, with the query appended.
			Engine.Net.URLRequest request = new Engine.Net.URLRequest
			{
				isPreconfigured = true,
				method = HttpMethod.GET,
				url 	     	= _installsUrl + query + sign,

				onComplete 	= completeHandler,
				onError 	= errorHandler
			};
			
			_httpService.sendRequest(request, false);
		}

		#endregion

		#region Default Params

		/// <summary>
		/// Builds the identity parameters shared by most requests. A new dictionary is created on
		/// every call, so keys one request adds cannot leak into another.
		/// </summary>
		private Dictionary<string, object> defaultUrlVariables () 
		{
			// The three identity values are always present, even when null, because no check
			// guards them. Before initialization, "uid" and "atk" are null.
			Dictionary<string, object> p = new Dictionary<string, object>
			{
				{"uid", _userId},
				{"did", _deviceId},
				{"atk", _authKey}
			};

			// "ssn" is added only for a non-empty session key. initialization's default ""
			// therefore produces requests without it.
			if (!string.IsNullOrEmpty(_sessionKey))
				p.Add("ssn", _sessionKey);

			return p;
		}

		#endregion

		/// <summary>
		/// Forwards the flag to the HTTP service unchanged. This class keeps no online state of its
		/// own.
		/// </summary>
		public void setOnlineMode(bool value)
		{
			_httpService.setOnlineMode(value);
		}
	}
}
