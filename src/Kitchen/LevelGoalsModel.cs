/*
 * Model for the level goals popup; a tap or a close call asks the UI manager to close this window.
 */
using System;
using Models;

namespace Kitchen
{
    using Engine;

    public class LevelGoalsModel : ILevelGoalsModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }


        public LevelGoalsModel(IUIManager uiManager)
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

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        
        /// <summary>
        /// Result pairs a result type string, such as CANCEL, with an optional item that defaults
        /// to null.
        /// </summary>
        public class Result
        {
            public const string CANCEL = "RESULT_CANCEL";
            public readonly string type;
            public readonly MItem item;

            public Result(string type, MItem item = null)
            {
                this.type = type;
                this.item = item;
            }
        }
    }
}
