/*
 * Unity component for the key info popup. init stores the presenter cast to the popup presenter
 * type, and closePressed hands button presses to it.
 */
using UnityEngine;
using Engine;

namespace Kitchen
{
    public class KeyInfoPopupView : MonoBehaviour, IWindowView
    {
        private IKeyInfoPopupPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IKeyInfoPopupPresenter)presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
