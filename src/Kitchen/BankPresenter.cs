/*
 * Connects the bank model to BankView: the model's payments and boosters change events become view
 * calls, and button actions are forwarded to the model. OnChanged is subscribed in init and
 * unsubscribed in destroy, while OnLessMoney and OnBoosterBuy are assigned, replacing any earlier
 * handler.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;

namespace Kitchen
{
    public class BankPresenter : IBankPresenter
    {
        private IBankModel _model;
        private BankView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBankModel)model;
            _view = (BankView)view;
            _model.OnChanged += onModelChanged;
            // Trying to buy a booster without enough money switches the bank to the money tab (tab
            // 0).
            _model.OnLessMoney = () => _model.setData(0);
            _model.OnBoosterBuy = _view.updateBoosters;
        }

        private void onModelChanged(string field, object oldValue, object newValue)
        {
            if (field == "payments")
            {
                // oldValue holds the offer flag and newValue the packs, as BankModel.setData packs
                // them.
                _view.showItems((List<XmlNode>)newValue, (bool)oldValue);
            }
            else if (field == "boosters")
            {
                _view.showBoosters();
            }
        }

        public void closePressed()
        {
            _model.close(true);
        }

        public void buyItem(XmlNode data)
        {
            _model.buyItem(data);
        }

        public void buyBoosterItem(int id)
        {
            _model.buyBoosterItem(id);
        }

        public XmlNode GetBoosterItem(int id)
        {
            return _model.GetBoosterItem(id);
        }

        public void destroy()
        {
            _model.OnChanged -= onModelChanged;
        }
    }
}
