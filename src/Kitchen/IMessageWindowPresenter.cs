/*
 * Defines a presenter exposing its model and a close press with a level id.
 */
using Engine;


namespace Kitchen
{
    public interface IMessageWindowPresenter : IWindowPresenter
    {
        IMessageWindowModel model { get; }
        void closePressed(int idLevel);
    }
}
