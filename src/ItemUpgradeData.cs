using System.Xml;
using utils;

/// <summary>
/// One upgrade level of an item: device cooking and burning times (seconds), ingredient tips.
/// </summary>
public class ItemUpgradeData
{
	public int CookingTime { get; }
	public int BurnTime { get; }
	public int Tips { get; }

	public ItemUpgradeData(XmlNode node)
	{
		CookingTime = node.attrAsInt("cookingTime");
		BurnTime = node.attrAsInt("burnTime");
		Tips = node.attrAsInt("tips");
	}
}
