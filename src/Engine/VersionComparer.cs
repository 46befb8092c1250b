using System;

namespace Engine
{
    public static class VersionComparer
    {
        /// <summary>
        /// true when the current version is not older than the active one (an unknown active version counts as actual)
        /// </summary>
        public static bool isCurrentVersionActual(string activeVersion, string currentVersion)
        {
            if (string.IsNullOrEmpty(activeVersion))
                return true;

            string[] active = activeVersion.Split('.');
            string[] current = currentVersion.Split('.');

            for (int i = 0; i < Math.Max(active.Length, current.Length); i++)
            {
                int a = i < active.Length ? int.Parse(active[i]) : 0;
                int c = i < current.Length ? int.Parse(current[i]) : 0;

                if (a != c)
                    return c > a;
            }

            return true;
        }
    }
}
