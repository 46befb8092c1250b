/*
 * Window view announcing a golden door. Depending on the active scene, it initialises one of two
 * serialized door layouts with sprites and the location id from the presenter, then closes itself
 * after 2.5 seconds. init must run before Start, since Start reads the presenter.
 */
using UnityEngine;
using UnityEngine.UI;
using Engine;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using DigitalRuby.Tween;

namespace Kitchen
{
    public class GetGoldenDoorView : MonoBehaviour, IWindowView
    {
        [SerializeField]
        private GoldenDoorSettings _getDoor;

        [SerializeField]
        private GoldenDoorSettings _doorAchieved;

        private IGetGoldenDoorPresenter _presenter;

        void Start()
        {
            Scene scene = SceneManager.GetActiveScene();

            switch (scene.name)
            {
                // In the game scene the door slides out before closing; in the menu scene the
                // window closes directly. Any other scene schedules no close.
                case "game":
                    _getDoor.gameObject.SetActive(true);
                    _getDoor.Init(_presenter.GetDoorwaySprite(), _presenter.GetDoorSprite(), _presenter.GetLocationID());
                    // Invoke finds the method by its name string, so renaming AnimatedClose or
                    // Close stops the timer from reaching it.
                    Invoke("AnimatedClose", 2.5f);
                    return;
                case "menu":
                    _doorAchieved.gameObject.SetActive(true);
                    _doorAchieved.Init(_presenter.GetDoorwaySprite(), _presenter.GetDoorSprite(), _presenter.GetLocationID());
                    Invoke("Close", 2.5f);
                    break;
            }
        }

        void AnimatedClose()
        {
            var startPosition = _getDoor.gameObject.transform.localPosition;
            // Moves the door 500 units left over 0.7 seconds with quintic ease-out, then closes
            // through the completion callback.
            var endPosition = new Vector3(_getDoor.gameObject.transform.localPosition.x - 500, startPosition.y);

            _getDoor.gameObject.Tween(_getDoor.name, startPosition, endPosition, 0.7f, TweenScaleFunctions.QuinticEaseOut, t =>
            {
                _getDoor.gameObject.transform.localPosition = t.CurrentValue;
            }, t =>
            {
                Close();
            });
        }

        void Close()
        {
            _presenter.Close();
        }

        #region IWindowView

        public GameObject getGameObject()
        {
            return this.gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IGetGoldenDoorPresenter)presenter;
        }
        #endregion

    }
}
