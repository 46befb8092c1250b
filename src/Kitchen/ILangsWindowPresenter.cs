/*
 * Defines a presenter exposing its language model and a close press.
 */
using Engine;

namespace Kitchen
{
    public interface ILangsWindowPresenter : IWindowPresenter
    {

        void closePressed();

        ILangsWindowModel model { get; }

    }
}
