/*
 * Parses post id "i" as an integer and has a new SLevelController run buyBlockPostAction with it.
 */
using Engine.Net;
using System;

namespace Server
{
    public static class PostOpenExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            int postId = int.Parse(request.data["i"].ToString());
            SLevelController slc = new SLevelController(request, onComplete);
            slc.buyBlockPostAction(postId);
        }
    }
}
