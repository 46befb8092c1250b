using System.Xml;
using Engine.Cache;
using LitJson;
using utils;

namespace Xmls
{
	public class ActionsXmlWrapper : XmlWrapper
	{
		public ActionsXmlWrapper(IFileCache fileCache) : base(fileCache, "actions.xml")
		{
		}

		public void load()
		{
			read();
		}

		public XmlNode getAction(string id)
		{
			return root.findChild(x => x.attrAsString("id") == id);
		}

		/// <summary>
		/// The first action with status 1, as {"i": id, "f": true} (f: show its window); null when none is active.
		/// </summary>
		public JsonData getActiveDynamicAction()
		{
			var action = root.findChild(x => x.attrAsInt("status") == 1);
			if (action == null)
			{
				return null;
			}
			var res = new JsonData();
			res["i"] = action.attrAsInt("id");
			res["f"] = true;
			return res;
		}
	}
}
