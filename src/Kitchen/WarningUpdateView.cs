/*
 * Unity view of the warning-update window. It counts down from the seconds the presenter gives and
 * shows the time left each frame. When the count reaches zero it tells the presenter once, and its
 * buttons forward to the presenter.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;
using utils;

namespace Kitchen
{
    public class WarningUpdateView : MonoBehaviour, IWindowView
    {
        [SerializeField] private Text _timeText;

        private IWarningUpdatePresenter _presenter;
        private float _secondsLeft;
        /// <summary>
        /// True from startTimer until the frame where time runs out. Update does nothing while it
        /// is false.
        /// </summary>
        private bool _timerOn;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IWarningUpdatePresenter)presenter;
        }

        public void startTimer(long seconds)
        {
            _secondsLeft = seconds;
            _timerOn = true;
            _timeText.text = mwUtils.SecToTime(_secondsLeft);
        }

        private void Update()
        {
            if (!_timerOn)
            {
                return;
            }

            // Counts down by frame time, so 3 seconds at 60 frames per second reaches zero after
            // about 180 frames.
            _secondsLeft -= Time.deltaTime;
            _timeText.text = mwUtils.SecToTime(_secondsLeft);
            if (_secondsLeft <= 0)
            {
                // Switched off before timeOver, so the presenter hears about it only once per
                // startTimer.
                _timerOn = false;
                _presenter.timeOver();
            }
        }

        public void nextPressed()
        {
            _presenter.nextPressed();
        }

        public void closePressed()
        {
            _presenter.close();
        }
    }
}
