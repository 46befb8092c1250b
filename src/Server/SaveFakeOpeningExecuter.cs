/*
 * Passes the "i" value, as text, to SItemController.openAction, built with the request and
 * completion callback.
 */
using System;
using Engine.Net;


namespace Server
{

    public class SaveFakeOpeningExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            SItemController itemController = new SItemController(request, onComplete);
            itemController.openAction(request.data["i"].ToString());
        }
    }
}
