/*
 * Model of the well-done popup. Its only action asks the UI manager to close its window, from the
 * close button or from a tap.
 */
using System;
using Engine;

namespace Kitchen
{
    // Shown for a level already won three times: it is done.
    public class WellDonePopupModel : IWellDonePopupModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public WellDonePopupModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        /// <summary>
        /// A tap closes the popup exactly as the close button does.
        /// </summary>
        public void closeByTap()
        {
            close();
        }
    }
}
