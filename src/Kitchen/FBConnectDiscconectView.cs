/*
 * Shows one of two panels for the connection result and forwards the close button to the
 * presenter.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class FBConnectDiscconectView : MonoBehaviour, IWindowView
    {
        [SerializeField] private GameObject _connectedPanel;
        [SerializeField] private GameObject _errorPanel;

        private IFBConnectDiscconectPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IFBConnectDiscconectPresenter)presenter;
        }

        public void showConnected(bool isConnected)
        {
            // The panels exclude each other: true shows the connected panel and hides the error
            // one, and false does the reverse.
            _connectedPanel.SetActive(isConnected);
            _errorPanel.SetActive(!isConnected);
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
