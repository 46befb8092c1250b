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

        // The screen is shown: nothing is animated headless, so the show animation ends at once.
        void Start()
        {
            _presenter.model.OnChanged += onModelChanged;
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
