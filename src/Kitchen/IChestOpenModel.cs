/*
 * Defines a model set from an XML chest node, with close.
 */
using Engine;
using Models;
using System.Xml;

namespace Kitchen
{
    public interface IChestOpenModel : IWindowModel, IObservable
    {
        void close();
        void setData(XmlNode chestNode);
    }
}
