/*
 * Keeps the locally stored game state as JSON strings in PlayerPrefs under a few fixed keys, and
 * falls back to resource-loaded or embedded defaults when a key is absent. getPrefsData is the
 * single read path. Each update method parses its result with Json.ToObject, edits the "response"
 * object or merges through a modify helper, and writes the serialized JSON back with
 * PlayerPrefs.SetString. Writes made through asyncDataUpdate set progressDataChanged, so other
 * code can tell that the stored state moved. logResource turns a raw resource value into a string
 * and raises onUserResourseChanged for listeners.
 */
using LitJson;
using externalLib;
using UnityEngine;
using Security;
using System.Collections.Generic;
using System.Linq;
using Server;
using utils;

public static class LocalDataManager
{
	/// <summary>
	/// These strings are the PlayerPrefs keys themselves. ProgressTransfer lists the same literals,
	/// so renaming one here breaks clipboard export and restore.
	/// </summary>
	public const string AI_KEY = "AI_KEY";
	public const string FV_KEY = "FV_KEY";
	public const string PROGRESS_KEY = "PROGRESS_KEY";
	/// <summary>
	/// Read through getPrefsData, which returns "1" until setRevision has stored a value.
	/// </summary>
	public const string PROGRESS_REV = "PROGRESS_REVISION";

	/// <summary>
	/// modifyLocalData sets this to true after each write, and nothing here resets it, so clearing
	/// it is left to whoever consumes the flag.
	/// </summary>
	public static bool progressDataChanged { get; set; }

	public static UserResourseActionEvent onUserResourseChanged
	{
		get { return _onUserResourseChanged; }
	}
	
	/// <summary>
	/// getRequestPrefix fills this lazily from the REQUEST_URL entry of the flash vars, and it then
	/// keeps that value for the session; reset does not clear it.
	/// </summary>
	private static string BASE_URL = "";

	/// <summary>
	/// Static initializers run in text order on first use of the class, so both defaults are loaded
	/// from Resources before any method reads them.
	/// </summary>
	private static string _ai = BuildAIResponce();
	private static string _flashVars = BuildFlashVars();
	
