using System;
using Engine;

namespace Kitchen
{
    // Shown for a building beyond the next one: it opens after the buildings before it.
    public class BlockedBuildingPopupModel : IBlockedBuildingPopupModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public BlockedBuildingPopupModel(IUIManager uiManager)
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

        public void closeByTap()
        {
            close();
        }
    }
}
