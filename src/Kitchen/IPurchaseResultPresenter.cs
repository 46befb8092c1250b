/*
 * Purchase-result presenter contract, adding only closePressed to IWindowPresenter.
 */
using Engine;

namespace Kitchen
{
    public interface IPurchaseResultPresenter : IWindowPresenter
    {
        void closePressed();
    }
}
