/*
 * Reads quests.xml; it adds no lookups of its own.
 */
using Engine.Cache;

namespace Xmls
{
	public class QuestsXmlWrapper : XmlWrapper
	{
		public QuestsXmlWrapper(IFileCache fileCache) : base(fileCache, "quests.xml")
		{
		}

		public void Load()
		{
			read();
		}
	}
}
