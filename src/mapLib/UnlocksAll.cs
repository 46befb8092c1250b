/*
 * Keeps the map's unlock points, built on demand from the children of an unlock XML node, along
 * with helpers that read and seed the user's unlock JSON data and look up friend avatars.
 * activedUnlock picks the unlock that applies now, and UnlockLocation.update uses it for arrow
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using app;
using Engine;
using LitJson;
using Models;
using utils;
using Zenject;

namespace mapLib
{
	public class UnlocksAll : IUnlocksAll
	{
		private System.Xml.XmlNode _xml;
		private int _xmlUnlocksCount;

		private List<UnlockLocation> _unlockLocation;

		public Action<string, object, object> OnChanged { get; set; }
		public System.Xml.XmlNode xml
		{
			get { return _xml; }
			// Setting the node caches its child count, which getUnlockXml uses as the upper bound
			// for ids.
			set
			{
				_xml = value;
				_xmlUnlocksCount = xml.ChildNodes.Count;
			}
		}

		public int xmlUnlocksCount => _xmlUnlocksCount;

		/// <summary>
		/// Ids at or above the child count give null; otherwise this returns a clone of the child
		/// whose id attribute matches, so callers cannot change the stored XML.
		/// </summary>
		public System.Xml.XmlNode getUnlockXml(int unlock)
		{
			if (unlock >= xmlUnlocksCount)
				return null;

			return XmlDataAdapter.findChild(xml, (x) => XmlDataAdapter.attrAsInt(x, "id") == unlock).Clone();
		}


		/// <summary>
		/// Null before any addUnlock. The entry at index |unlockCount| is the current one; the
		/// first entry whose level equals the user's max opened level wins, and an entry below that
		/// level wins only if it is the current one.
		/// </summary>
		public UnlockLocation activedUnlock
		{
			get
			{
				if (_unlockLocation == null)
				{
					return null;
				}

				var currentUnlock = _unlockLocation[Math.Abs(Game.instance.user.unlockCount)];
				for (int i = 0; i < _unlockLocation.Count; i++)
				{
					var item = _unlockLocation[i];
					if (item != null)
					{
						var lvl = XmlDataAdapter.attrAsInt(item.xml, "level");

						if (Game.instance.user.maxOpenLevelId == lvl ||
						    Game.instance.user.maxOpenLevelId > lvl && item == currentUnlock)
						{
							return item;
						}
					}
				}

				return null;
			}
		}

		public void updateAvatar(int idUnlock)
		{
			foreach (var unlock in _unlockLocation)
			{
				if (unlock != null)
				{
					if (unlock.id == idUnlock)
					{
						unlock.refreshAvatar(idUnlock);
					}
				}
			}
		}

		/// <summary>
		/// Updates each unlock, then raises one aggregate update event with null values.
		/// </summary>
		public void updateUnlocks(int userLevel)
		{
			var unlocks = _unlockLocation != null ? _unlockLocation.Count : 0;
			for (var i = 0; i < unlocks; i++)
			{
				var item = _unlockLocation[i];
				if (item != null)
				{
					item.update(xmlUnlocksCount, userLevel);
				}
			}
			WindowModelHelper.safeCall(OnChanged, UnlockLocation.field_unlockUpdate, null, null);
		}

		/// <summary>
		/// Returns the existing unlock with this id or creates one, so each id is stored once.
		/// </summary>
		public UnlockLocation addUnlock(int value)
		{
			if (_unlockLocation == null)
				_unlockLocation = new List<UnlockLocation>();

			UnlockLocation item = _unlockLocation.FirstOrDefault(i => i.id == value);
			if (item == null)
			{
				var u = new UnlockLocation(value, getUnlockXml(value), this);

				_unlockLocation.Add(u);
				item = u;
			}

			return item;
		}

		/// <summary>
		/// Seeds user data with a three-slot entry keyed by idLevel, e.g. idLevel 21 gives
		/// {"21":["0","0","0"]}, only when no entry exists at index value; the new entry goes to
		/// the end of the array.
		/// </summary>
		public void checkDataOpensUnlock(int idLevel, int value)
		{
			var serverResult =
					"{ \"idLevel\":[\"0\",\"0\",\"0\"]}"
						.Replace("idLevel", idLevel.ToString());
			JsonData serverResultJSON = JsonMapper.ToObject(serverResult);

			if ((Game.instance.user.unlocks == null || value >= Game.instance.user.unlocks.Length
				    ? null
				    : Game.instance.user.unlocks[value]) == null)
			{
				List<JsonData> unlocks = Game.instance.user.unlocks?.ToList() ?? new List<JsonData>();
				unlocks.Add(serverResultJSON);
				Game.instance.user.unlocks = unlocks.ToArray();
			}
		}

		/// <summary>
		/// Searches app friends first, then online non-app friends; an unknown uid gives an empty
		/// string.
		/// </summary>
		public string giveAvatarLink(string value)
		{
			List<BaseUser> tempUser = new List<BaseUser>();
			if (app.Game.instance.user.appFriends != null && app.Game.instance.user.appFriends.Count > 0)
			{
				tempUser.AddRange(Game.instance.user.appFriends);
			}
			if (app.Game.instance.user.noAppFriendsOnline != null && app.Game.instance.user.noAppFriendsOnline.Count > 0)
			{
				tempUser.AddRange(Game.instance.user.noAppFriendsOnline);
			}

			for (int i = 0; i < tempUser.Count; i++)
			{
				if (tempUser[i].uid == value)
				{
					return tempUser[i].bigImageUrl;
				}
			}
			return String.Empty;
		}
		
		/// <summary>
		/// True when any array in the JSON object holds "0", so an entry freshly seeded by
		/// checkDataOpensUnlock reads as blocked.
		/// </summary>
		public bool checkBtnBlocked(JsonData value)
		{
			var arrayKeysUnlock = value as System.Collections.IDictionary;
			foreach (String key in arrayKeysUnlock.Keys)
			{
				var arraytTemp = arrayKeysUnlock[key] as System.Collections.IList;

				for (int i = 0; i < (arraytTemp.Count); i++)
				{
					if (value[key][i].ToString() == "0")
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
