/*
 * Parses item id "i" as an integer and runs SItemController.useItemAction with it.
 */
using Engine.Net;
using System;


namespace Server
{
    public static class ItemsUseExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            int itemId = int.Parse(request.data["i"].ToString());
            SItemController itemController = new SItemController(request, onComplete);
            itemController.useItemAction(itemId);
        }
    }
}
