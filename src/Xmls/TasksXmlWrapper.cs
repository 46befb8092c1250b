/*
 * Reads tasks.xml and exposes its root element as TasksNode.
 */
using System.Xml;
using Engine.Cache;

namespace Xmls
{
	public class TasksXmlWrapper : XmlWrapper
	{
		public TasksXmlWrapper(IFileCache fileCache) : base(fileCache, "tasks.xml")
		{
		}

		public void Load()
		{
			read();
		}

		public XmlNode TasksNode => root;
	}
}
