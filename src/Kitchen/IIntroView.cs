/*
 * A marker interface for an intro view, adding nothing to IWindowView.
 */
using Engine;

namespace Kitchen
{
    public interface IIntroView : IWindowView
    {
    }
}
