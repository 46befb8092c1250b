/*
 * Defines a settings model: close, connect, language choice, community and support navigation,
 * login state and user id, support availability, a banner XML list, redirect by bundle and scheme
 * ids, privacy and terms.
 */
using Engine;
using System.Xml;
using System.Collections.Generic;

namespace Kitchen
{
    public interface ISettingsWindowModel : IWindowModel, IObservable
    {
        void close();
        void connect();
        void chooseLang();
        void goCommunity();
        void goSupport();
        bool isLoggedIn();
        string userId();
        bool isSupportButtonEnable();
        List<XmlNode> banners();
        void redirectByUrl(string bundleId,string schemeId);
        void showPrivacy();
        void showTerms();

    }
}
