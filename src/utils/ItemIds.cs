/*
 * Groups integer ids for ingredients, kitchen equipment, guests and boosters, and string ids for
 * stars, energy and currencies. Being const, the values are copied into referencing code at
 * compile time.
 */
namespace utils
{
    public static class ItemIds
    {
        public const int MEAT = 1;
        public const int SAUSAGE = 2;
        public const int CORN = 4;
        public const int BURGER_BUN = 5;
        public const int LONG_LOAF = 7;
        public const int CARROT = 20;
        public const int BANANA = 18;
        public const int OATMEAL = 20;
        public const int BEETROOT = 43;
        public const int PLUM = 62;
        public const int SUGAR = 16;
        public const int DUFF = 29;
        public const int STRAWBERRY = 12;

        // BUILDING
        public const int TRASH_BIN = 20000;
        public const int PLATE_LEVEL_1 = 20001;
        public const int HOLDING_PLATE = 20059;
        public const int POPCORN_MACHINE = 20052;
        public const int ITEM_CARRY = 20057;
        /// <summary>
        /// TEAPOT and TEACUP fall in the 10000 range while most equipment ids here start at 20000.
        /// </summary>
        public const int TEAPOT = 10060;
        public const int TEACUP = 10043;
        public const int COFFEECUP = 10043;
        public const int RICE_MAKER = 20097;
        public const int THREE_ITEM_CARRY = 20057;
        public const int SHAWARMA_MACHINE = 10095;
        public const int PEPPER_MILL = 10105;
        public const int LASSI_DISPENSER = 10110;
        public const int JUG = 20110;
        public const int MICROWAVE_OVEN = 20017;
        public const int FRYER = 20027;
        public const int MULTICOOKER = 20077;

        //CUSTOMERS
        public const int MONSTER_GUEST = 11;
        public const int TUXEDO_GUEST = 7;
        public const int CHIEF_GUEST = -1;
        public const int JAPAN_COOK_GUEST = -1;
        public const int MAGICIAN_GUEST = 6;
        public const int BLONDE_GUEST = -1;

        /// <summary>
        /// These small booster ids sit in the same numeric range as ingredient ids, so an id only
        /// has meaning together with its item kind.
        /// </summary>
        public const int BOOST_1 = 1;
        public const int BOOST_4 = 4;
        public const int BOOST_5 = 5;

        /// <summary>
        /// BOOST_N holds 30000 plus N, for example BOOST_203 is 30203.
        /// </summary>
        public const int BOOST_200 = 30200;
        public const int BOOST_201 = 30201;
        public const int BOOST_202 = 30202;
        public const int BOOST_203 = 30203;
        public const int BOOST_206 = 30206;
        public const int BOOST_207 = 30207;

        // в основном здесь сосредоточены id скиллов.
        // т.к. их id одновременно является и id предмета/бустера.

        public const int EXTRA_TIME = 30201;
        /// <summary>
        /// FAST_FOOD to EXTRA_CLIENTS equal BOOST_202, 203, 206 and 207 by value; EXTRA_TIPS at
        /// 30204 has no BOOST_ counterpart here.
        /// </summary>
        public const int FAST_FOOD = 30202;
        public const int HEART_BLAST = 30203;
        public const int PATIENT_GUESTS = 30206;
        public const int EXTRA_CLIENTS = 30207;
        public const int EXTRA_TIPS = 30204;

        /// <summary>
        /// Ids from here on are strings, so they compare only with text, never with the int ids
        /// above; STARS and the energy ids are digit strings in the 30900 range.
        /// </summary>
        public const string STARS = "30900";
        /// <summary>
        /// Unrelated to BuyEnergyItemIds.ASK_ENERGY, which is the int 0; the two live in separate
        /// classes.
        /// </summary>
        public const string ASK_ENERGY = "30998";
        public const string ENERGY = "30999";
        /// <summary>
        /// MONEY, GOLD and ENERGY_NO_LIMIT are lower-case words rather than digits, so
        /// case-sensitive comparisons must match them exactly.
        /// </summary>
        public const string MONEY = "money";
        public const string GOLD = "gold";
        public const string ENERGY_NO_LIMIT = "energy";

        //Lotter const id
        public const string ID_UNLOCK_HIDE = "31000";
    }
}
