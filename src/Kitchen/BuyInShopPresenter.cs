/*
 * Presenter of the shop buy window: the model's item change sends the ShopItem to the view, and
 * the close and buy buttons go straight to the model. Close passes no item, so it ends as a
 * cancel.
 */
using Engine;

namespace Kitchen
{
    public class BuyInShopPresenter : IBuyInShopPresenter
    {
        private IBuyInShopModel _model;
        private BuyInShopView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBuyInShopModel)model;
            _view = (BuyInShopView)view;
            _model.OnChanged += onModelChanged;
        }

        private void onModelChanged(string field, object oldValue, object newValue)
        {
            if (field == "item")
            {
                _view.setData((ShopItem)newValue);
            }
        }

        public void closePressed()
        {
            _model.close();
        }

        public void BuyItem()
        {
            _model.BuyItem();
        }

        public void destroy()
        {
            _model.OnChanged -= onModelChanged;
        }
    }
}
