/*
 * Unity view of the well-done popup that hands its close button press to the presenter given in
 * init.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class WellDonePopupView : MonoBehaviour, IWindowView
    {
        private IWellDonePoupPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // init must run before closePressed, since _presenter stays null until then.
            _presenter = (IWellDonePoupPresenter) presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
