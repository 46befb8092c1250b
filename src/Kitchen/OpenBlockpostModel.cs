/*
 * Model with no data of its own: it only closes the window, with true as the result for a cancel
 * or a tap outside and false for going on.
 */
using System;
using Engine;

namespace Kitchen
{
    // Shown once the start-of-session windows end: the way on to the next building.
    public class OpenBlockpostModel : IOpenBlockpostModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public OpenBlockpostModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, isCanceled);
        }

        public void closeByTap()
        {
            close(true);
        }
    }
}
