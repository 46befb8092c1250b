/*
 * Defines a model offering invite and close.
 */
using Engine;


namespace Kitchen
{
    public interface IFbInviteFriendsWindowModel : IWindowModel, IObservable
    {
        void close();
        void inviteFriends();
    }
}
