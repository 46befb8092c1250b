/*
 * Model of the purchase result window: setData sends the success flag to listeners under the field
 * "success", and close, also used for a tap outside, closes the window with no result.
 */
using System;
using Engine;

namespace Kitchen
{
    public class PurchaseResultModel : IPurchaseResultModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public PurchaseResultModel(IUIManager uiManager)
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

        // success: the purchase was paid and its rewards added; otherwise it was declined or failed
        public void setData(bool success)
        {
            OnChanged.safeCall("success", null, success);
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }
    }
}