	/// <summary>
	/// Returns the text of the flashvars resource, or an embedded JSON default with "init" and
	/// "auth" blocks when the resource is missing.
	/// </summary>
	private static string BuildFlashVars()
	{
        TextAsset textAsset = Resources.Load<TextAsset>("Config/flashvars/flashvars");

		if (textAsset == null)
			return "{\"init\":{\"USER_ID\":\"\",\"AUTH_KEY\":\"\", \"URL_FOR_LOGGING\": \"https://game.example/mo/lo\", \"REQUEST_URL\":\"https://game.example\",  \"STAT_URL\":\"https://game.example/stat/\", \"RESPONSE_MAX_TIME\":0,\"DEFAULT_ATTEMPTS_LOAD\":0,\"REDIRECT_URI\":\"https://apps.facebook.com/example-game/\",    \"PERMS\":\"\",\"VERSION_OFFERS\":\"1.0.0\",\"ACTIVE_CLIENT_VERSION\":\"0.0.0\",\"GAME_LINK\":\"https://apps.facebook.com/example-game/\",    \"STATISTIC_SERVER\":\"https://metrics.example/analytic/event/receivetest/\",\"REGISTER_TIME\":\"\",\"VERSION\":\"1.0.0\",\"TEST_MODE\":0,\"APP_ID\":\"YOUR_FACEBOOK_APP_ID\",\"GROUP_ID\":\"YOUR_FACEBOOK_GROUP_ID\",\"SOCIAL_NETWORK\":\"FB\",\"SESSION\":0,\"HOST\":\"test.game.example\",\"IS_REGISTER\":true,\"HTTP_SERVER_UNIXTIME\":1519650084,\"INSIDE_ANALYTIC_VERSION\":\"7\",\"STATISTIC_SERVER_DB\":10,\"REPORT_ERROR_LINK\":\"https://www.facebook.com/example-support\",\"DEV2DEV_KEY\":\"ak-!\",\"GAME_GUID\":\"\",\"ANALYTIC_GAME_NAME\":\"KitchenRestaurant2\",\"ANALYTIC_PLATFORM_NAME\":\"\",\"SOCIAL_USER_ID\":\"\",\"CURRENT_TIME\":\"\",\"CURRENT_TIMESTAMP\":1519657284,\"GROUP_LINK\":\"https://www.facebook.com/example-community\",\"DOMAIN\":\"game.example\",\"SECONDS_TO_MARGE_PROGRESS \":\"30\",\"MERGE_AFTER_LVL_END \":\"1\"},\"auth\":{\"ofl\":{},\"ur\":[],\"vq\":[], \"ap\":{\"rh\":[],\"sh\":[],\"ht\":1519682400,\"rl\":[]},\"a\":{\"a\":[],\"b\":[],\"c\":[],\"d\":0,\"mai\":1,\"ai\":0},\"m\":[]}}";

        return textAsset.text;
	}

	
	/// <summary>
	/// Same pattern as BuildFlashVars, for the AI response: the resource text if present, otherwise
	/// an embedded JSON object with a "response" body.
	/// </summary>
	private static string BuildAIResponce()
	{
		TextAsset textAsset = Resources.Load<TextAsset>("Config/flashvars/aiResponce");
		
		if (textAsset == null)
			return "{\"response\":{\"pl\":[],\"u\":{\"h\":2,\"g\":520,\"m\":20,\"k\":0,\"e\":50,\"et\":1519724350,\"me\":50,\"rt\":1519724350,\"lt\":1519724359,\"t\":{},\"sg\":[],\"bo\":[],\"ua\":[],\"us\":[],\"ul\":[{\"15\":[1,1,0]}],\"ie\":0,\"x\":0,\"ni\":\"\",\"nn\":\"\",\"tr\":0,\"usd\":\"\"},\"p\":{\"m\":[],\"mu\":[],\"bm\":[],\"c\":0,\"b\":0,\"ch\":[{\"s\":1,\"i\":0}],\"ce\":[],\"e\":0,\"d\":-1},\"t\":{},\"g\":[],\"fe\":false,\"pa\":false,\"ur\":[],\"da\":false,\"oi\":[],\"i\":{\"1\":{\"c\":3, \"u\":0},\"4\":{\"c\":3, \"u\":0},\"5\":{\"c\":3, \"u\":0},\"30201\":{\"c\":0, \"u\":0},\"30202\":{\"c\":0, \"u\":0},\"30203\":{\"c\":0, \"u\":0},\"30204\":{\"c\":0, \"u\":0},\"30205\":{\"c\":0, \"u\":0},\"30206\":{\"c\":0, \"u\":0},\"30207\":{\"c\":0, \"u\":0}},\"aa\":[],\"of\":{\"1000\":{\"i\":1000,\"pt\":\"hard\",\"t\":\"Superbucks for Special Offer\",\"p\":9.99,\"op\":184,\"r\":{\"1\":{\"money\":212}}},\"1001\":{\"i\":1001,\"pt\":\"hard\",\"t\":\"Superbucks for Special Offer\",\"p\":19.99,\"op\":500,\"r\":{\"1\":{\"money\":575}}},\"1002\":{\"i\":1002,\"pt\":\"hard\",\"t\":\"Superbucks for Special Offer\",\"p\":35.99,\"op\":1040,\"r\":{\"1\":{\"money\":1200}}},\"1003\":{\"i\":1003,\"pt\":\"money\",\"t\":\"A bunch of all at a time!\",\"p\":79,\"d\":75,\"op\":320,\"r\":{\"1\":{\"30999\":80},\"2\":{\"gold\":150000},\"3\":{\"30202\":5}}},\"1004\":{\"i\":1004,\"pt\":\"hard\",\"t\":\"Max Pack of Groceries\",\"p\":0.49,\"d\":0,\"at\":300,\"op\":1,\"r\":[]},\"1008\":{\"i\":1008,\"pt\":\"hard\",\"ls\":14,\"t\":\"Starter Pack\",\"p\":1.99,\"at\":86400,\"op\":70,\"r\":{\"1\":{\"gold\":30000},\"2\":{\"money\":50},\"3\":{\"nt\":3600}}},\"1011\":{\"i\":1011,\"pt\":\"hard\",\"t\":\"Super Pack of 40 Superbucks!\",\"p\":0.99,\"d\":66,\"op\":2.49,\"r\":{\"1\":{\"money\":40}}},\"1012\":{\"i\":1012,\"pt\":\"hard\",\"t\":\"Hot Offer!\",\"p\":2.99,\"d\":60,\"op\":7.49,\"r\":{\"1\":{\"money\":60}}},\"1013\":{\"i\":1013,\"pt\":\"hard\",\"t\":\"Super Pack of 80 Superbucks!\",\"p\":2.99,\"d\":40,\"op\":4.99,\"r\":{\"1\":{\"money\":80}}},\"1014\":{\"i\":1014,\"pt\":\"hard\",\"t\":\"Super Pack of 160 Superbucks!\",\"p\":3.49,\"d\":40,\"op\":8.69,\"r\":{\"1\":{\"money\":160}}}},\"ofl\":{\"l\":[1011,1012,1013,1014,1000],\"s\":1011},\"sm\":false,\"pm\":{\"soft\":{\"30998\":{\"count\":10,\"type\":\"ask\"},\"30999\":{\"price\":0.5,\"count\":2,\"type\":\"\"}},\"hard\":{\"13\":{\"price\":\"2.49\",\"count\":\"100\",\"type\":\"add\",\"title\":\"+100 Groceries\"},\"16\":{\"price\":\"0.49\",\"count\":\"3600\",\"type\":\"infinity\",\"title\":\"+1h Unlimited\"},\"17\":{\"price\":\"1.29\",\"count\":\"10800\",\"type\":\"infinity\",\"title\":\"+3h Unlimited\"}}},\"ap\":{\"rh\":[],\"sh\":[],\"ht\":0,\"rl\":[]},\"su\":-1881859,\"q\":{\"q\":{\"a\":0,\"m\":{\"c\":0,\"g\":0}}},\"a\":{\"a\":[],\"b\":[],\"c\":[],\"d\":0,\"mai\":1,\"ai\":0},\"m\":[],\"vq\":[],\"bk\":{\"c\":1}},\"md5\":\"95864a3125b73aabc8842dcd58a46caf\"}";
		
		return textAsset.text;
	}

