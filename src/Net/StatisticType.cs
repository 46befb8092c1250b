/*
 * String keys for statistics: event names, loading stage codes, level results and tag place names.
 */
namespace Net
{
    public static class StatisticType
    {
		/// <summary>
		/// Event type names, all camelCase strings.
		/// </summary>
		public const string USER_SYSTEM			= "userSystem";
		public const string USER_INFO			= "userInfo";
		public const string ERROR				= "error";
		public const string LOADING				= "loading";

		public const string LEVEL_START			= "levelStart";
		public const string FIRST_ACTION		= "firstAction";
		public const string LEVEL_COMPLETE		= "levelComplete";
		public const string USE_ITEM			= "useItem";

		public const string CURRENCY_MONEY		= "currencyMoney";
		public const string CURRENCY_GOLD		= "currencyGold";

		public const string PURCHASE_GOLD		= "purchaseGold";
		public const string PURCHASE_MONEY		= "purchaseMoney";
		public const string PURCHASE_KEYS		= "purchaseKeys";
		public const string PURCHASE_ENERGY		= "purchaseEnergy";

		public const string TUTORIAL			= "tutorial";

		public const string TASK_COMPLETE		= "taskComplete";

		// loading
		public const string	INITIALIZATION_APP			= "4";		// Инициализация приложения
		/// <summary>
		/// The loading stage codes are numeric strings that increase from 4 to 100 in declaration
		/// order; as strings they compare by text, not by number.
		/// </summary>
		public const string	AFTER_PRELOADER				= "7";
		public const string	LOADING_FLASHVARS			= "15";		// Загрузка flashvars
		public const string	LOADING_SOCIAL_NETWORK		= "22";		// Загрузка социальных сетей
		public const string	LOADING_INIT_SERVER			= "30";		// Инициализация сервера
		public const string	LOADING_GRAPHICS			= "100";	// Загрузка графики

		// level
		public const string LEVEL_SUCCESS				= "success";
		/// <summary>
		/// LEVEL_FAIL pairs with LEVEL_SUCCESS as the two level result values.
		/// </summary>
		public const string LEVEL_FAIL					= "fail";

		/// <summary>
		/// Tag place names are lowercase strings, some with underscores, such as failed_level and
		/// quiz_ingame.
		/// </summary>
		public const string TAG_PLACE_LOBBY 			= "lobby";
		public const string TAG_PLACE_FAILED_LEVEL 		= "failed_level";
		public const string TAG_PLACE_START_LEVEL		= "startlevel";
		public const string TAG_PLACE_INSIDE_THE_GAME	= "ingame";
		public const string TAG_PLACE_PAUSE				= "pause_window";
		public const string TAG_PLACE_START_LEVEL_SHOP	= "start_level_shop";
		public const string TAG_PLACE_PRODUCTS			= "products";
		public const string TAG_PLACE_BANK				= "bank";
		public const string TAG_PLACE_SALE				= "sale";
		public const string TAG_PLACE_TECHNIC			= "technic";
		public const string TAG_PLACE_QUIZ				= "quiz";
		public const string TAG_PLACE_QUIZ_IN_GAME		= "quiz_ingame";
    }
}
