/*
 * Defines a model set from an XML reward node, with connect and a cancel-flag close.
 */
using kitchenLib;
using Engine;
using System.Xml;

namespace Kitchen
{
    public interface ISaveProgressModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);
        void connect();
        void setData(XmlNode rewardNode);
    }
}
