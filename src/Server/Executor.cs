/*
 * Static entry points that pull request parameters out of URLRequest.data and hand them, with the
 * completion callback, to a bonus-level or offer controller action.
 */
using System;
using LitJson;
   
namespace Server
{
    public static class BonusLevelCompleteExecuter
    {
        public static void execute(Engine.Net.URLRequest request, Action<object, Engine.Net.URLRequest> onComplete)
        {
            SBonusLevelController controller = new SBonusLevelController(request, onComplete);
            // Stored types must match the casts: l and t must be strings and s a boxed int, or an
            // InvalidCastException is thrown, while g may be any value whose text parses as an
            // integer. The last argument is true only when s equals 1.
            controller.completeAction(Int32.Parse((string)request.data["l"]), Int32.Parse(request.data["g"].ToString()), (string)request.data["t"],(int)request.data["s"] ==1);
        }
    }

    public static class BonusLevelStartExecuter
    {
        public static void execute(Engine.Net.URLRequest request, Action<object, Engine.Net.URLRequest> onComplete)
        {
            // Parsing through ToString accepts l stored either as a number or as a string.
            int levelId = Int32.Parse(request.data["l"].ToString());
            string itemsList = request.data["i"].ToString();

            SBonusLevelController controller = new SBonusLevelController(request, onComplete);
            controller.startAction(levelId, itemsList);
        }
    }

    public class BuyOfferExecuter
    {
        public static void execute(Engine.Net.URLRequest request, Action<object, Engine.Net.URLRequest> onComplete)
        {
            // The offer id is read the same way, so i may be stored as a number or a string.
            int offerId = Int32.Parse(request.data["i"].ToString());
            SOfferController sOfferController = new SOfferController(request, onComplete);
            sOfferController.buyAction(offerId);
        }
    }

    public class DailyBonusExecuter {
    }

    public class GetActiveOffersExecuter
    {
        public static void execute(Engine.Net.URLRequest request, Action<object, Engine.Net.URLRequest> onComplete)
        {
            var offerController = new SOfferController(request, onComplete);
            offerController.getActiveAction();
        }
    }
}
