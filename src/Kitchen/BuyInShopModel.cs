using Models;

namespace Kitchen
{
	public partial class BuyInShopModel
	{
		public class Result
		{
			public readonly string type;
			public readonly MItem item;

			public Result(string type, MItem item = null)
			{
				this.type = type;
				this.item = item;
			}
		}
	}
}
