/*
 * Shows intro progress as text and a fill bar, and picks a language-specific logo. Start relies on
 * init having already supplied the presenter: it subscribes to the model's OnChanged and chooses
 * the logo. OnDestroy removes that subscription again.
 */
namespace Kitchen
{
    using System;
    using Engine;
    using Engine.Localization;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class IntroView : MonoBehaviour, IIntroView
    {
        [Inject] private readonly ILanguageSource _languageSource;
        [SerializeField] private Text _progressText;
        [SerializeField] private GameObject[] _logos;
        [SerializeField] private Image _progressImage;
        public GameObject glass;
        private Animator animator;
        private float animationTime;
        private float _progress;
        private IIntroPresenter _presenter;

        public Action<string, object, object> OnChanged { get; set; }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IIntroPresenter) presenter;
        }

        void Start()
        {
            var model = _presenter.model;
            model.OnChanged += onChangeView;
            setCafeLabel();
        }

        private void OnDestroy()
        {
             // Skips unsubscribing when no presenter was ever set.
             if (_presenter != null)
             {
                 var model = _presenter.model;
                 model.OnChanged -= onChangeView;
             }
        }

        /// <summary>
        /// Treats the new value as a float percentage whatever the field is; e.g. 60 shows "60" and
        /// fills the image to 0.6.
        /// </summary>
        private void onChangeView(string type, object oldProgress, object progress)
        {
            _progress = (float) progress;
            _progressText.text = _progress.ToString();
            _progressImage.fillAmount = _progress / 100f;
        }

        private void setCafeLabel()
        {
            // "ru" activates the first logo and "en" the second; any other language leaves every
            // logo as it was in the scene.
            switch (_languageSource.activeLanguage)
            {
                case "ru":
                    _logos[0].SetActive(true);
                    break;
                case "en":
                    _logos[1].SetActive(true);
                    break;
                default:
            
                    break;
            }
        }
    }
}
