/*
 * Defines a model for energy purchase by integer id, asking friends, fbLogin and cancel-flag
 * close, exposing needed energy and price as strings, an id list and a settable closeWin flag.
 */
using Engine;
using System.Collections.Generic;
using System.Xml;

namespace Kitchen
{
    public interface IBuyEnergyModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);

        void onAskFriends();

        void fbLogin();

        void onBuy(int id);

        XmlNode itemData(int id);

        string needEnergy { get; }

        string priceEnergy { get; }

        List<string> idSet { get; }

        bool closeWin { get;set; }

    }
}
