/*
 * Maps a player level to a location id taken from the game XML.
 */
using Xmls;
using utils;

namespace shop
{
    
    public static class ShopHelper
    {
        /// <summary>
        /// Returns the id of the first maps child whose inclusive locationsfrom–locationsto range
        /// holds userLevel, so level 10 matches 1–10. It returns 0 if none matches.
        /// </summary>
        public static int checkNeedKitchen(GameXmlWrapper gameXML, int userLevel) 
        {
            var mLocations = gameXML["maps"];
            for (int i = 0; i < mLocations.ChildNodes.Count; i++)
            {
                var location = mLocations.ChildNodes[i];
                if (userLevel >= location.attrAsInt("locationsfrom")
                    && userLevel <= location.attrAsInt("locationsto"))
                    return location.attrAsInt("id");
            }
            return 0;
        }
    }
}
