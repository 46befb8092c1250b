namespace Background
{
	/// <summary>
	/// The downloaded assets of a dynamic offer window.
	/// </summary>
	public class OfferAssets
	{
	}
}