	public static void updatePrefs(string key, JsonData responce)
	{
        // Overwrites the whole stored string for the key, so callers pass the full document, not a
        // fragment.
        PlayerPrefs.SetString(key, Json.ToJson(responce, false, false));
	}

	/// <summary>
	/// Get AI Responce from local data storage.
	/// </summary>
	/// <returns>AI Responce</returns>
	public static string getAIResponce(Engine.Net.URLRequest request)
	{
		// Reads the same data as getPrefsData(AI_KEY); once anything has been written, the stored
		// value wins over the default.
		return getPrefsData(AI_KEY);
	}

	/// <summary>
	///  Remove the "l" value from AI
	/// </summary>
	/// <param name="key">AI Property ID</param>
	public static void removeKeyFromAI(string key)
	{
		JsonData aiData = Json.ToObject(getPrefsData(AI_KEY));
		// Only the "l" property under "response" is touched, and PlayerPrefs is written only when
		// that property existed.
		if(aiData["response"].hasOwnProperty("l"))
		{
			aiData["response"].removeProperty("l");
			string jSonParsed = Json.ToJson(aiData, false, false);
			PlayerPrefs.SetString(AI_KEY, jSonParsed);
		}
	}

    /// <summary>
    /// Get AI Static property by key
    /// </summary>
    /// <param name="key">Property ID</param>
    /// <returns>Property value</returns>
    public static string getPrefsData(string key)
    {
        // A key set to an empty string still counts as present, so the empty string is returned
        // instead of the default.
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        else
        {
            switch (key)
            {
                case AI_KEY:
                    return _ai;
                case FV_KEY:
                    return _flashVars;
				// PROGRESS_REV defaults to "1" so getRevision can parse it before any revision is
				// saved.
				case PROGRESS_REV:
					return "1";
                // PROGRESS_KEY and any unknown key fall through here and get the same embedded
                // progress document.
                default:
                    return "{\"u\":{\"h\":2,\"g\":520,\"m\":20,\"k\":0,\"e\":50,\"et\":1519216276,\"me\":50,\"lt\":1519216273,\"t\":{\"gf1\":[101]},\"vq\":[],\"ua\":[],\"ul\":[],\"sg\":[],\"td\":[],\"ie\":0,\"x\":0,\"ni\":\"\",\"nn\":\"\",\"tr\":0,\"d\":0,\"dr\":0,\"drt\":1519164000,\"v\":[],\"y\":\"1988-03-08\",\"p\":0,\"dl\":[],\"gu\":\"f458c5a8-f856-4f56-8ed1-4fbd5bc91cd8\",\"ggu\":\"\",\"a\":null,\"f\":null,\"c\":[],\"usd\":\"\"},\"p\":{\"m\":[],\"mu\":[],\"bm\":[],\"c\":0,\"b\":0,\"ch\":[{\"s\":1,\"i\":0}],\"ce\":[],\"e\":0,\"d\":0},\"g\":{\"g\":[]},\"t\":{\"t\":{}},\"q\":{\"q\":{}},\"i\":{\"e\":[],\"i\":{\"1\":{\"c\":3},\"4\":{\"c\":3},\"5\":{\"c\":3},\"30202\":{\"c\":1}}},\"ur\":{\"u\":[]},\"pr\":{\"u\":[]}, \"da\":{\"d\":1,\"drt\":1519164000}}";
            }
        }
    }

