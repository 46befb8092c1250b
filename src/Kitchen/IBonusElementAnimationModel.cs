/*
 * Defines a model holding an array of XML event nodes, set by setData or the items property, with
 * a finished notice.
 */
using Engine;
using System;
using System.Xml;
using Zenject;

namespace Kitchen
{
    public interface IBonusElementAnimationModel : IWindowModel, IObservable
    {
        void setData(XmlNode[] listItemsEvents);
        XmlNode[] items { get; set; }

        void finished();
    }
}
