/*
 * Clock source: a millisecond timer and the current Unix time in seconds.
 */
namespace Engine.Time
{
    public interface ITime
    {
        int getTimer();
        int unixTimeStamp();
    }
}
