/*
 * Window view for choosing a host: it keeps the presenter given to init and passes each pressed
 * host name to it as the active host.
 */
using Engine;
using Kitchen;
using UnityEngine;

namespace Assets.Scripts.ui.DevConsolePopup
{
    public class DevConsoleView : MonoBehaviour, IWindowView
    {
        private IDevConsolePopupPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The cast throws if a presenter of another type is given.
            _presenter = (IDevConsolePopupPresenter) presenter;
        }

        public void hostPressed(string name)
        {
            _presenter.setActiveHost(name);
        }
    }
}
