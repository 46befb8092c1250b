namespace Kitchen
{
	public class ShopItem
	{
	}
}
