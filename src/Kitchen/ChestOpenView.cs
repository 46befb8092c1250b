/*
 * Shows the chest until the model reports its rewards, then hides the closed chest and lists them;
 * the close button goes through the presenter to the model's close().
 */
namespace Kitchen
{
    using Engine;
    using UnityEngine;
    using UnityEngine.UI;
    using utils;

    public class ChestOpenView : MonoBehaviour, IWindowView
    {
        [SerializeField] private GameObject _chestClosed;
        [SerializeField] private Text _rewardsText;

        private ChestOpenPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (ChestOpenPresenter) presenter;
        }

        private void Start()
        {
            // Any OnChanged field triggers the list; rewards is assigned only in the model's
            // giveRewards, just before it raises the change.
            _presenter.model.OnChanged += (field, oldValue, newValue) => showRewards();
        }

        private void showRewards()
        {
            _chestClosed.SetActive(false);
            // One line per reward in the form id +count, such as "gold +50".
            _rewardsText.text = string.Join("\n", _presenter.model.rewards.ConvertAll(reward => reward.attrAsString("id") + " +" + reward.attrAsString("count")));
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
