/*
 * Keeps the countdown in seconds and reports each set through OnChanged with SECONDS and the old
 * and new values. next, timeOver and a tap each close the window with no result, and next first
 * opens the store URL built from the app constants.
 */
using System;
using Engine;
using UnityEngine;

namespace Kitchen
{
    /// <summary>
    /// Warns that this version must be updated within the given seconds; "next" opens the store page.
    /// </summary>
    public class WarningUpdateModel : IWarningUpdateModel
    {
        public const string SECONDS = "seconds";

        private readonly IUIManager _uiManager;
        private long _seconds;

        public Action<string, object, object> OnChanged { get; set; }

        public WarningUpdateModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public long seconds
        {
            get { return _seconds; }
            set
            {
                var lastValue = _seconds;
                _seconds = value;
                // Raised on every set, even when the value is unchanged, so a listener may see
                // equal old and new values.
                WindowModelHelper.safeCall(OnChanged, SECONDS, lastValue, _seconds);
            }
        }

        public void next()
        {
            Application.OpenURL(AppConstants.STORE_PREFFIX + AppConstants.BUNDLE_ID);
            close();
        }

        public void timeOver()
        {
            close();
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
