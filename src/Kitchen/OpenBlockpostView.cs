/*
 * Button handlers of the blockpost window: close, next and share each call the presenter set in
 * init, which does the work.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class OpenBlockpostView : MonoBehaviour, IWindowView
    {
        private IOpenBlockpostPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // init must run before any button handler, since every handler uses this presenter.
            _presenter = (IOpenBlockpostPresenter) presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void nextPressed()
        {
            _presenter.nextPressed();
        }

        public void sharePressed()
        {
            _presenter.Share();
        }
    }
}
