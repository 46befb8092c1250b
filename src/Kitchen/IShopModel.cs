/*
 * Defines a shop model with back, module init, item update by id, and a settable initialized flag.
 */
using Engine;

namespace Kitchen
{
    public interface IShopModel : IWindowModel, IObservable
    {
        void BackPressed();
        void InitModule();
        void UpdateItem(int itemId);

        bool initialized { get; set; }
    }
}
