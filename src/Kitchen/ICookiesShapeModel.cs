/*
 * Defines a model holding recipe XML set through setData and read back; shape selection passes a
 * product id.
 */
using Engine;
using System;
using System.Xml;

namespace Kitchen
{
    public interface ICookiesShapeModel : IWindowModel, IObservable
    {
        void close();
        void shapeSelected(int prodId);
        void setData(XmlNode recipiesXml);
        XmlNode recipiesXml { get; }
    }
}
