/*
 * Defines a presenter whose only member exposes its intro model.
 */
using Engine;

namespace Kitchen
{
    public interface IIntroPresenter : IWindowPresenter
    {
        IIntroModel model { get; }
    }
}
