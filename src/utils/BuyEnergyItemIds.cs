/*
 * Consecutive integer ids 0 to 5 for energy purchase options, kept apart from the item id
 * constants.
 */
namespace utils
{
    public static class BuyEnergyItemIds
    {
        public const int ASK_ENERGY = 0;
        public const int MAX_ENERGY = 1;
        public const int PACK_ENERGY = 2;
        public const int SILVER_PACK_ENERGY = 3;
        public const int GOLD_PACK_ENERGY = 4;
        public const int MIN_PACK_ENERGY = 5;
    }
}
