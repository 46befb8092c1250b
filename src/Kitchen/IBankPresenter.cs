/*
 * Defines a presenter forwarding close, XML-node buy and booster buy presses, with booster lookup
 * by integer id.
 */
using Engine;
using System.Xml;

namespace Kitchen
{
    public interface IBankPresenter : IWindowPresenter
    {
        void closePressed();

        void buyItem(XmlNode data);
        void buyBoosterItem(int id);
        XmlNode GetBoosterItem(int id);
    }
}
