/*
 * Reads banners.xml and returns the root's banner children; load must run before getBanners.
 */
using System.Collections.Generic;
using System.Xml;
using Engine.Cache;
using utils;

namespace Xmls
{
	public class BannersXmlWrapper : XmlWrapper
	{
		public BannersXmlWrapper(IFileCache fileCache) : base(fileCache, "banners.xml")
		{
		}

		public void load()
		{
			read();
		}

		public List<XmlNode> getBanners()
		{
			return root.getChildrenOfType("banner");
		}
	}
}
