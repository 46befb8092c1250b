/*
 * Holds the outcome of a kitchen run as public fields, with string constants for the result kinds.
 * It has no behaviour, and nothing here ties type to those constants or checks any field.
 */
using itemsLib;
using mapLib;

namespace kitchenLib
{
	public class KitchenResult
	{
		public string type;
		public TMap map;
		public TLocation loc;
		public int gold;
		public int moneyCount;
		public int stars;
		public bool firstTime;
		public int oldStarsCount;
		public ItemData needItemData;
		public int tournamentCount;
		public int starsNeed;
		public const string WIN = "RESULT_WIN";
		public const string LOSE = "RESULT_LOSE";
		public const string EXIT = "RESULT_EXIT";
		public const string REPLAY = "RESULT_REPLAY";
		public const string NEED_ITEM = "RESULT_NEED_ITEM";
		public const string WIN_AND_GO = "RESULT_WIN_AND_GO_TO_NEXT";
		public const string EXIT_FROM_LEVEL = "EXIT_FROM_LEVEL";
		public const string LOTTERY = "LOTTERY";

		public bool checkEssentialDish = true;
	}
}
