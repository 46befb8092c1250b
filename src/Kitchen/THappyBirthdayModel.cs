using System;
using Engine;

namespace Kitchen
{
    /// <summary>
    /// Wishes the player a happy birthday; the callback gets "get" for the gift button and "cancel" for the close.
    /// </summary>
    public class THappyBirthdayModel : ITHappyBirthdayModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public THappyBirthdayModel(IUIManager uiManager)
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
            close(true);
        }

        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, isCanceled ? "cancel" : "get");
        }
    }
}
