/*
 * An empty class whose list only decides whether the recommended panel shows.
 */
namespace Kitchen
{
	public class ShopRecommendItem
	{
	}
}
