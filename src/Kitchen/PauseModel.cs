/*
 * Runs the pause of a level. setData stores the main game model and raises both the kitchen's and
 * the game's paused flags. close closes the window and tells the main game model the pause is
 * over. Leaving or replaying closes first, then reports a KitchenResult to the kitchen view. A
 * booster buy goes through the Buy flow, and listeners get boosterBought on success.
 */
namespace Kitchen
{
    using System;
    using System.Xml;
    using app;
    using buy;
    using Engine;
    using itemsLib;
    using kitchenLib;
    using Models;
    using utils;
    using Xmls;
    using Zenject;

    /// <summary>
    /// The pause of a level: resume, leave to the map, replay, sound and music, in-game boosters.
    /// </summary>
    public class PauseModel : IPauseModel
    {
        [Inject] private readonly IUIManager _uiManager;
        [Inject] private readonly TSounds _tSounds;
        [Inject] private readonly GameXmlWrapper _gameXml;
        [Inject] private readonly IMUser _user;
        [Inject] private readonly Engine.Localization.ILocalization _localization;
        [Inject] private readonly DiContainer _container;

        /// <summary>
        /// setData sets this and close uses it, so setData must come before close.
        /// </summary>
        private IMainGameModel _mainGameModel;

        public Action<string, object, object> OnChanged { get; set; }

        public MItem cantBuyItem { get; set; }

        public bool GetSoundPrefs
        {
            get { return _tSounds.soundsOn; }
        }

        public bool GetMusicPrefs
        {
            get { return _tSounds.musicOn; }
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close();
        }

        public void setData(IMainGameModel mainGameModel)
        {
            _mainGameModel = mainGameModel;
            TKitchen.instance.paused = Game.instance.paused = true;
        }

        public void close()
        {
            _uiManager.closeWindow(this);
            _mainGameModel.setApplicationPause(false);
        }

        public void gotoMap()
        {
            finish(KitchenResult.EXIT_FROM_LEVEL);
        }

        public void replay()
        {
            finish(KitchenResult.REPLAY);
        }

        private void finish(string type)
        {
            var kitchen = TKitchen.instance;
            // close runs first, so the game is unpaused through the main game model before
            // kitchenFinished gets the result.
            close();
            // The result carries the current map and location, the progress's coins as gold, and
            // _oldCountGold as the old star count.
            kitchen.KitchenView.kitchenFinished(new KitchenResult
            {
                type = type,
                map = kitchen.map,
                loc = kitchen.loc,
                gold = TKitchen.progress.coins,
                oldStarsCount = kitchen._oldCountGold
            });
        }

        public void optionChanged(Option option, bool stateOn)
        {
            switch (option)
            {
                case Option.Sound:
                    _tSounds.soundsOn = stateOn;
                    break;
                case Option.Music:
                    _tSounds.musicOn = stateOn;
                    break;
            }
        }

        public void ToggleMuteSounds()
        {
            // The toggles flip the current flag, while optionChanged sets it to a given state;
            // both write straight to TSounds.
            _tSounds.soundsOn = !_tSounds.soundsOn;
        }

        public void ToggleMuteMusic()
        {
            _tSounds.musicOn = !_tSounds.musicOn;
        }

        public XmlNode GetBoosterNode(int boosterId)
        {
            return _gameXml.getBoosterItem(boosterId);
        }

        public void ingameBoosterBuy(int boosterId)
        {
            var item = new ItemData(GetBoosterNode(boosterId), _localization, "pack");
            item.item = _user.items.find(boosterId);
            // Buy.item gets a success callback and a failure callback, and both set the paused
            // flags again so the level stays paused after the buy flow.
            _container.Resolve<Buy>().item(item, () =>
            {
                TKitchen.instance.paused = Game.instance.paused = true;
                WindowModelHelper.safeCall(OnChanged, "boosterBought", null, item.item);
            }, () =>
            {
                // On failure the booster's item is kept in cantBuyItem and listeners are not told.
                cantBuyItem = item.item;
                TKitchen.instance.paused = Game.instance.paused = true;
            });
        }
    }
}