	/// <summary>
	/// Deletes the three data keys and rebuilds the cached defaults, so the next getPrefsData call
	/// sees fresh resource content. PROGRESS_REV and BASE_URL keep their values.
	/// </summary>
	public static void reset()
	{
		PlayerPrefs.DeleteKey(AI_KEY);
		PlayerPrefs.DeleteKey(FV_KEY);
		PlayerPrefs.DeleteKey(PROGRESS_KEY);
		_ai = BuildAIResponce();
		_flashVars = BuildFlashVars();
	}

    /// <summary>
    /// Build url prefix by ROOT_URL string static property with end
    /// </summary>
	public static string getRequestPrefix(string url, bool isOrigin = false)
	{
		// The base URL is read once from the flash vars, stored or default, and cached.
		if(string.IsNullOrEmpty(BASE_URL))
		{
			BASE_URL = Json.ToObject(getPrefsData(FV_KEY))[FlashVars.BLOCK__INIT][FlashVars.REQUEST_URL].ToString();
		}
		// Example: with base "B" and url "B/get/user/", returnValue is "/get/user/" and value is
		// "getuser"; isOrigin picks the first form. Every "/" is stripped, not only the leading
		// one.
		string returnValue = url.Replace(BASE_URL, "");

		string value = returnValue.Replace("/", "");

		if(isOrigin)
		{
			return returnValue;
		}

		return value;
	}


#region USER_RESOURSE_ACTION_EVENT

	/// <summary>
	/// A concrete non-generic subclass gives Unity a type it can serialize for the
	/// UnityEvent&lt;string&gt;.
	/// </summary>
	[System.Serializable]
	public class UserResourseActionEvent : UnityEngine.Events.UnityEvent<string>
	{
	}

	/// <summary>
	/// The values are explicit, so they stay fixed if members are reordered. logResource hands both
	/// enums through to the resources parser.
	/// </summary>
	public enum OperationType
	{
		ADD = 0,
		SET = 1,
		DEC = 2,
		GET = 3,
		USE = 4,
		LEVEL_START = 5,
		LEVEL_END = 6,
		ITEMS_BUY = 7,
		ITEMS_USE = 8,
		AUTORIZE = 9,
		POST_OPEN = 10,
		BUY_SECOND_OFFER = 11,
		CURRENCY_BALANCE = 12
	};

	public enum ResourseType
	{
		NONE = 0,
		MONEY = 1,
		GOLD = 2,
		KEYS = 3,
		ENERGY = 4,
		INFINITY_ENERGY_TIME = 5,
		ENERGY_TIME = 6,
		ENERGY_MAX = 7,
		ITEMS = 8
	};

	/// <summary>
	/// One parser instance is shared by every logResource call.
	/// </summary>
	private static LogSupport.UserResourcesParser _resourcesParser = new LogSupport.UserResourcesParser();

	private static UserResourseActionEvent _onUserResourseChanged = new UserResourseActionEvent();

