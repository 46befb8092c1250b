/*
 * Models one unlock point on the map: its id, its XML node and a link to the shared unlock
 * registry. update and refreshAvatar push results to views through OnChanged, and arrow visibility
 * is decided from the user's per-unlock JSON data.
 */
using System;
using System.Linq.Expressions;
using Engine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using utils;
using Image = UnityEngine.UI.Image;
using Random = UnityEngine.Random;

namespace mapLib
{
    public class UnlockLocation
    {
        public const string field_unlockUpdate = "unlockUpdate";
        public const string field_unlockClicked = "unlockClicked";
        public const string field_refreshAvatarOnMap = "refreshAvatarOnMap";


        private readonly IUnlocksAll _unlockAll;
        
        private System.Xml.XmlNode _xml;
        private int _id;

        public Action<string, object, object> OnChanged { get; set; }
        public System.Xml.XmlNode xml => _xml;
        public int id => _id;

        /// <summary>
        /// True when this unlock's XML level equals the user's highest opened level.
        /// </summary>
        public bool isActived
        {
            get
            {
                return XmlDataAdapter.attrAsInt(_xml, "level") == app.Game.instance.user.maxOpenLevelId;
            }
        }
	    
        public UnlockLocation(int id, System.Xml.XmlNode xml, IUnlocksAll unlockAll)
        {
            _id = id;
            _xml = xml;
            _unlockAll = unlockAll;
        }
        
        
        /// <summary>
        /// While an unlock is active, the comparison level is that unlock's level + 1 instead of
        /// userLevel, and the registry first makes sure user data has an entry for it. The result
        /// of checkArrowVisible is sent as the new value of the update event.
        /// </summary>
        public void update(int postCount, int userLevel)
        {
            var unlockLevel = userLevel;
            if (_unlockAll.activedUnlock != null)
            {
                unlockLevel = XmlDataAdapter.attrAsInt(_unlockAll.activedUnlock.xml, "level") + 1;
                _unlockAll.checkDataOpensUnlock(unlockLevel, _unlockAll.activedUnlock.id);

            }

            WindowModelHelper.safeCall(OnChanged, field_unlockUpdate, null, checkArrowVisible(unlockLevel));
        }

		public void refreshAvatar(int id)
		{
			WindowModelHelper.safeCall(OnChanged, field_refreshAvatarOnMap, null, id);
		}

	    /// <summary>
	    /// Returns false when user data has no entry at index id. Otherwise it scans that entry's
	    /// arrays and returns true on the first "0" value, provided this unlock's level + 1 is at
	    /// most userLevel. Example: level 20, userLevel 21 and an array ["1","0","1"] give true.
	    /// </summary>
	    private bool checkArrowVisible(int userLevel)
        {
	        if (app.Game.instance.user.unlocks.Length - 1 < id)
	        {
				return false;
	        }

            for (int i = 0; i < app.Game.instance.user.unlocks.Length; i++)
            {
                if (i == id)
                {
                    var dataLocation = app.Game.instance.user.unlocks[i];
                    foreach (string key in dataLocation.Keys)
                    {
                        var arrayKeysUnlock = dataLocation[key] as System.Collections.IList;

                        for (int a = 0; a < arrayKeysUnlock.Count; a++)
                        {
                            if (app.Game.instance.user.unlocks[i][key][a].ToString() == "0" && XmlDataAdapter.attrAsInt(_xml, "level") + 1 <= userLevel)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
		}
    }
}
