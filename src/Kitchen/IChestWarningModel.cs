/*
 * Defines a model set from an XML chest node, with close.
 */
using Engine;
using Models;
using System.Xml;
using xmlLib;

namespace Kitchen
{
    public interface IChestWarningModel : IWindowModel, IObservable
    {
        void close();
        void setData(XmlNode chestNode);
    }
}
