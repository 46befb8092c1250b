/*
 * Defines an observable restriction model whose only operation is Close.
 */
using Engine;

namespace Kitchen
{
    public interface IShopLevelRestrictionModel : IWindowModel, IObservable
    {
        void Close();
    }
}
