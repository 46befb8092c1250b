/*
 * Defines a model whose close carries a flag for opening invites.
 */
using Engine;


namespace Kitchen
{
    public interface IGiftWindowModel : IWindowModel, IObservable
    {
        void close(bool openInvite);
    }
}
