/*
 * Parses offer id "i" as an integer and passes it to SOverallController.setActionTimeAction, built
 * with the request and completion callback.
 */
using System;
using Engine.Net;


namespace Server
{

    public class OfferInitExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            int offerId = int.Parse(request.data["i"].ToString());
            SOverallController overallController = new SOverallController(request, onComplete);
            overallController.setActionTimeAction(offerId);
        }
    }
}
