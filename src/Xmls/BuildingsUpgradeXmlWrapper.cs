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
	}
}
