/*
 * Only closes its window, by tap or by close(), through the UI manager it gets in its constructor;
 * it raises no changes.
 */
using System;
using Engine;

namespace Kitchen
{
    public class FBLogOutModel : IFBLogOutModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public FBLogOutModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        /// <summary>
        /// A tap ends the window the same way as the close button.
        /// </summary>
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
