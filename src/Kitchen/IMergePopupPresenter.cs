/*
 * Defines a presenter whose close passes a type string.
 */
using Engine;

namespace Kitchen
{
    public interface IMergePopupPresenter : IWindowPresenter
    {
        void close(string type);
    }
}
