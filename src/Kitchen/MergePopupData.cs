namespace Kitchen
{
	/// <summary>
	/// One side of the progress merge popup: the level, location and currencies of a saved progress.
	/// </summary>
	public class MergePopupData
	{
		public int CurrentLevel { get; set; }
		public int CurrentLocation { get; set; }
		public int GoldAmount { get; set; }
		public int PremAmount { get; set; }
	}
}
