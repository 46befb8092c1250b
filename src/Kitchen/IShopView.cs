/*
 * Defines a view initialized from shop items grouped under integer keys, which updates single
 * items and sets recommended items.
 */
using Models;
using Engine;
using System.Collections.Generic;

namespace Kitchen
{
    public interface IShopView : IWindowView
    {
        void InitModule(Dictionary<int, List<ShopItem>> shopItems);
        void UpdateShopItem(ShopItem newItem);
        void SetRecommendedItems(List<ShopRecommendItem> recItems);
    }
}
