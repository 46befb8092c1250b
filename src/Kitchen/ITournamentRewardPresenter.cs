/*
 * Extends the shared gift presenter, redeclaring its close and get handlers.
 */
using Engine;

namespace Kitchen
{
    public interface ITournamentRewardPresenter : ITourneyGiftGeneralPresenter
    {
        void closePressed();

        void getPressed();
    }
}
