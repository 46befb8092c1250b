/*
 * Passes the tutorial status "t", as text, to SProfileController.updateTutorialAction, built with
 * the request and completion callback.
 */
using System;
using Engine.Net;


namespace Server
{

    public class TutorialUpdateExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            string tutorialStatus = request.data["t"].ToString();
            SProfileController profileController = new SProfileController(request, onComplete);
            profileController.updateTutorialAction(tutorialStatus);
        }
    }
}
