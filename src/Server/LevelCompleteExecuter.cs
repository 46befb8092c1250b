/*
 * Forwards a level-complete request's thirteen fields to SLevelController.completeAction,
 * converting each one from the request data in the order that method takes them.
 */
using System;
using Engine.Net;

namespace Server
{
    public static class LevelCompleteExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            SLevelController slc = new SLevelController(request, onComplete);
            // "l" arrives as a string and is parsed, and "g" is parsed from its text. "s" and "h"
            // become true only when exactly 1, so 0 or 2 give false.
            slc.completeAction(
                int.Parse((string)(request.data["l"])),
                int.Parse(request.data["g"].ToString()),
                (string)(request.data["t"]),
                (string)(request.data["a"]),
                (int)(request.data["mi"]),
                (int)(request.data["at"]),
                (bool)(request.data["ig"]),
                (int)(request.data["s"]) == 1,
                (int)(request.data["h"]) == 1,
                (int)(request.data["f"]),
                (int)(request.data["w"]),
                (int)(request.data["m"]),
                (int)(request.data["sc"]));
        }
    }
}
