/*
 * Carries the string outcome that the buy-item window closes with to its caller.
 */
namespace Kitchen
{
	public partial class BuyItemModel
	{
		public class Result
		{
			public readonly string type;

			public Result(string type)
			{
				this.type = type;
			}
		}
	}
}
