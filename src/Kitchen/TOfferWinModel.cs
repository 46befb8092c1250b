/*
 * Holds the offer shown in the window and starts its purchase. setData looks up the action's terms
 * in the actions XML and the matching payment, with the same id and file "actions", in the
 * payments XML. It then raises OnChanged with field userAction and these two nodes, which the
 * presenter turns into a view update. buy passes a purchase id to the purchases manager, and close
 * closes the window with no result.
 */
using System;
using System.Xml;
using Background;
using Engine;
using LitJson;
using Purchases;
using utils;
using Xmls;

namespace Kitchen
{
    public class TOfferWinModel : ITOfferWinModel
    {
        private readonly IUIManager _uiManager;
        private readonly IPurchasesManager _purchasesManager;
        private readonly ActionsXmlWrapper _actionsXml;
        private readonly PaymentsXmlWrapper _paymentsXml;

        public Action<string, object, object> OnChanged { get; set; }

        public JsonData userAction { get; private set; }

        public OfferAssets offerAssets { get; private set; }

        public TOfferWinModel(IUIManager uiManager, IPurchasesManager purchasesManager, ActionsXmlWrapper actionsXml, PaymentsXmlWrapper paymentsXml)
        {
            _uiManager = uiManager;
            _purchasesManager = purchasesManager;
            _actionsXml = actionsXml;
            _paymentsXml = paymentsXml;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close();
        }

        // action: the active dynamic action {"i": id, "f": show}; its terms are in actions.xml, its product in payments.xml
        public void setData(JsonData action, OfferAssets assets)
        {
            userAction = action;
            offerAssets = assets;
            string id = action["i"].ToString();
            XmlNode payment = _paymentsXml.getPayments().Find(x => x.attrAsString("id") == id && x.attrAsString("file") == "actions");
            // The old and new value slots carry the terms node and the payment node, not two
            // values of one field.
            OnChanged.safeCall("userAction", _actionsXml.getAction(id), payment);
        }

        public void buy(string purchseId)
        {
            _purchasesManager.Buy(purchseId);
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }
    }
}
