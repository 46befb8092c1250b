/*
 * Hosts either the kitchen or the shop on one view: showKitchen resolves TNewShop or TKitchen from
 * the Zenject container, hands it this view's transforms through setClips and initialises it,
 * feeding the kitchen from the serialized KitchenConfig. The presenter gets the star points first
 * and the success call last, and pause and finish events are forwarded to it. Item and device
 * lookups read the same config.
 */
namespace Kitchen
{
    using Engine;
    using kitchenLib;
    using shop;
    using UnityEngine;
    using Zenject;

    /// <summary>
    /// The kitchen screen: holds the kitchen (items, devices, guests) and starts the level or the shop on it.
    /// </summary>
    public class MainGameView : MonoBehaviour, IMainGameView
    {
        [Inject] private DiContainer _container;

        /// <summary>
        /// Supplies the item, device and trash can views that TKitchen.init receives.
        /// </summary>
        [SerializeField] private KitchenConfig _kitchen;

        public Transform guestsLayer;
        public Transform rewardLayer;
        public Transform UI;
        public Transform heart_progress_mc_heart;
        public Transform heart_progress_gold_mc;
        public Transform progressMarkersStartPoint;
        public Transform progressMarkersEndPoint;
        public Transform[] starPoints;
        public GameObject[] starMarkers;
        public GameObject pauseButton;
        public GameObject boostersPanel;
        public Transform gamePanels;

        private IMainGamePresenter _presenter;

        public KitchenConfig CurrentKitchen
        {
            get { return _kitchen; }
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IMainGamePresenter) presenter;
        }

        public void showKitchen(StartKitchenData startData)
        {
            // Star points reach the presenter before the kitchen or the shop is set up.
            _presenter.InitStarTransforms(starPoints);

            if (startData.isShop)
            {
                TNewShop shop = _container.Resolve<TNewShop>();
                shop.setClips(this);
                shop.init(startData.shopAfterLocID);
            }
            else
            {
                TKitchen kitchen = _container.Resolve<TKitchen>();
                kitchen.setClips(this);
                kitchen.init(startData.map, startData.location, startData.boosters, startData.kitchenCallback,
                    _kitchen.Items, _kitchen.Devices, _kitchen.TrashCan);
            }

            // Reached only after init returns, for the shop and the kitchen alike.
            _presenter.InitializedSuccessfully();
        }

        public void kitchenFinished(KitchenResult kitchenResult)
        {
            _presenter.kitchenFinished(kitchenResult);
        }

        public void pausePressed()
        {
            _presenter.pausePressed();
        }

        /// <summary>
        /// Unity calls this when the app pauses or resumes, and the flag goes to the presenter.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            _presenter.setApplicationPause(pause);
        }

        public int itemsCount()
        {
            return _kitchen.Items.Count;
        }

        // The kitchen asks for an item by its id, the shop walks them by index.
        public ItemView GetItem(int id)
        {
            ItemView item = _kitchen.Items.Find(i => i.Id == id);
            // An id match wins; otherwise an id below the item count is used as an index. With ids
            // 10, 11 and 12, GetItem(11) finds by id, GetItem(1) returns Items[1] and GetItem(5)
            // returns null.
            return item != null || id >= _kitchen.Items.Count ? item : _kitchen.Items[id];
        }

        public BaseItemView findDevice(int id)
        {
            return _kitchen.Devices.Find(d => d.Id == id);
        }

        public BaseItemView GetDevice(int id)
        {
            return findDevice(id);
        }
    }
}
