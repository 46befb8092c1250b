/*
 * Model for the key info popup window. It keeps only the UI manager passed to its constructor, and
 * it asks that manager to close this window. Closing goes through close, either called directly by
 * the presenter or through closeByTap.
 */
using System;
using Engine;

namespace Kitchen
{
    public class KeyInfoPopupModel : IKeyInfoPopupModel
    {
        private readonly IUIManager _uiManager;

        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void init() { }

        public KeyInfoPopupModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close();
        }
    }
}
