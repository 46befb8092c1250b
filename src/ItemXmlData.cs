/*
 * Reads one item element of the items XML into read-only properties. The id, sound, start level
 * and device and drinkable flags come from attributes, and each upgrade child becomes an
 * ItemUpgradeData, kept in document order.
 */
using System.Collections.Generic;
using System.Xml;
using utils;

/// <summary>
/// One item of items.xml (ingredient or device) with its upgrade levels.
/// </summary>
public class ItemXmlData
{
	public int Id { get; }
	public string Sound { get; }
	public int LevelStart { get; }
	public bool IsDevice { get; }
	public bool IsDrinkable { get; }
	public List<ItemUpgradeData> Upgrades { get; } = new List<ItemUpgradeData>();

	public ItemXmlData(XmlNode node)
	{
		Id = node.attrAsInt("id");
		Sound = node.attrAsString("sound");
		LevelStart = node.attrAsInt("levelStart");
		IsDevice = node.attrAsBool("device");
		IsDrinkable = node.attrAsBool("drinkable");
		// An item with no upgrade children keeps the empty list created at construction, never
		// null.
		foreach (var upgrade in node.getChildrenOfType("upgrade"))
		{
			Upgrades.Add(new ItemUpgradeData(upgrade));
		}
	}
}
