namespace Engine.Time
{
    /// <summary>
    /// getTimer: milliseconds of game time since the start, unixTimeStamp: seconds since 1970 (UTC)
    /// </summary>
    public class Time : ITime
    {
        public int getTimer()
        {
            return (int)(UnityEngine.Time.time * 1000);
        }

        public int unixTimeStamp()
        {
            return Utils.unixTime();
        }
    }
}
