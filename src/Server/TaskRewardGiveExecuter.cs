/*
 * Parses level id "l" and task number "t" as integers and calls SRewardController.giveBonusAction,
 * built with the request and callback.
 */
using Engine.Net;
using System;

namespace Server
{
    public static class TaskRewardGiveExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            int levelId = int.Parse(request.data["l"].ToString());
            int taskNum = int.Parse(request.data["t"].ToString());
            SRewardController rewardController = new SRewardController(request, onComplete);
            rewardController.giveBonusAction(levelId, taskNum);
        }
    }
}
