/*
 * Reads item id "i" as text and currency type "u" as an integer, then calls
 * SItemController.buyItemAction with both.
 */
using Engine.Net;
using System;

namespace Server
{
    public static class ItemsBuyExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {

            string itemId = request.data["i"].ToString();
            int currencyType = int.Parse(request.data["u"].ToString());
            SItemController itemController = new SItemController(request, onComplete);
            itemController.buyItemAction(itemId, currencyType);
        }
    }
}
