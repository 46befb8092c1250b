/*
 * Guesses whether the device is a tablet from two signals: the model string beginning with "iPad",
 * or a large physical screen computed from pixel size and DPI.
 */
using System;
using UnityEngine;

namespace Engine
{
    public static class DeviceInfo
    {
        private static string _deviceModel;

        static DeviceInfo()
        {
            _deviceModel = SystemInfo.deviceModel;
        }

        public static bool IsTablet()
        {
            return isIPad() || isLaregeDiagonal();
        }

        public static bool isIPad()
        {
            return _deviceModel.StartsWith("iPad");
        }

        public static bool isLaregeDiagonal()
        {
            float w = Screen.width / Screen.dpi;
            float h = Screen.height / Screen.dpi;
            // This is the squared diagonal in inches, so the check against 36 means a diagonal
            // over 6 inches. For example, 1080x1920 pixels at 320 dpi gives 3.375 and 6 inches,
            // and 11.39 + 36 = 47.4, so the device counts as a tablet.
            float diagonal = h * h + w * w;

            return diagonal > 36;
        }
    }
}
