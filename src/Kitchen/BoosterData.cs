/*
 * Plain data holder for a booster: its id, price and count.
 */
namespace Kitchen
{
	public class BoosterData
	{
		public int id;
		public int price;
		public int count;
	}
}
