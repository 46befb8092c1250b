/*
 * Holds the local player's profile and gives typed get and set access to its fields. Most getters
 * read a lazily filled cache in LocalServer.instance.properties, keyed by "u_" plus the short
 * field key (for example "u_g" for KEY_GOLD), and seed it from userObject on first read. Setters
 * overwrite that cache, send a one-entry dictionary to LocalDataManager.asyncDataUpdate and, for
 * tracked resources, log the new value. Daily counters live in Unity PlayerPrefs instead, and
 * active actions and the viral quest are cached under their bare keys and saved in section "". The
 * resource arithmetic is left as empty virtual methods for SUser to override.
 */
namespace Server
{
    using System.Collections.Generic;
    using LitJson;
    using utils;
    using externalLib;
    using UnityEngine;
	using System.Xml;

	public class SBaseUser : ISUser
	{

		/// <summary>
		/// Short field names used as keys in the stored user JSON, in the "u_" cache keys and in
		/// PlayerPrefs; changing a value means data already saved under the old key is no longer
		/// read.
		/// </summary>
		protected const string KEY_TUTORIAL = "t";

		protected const string KEY_SEND_GIFT = "sg";

        protected const string KEY_INFINITY_ENERGY_TIME = "ie";

		protected const string KEY_HERO = "h";

		protected const string KEY_GOLD = "g";

		protected const string KEY_MONEY = "m";

		protected const string KEY_KEYS = "k";

        protected const string KEY_ENERGY = "e";

        protected const string KEY_ENERGY_TIME = "et";

        protected const string KEY_MAX_ENERGY = "me";

        protected const string KEY_REG_TIME = "rt";

        protected const string KEY_LAST_TIME = "lt";

        protected const string KEY_ACTIVE_ACTIONS = "aa";

        protected const string KEY_GUID = "gu";
		
        protected const string KEY_GAME_GUID = "ggu";
		
        protected const string KEY_TOURNAMENT_RESOURCE = "tr";

		protected const string KEY_TOURNAMENT_DATA = "td";

		protected const string KEY_UNLOCK_ACCEPT = "ua";

        protected const string KEY_UNLOCK_LEVELS = "ul";

		protected const string KEY_DAILY_VISIT = "d";

		protected const string KEY_DAILY_RECEIVE = "dr";

        protected const string KEY_DAILY_RECEIVE_TIME = "drt";

		protected const string KEY_SOCIAL_TOKEN = "st";

        protected const string KEY_GAME_VERSION = "gv";

		protected const string KEY_ASK_PRODUCTS = "ap";

		protected const string KEY_ASK_PRODUCTS_TIME = "apt";
		
		protected const string KEY_ASK_PRODUCTS_FLAG = "apf";
		
		protected const string KEY_VIRAL_QUEST = "vq";
		
		/// <summary>
		/// Public field names and status codes grouped under the viral prefix; the three status
		/// values run 0, 1, 2 in the order start, complete, reward taken.
		/// </summary>
		public static string FIELD_VIRAL_GROUP_CONNECT = "g";
		
		public static string FIELD_VIRAL_WALL_POST = "w";
		
		public static string FIELD_VIRAL_INVITE_FRIENDS = "i";
		
		public static string FIELD_VIRAL_LEVEL_PASS = "l";
		
		public static string FIELD_VIRAL_STATUS = "s";

        public static string FIELD_VIRAL_STATUS_TIME = "st";
		
		public static string FIELD_VIRAL_REWARD = "r";

		public static int FIELD_VIRAL_STATUS_START = 0;

		public static int FIELD_VIRAL_STATUS_COMPLETE = 1;

		public static int FIELD_VIRAL_STATUS_REWARD_GET = 2;

		protected const string KEY_READS_MESSAGES = "a";

		protected const string KEY_RETARGETS = "b";

		protected const string KEY_USER_REWARDS_AFTER_ENTER_IN_GAME = "f";
		
		protected const string KEY_LINKS = "j";

		protected const string KEY_VIP = "v";

		protected const string FIELD_VIP_id = "a";

