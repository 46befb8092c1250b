/*
 * A Timer ticks only while its manager lists it as running: start and resume add it, stop and
 * pause remove it, and the manager's update feeds it elapsed milliseconds through advance. Elapsed
 * time accumulates, so one long update can fire several ticks at once.
 */
namespace Engine.Time
{
    /// <summary>
    /// Fires onTimer every delay milliseconds while started; after repeatCount ticks (0 = endless) stops and fires onTimerComplete
    /// </summary>
    public class Timer
    {
        public delegate void OnTimerEvent(TimerEvent evt);

        public OnTimerEvent onTimer;
        public OnTimerEvent onTimerComplete;

        private readonly TimersManager _manager;
        private int _delay;
        private readonly int _repeatCount;
        private int _currentCount;
        private int _elapsed;
        private bool _isStarted;
        private bool _isPaused;

        /// <summary>
        /// Internal: outside code gets timers from TimersManager.createTimer.
        /// </summary>
        internal Timer(TimersManager manager, int delay, int repeatCount)
        {
            _manager = manager;
            _delay = delay;
            _repeatCount = repeatCount;
        }

        public int currentCount
        {
            get { return _currentCount; }
        }

        public bool isStarted
        {
            get { return _isStarted; }
        }

        public bool isPaused
        {
            get { return _isPaused; }
        }

        public void setDelay(int delay)
        {
            _delay = delay;
        }

        public void start()
        {
            _isStarted = true;
            _isPaused = false;
            _manager.setRunning(this, true);
        }

        public void stop()
        {
            _isStarted = false;
            _isPaused = false;
            _elapsed = 0;
            _manager.setRunning(this, false);
        }

        public void reset()
        {
            stop();
            // Without reset, a finished timer restarted with start stops again after one tick,
            // since its count already reached repeatCount.
            _currentCount = 0;
        }

        public void pause()
        {
            if (_isStarted)
            {
                _isPaused = true;
                _manager.setRunning(this, false);
            }
        }

        public void resume()
        {
            if (_isPaused)
            {
                _isPaused = false;
                _manager.setRunning(this, true);
            }
        }

        internal void advance(int delta)
        {
            _elapsed += delta;

            // The _elapsed > 0 test keeps a zero delay from looping forever: it fires once per
            // positive advance and clears elapsed.
            while (_isStarted && !_isPaused && _elapsed > 0 && _elapsed >= _delay)
            {
                // Example: delay 100 and delta 250 give two ticks and leave 50 toward the next.
                _elapsed = _delay > 0 ? _elapsed - _delay : 0;
                _currentCount++;

                if (onTimer != null)
                    onTimer(TimerEvent.TIMER);

                // The _isStarted test skips completion if an onTimer handler already stopped the
                // timer.
                if (_repeatCount > 0 && _currentCount >= _repeatCount && _isStarted)
                {
                    stop();

                    if (onTimerComplete != null)
                        onTimerComplete(TimerEvent.TIMER_COMPLETE);
                }
            }
        }
    }
}
