/*
 * Defines an observable bank model: tab selection by number, purchases from XML nodes or booster
 * ids, booster lookup, a cancel-flag close, and two settable callbacks.
 */
using Engine;
using System.Xml;

namespace Kitchen
{
    public interface IBankModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);

        void setData(int tabNum);
        
        void buyItem(XmlNode data);
        void buyBoosterItem(int id);

        System.Action OnLessMoney { get; set; }
        System.Action OnBoosterBuy { get; set; }

        XmlNode GetBoosterItem(int id);
    }
}
