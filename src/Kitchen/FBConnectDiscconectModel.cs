/*
 * Keeps no connection state: setData only pushes the flag to listeners as IS_CONNECTED, and close
 * shuts the window.
 */
using System;
using Engine;

namespace Kitchen
{
    public class FBConnectDiscconectModel : IFBConnectDiscconectModel
    {
        public const string IS_CONNECTED = "isConnected";

        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public FBConnectDiscconectModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void setData(bool isConnected)
        {
            // The old value is null; a listener that subscribes after this call never sees the
            // flag, so the presenter's init must come first.
            WindowModelHelper.safeCall(OnChanged, IS_CONNECTED, null, isConnected);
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

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }
    }
}
