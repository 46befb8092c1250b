using Engine;
using utils.Localization;

namespace Kitchen
{
    public interface ILangsWindowPresenter : IWindowPresenter
    {

        void closePressed();

        ILangsWindowModel model { get; }

    }
}
