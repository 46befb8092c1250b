/*
 * Reads post id "i" as a string, parses it to an integer and passes it to
 * SViralQuestController.setPostIdAction.
 */
using Engine.Net;
using System;


namespace Server
{

    public class ViralQuestControllerExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {

            string postId = (string)(request.data["i"]);
            SViralQuestController viralQuestController = new SViralQuestController(request, onComplete);
            viralQuestController.setPostIdAction(int.Parse(postId));
        }
    }
}