	/// <summary>
	/// Calls on resources get/spend/update and logging in this event
	/// </summary>
	/// <param name="data">string data contains resourse value on first position and day deposit value on second position</param>
	/// <param name="rtype">The type of the parsed resourse</param>
	public static void logResource(object data, ResourseType rtype, OperationType otype)
	{
		// The parser turns data and the two types into a string payload, and listeners receive
		// only that string.
		onUserResourseChanged.Invoke(_resourcesParser.parse(data, rtype, otype));
	}


#endregion
	
	
	
	public static void asyncDataUpdate(string parentId, string childId, Dictionary<string, object> pairs)
	{
		// && binds tighter than ||, so the call is rejected when pairs is null or when both ids
		// are empty. One non-empty id is enough to proceed.
		if(pairs == null || string.IsNullOrEmpty(parentId) && string.IsNullOrEmpty(childId))
		{
			UnityEngine.Debug.LogWarning("Empty data!");
			return;
		}
		
		// The write completes before this method returns.
		modifyLocalData(parentId, childId, pairs);
		
	}
	
	/// <summary>
	/// Returns the JsonData at response[parentId][childId], or at response[childId] when parentId
	/// is empty, typed as object. Returns null when either level is missing.
	/// </summary>
	public static object getDataByKey(string parentId = "", string childId = "")
	{
		JsonData localResponce = Json.ToObject(getPrefsData(AI_KEY));
		
		if(!string.IsNullOrEmpty(parentId))
		{
			// Both levels are checked before indexing, so a missing parent yields null.
			if(localResponce["response"].hasOwnProperty(parentId) && localResponce["response"][parentId].hasOwnProperty(childId))
			{
				return localResponce["response"][parentId][childId];
			}
		}
		else
		{
			if(localResponce["response"].hasOwnProperty(childId))
			{
				return localResponce["response"][childId];
			}
		}
		return null;
	}

	static void modifyLocalData(string parentId, string childId, Dictionary<string, object> pairs)
	{
		// Loads, edits in memory, then saves once at the end. Each pair writes to the same childId
		// slot, so with several pairs the value of the last one is what gets stored.
		JsonData localResponce = Json.ToObject(getPrefsData(AI_KEY));
		// output starts as the current value, or an empty JsonData, and keeps it when a JsonData
		// pair with an empty key is skipped.
		JsonData output = getResponseBody(localResponce, parentId, childId, "response");
		foreach (KeyValuePair<string, object> pair in pairs)
		{
			if(pair.Value.GetType() == typeof(int))
			{
				if(!string.IsNullOrEmpty(parentId) && parentId == "u")
				{
					// User gold ("g") and money ("m") under "u" are stored as an encrypted string
					// of the decimal text, not as a number. For example, 520 is stored as
					// EncryptRijndael("520").
					if(childId == "g" || childId == "m")
					{
						output = SecureData.EncryptRijndael(pair.Value.ToString());
					}
					else
						output = (int)pair.Value;
				}
				else
					output = (int)pair.Value;
			}
			else if(pair.Value.GetType() == typeof(JsonData))
			{
				// A JsonData value is applied only when its pair key is non-empty; otherwise the
				// warning is logged and output keeps its previous content.
				if(!string.IsNullOrEmpty(pair.Key))
				{
					output = pair.Value as JsonData;
				}
				else
				{
					UnityEngine.Debug.LogWarning("File not modified!");
				}
			}
			else
			{
				// Any value that is neither int nor JsonData must be a string, because the cast
				// throws InvalidCastException for other types.
				output = (string)pair.Value;
			}

			if(!string.IsNullOrEmpty(parentId))
			{
				// If the child or the parent already exists, the child is set in place. Only a
				// missing parent gets a new object created to hold it.
				if(localResponce["response"][parentId].hasOwnProperty(childId))
				{
					localResponce["response"][parentId][childId] = output;
				}
				else if(localResponce["response"].hasOwnProperty(parentId))
				{
					localResponce["response"][parentId][childId] = output;
				}
				else
				{
					JsonData data = new JsonData();
					// The new node is forced to the object type so the child can be added by key.
					data.SetJsonType(JsonType.Object);
					data[childId] = output;
					localResponce["response"][parentId] = data;
				}
			}
			else
			{
				localResponce["response"][childId] = output;
			}
		}

		// Set before saving, on every call that reaches this point.
		progressDataChanged = true;
		
		string jSonParsed = Json.ToJson(localResponce, false, false);
		PlayerPrefs.SetString(AI_KEY, jSonParsed);
	}
	
