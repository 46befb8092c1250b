/*
 * Passes the id of the maxed-out device to listeners through setData and closes its window by tap
 * or button; it stores no id itself.
 */
using System;
using Engine;

namespace Kitchen
{
    public class MaxItemModel : IMaxItemModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public MaxItemModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close();
        }

        // itemId: the device that has no upgrade left
        public void setData(int itemId)
        {
            // Listeners added after this call miss the id, so the presenter must subscribe first.
            OnChanged.safeCall("itemId", null, itemId);
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }
    }
}
