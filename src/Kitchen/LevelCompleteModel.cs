/*
 * Model for the level-complete popup; closing, whether by direct call or by tap, asks the UI
 * manager to close the window this model belongs to.
 */
using System;

namespace Kitchen
{
    using Engine;

    public class LevelCompleteModel : ILevelCompleteModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        public LevelCompleteModel(IUIManager uiManager)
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
