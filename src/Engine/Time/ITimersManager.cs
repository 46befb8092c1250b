/*
 * Creates timers and drives them; timers advance only when update runs.
 */
namespace Engine.Time
{
    public interface ITimersManager
    {
        Timer createTimer(int delay, int repeatCount = 0);
        int getTime();
        void update();
    }
}
