/*
 * Defines a model whose setData flag can be read back through isGold; purchases take XML nodes.
 */
using Engine;
using System.Xml;

namespace Kitchen
{
    public interface IBankWithOfferModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);

        void setData(bool isGold);

        bool isGold { get; }

        void buyItem(XmlNode data);
    }
}
