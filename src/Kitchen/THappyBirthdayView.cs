/*
 * Forwards the close and get buttons to the presenter given in init and shows nothing itself, so
 * init must run before any press.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class THappyBirthdayView : MonoBehaviour, IWindowView
    {
        private ITHappyBirthdayPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (ITHappyBirthdayPresenter)presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void getPressed()
        {
            _presenter.getPressed();
        }
    }
}
