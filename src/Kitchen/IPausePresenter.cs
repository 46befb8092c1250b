/*
 * Defines a presenter for play, map, replay, option and close presses, plus in-game booster
 * purchase by id.
 */
using Engine;


namespace Kitchen
{
    public interface IPausePresenter : IWindowPresenter
    {
        void playPressed();

        void gotoMapPressed();

        void replayPressed();

        void optionPressed(Option option, bool stateOn);

        void closePressed();

        void ingameBoosterBuy(int boosterId);
    }
}
