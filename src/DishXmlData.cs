using System.Collections.Generic;
using System.Xml;
using utils;

/// <summary>
/// One dish of dishes.xml: the ingredients on its plate, the device that cooks it and the plate.
/// </summary>
public class DishXmlData
{
	public int Id { get; }
	public int DeviceId { get; }
	public int PlateId { get; }
	public List<int> Recipe { get; } = new List<int>();

	public DishXmlData(XmlNode node)
	{
		Id = node.attrAsInt("id");
		DeviceId = node.attrAsInt("deviceId");
		PlateId = node.attrAsInt("plateId");
		foreach (var id in node.attrAsString("recipe").Split(','))
		{
			Recipe.Add(int.Parse(id));
		}
	}
}
