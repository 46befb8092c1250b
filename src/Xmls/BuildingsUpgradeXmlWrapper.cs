/*
 * Reads buildings_upgrade.xml and looks up per-level values of a building's elements.
 */
using Engine.Cache;

namespace Xmls
{
	public class BuildingsUpgradeXmlWrapper : XmlWrapper
	{
		public BuildingsUpgradeXmlWrapper(IFileCache fileCache) : base(fileCache, "buildings_upgrade.xml")
		{
		}

		public void Load()
		{
			read();
		}

		// A value of an element's level (from 1): <building id><element id stars="2,4,6,8" income="10,20,30,40"/></building>.
		public int getElementValue(int buildingId, int elementId, string attribute, int level)
		{
			var element = root.SelectSingleNode("building[@id='" + buildingId + "']/element[@id='" + elementId + "']");
			// Level 2 of stars="2,4,6,8" picks index 1, which gives 4; a level of 0 or below
			// returns 0 without reading the attribute.
			return level > 0 ? int.Parse(element.Attributes[attribute].Value.Split(',')[level - 1]) : 0;
		}
	}
}
