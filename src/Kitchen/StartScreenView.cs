/*
 * Drives the start screen's play, log-in and log-out buttons. init casts the presenter and wires
 * the three buttons to it, and Start reads the model's login state to choose which login button
 * shows. UpdateFBLogButtonState shows exactly one of log-in and log-out and turns every button
 * back on. ToggleButtonsInteractability sets all three buttons' interactable flag at once.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class StartScreenView : MonoBehaviour, IWindowView
    {
        [SerializeField]
        private Button _playButton;
        [SerializeField]
        private Button _logInButton;
        [SerializeField]
        private Button _logOutButton;

        private IStartScreenPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IStartScreenPresenter)presenter;
            // The listeners are added in init, so a second init call would add them a second time.
            _playButton.onClick.AddListener(_presenter.StartGame);
            _logInButton.onClick.AddListener(OnLogInClick);
            _logOutButton.onClick.AddListener(_presenter.LogOut);
        }

        private void Start()
        {
            // Start reads _presenter.model, so init must already have run.
            UpdateFBLogButtonState(_presenter.model.IsLoggedIn());
        }

        private void OnLogInClick()
        {
            _presenter.LogIn();
        }

        public void UpdateFBLogButtonState(bool isLoggedIn)
        {
            _logInButton.gameObject.SetActive(!isLoggedIn);
            _logOutButton.gameObject.SetActive(isLoggedIn);
            // Every state update makes all three buttons interactable again.
            ToggleButtonsInteractability(true);
        }

        public void ToggleButtonsInteractability(bool interactable)
        {
            _playButton.interactable = interactable;
            _logInButton.interactable = interactable;
            _logOutButton.interactable = interactable;
        }
    }
}
