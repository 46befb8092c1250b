namespace Models
{
	public class QuestUpdateStruct
	{
		public int QuestId;
		public int QuestStatus;
		public int QuestCount;
		public string QuestLocation;
		public string QuestType;
	}
}
