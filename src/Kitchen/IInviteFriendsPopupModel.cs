/*
 * Defines an observable popup model with receive and close actions.
 */
using Engine;

namespace Kitchen
{
    public interface IInviteFriendsPopupModel : IWindowModel, IObservable
    {
        void receive();
        void close();
    }
}
