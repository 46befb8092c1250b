namespace Kitchen
{
	public partial class OfferBeginnerSuperModel
	{
		/// <summary>
		/// The level from which the super beginner set is offered (offer 1016 "ls").
		/// </summary>
		public static int levelWin;
	}
}
