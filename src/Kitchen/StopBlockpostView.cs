/*
 * Shows the keys held, the key price and the crystal unlock price, and hands each button press to
 * the presenter. init must set the presenter before Unity calls Start, which reads all three
 * values once, so later changes in the model are not shown.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    // The view of TStopBlockpostWindow: the player's keys against the post's price, and the ways past it.
    public class StopBlockpostView : MonoBehaviour, IWindowView
    {
        [SerializeField]
        private Text _keysText;
        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private Text _crystalsText;

        /// <summary>
        /// Set by init; Start and every press handler dereference it.
        /// </summary>
        private IStopBlockpostPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IStopBlockpostPresenter) presenter;
        }

        private void Start()
        {
            _keysText.text = _presenter.Model.GetKeysCount().ToString();
            _priceText.text = _presenter.getKeyPrice().ToString();
            // This text holds the crystal unlock price, not a crystal balance.
            _crystalsText.text = _presenter.GetUnlockPrice().ToString();
        }

        public void unlockForKeysPressed()
        {
            _presenter.UnlockForKeys();
        }

        public void unlockForCrystalsPressed()
        {
            _presenter.UnlockForCrystals();
        }

        public void unfinishedLevelsPressed()
        {
            _presenter.goTounfinishedLevels();
        }

        public void closePressed()
        {
            // Close goes straight to the model's closeByTap rather than through a presenter
            // method.
            _presenter.Model.closeByTap();
        }
    }
}
