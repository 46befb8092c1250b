/*
 * Links the pause window's model and view. init casts both, listens to model changes and fills the
 * booster panel with one entry per BOOSTERS id, giving its price and how many the player owns.
 * When the model reports "boosterBought", only that booster's entry is rebuilt and sent to the
 * view. Button handlers pass straight to the model.
 */
namespace Kitchen
{
    using System.Collections.Generic;
    using Engine;
    using Models;
    using utils;

    public class PausePresenter : IPausePresenter
    {
        private IPauseModel _model;
        private IPauseView _view;

        // The in-game boosters the pause panel offers, in its order (heart blast, extra tips).
        private static readonly int[] BOOSTERS = { ItemIds.HEART_BLAST, ItemIds.EXTRA_TIPS };

        public void init(IWindowModel model, IWindowView view)
        {
            // An explicit cast, so a model or view of another type throws InvalidCastException
            // here.
            _model = (IPauseModel) model;
            _view = (IPauseView) view;
            _model.OnChanged += OnModelChanged;

            // _model must be set before this loop, because boosterData reads the booster node
            // through it.
            var boosters = new List<BoosterData>();
            foreach (int id in BOOSTERS)
            {
                boosters.Add(boosterData(id));
            }
            _view.SetPausePanelView(boosters);
        }

        private BoosterData boosterData(int id)
        {
            // The price comes from the node's "money" attribute, and the count from the global
            // user's items rather than from the model.
            return new BoosterData
            {
                id = id,
                price = XmlDataAdapter.attrAsInt(_model.GetBoosterNode(id), "money"),
                count = app.Game.instance.user.items.find(id).count
            };
        }

        private void OnModelChanged(string field, object prevVal, object val)
        {
            if (field == "boosterBought")
            {
                // val is taken to be the bought MItem, and its code picks the entry to refresh.
                _view.UpdateBoosterItemView(boosterData(((MItem) val).code));
            }
        }

        public void destroy()
        {
            // Without this unsubscribe the model would keep calling a destroyed presenter.
            _model.OnChanged -= OnModelChanged;
        }

        public void playPressed()
        {
            _model.close();
        }

        public void closePressed()
        {
            _model.close();
        }

        public void gotoMapPressed()
        {
            _model.gotoMap();
        }

        public void replayPressed()
        {
            _model.replay();
        }

        public void optionPressed(Option option, bool stateOn)
        {
            _model.optionChanged(option, stateOn);
        }

        public void ingameBoosterBuy(int boosterId)
        {
            _model.ingameBoosterBuy(boosterId);
        }

        public bool soundOn
        {
            get { return _model.GetSoundPrefs; }
        }

        public bool musicOn
        {
            get { return _model.GetMusicPrefs; }
        }
    }
}
