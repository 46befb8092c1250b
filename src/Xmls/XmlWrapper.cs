using System.Xml;
using Engine.Cache;

namespace Xmls
{
	/// <summary>
	/// Base of the game data wrappers: reads one xml file of the file cache (filled by DataUpdater).
	/// </summary>
	public abstract class XmlWrapper
	{
		private readonly IFileCache _fileCache;
		private readonly string _fileName;
		protected XmlNode root;

		protected XmlWrapper(IFileCache fileCache, string fileName)
		{
			_fileCache = fileCache;
			_fileName = fileName;
		}

		protected void read()
		{
			var doc = new XmlDocument();
			doc.LoadXml(_fileCache.getText(_fileName));
			root = doc.DocumentElement;
		}
	}
}
