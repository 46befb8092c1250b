/*
 * Holds fixed values for energy, starting balances, boosts and item ids.
 */
namespace Server
{
	public static class ServerConfig
	{
			// общие константы
			public const int MAX_ENERGY					= 50;
			/// <summary>
			/// 20 * 60 evaluates to 1200; writing it as a product keeps the two factors visible.
			/// </summary>
			public const int ENERGY_RESTORE_TIME		= 20 * 60;
			public const int ENERGY_MULTIPLIER			= 10;

			// начальные значения
			public const int GOLD_START					= 2200;
			public const int MONEY_START				= 0;
			public const int ENERGY_START				= 50;
			public const int KEYS_START					= 0;
			public const int START_LEVEL_PRODUCTS_MINIMUM = 10;

			// усилители
			public const int BOOST_1					= 1;
			public const int BOOST_4					= 4;
			public const int BOOST_5					= 5;
			/// <summary>
			/// BOOST_200 and BOOST_202 hold 30200 and 30202, not 200 and 202.
			/// </summary>
			public const int BOOST_200					= 30200;
			public const int BOOST_202					= 30202;

			// айтемы (id)
			public const string ITEM_ENERGY				= "30999";
			/// <summary>
			/// Item ids are strings, unlike the boost ids above, which are ints.
			/// </summary>
			public const string ITEM_UNLOCK_POSITION	= "31000";
			public const string ITEM_PRODUCTS_REQUEST	= "30998";
    }
}
