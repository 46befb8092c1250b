namespace Engine.Time
{
    /// <summary>
    /// getTimer: milliseconds since the start, unixTimeStamp: seconds since 1970 (UTC)
    /// </summary>
    public class Time : ITime
    {
        public int getTimer()
        {
            return (int)(UnityEngine.Time.realtimeSinceStartup * 1000);
        }

        public int unixTimeStamp()
        {
            return Utils.unixTime();
        }
    }
}
