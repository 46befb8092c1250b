/*
 * Defines a model exposing a list of XML item nodes, with close and toShop.
 */
using Engine;
using System.Collections.Generic;
using System.Xml;

namespace Kitchen
{
    public interface INewTechnicsModel : IWindowModel, IObservable
    {
        void close();
        void toShop();
        List<XmlNode> items { get; }
    }
}
