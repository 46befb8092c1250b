/*
 * Parses chief-help id "i" as an integer and passes it to SRewardController.giveChiefHelpAction,
 * built with the request and callback.
 */
using Engine.Net;
using System;

namespace Server
{
    public static class GetChiefRewardExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            int chiefHelpId = int.Parse(request.data["i"].ToString());
            SRewardController rewardController = new SRewardController(request, onComplete);
            rewardController.giveChiefHelpAction(chiefHelpId);
        }
    }
}