	static JsonData getResponseBody(JsonData data, string parentId, string childId, string bodyId = "")
	{
		// Only the literal "response" selects the sub-object; any other bodyId uses the root.
		JsonData responceBody = bodyId == "response" ? data[bodyId] : data;

		

        if (!string.IsNullOrEmpty(parentId))
        {
            if (responceBody[parentId].hasOwnProperty(childId))
            {
                return responceBody[parentId][childId];
            }
            else
            {
                // A fresh empty JsonData stands in for a missing child, so the caller can
                // overwrite it.
                return new JsonData();
            }
        }
        else
        {
            if (responceBody.hasOwnProperty(childId))
            {
                return responceBody[childId];
            }
            else
            {
                return new JsonData();
            }
        }		
	}
	
	
	/// <summary>
	/// Update AI Values on Zero level package.
	/// </summary>
	/// <param name="progressJsonData">Progress json data from progress string.</param>
	public static void updateAi(JsonData progressJsonData, bool zeroPackage = false)
	{
		// AIModifyHelper merges the progress into the stored AI JSON and returns the string that
		// is saved back; zeroPackage is passed through.
		PlayerPrefs.SetString(AI_KEY, AIModifyHelper.modify(progressJsonData, getPrefsData(AI_KEY), zeroPackage));
	}
	
	/// <summary>
	/// Updates the user task data.
	/// </summary>
	/// <param name="tasks">Tasks.</param>
	public static void updateTaskData(JsonData tasks)
	{
		// Tasks that serialize to an empty string are ignored, so an empty value never replaces
		// response.t.
		if(string.IsNullOrEmpty(tasks.ToString()))
		{
			return;
		}
		
		Dictionary<string, object> pairs = new Dictionary<string, object>()
		{
			{"t", tasks}
		};

		// An empty parentId stores the tasks directly at response.t.
		asyncDataUpdate("", "t", pairs);
	}
	
	/// <summary>
	/// Returns last saved progress
	/// </summary>
	/// <returns></returns>
	public static string getProgress()
	{
		// ProgressModifyHelper combines the stored progress, or the embedded default, with the AI
		// response body.
		JsonData progress = Json.ToObject(getPrefsData(PROGRESS_KEY));
		JsonData localData = Json.ToObject(getPrefsData(LocalDataManager.AI_KEY))["response"];

		return ProgressModifyHelper.modify(progress, localData);
	}
	
	public static int getRevision()
	{
		// int.Parse throws if a non-numeric revision was stored.
		return int.Parse(getPrefsData(PROGRESS_REV));
	}
	
	public static void setRevision(string currentVersion)
	{
		PlayerPrefs.SetString(PROGRESS_REV, currentVersion);
	}
	
	public static void setUsdData(string data)
	{
		// Stored at response.u.usd; the pair key is not used for string values.
		asyncDataUpdate("u", "usd", new Dictionary<string, object>{{"usd", data}});
	}

	/// <summary>
	/// Updates the user progress with passed json data.
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public static void updateProgress(JsonData jsonData)
	{
		// Merges the incoming data into the stored progress, then re-parses and re-serializes the
		// result before saving.
		string data = Server.ProgressModifyHelper.modify(Json.ToObject(getPrefsData(PROGRESS_KEY)), jsonData);
		updatePrefs(PROGRESS_KEY, Json.ToObject(data));
	}


	public static string getOneTimeOffersIds()
	{
		// Reads response.u.bo and, when present, joins its elements with commas, so [1008, 1011]
		// becomes "1008,1011". An absent key yields an empty string.
		JsonData oneTimeOffers = (JsonData) LocalDataManager.getDataByKey("u", "bo");
		string ids = string.Empty;

		if (oneTimeOffers != null)
		{
			List<JsonData> idsBuyedList = JsonDataAdapter.toArray(oneTimeOffers).ToList();
			string[] offersBuyed = new string[idsBuyedList.Count];

			for (int i = 0; i < idsBuyedList.Count; i++)
				offersBuyed[i] = idsBuyedList[i].ToString();

			ids = string.Join(",", offersBuyed.ToArray());
		}

		return ids;
	}
}
