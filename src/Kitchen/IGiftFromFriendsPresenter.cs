/*
 * Extends the shared gift presenter, redeclaring its close and get handlers and adding name lookup
 * by key.
 */
using Engine;

namespace Kitchen
{
    public interface IGiftFromFriendsPresenter : ITourneyGiftGeneralPresenter
    {
        void closePressed();

        void getPressed();
        string getName(string idKey);
    }
}
