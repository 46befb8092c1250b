/*
 * Handles a chest-reward request: it parses node id "i" and sub-chest id "c" as integers and
 * passes both to SRewardController.giveChestAction, built with the request and completion
 * callback.
 */
using Engine.Net;
using System;

namespace Server
{
    public static class GetChestRewardExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            int chestNodeId = int.Parse(request.data["i"].ToString());
            int subChestId = int.Parse(request.data["c"].ToString());
            SRewardController rewardController = new SRewardController(request, onComplete);
            rewardController.giveChestAction(chestNodeId, subChestId);
        }
    }
}
