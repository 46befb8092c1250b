using Engine.Net;
using System;

namespace Server
{
    public static class GetChestRewardExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            int Itemid = int.Parse(request.data["i"].ToString());
            int chestType = int.Parse(request.data["c"].ToString());
            SRewardController rewardController = new SRewardController(request, onComplete);
            rewardController.giveChestAction(Itemid, chestType);
        }
    }
}
