/*
 * Shows the level-complete popup and closes it on its own. Start sets the animator's
 * isAnimationRus flag from whether the active language is "ru". It also starts a countdown that
 * calls the presenter's close after the delay, 3 seconds by default.
 */
namespace Kitchen
{
    using Engine;
    using Engine.Localization;
    using System.Collections;
    using UnityEngine;
    using Zenject;

    public class LevelCompleteView : MonoBehaviour, IWindowView
    {

        [Inject] private ILanguageSource _languageSource;
        [SerializeField] private Animator _animator;

        private LevelCompletePresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The cast needs the concrete LevelCompletePresenter; any other presenter type throws
            // here.
            _presenter = (LevelCompletePresenter)presenter;
        }

        void Start()
        {
            StartCoroutine(startCountdown(3.0f));
            _animator.SetBool("isAnimationRus", _languageSource.activeLanguage == "ru");
        }

        public IEnumerator startCountdown(float delay = 3.0f)
        {
            yield return new WaitForSeconds(delay);
            _presenter.close();
        }
    }
}
