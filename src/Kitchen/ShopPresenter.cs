/*
 * Routes shop model events to the view by string field name: "InitModule" gives the view the full
 * device map, and "UpdateItem" one refreshed item. It passes the view's back and update requests
 * to the model. InitializedSuccessfully marks the model as initialized once the view has built its
 * rows. destroy unsubscribes.
 */
using System.Collections.Generic;
using Engine;

namespace Kitchen
{
    public class ShopPresenter : IShopPresenter
    {
        private IShopModel _model;
        private IShopView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IShopModel)model;
            _view = (IShopView)view;
            _model.OnChanged += onModelChanged;
        }

        private void onModelChanged(string field, object oldValue, object newValue)
        {
            // These literals have to match the field names ShopModel raises; an unknown field is
            // ignored.
            if (field == "InitModule")
            {
                _view.InitModule((Dictionary<int, List<ShopItem>>)newValue);
            }
            else if (field == "UpdateItem")
            {
                _view.UpdateShopItem((ShopItem)newValue);
            }
        }

        public void BackPressed()
        {
            _model.BackPressed();
        }

        public void UpdateItem(int itemId)
        {
            _model.UpdateItem(itemId);
        }

        public void InitializedSuccessfully()
        {
            _model.initialized = true;
        }

        public void destroy()
        {
            _model.OnChanged -= onModelChanged;
        }
    }
}
