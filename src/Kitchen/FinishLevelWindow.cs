/*
 * Joins the finish-level parts into a Window and offers a static helper that sends a level result
 * to DevToDev.
 */
using System.Collections.Generic;
using Engine;
using mapLib;

namespace Kitchen
{
    public class FinishLevelWindow : Window
    {
        public FinishLevelWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }

        public static void initStatistics(bool isWin, Dictionary<string, object> statisticsParams, int gold, TLocation location)
        {
            var eventParams = new DevToDev.CustomEventParams();
            foreach (var param in statisticsParams)
            {
                // Each value goes through Convert.ToInt32, so 2.5 becomes 2 and a non-numeric
                // string throws.
                eventParams.AddParam(param.Key, System.Convert.ToInt32(param.Value));
            }
            eventParams.AddParam("superbucks", gold);
            // Sent one higher: location id 4 reports level 5.
            eventParams.AddParam("level", location.id + 1);
            analytics.DevToDevController.instance.customEvent(isWin ? "LevelWin" : "LevelLose", eventParams);
        }
    }
}
