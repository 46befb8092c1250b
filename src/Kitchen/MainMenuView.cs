/*
 * Shows one map view at a time inside a ScrollRect and moves the scroll to a floor. showMap
 * creates the view through the injected factory by map id and parents it under the container, and
 * deleteCurrentMap destroys it. Button presses go to the presenter, which calls back into
 * scrollMap.
 */
using Engine;
using mapLib;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    // The view of MainMenuWindow: the current building's map (floors with level doors) in a vertical scroll.
    public class MainMenuView : MonoBehaviour, IMainMenuView
    {
        [Inject]
        private ITMapViewFactory _mapViewFactory;

        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private Transform _mapContainer;
        [SerializeField]
        private GameObject _fbLogInButton;

        private IMainMenuPresenter _presenter;
        private TMapView _mapView;
        /// <summary>
        /// The floor the scroll now rests on; Up and Down step from it.
        /// </summary>
        private int _floorIndex;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IMainMenuPresenter) presenter;
        }

        public void showMap(TMap map)
        {
            _mapView = _mapViewFactory.Create(map.id);
            // With false, the map keeps its local layout values and is placed by the container.
            _mapView.transform.SetParent(_mapContainer, false);
            _mapView.connect(map);
        }

        public void deleteCurrentMap()
        {
            if (_mapView != null)
            {
                Destroy(_mapView.gameObject);
                _mapView = null;
            }
        }

        // Up and down go one floor; otherwise to the given floor, or to the player's.
        public void scrollMap(ScrollMapDirection scrollDirection, int activeFloorIndex = -1)
        {
            if (scrollDirection == ScrollMapDirection.Up || scrollDirection == ScrollMapDirection.Down)
            {
                activeFloorIndex = _floorIndex + (scrollDirection == ScrollMapDirection.Up ? 1 : -1);
            }
            else if (activeFloorIndex < 0)
            {
                // A negative index means no floor was given, so the presenter's shown floor id is
                // looked up.
                activeFloorIndex = _mapView.getActiveFloorIndexById(_presenter.getActiveFloorId());
            }
            int lastFloor = _mapView.floors.Count - 1;
            // Clamping keeps Up at the top floor and Down at floor 0.
            _floorIndex = Mathf.Clamp(activeFloorIndex, 0, lastFloor);
            // 0 is the bottom, so floor 3 of 5 floors (last index 4) gives 0.75; a single floor
            // gives 0 with no division by zero.
            _scrollRect.verticalNormalizedPosition = lastFloor > 0 ? (float) _floorIndex / lastFloor : 0f;
        }

        public void hideFbLogInButton()
        {
            _fbLogInButton.SetActive(false);
        }

        public void upPressed()
        {
            _presenter.nextFloor();
        }

        public void downPressed()
        {
            _presenter.prevFloor();
        }

        public void shopPressed()
        {
            _presenter.shopPressed();
        }

        public void fbLogInPressed()
        {
            _presenter.fbLogin();
        }
    }
}
