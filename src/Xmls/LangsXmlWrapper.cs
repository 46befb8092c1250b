/*
 * Reads langs.xml and returns the root's lang children; load must run before getLangs.
 */
using System.Collections.Generic;
using System.Xml;
using Engine.Cache;
using utils;

namespace Xmls
{
	public class LangsXmlWrapper : XmlWrapper
	{
		public LangsXmlWrapper(IFileCache fileCache) : base(fileCache, "langs.xml")
		{
		}

		public void load()
		{
			read();
		}

		public List<XmlNode> getLangs()
		{
			return root.getChildrenOfType("lang");
		}
	}
}
