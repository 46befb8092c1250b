/*
 * Combines one task's per-level needs from XML with the player's progress from JSON. need gives
 * the goal of the current level. IsComplete tells whether a reached level's star is still
 * unreceived. SkipTaskLevel raises the level, never past MAX_LEVEL.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LitJson;
using utils;

namespace Models
{
	/// <summary>
	/// An achievement task of tasks.xml (&lt;task id type needId need="a,b,c"/&gt;, one need per medal)
	/// with the player's progress on it ({c, s, lrs, lss, t, ml}).
	/// </summary>
	public class Task
	{
		public const int MAX_LEVEL = 3;

		private readonly int[] _needs;

		public int id { get; private set; }
		public TaskType needType { get; private set; }
		public string needId { get; private set; }
		public int progress { get; set; }
		public int currentLevel { get; private set; }
		public int lastReceivedStar { get; private set; }
		public int lastSkippedStar { get; private set; }
		public long lastUpdateTime { get; set; }
		public List<int> completedMapLevels { get; private set; }

		/// <summary>
		/// data is null for a task with no progress. All progress fields then keep their defaults
		/// and completedMapLevels stays empty.
		/// </summary>
		public Task(XmlNode xmlData, JsonData data)
		{
			id = XmlDataAdapter.attrAsInt(xmlData, "id", false);
			needType = (TaskType)Enum.Parse(typeof(TaskType), XmlDataAdapter.attrAsString(xmlData, "type"));
			needId = XmlDataAdapter.attrAsString(xmlData, "needId");
			string[] needs = XmlDataAdapter.attrAsString(xmlData, "need").Split(',');
			// Each comma-separated value must be an integer or int.Parse throws. "10,25,50" gives
			// needs 10, 25 and 50.
			_needs = Array.ConvertAll(needs, int.Parse);
			completedMapLevels = new List<int>();
			if (data == null)
			{
				return;
			}
			progress = JsonDataAdapter.toInt(data["c"]);
			currentLevel = JsonDataAdapter.toInt(data["s"]);
			if (data.hasOwnProperty("lrs"))
			{
				lastReceivedStar = JsonDataAdapter.toInt(data["lrs"]);
			}
			if (data.hasOwnProperty("lss"))
			{
				lastSkippedStar = JsonDataAdapter.toInt(data["lss"]);
			}
			if (data.hasOwnProperty("t"))
			{
				lastUpdateTime = JsonDataAdapter.toLong(data["t"]);
			}
			if (data.hasOwnProperty("ml"))
			{
				foreach (JsonData level in JsonDataAdapter.toArray(data["ml"]))
				{
					completedMapLevels.Add(JsonDataAdapter.toInt(level));
				}
			}
		}

		public int need
		{
			// The level is clamped to the last need. With needs 10,25,50, level 0 needs 10 and
			// level 3 still needs 50.
			get { return _needs[Math.Min(currentLevel, _needs.Length - 1)]; }
		}

		public bool IsComplete()
		{
			// True while a reached level's star has not been received, as with currentLevel 2 and
			// lastReceivedStar 1.
			return lastReceivedStar < currentLevel;
		}

		public void SkipTaskLevel()
		{
			// The level stops at MAX_LEVEL and the skipped star is the new level, so level 1
			// becomes 2 with lastSkippedStar 2.
			currentLevel = Math.Min(currentLevel + 1, MAX_LEVEL);
			lastSkippedStar = currentLevel;
		}
	}
}
