/*
 * Shows the settings screen. At Start it reads sound flags from TSounds and login, user id and
 * support state from the presenter's model. Toggle changes are written straight back into TSounds.
 * Every button forwards to the presenter, which is cast to the concrete SettingsWindowPresenter
 * type because Start needs its model property. updateConnectButtons is called at Start and again
 * whenever the presenter passes on a login change.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
    public class SettingsWindowView : MonoBehaviour, IWindowView
    {
        [Inject] private readonly TSounds _tSounds;

        [SerializeField] private Toggle _musicToggle;
        [SerializeField] private Toggle _soundsToggle;
        [SerializeField] private Button _connectButton;
        [SerializeField] private Button _disconnectButton;
        [SerializeField] private Button _supportButton;
        [SerializeField] private Text _userIdText;

        private SettingsWindowPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (SettingsWindowPresenter)presenter;
        }

        /// <summary>
        /// Start uses _presenter, so the window system must call init before Unity runs Start.
        /// </summary>
        private void Start()
        {
            // The toggles get their values before the listeners are added. Setting isOn therefore
            // fires no listener and does not write the same values back into TSounds.
            _musicToggle.isOn = _tSounds.musicOn;
            _soundsToggle.isOn = _tSounds.soundsOn;
            _musicToggle.onValueChanged.AddListener(isOn => _tSounds.musicOn = isOn);
            _soundsToggle.onValueChanged.AddListener(isOn => _tSounds.soundsOn = isOn);
            // A null support link hides the button, so goSupport is never reached without a link.
            _supportButton.gameObject.SetActive(_presenter.model.isSupportButtonEnable());
            _userIdText.text = _presenter.model.userId();
            updateConnectButtons(_presenter.model.isLoggedIn());
        }

        /// <summary>
        /// Exactly one of the two buttons is visible: logged in shows disconnect, logged out shows
        /// connect.
        /// </summary>
        public void updateConnectButtons(bool isLoggedIn)
        {
            _connectButton.gameObject.SetActive(!isLoggedIn);
            _disconnectButton.gameObject.SetActive(isLoggedIn);
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void connectPressed()
        {
            _presenter.connectPressed();
        }

        public void chooseLangPressed()
        {
            _presenter.chooseLangPressed();
        }

        public void communityPressed()
        {
            _presenter.communityPressed();
        }

        public void supportPressed()
        {
            _presenter.supportPressed();
        }

        public void privacyPressed()
        {
            _presenter.privacyPressed();
        }

        public void termsPressed()
        {
            _presenter.termsPressed();
        }
    }
}