		protected const string FIELD_VIP_price = "b";

		protected const string FIELD_VIP_active_to = "c";

		protected const string FIELD_VIP_unlim_lives_to = "d";

		protected const string FIELD_VIP_boost_discount = "e";

		protected const string FIELD_VIP_available_skins = "f";
		
		protected const string FIELD_VIP_subscription_id = "g";

		protected const string FIELD_VIP_cancel = "i";

		protected const string FIELD_VIP_activate_time = "j";

		protected const string KEY_LAST_ACCESS_TO_ACTION_PE = "c";

		protected const string KEY_SESSION_START_AD_ID = "z"; 
		
		protected const string KEY_SESSION_START_REF_PARAMS = "rp";
		
		protected const string KEY_BIRTHDAY = "y";

        protected const string KEY_BIRTHDAY_REWARD_ALLOW = "x";

		protected const string KEY_PERMISSIONS = "p";

        protected const string KEY_SESSION_START_TIME = "ss";

        protected const string KEY_SOCIAL_DATA_NAME = "nn";

        protected const string KEY_SOCIAL_DATA_IMAGE = "ni";

		protected const string KEY_BANK_COEFFICIENT = "q";

        protected const string KEY_LOTTERY = "l";
		
		protected const string KEY_BENEFIT_NEXT_PAYMENT = "o";

        protected const int FLAG_PRODUCTS_REQUEST_IS_SEE = 1;

        protected const int FLAG_PRODUCTS_REQUEST_IS_NOT_SEE = 0;

        /// <summary>
        /// Length of one energy restore step, 600 * 2 = 1200, in the units of
        /// LocalServer.instance.unixTime; SUser.updateEnergy grants 10 energy for each full step.
        /// </summary>
        public const int ENERGY_RESTORE_TIME = 600 * 2;

        /// <summary>
        /// Hard cap used by SUser.addEnergy; updateEnergy and decEnergy compare against the stored
        /// max from getMaxEnergy instead.
        /// </summary>
        protected const int MAX_ENERGY = 50;

        protected const int GOLD_START = 2200;

        protected const int MONEY_START = 0;

        protected const int ENERGY_START = 50;

        protected const int KEYS_START = 0;

        protected const int HERO_UNKNOWN = 0;

        protected const int HERO_MAN = 1;

        protected const int HERO_WOMAN = 2;

        protected const int HERO_WOMAN2 = 3;

        public bool lastLevelWasStartedWithInfiniteEnergy { get; set; }

		/// <summary>
		/// Scratch dictionary rebuilt by each setter to carry one key and value to
		/// LocalDataManager.asyncDataUpdate; nothing in it is read between calls.
		/// </summary>
		private Dictionary<string, object> pairs;

        /// <summary>
        /// Raw user JSON that the getters fall back to when their cache entry is missing; it must
        /// be assigned before the first such getter call, because the getters index it directly.
        /// </summary>
        private JsonData _userObject;

        public JsonData userObject
        {
            get
            {
                return _userObject;
            }
            set
            {
                _userObject = value;
            }
        }

        /// <summary>
        /// The resource operations do nothing here and getActiveActionData returns null; SUser
        /// overrides them with arithmetic built on the getters and setters below.
        /// </summary>
        public virtual void addProductsForNewest(int openLevel)
        {
        }

        public virtual void updateEnergy()
        {
        }

        public virtual void decEnergy(int value)
        {
        }

        public virtual void decMoney(int value)
        {
        }

        public virtual void decKeys(int value)
        {
        }

        public virtual void decGold(int value)
        {
        }

        public virtual void addGold(int value)
        {
        }

        public virtual void addBonus(XmlNode value)
        {
        }

        public virtual void addMoney(int value)
        {
        }

        public virtual void addEnergy(int value)
        {
        }

        public virtual void addLotteryTokens(int value)
        {
        }

        public virtual JsonData getActiveActionData()
        {
            return null;
        }

        public virtual void addTournamentResource(int value)
        {
        }

        public virtual void addInfinityEnegryTime(int count)
        {
        }

        public virtual void updateTutorialNew(JsonData updated)
        {
        }

