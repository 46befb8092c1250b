/*
 * Finds the chief's help entry by id in game.xml. Only if progress accepts marking it received
 * does it add the entry's money, gold, energy and unlimited-energy time to the user, and each
 * child node as an item. Items and progress are then saved.
 */
using System.Xml;
using utils;

namespace Server
{
    /// <summary>
    /// Gives a chief's help reward (game.xml chiefshelp: money, gold, energy, unlim and items) once.
    /// </summary>
    public class SChiefsHelpLocation
    {
        public void giveBonus(int id)
        {
            XmlNode help = XmlDataAdapter.findChild(LocalServer.instance.gameXML["chiefshelp"], (x) => XmlDataAdapter.attrAsInt(x, "id", false) == id);
            // updateChiefshelp runs only when the entry exists, and a false result gives nothing.
            if (help == null || !LocalServer.instance.progress.updateChiefshelp(id, SBaseProgress.CHIEFSHELP_STATUS_RECEIVED))
            {
                return;
            }
            ISUser user = LocalServer.instance.user;
            user.addMoney(XmlDataAdapter.attrAsInt(help, "money"));
            user.addGold(XmlDataAdapter.attrAsInt(help, "gold"));
            user.addEnergy(XmlDataAdapter.attrAsInt(help, "energy"));
            user.addInfinityEnegryTime(XmlDataAdapter.attrAsInt(help, "unlim"));

            SItem items = new SItem();
            // Every child node is read as an item with id and count attributes.
            foreach (XmlNode item in help.ChildNodes)
            {
                items.addItem(XmlDataAdapter.attrAsString(item, "id"), XmlDataAdapter.attrAsInt(item, "count"), false);
            }
            items.save();
            LocalServer.instance.progress.save();
        }
    }
}
