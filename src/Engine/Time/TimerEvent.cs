/*
 * Lists the two timer events: a regular timer event and the timer's completion.
 */
namespace Engine.Time
{
    public enum TimerEvent
    {
        TIMER,
        TIMER_COMPLETE
    }
}
