/*
 * Opens a chest of the local progress. A chest not in the list, or already received, gives
 * nothing. Otherwise the chest is marked received and each reward of the chosen sub-chest in the
 * game XML is added. Gold, money, energy or timed unlimited energy go to the user, and anything
 * else becomes items. Items and progress are then saved.
 */
using System.Xml;
using LitJson;
using utils;

namespace Server
{
    /// <summary>
    /// Opens a star chest of the progress once and gives the rewards of the chosen sub-chest.
    /// </summary>
    public class SChestLocation
    {
        public void giveBonus(int nodeId, int chestId)
        {
            JsonData chest = LocalServer.instance.progress.getChestDataFromList(nodeId);
            // Checked before anything is given, so a chest already marked received pays nothing.
            if (chest == null || (int)chest["s"] == SBaseProgress.CHEST_STATUS_RECEIVED)
            {
                return;
            }
            // Marked received before the sub-chest is looked up, so a missing sub-chest still
            // leaves the chest marked received with nothing given.
            LocalServer.instance.progress.updateChest(nodeId, SBaseProgress.CHEST_STATUS_RECEIVED);

            XmlNode subChest = LocalServer.instance.gameXML.getSubChest(nodeId, chestId);
            if (subChest == null)
            {
                return;
            }
            ISUser user = LocalServer.instance.user;
            SItem items = new SItem();
            foreach (XmlNode reward in XmlDataAdapter.getChildrenOfType(subChest, "reward"))
            {
                int count = XmlDataAdapter.attrAsInt(reward, "count");
                switch (XmlDataAdapter.attrAsString(reward, "id"))
                {
                    case "gold":
                        user.addGold(count);
                        break;
                    case "money":
                        user.addMoney(count);
                        break;
                    case "energy":
                        // An energy reward of type "unlimit" adds count as infinite-energy time;
                        // otherwise count is plain energy.
                        if (XmlDataAdapter.attrAsString(reward, "type") == "unlimit")
                        {
                            user.addInfinityEnegryTime(count);
                        }
                        else
                        {
                            user.addEnergy(count);
                        }
                        break;
                    default:
                        // Any other id is an item id, added with its count.
                        items.addItem(XmlDataAdapter.attrAsString(reward, "id"), count, false);
                        break;
                }
            }
            items.save();
            LocalServer.instance.progress.save();
        }
    }
}
