/*
 * Defines a pause model bound to the main game model through setData. It offers close, map,
 * replay, option toggles, sound and music mute toggles with readable prefs, booster purchase and
 * node lookup by id, and a settable cantBuyItem.
 */
using Engine;
using Models;
using System;
using Zenject;

namespace Kitchen
{
    public interface IPauseModel : IWindowModel, IObservable
    {
        void close();

        void gotoMap();

        void replay();

        void optionChanged(Option option, bool stateOn);

        void setData(IMainGameModel mainGameModel);

        void ToggleMuteSounds();
        bool GetSoundPrefs { get; }
        bool GetMusicPrefs { get; }

        void ToggleMuteMusic();

        void ingameBoosterBuy(int boosterId);

        System.Xml.XmlNode GetBoosterNode(int boosterId);
        MItem cantBuyItem { get; set; }
    }
}
