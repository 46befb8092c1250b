/*
 * Shows a window with a product item's name and a max-level message, both looked up as localized
 * texts; its close button goes back through the presenter given in init.
 */
using app;
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class MaxItemView : MonoBehaviour, IWindowView
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _message;

        private IMaxItemPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The item's name key is built from the id, so item 12 looks up ITEMS_PROD_ID_12.
            _presenter = (IMaxItemPresenter)presenter;
        }

        public void setData(int itemId)
        {
            _name.text = Game.instance.getText("ITEMS_PROD_ID_" + itemId);
            _message.text = Game.instance.getText("SHOP_MAX_LEVEL");
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
