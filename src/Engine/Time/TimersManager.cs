/*
 * Keeps the list of running timers that Timer edits through setRunning, and on each update hands
 * every listed timer the milliseconds passed since the previous update.
 */
using System.Collections.Generic;

namespace Engine.Time
{
    /// <summary>
    /// Creates timers and advances the running ones by the time passed since the previous update
    /// </summary>
    public class TimersManager : ITimersManager
    {
        private readonly ITime _time;
        private readonly List<Timer> _running = new List<Timer>();
        private int _lastTime;

        public TimersManager(ITime time)
        {
            _time = time;
            // Starting here means the first update's delta covers the time since construction.
            _lastTime = time.getTimer();
        }

        public Timer createTimer(int delay, int repeatCount = 0)
        {
            return new Timer(this, delay, repeatCount);
        }

        public int getTime()
        {
            return _time.getTimer();
        }

        public void update()
        {
            int now = _time.getTimer();
            int delta = now - _lastTime;
            _lastTime = now;

            // Looping over a copy lets handlers start or stop timers mid-loop without breaking
            // enumeration.
            foreach (Timer timer in _running.ToArray())
            {
                timer.advance(delta);
            }
        }

        internal void setRunning(Timer timer, bool running)
        {
            // Removing first keeps a timer listed at most once however often it is started.
            _running.Remove(timer);

            if (running)
                _running.Add(timer);
        }
    }
}
