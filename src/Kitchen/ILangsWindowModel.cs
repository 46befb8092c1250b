/*
 * Defines a model that lists language XML nodes, looks up a title by id, changes language by id,
 * and closes.
 */
using Engine;
using Models;
using System.Collections.Generic;
using System.Xml;

namespace Kitchen
{
    public interface ILangsWindowModel : IWindowModel, IObservable
    {
        void close();
        List<XmlNode> langs();
        string getTitle(string id);
        void changeLang(string langId);
    }
}
