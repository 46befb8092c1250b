using System.Collections.Generic;
using System.Xml;
using Engine.Cache;
using utils;

namespace Xmls
{
	public class DailyBonusXmlWrapper : XmlWrapper
	{
		public DailyBonusXmlWrapper(IFileCache fileCache) : base(fileCache, "daily_bonus.xml")
		{
		}

		public void Load()
		{
			read();
		}

		public void Reset()
		{
			read();
		}

		/// <summary>
		/// The days of the week that holds the day (the last week past the end).
		/// </summary>
		public List<XmlNode> GetDailyBonusesWeekByDay(int dayId)
		{
			var week = root.findChild(w => w.findChild(d => d.attrAsInt("id") == dayId) != null) ?? root.LastChild;
			return week.getChildrenAsList();
		}
	}
}