        /// <summary>
        /// Returns the unlock-levels data from the "u_ul" cache, seeding it from userObject["ul"]
        /// on first access; the value comes back untyped as object.
        /// </summary>
        public object getUnlockLevels()
        {
            object info;
            // TryGetValue only tests whether the key is present; info is not used, and the value
            // is read back by key below.
            if (!LocalServer.instance.properties.TryGetValue("u_ul", out info))
            {
                LocalServer.instance.properties["u_ul"] = userObject[SBaseUser.KEY_UNLOCK_LEVELS];
            }
            return LocalServer.instance.properties["u_ul"];
        }

        /// <summary>
	    /// field ul
	    /// </summary>
        public void setUnlockLevels(JsonData data)
        {
            // The cache is written first, so a following getUnlockLevels sees the new value at
            // once; asyncDataUpdate then stores it under section "u".
            LocalServer.instance.properties["u_ul"] = data;
			pairs = new Dictionary<string, object>();
	        pairs.Add(SBaseUser.KEY_UNLOCK_LEVELS, data);
			LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_UNLOCK_LEVELS, pairs);
		}

        /// <summary>
        /// Uses the same cache pattern under "u_t". The returned JsonData is the cached instance
        /// itself, so SUser.updateTutorialNew edits it in place before handing it back to
        /// setTutorial.
        /// </summary>
        public JsonData getTutorial()
        {
            object info;
            if (!LocalServer.instance.properties.TryGetValue("u_t", out info))
            {
                LocalServer.instance.properties["u_t"] = userObject["t"];
            }
            return (JsonData)LocalServer.instance.properties["u_t"];
        }

