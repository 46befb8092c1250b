/*
 * Shows a popup from untyped data, optionally invoking a bool callback that is null by default.
 */
using System;

namespace Kitchen
{
    public interface IRateUSPopup
    {
        void Show(object data, Action<bool> callBack = null);
    }
}
