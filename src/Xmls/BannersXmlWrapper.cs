using Engine.Cache;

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
	}
}
