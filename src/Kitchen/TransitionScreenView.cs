/*
 * Drives the transition model's two phases: Start subscribes to OnChanged, waits 0.3 seconds and
 * reports the first animation end, and each later FIELD_CLOSE event reports the second. OnDestroy
 * unsubscribes, and skips this when init never set a presenter.
 */
using System.Collections;
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class TransitionScreenView : MonoBehaviour, IWindowView
    {
        private ITransitionScreenPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (ITransitionScreenPresenter) presenter;
        }

        // The screen is shown: its show animation (a short fade over the screen it covers) ends, then the scene loads.
        IEnumerator Start()
        {
            // Subscribing before the wait means the close event, raised after the scene loads, is
            // not missed.
            _presenter.model.OnChanged += onModelChanged;
            yield return new WaitForSeconds(0.3f);
            _presenter.onAnimationCompleted();
        }

        private void onModelChanged(string field, object oldValue, object newValue)
        {
            if (field == TransitionScreenModel.FIELD_CLOSE)
            {
                _presenter.onAnimationCompleted();
            }
        }

        void OnDestroy()
        {
            if (_presenter != null)
            {
                _presenter.model.OnChanged -= onModelChanged;
            }
        }
    }
}
