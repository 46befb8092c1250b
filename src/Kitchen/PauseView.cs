/*
 * Binds the pause popup's controls to its presenter. The toggles start from the presenter's sound
 * and music state and report changes, the booster slots show count and price by position, and each
 * button calls the presenter.
 */
namespace Kitchen
{
    using System.Collections.Generic;
    using Engine;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The pause popup of a level: play on, leave to the map, replay, sound and music toggles, the in-game boosters.
    /// </summary>
    public class PauseView : MonoBehaviour, IPauseView
    {
        [SerializeField] private Toggle _soundToggle;
        [SerializeField] private Toggle _musicToggle;
        [SerializeField] private Text[] _boosterCounts;
        [SerializeField] private Text[] _boosterPrices;

        private PausePresenter _presenter;
        private List<BoosterData> _boosters;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (PausePresenter) presenter;
        }

        private void Start()
        {
            // The initial values are set before the listeners are added, so setting isOn here does
            // not call optionPressed.
            _soundToggle.isOn = _presenter.soundOn;
            _musicToggle.isOn = _presenter.musicOn;
            _soundToggle.onValueChanged.AddListener(on => _presenter.optionPressed(Option.Sound, on));
            _musicToggle.onValueChanged.AddListener(on => _presenter.optionPressed(Option.Music, on));
        }

        public void SetPausePanelView(List<BoosterData> boostersOrder)
        {
            _boosters = boostersOrder;
            // The list order fixes the slots: booster i is drawn in the i-th count label and the
            // i-th price label.
            for (int i = 0; i < _boosters.Count; i++)
            {
                UpdateBoosterItemView(_boosters[i]);
            }
        }

        public void UpdateBoosterItemView(BoosterData boosterData)
        {
            // The slot is found by id, so the booster must already be in the list from
            // SetPausePanelView. If booster id 3 sits at position 1, _boosterCounts[1] is updated;
            // an unknown id gives -1 and the indexing throws.
            int index = _boosters.FindIndex(b => b.id == boosterData.id);
            _boosters[index] = boosterData;
            _boosterCounts[index].text = boosterData.count.ToString();
            _boosterPrices[index].text = boosterData.price.ToString();
        }

        public void playPressed()
        {
            _presenter.playPressed();
        }

        public void gotoMapPressed()
        {
            _presenter.gotoMapPressed();
        }

        public void replayPressed()
        {
            _presenter.replayPressed();
        }

        public void heartBlastPressed()
        {
            // The first slot is heart blast and the second is extra tips, so the order passed to
            // SetPausePanelView must match.
            _presenter.ingameBoosterBuy(_boosters[0].id);
        }

        public void extraTipsPressed()
        {
            _presenter.ingameBoosterBuy(_boosters[1].id);
        }
    }
}
