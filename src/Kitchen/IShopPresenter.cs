/*
 * Defines a presenter for back, item update by id, and a successful-initialization notice.
 */
using Models;
using Engine;

namespace Kitchen
{
    public interface IShopPresenter: IWindowPresenter
    {
        void BackPressed();
        void UpdateItem(int itemId);
        void InitializedSuccessfully();
    }
}
