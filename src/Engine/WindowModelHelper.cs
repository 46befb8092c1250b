/*
 * Null-checked invokers: safeCall, an extension on change callbacks, passes the field name with
 * old and new values; Call runs a plain action if one is set.
 */
using System;

namespace Engine
{
    public static class WindowModelHelper
    {
        public static void safeCall(this Action<string, object, object> action, string field, object oldValue = null, object newValue = null)
        {
            if (action != null)
            {
                action(field, oldValue, newValue);
            }
        }

        public static void Call(Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
