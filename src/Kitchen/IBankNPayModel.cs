/*
 * Defines a model that takes an XML buy item and an integer factor together in setData, exposing
 * both plus an amount.
 */
using Engine;
using System.Xml;

namespace Kitchen
{
    public interface IBankNPayModel : IWindowModel, IObservable
    {
        void close();

        void setData(XmlNode buyItem,int factor);

        XmlNode buyItem { get; }
        int factor { get; }
        int nAmount { get; }

    }
}