        // field t
        public void setTutorial(JsonData tutorial)
        {
            LocalServer.instance.properties["u_t"] = tutorial;
		    pairs = new Dictionary<string, object>();
		    pairs.Add(SBaseUser.KEY_TUTORIAL, tutorial);
            LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_TUTORIAL, pairs);
        }

        private int _maxEnergy;

        /// <summary>
        /// Max energy has no default: on first read userObject must contain "me", because it is
        /// cast without a presence check.
        /// </summary>
        public int getMaxEnergy()
        {
            object info;
            if (!LocalServer.instance.properties.TryGetValue("u_me", out info))
            {
                LocalServer.instance.properties["u_me"] = (int)_userObject[KEY_MAX_ENERGY];
            }
            // Parsing the string form gives the same number whether the cache holds the int from
            // setMaxEnergy or the int cast from userObject.
            _maxEnergy = int.Parse(LocalServer.instance.properties["u_me"].ToString());
            LocalDataManager.logResource(_maxEnergy, LocalDataManager.ResourseType.ENERGY_MAX, LocalDataManager.OperationType.GET);
            return _maxEnergy;
        }

        /// <summary>
        /// field me
        /// </summary>
        public void setMaxEnergy(int energy)
        {
            _energy = energy;
            LocalServer.instance.properties["u_me"] = energy;
			pairs = new Dictionary<string, object>();
		    pairs.Add(SBaseUser.KEY_MAX_ENERGY, energy);
            LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_MAX_ENERGY, pairs);
            LocalDataManager.logResource(energy, LocalDataManager.ResourseType.ENERGY_MAX, LocalDataManager.OperationType.SET);
        }

        private int _tokens;

        /// <summary>
        /// Reads the count from field "c" of the lottery data fetched through
        /// LocalDataManager.getDataByKey with an empty section, and returns 0 when that data is
        /// null or has no "c".
        /// </summary>
        public int getTokens()
        {
            _tokens = 0;
			JsonData lotteryData = (JsonData) LocalDataManager.getDataByKey( "", SUser.KEY_LOTTERY );
			if( lotteryData != null && JsonDataAdapter.hasOwnProperty( lotteryData, "c" ) ){
				_tokens = (int) lotteryData[ "c" ];
			}
			return _tokens;
        }
		
		/// <summary>
		/// Writes only when the lottery data exists and already has "c"; otherwise the call changes
		/// nothing, so tokens cannot be created from scratch here. The modified lottery object is
		/// saved whole under KEY_LOTTERY in section "".
		/// </summary>
		public void setTokens( int tokens ){
			Debug.Log( "SET TOKENS " + tokens );
			JsonData lotteryData = (JsonData) LocalDataManager.getDataByKey( "", SUser.KEY_LOTTERY );
			if( lotteryData != null && JsonDataAdapter.hasOwnProperty( lotteryData, "c" ) ){
				lotteryData[ "c" ] = tokens;
				Dictionary<string, object> paramsPairs = new Dictionary<string, object>();
				paramsPairs.Add( SBaseUser.KEY_LOTTERY, lotteryData );
				LocalDataManager.asyncDataUpdate( "", SBaseUser.KEY_LOTTERY, paramsPairs );
			}
		}

        private int _energy;

        /// <summary>
        /// field e
        /// </summary>
        public int getEnergy()
        {
            object info;
            if (!LocalServer.instance.properties.TryGetValue("u_e", out info))
            {
                // A missing "e" seeds 0 instead of being cast, unlike money, keys and gold;
                // _energy keeps a copy of the last value read or set.
                LocalServer.instance.properties["u_e"] = JsonDataAdapter.hasOwnProperty(userObject, KEY_ENERGY) ? (int)userObject[KEY_ENERGY] : 0;
            }
            _energy = int.Parse(LocalServer.instance.properties["u_e"].ToString());
            LocalDataManager.logResource(_energy, LocalDataManager.ResourseType.ENERGY, LocalDataManager.OperationType.GET);
            return _energy;
        }

        /// <summary>
        /// field e
        /// </summary>
        public void setEnergy( int energy )
        {
            // The value is not clamped here: SUser.addEnergy caps it at MAX_ENERGY before calling,
            // while decEnergy passes its computed result as is.
            Debug.Log("SET ENERGY " + energy);
            _energy = energy;
            LocalServer.instance.properties["u_e"] = energy;
            pairs = new Dictionary<string, object>();
		    pairs.Add(SBaseUser.KEY_ENERGY, _energy);
            LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_ENERGY, pairs);
            LocalDataManager.logResource(energy, LocalDataManager.ResourseType.ENERGY, LocalDataManager.OperationType.SET);
        }

        /// <summary>
        /// field et
        /// </summary>
        public void setEnergyTime(int energyTime)
        {
            // Stores the reference time from which SUser.updateEnergy counts full restore steps.
            Debug.Log("SET ENERGY TIME " + energyTime);
            LocalServer.instance.properties["u_et"] = energyTime;
            pairs = new Dictionary<string, object>();
            pairs.Add(SBaseUser.KEY_ENERGY_TIME, energyTime);
            LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_ENERGY_TIME, pairs);
            LocalDataManager.logResource(energyTime, LocalDataManager.ResourseType.ENERGY_TIME, LocalDataManager.OperationType.SET);
        }

        /// <summary>
        /// field et
        /// </summary>
        public int getEnergyTime()
        {
            // Defaults to 0 when "et" is missing. In that case the first SUser.updateEnergy with
            // energy below max counts every step since time 0, fills energy to max and resets this
            // time to now.
            object info;
			if( !LocalServer.instance.properties.TryGetValue( "u_et", out info ) ){
				LocalServer.instance.properties[ "u_et" ] = JsonDataAdapter.hasOwnProperty( userObject, KEY_ENERGY_TIME ) ? (int) userObject[ KEY_ENERGY_TIME ] : 0;
			}
			int energyTime = int.Parse( LocalServer.instance.properties[ "u_et" ].ToString() );
			LocalDataManager.logResource( energyTime, LocalDataManager.ResourseType.ENERGY_TIME, LocalDataManager.OperationType.GET );
			return energyTime;
        }

        /// <summary>
        /// field lt
        /// </summary>
        public int getLastTime()
        {
            // Same cache pattern under "u_lt", defaulting to 0 when missing; this field is not
            // logged as a resource.
            object info;
            if (!LocalServer.instance.properties.TryGetValue("u_lt", out info))
            {
                LocalServer.instance.properties["u_lt"] = JsonDataAdapter.hasOwnProperty(userObject, KEY_LAST_TIME) ? (int)userObject[KEY_LAST_TIME] : 0;
            }
            return int.Parse(LocalServer.instance.properties["u_lt"].ToString());
        }

        /// <summary>
        /// field lt
        /// </summary>
        public void setLastTime(int lastTime)
        {
            // Caches and persists the value under section "u" without a resource log entry.
            Debug.Log("SET LAST TIME " + lastTime);
            LocalServer.instance.properties["u_lt"] = lastTime;
			pairs = new Dictionary<string, object>();
		    pairs.Add(SBaseUser.KEY_LAST_TIME, lastTime);
			LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_LAST_TIME, pairs);
        }

        /// <summary>
        /// field d
        /// </summary>
        public int getDailyCounter()
        {
			// Kept in PlayerPrefs under the bare key "d", not in the user JSON. When nothing is
			// saved yet, the first call writes 1 and saves, so the counter starts at 1.
			if(PlayerPrefs.HasKey(SBaseUser.KEY_DAILY_VISIT))
			{
				return PlayerPrefs.GetInt(SBaseUser.KEY_DAILY_VISIT);
			}
			PlayerPrefs.SetInt(SBaseUser.KEY_DAILY_VISIT, 1);
			PlayerPrefs.Save();
			return PlayerPrefs.GetInt(SBaseUser.KEY_DAILY_VISIT);
        }

        /// <summary>
        /// field d
        /// </summary>
        public void setDailyCounter(int d)
        {
			// PlayerPrefs.Save writes the value to disk at once instead of waiting for Unity's
			// usual flush.
			PlayerPrefs.SetInt(KEY_DAILY_VISIT, d);
			PlayerPrefs.Save();
        }

        /// <summary>
        /// field dr
        /// </summary>
        public int getDailyReceive()
        {
			// Defaults to 0 and writes that default to PlayerPrefs on first read, so later HasKey
			// checks succeed.
			int intValue = 0;
			if(PlayerPrefs.HasKey(KEY_DAILY_RECEIVE))
			{
				intValue = PlayerPrefs.GetInt(KEY_DAILY_RECEIVE);
			}
			else
			{
				PlayerPrefs.SetInt(SBaseUser.KEY_DAILY_RECEIVE, intValue);
				PlayerPrefs.Save();
			}
			return intValue;
        }

        /// <summary>
        /// field dr
        /// </summary>
        public void setDailyReceive(int dr)
        {
			PlayerPrefs.SetInt(KEY_DAILY_RECEIVE, dr);
			PlayerPrefs.Save();
        }

        /// <summary>
        /// Kept in PlayerPrefs under "drt" beside the receive counter; getDailyReceiveDate returns
        /// 0 until this is called.
        /// </summary>
        public void setDailyReceiveDate(int r)
        {
			PlayerPrefs.SetInt(KEY_DAILY_RECEIVE_TIME, r);
			PlayerPrefs.Save();
        }

        public int getDailyReceiveDate()
        {
			int intValue = 0;
			if(PlayerPrefs.HasKey(KEY_DAILY_RECEIVE_TIME))
			{
				intValue = PlayerPrefs.GetInt(KEY_DAILY_RECEIVE_TIME);
			}
			else
			{
				PlayerPrefs.SetInt(KEY_DAILY_RECEIVE_TIME, intValue);
				PlayerPrefs.Save();
			}
			return intValue;
        }

        /// <summary>
        /// field ie
        /// </summary>
        public int getInfinityEnegryTime()
        {
            // Holds the end time of infinite energy, defaulting to 0. The cached object is logged
            // before it is parsed, so the log receives whatever the cache holds, an int or a
            // JsonData.
            object info;
            if (!LocalServer.instance.properties.TryGetValue("u_ie", out info))
            {
                LocalServer.instance.properties["u_ie"] = JsonDataAdapter.hasOwnProperty(userObject, KEY_INFINITY_ENERGY_TIME) ? (int)userObject[KEY_INFINITY_ENERGY_TIME] : 0;
            }
            LocalDataManager.logResource(LocalServer.instance.properties["u_ie"], LocalDataManager.ResourseType.INFINITY_ENERGY_TIME, LocalDataManager.OperationType.GET);
			return int.Parse( LocalServer.instance.properties[ "u_ie" ].ToString() );
        }

        /// <summary>
        /// field ie
        /// </summary>
        public void setInfinityEnegryTime(int time)
        {
            // SUser.addInfinityEnegryTime calls this with an end time it has already extended.
            Debug.Log("SET INFINITY ENEGRY TIME " + time);
            LocalServer.instance.properties["u_ie"] = time;
            pairs = new Dictionary<string, object>();
		    pairs.Add(SBaseUser.KEY_INFINITY_ENERGY_TIME, time);
            LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_INFINITY_ENERGY_TIME, pairs);
            LocalDataManager.logResource(time, LocalDataManager.ResourseType.INFINITY_ENERGY_TIME, LocalDataManager.OperationType.SET);
        }

        /// <summary>
        /// field m
        /// </summary>
        public int getMoney()
        {
            // No default here: userObject must contain "m" when the cache is empty, and the same
            // holds for keys and gold below.
            object info;
            if (!LocalServer.instance.properties.TryGetValue("u_m", out info))
            {
                LocalServer.instance.properties["u_m"] = (int)userObject[KEY_MONEY];
            }
            int intValue = int.Parse(LocalServer.instance.properties["u_m"].ToString());
            LocalDataManager.logResource(intValue, LocalDataManager.ResourseType.MONEY, LocalDataManager.OperationType.GET);
            return intValue;
        }

        /// <summary>
        /// field m
        /// </summary>
        public void setMoney(int money)
        {
            // Setters follow the same order: cache, then persistence under section "u", then the
            // SET log entry with the new total.
            Debug.Log("SET MONEY " + money);
            LocalServer.instance.properties["u_m"] = money;
			pairs = new Dictionary<string, object>();
			pairs.Add(SBaseUser.KEY_MONEY, money);
            LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_MONEY, pairs);
            LocalDataManager.logResource(money, LocalDataManager.ResourseType.MONEY, LocalDataManager.OperationType.SET);
        }



        /// <summary>
        /// field k
        /// </summary>
        public int getKeys()
        {
            object info;
            if (!LocalServer.instance.properties.TryGetValue("u_k", out info))
            {
                LocalServer.instance.properties["u_k"] = (int)userObject[KEY_KEYS];
            }
            LocalDataManager.logResource(LocalServer.instance.properties["u_k"], LocalDataManager.ResourseType.KEYS, LocalDataManager.OperationType.GET);
            // The cached object is logged before parsing, and both an int and a JsonData cache
            // parse to the same number.
            return int.Parse(LocalServer.instance.properties["u_k"].ToString());
        }

        /// <summary>
        /// field k
        /// </summary>
        public void setKeys(int keys)
        {
            Debug.Log("SET KEYS " + keys);
            LocalServer.instance.properties["u_k"] = keys;
			pairs = new Dictionary<string, object>();
			pairs.Add(SBaseUser.KEY_KEYS, keys);
            LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_KEYS, pairs);
            LocalDataManager.logResource(keys, LocalDataManager.ResourseType.KEYS, LocalDataManager.OperationType.SET);
        }

        /// <summary>
        /// field g
        /// </summary>
        public int getGold()
        {
            object info;
            if (!LocalServer.instance.properties.TryGetValue("u_g", out info))
            {
                LocalServer.instance.properties["u_g"] = (int)userObject[KEY_GOLD];
            }
            LocalDataManager.logResource(LocalServer.instance.properties["u_g"], LocalDataManager.ResourseType.GOLD, LocalDataManager.OperationType.GET);
            return int.Parse(LocalServer.instance.properties["u_g"].ToString());
        }

        /// <summary>
        /// field g
        /// </summary>
        public void setGold(int gold)
        {
            // Writes the total; SUser.addGold and decGold log their own change before calling
            // this.
            Debug.Log("SET GOLD " + gold);
            LocalServer.instance.properties["u_g"] = gold;
			pairs = new Dictionary<string, object>();
		    pairs.Add(SBaseUser.KEY_GOLD, gold);
            LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_GOLD, pairs);
            LocalDataManager.logResource(gold, LocalDataManager.ResourseType.GOLD, LocalDataManager.OperationType.SET);
        }

        /// <summary>
        /// field aa
        /// </summary>
        public JsonData getActiveActions()
        {
            // Cached under the bare key "aa" and seeded from LocalServer.instance.activeActions
            // rather than from userObject; callers get the shared cached instance.
            object info;
            if (!LocalServer.instance.properties.TryGetValue(KEY_ACTIVE_ACTIONS, out info))
            {
                LocalServer.instance.properties[KEY_ACTIVE_ACTIONS] = LocalServer.instance.activeActions;
            }
            return (JsonData)LocalServer.instance.properties[KEY_ACTIVE_ACTIONS];
        }

        /// <summary>
        /// field aa
        /// </summary>
        public void setActiveActions(JsonData a)
        {
            // Saved under section "" rather than "u", unlike the numeric user fields.
            LocalServer.instance.properties[KEY_ACTIVE_ACTIONS] = a;
            pairs = new Dictionary<string, object>();
		    pairs.Add(SBaseUser.KEY_ACTIVE_ACTIONS, a);
            LocalDataManager.asyncDataUpdate("", SBaseUser.KEY_ACTIVE_ACTIONS, pairs);
        }

        /// <summary>
        /// field tr
        /// </summary>
        public int getTournamentResource()
        {
            // Falls back to JsonData 0 when "tr" is absent or null, so the cache holds a JsonData
            // until setTournamentResource stores an int. Parsing the ToString form handles both: a
            // cached JsonData 7 becomes "7" and then 7.
            object info;
            if (!LocalServer.instance.properties.TryGetValue("u_tr", out info))
            {
				LocalServer.instance.properties["u_tr"] = JsonDataAdapter.hasOwnProperty(userObject, KEY_TOURNAMENT_RESOURCE) && userObject[KEY_TOURNAMENT_RESOURCE] != null ? userObject[KEY_TOURNAMENT_RESOURCE] : (JsonData)0;
            }
            return int.Parse(LocalServer.instance.properties["u_tr"].ToString());
        }

        /// <summary>
        /// field tr
        /// </summary>
        public void setTournamentResource(int res)
        {
            LocalServer.instance.properties["u_tr"] = res;
            pairs = new Dictionary<string, object>();
		    pairs.Add(SBaseUser.KEY_TOURNAMENT_RESOURCE, res);
            LocalDataManager.asyncDataUpdate("u", SBaseUser.KEY_TOURNAMENT_RESOURCE, pairs);
        }

        /// <summary>
        /// field vq
        /// </summary>
        public JsonData getViralQuest()
        {
            // Cached under the bare key "vq" and seeded from LocalServer.instance.vq, so the
            // result is null when that field is null.
            object info;
            if (!LocalServer.instance.properties.TryGetValue(KEY_VIRAL_QUEST, out info))
            {
                LocalServer.instance.properties[KEY_VIRAL_QUEST] = LocalServer.instance.vq != null ? LocalServer.instance.vq : null;
            }
            return (JsonData)LocalServer.instance.properties[KEY_VIRAL_QUEST];
        }

        /// <summary>
        /// field vq
        /// </summary>
        public void setViralQuest(JsonData a)
        {
            // Saved under section "", like the active actions.
            LocalServer.instance.properties[KEY_VIRAL_QUEST] = a;
            pairs = new Dictionary<string, object>();
		    pairs.Add(SBaseUser.KEY_VIRAL_QUEST, a);
			LocalDataManager.asyncDataUpdate("", SBaseUser.KEY_VIRAL_QUEST, pairs);
        }
		
		/// <summary>
		/// Does nothing here; SBonusLevelController calls it after a bonus level is completed.
		/// </summary>
		public void save() { }
    }
}
