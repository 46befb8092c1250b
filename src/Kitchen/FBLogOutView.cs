/*
 * Keeps the presenter given in init and sends the close button to it; it shows no data of its own.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class FBLogOutView : MonoBehaviour, IWindowView
    {
        private IFBLogOutPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IFBLogOutPresenter)presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
