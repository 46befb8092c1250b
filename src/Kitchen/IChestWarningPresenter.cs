/*
 * Defines a presenter with a single close-press handler.
 */
using Engine;


namespace Kitchen
{
    public interface IChestWarningPresenter : IWindowPresenter
    {
        void closePressed(); 
    }
}
