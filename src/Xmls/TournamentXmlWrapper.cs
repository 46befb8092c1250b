/*
 * Reads tournament.xml; its values are attributes of the root element, read as doubles.
 */
using Engine.Cache;
using utils;

namespace Xmls
{
	public class TournamentXmlWrapper : XmlWrapper
	{
		public TournamentXmlWrapper(IFileCache fileCache) : base(fileCache, "tournament.xml")
		{
		}

		public void load()
		{
			read();
		}

		public double getTourAttribute(string name)
		{
			return root.attrAsDouble(name);
		}
	}
}
