/*
 * Quest state that QuestsManager sends to the server, with every field as an int.
 */
namespace Net
{
	public struct QuestUpdateStruct
	{
		public int QuestId { get; set; }
		public int QuestStatus { get; set; }
		public int QuestCount { get; set; }
		public int QuestLocation { get; set; }
		public int QuestType { get; set; }
	}
}
