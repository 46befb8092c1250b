/*
 * Presenter of the energy window. On init it builds the real-money pack list from the model's id
 * set, skipping ids that have no matching energy payment, and shows the missing energy and refill
 * price. Any model change refreshes those two numbers, and button presses are forwarded to the
 * model.
 */
using Engine;

namespace Kitchen
{
    public class BuyEnergyPresenter : IBuyEnergyPresenter
    {
        private IBuyEnergyModel _model;
        private BuyEnergyView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBuyEnergyModel)model;
            _view = (BuyEnergyView)view;
            _model.OnChanged += onModelChanged;
            // The ids are strings from the user's energy sets, parsed to int; a non-numeric id
            // makes int.Parse throw.
            _view.showItems(_model.idSet.ConvertAll(id => _model.itemData(int.Parse(id))).FindAll(x => x != null));
            _view.updateEnergy(_model.needEnergy, _model.priceEnergy);
        }

        private void onModelChanged(string field, object oldValue, object newValue)
        {
            _view.updateEnergy(_model.needEnergy, _model.priceEnergy);
        }

        public void closePressed()
        {
            _model.close(true);
        }

        public void askEnergyPressed()
        {
            _model.onAskFriends();
        }

        public void connectPressed()
        {
            _model.fbLogin();
        }

        public void buyPressed(int id)
        {
            _model.onBuy(id);
        }

        public void destroy()
        {
            _model.OnChanged -= onModelChanged;
        }
    }
}
