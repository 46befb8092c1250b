/*
 * Holds offer ids as string constants whose values run from 1000 to 1016, not declared in numeric
 * order.
 */
namespace Models
{
    public static class OfferIds
    {
		public const string FIRST_OFFER											= "1000";
		public const string SECOND_OFFER										= "1001";
		public const string THIRD_OFFER											= "1002";
		public const string FOURTH_OFFER										= "1003";
		public const string SIXTH_OFFER											= "1005";
		public const string SEVENTH_OFFER										= "1006";
		public const string EIGHT_OFFER											= "1007";
		public const string NINE_OFFER											= "1009";

		public const string OFFER_AFTER_LOSE									= "1010";

		/// <summary>
		/// FIFTH_OFFER is 1004, which falls between FOURTH and SIXTH in value although it is
		/// declared later; no constant uses 1011 to 1014.
		/// </summary>
		public const string FIFTH_OFFER											= "1004";
		public const string BEGINNERS_KIT_OFFER									= "1008";
		public const string GOOD_BEGINNER_SET_OFFER								= "1015";
		public const string SUPER_BEGINNER_SET_OFFER							= "1016";
    }
}
