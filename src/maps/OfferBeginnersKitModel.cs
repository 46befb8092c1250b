namespace maps
{
	public partial class OfferBeginnersKitModel
	{
		/// <summary>
		/// The level from which the beginner's kit is offered (offer 1008 "ls").
		/// </summary>
		public static int levelWin;
	}
}
