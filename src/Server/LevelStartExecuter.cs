/*
 * Logs the request parameters under "ls", then starts level "l" through
 * SLevelController.startAction with the "i" string and fixed 0 and false arguments.
 */
using System;
using Engine.Net;

namespace Server
{
    public static class LevelStartExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            SUtils.debugParams(request, "ls");
            SLevelController slc = new SLevelController(request, onComplete);
            slc.startAction(0, int.Parse(request.data["l"].ToString()), (string)request.data["i"],false);
        }
    }
}
