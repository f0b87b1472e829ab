/*
 * One-shot delay gate polled through Process: the first call starts a System.Timers.Timer and
 * returns false. Later calls keep returning false until the Elapsed handler marks the state
 * elapsed. The next call then returns true and moves back to the unstarted state, so the call
 * after that begins a fresh delay. Reset returns to the unstarted state and stops a running timer.
 */
using System.Timers;

#pragma warning disable 4014

namespace RvtDwgAddon
{
    internal class DelayedTaskExecutionTimer
    {
        enum State { kNotStarted, kStarted, kElapsed };
        State _curTimerState;

        void Init(double minDelay)
        {
            // With AutoReset false the timer fires once per Start; minDelay is in milliseconds and
            // defaults to 5000.
            _timer.AutoReset = false;
            _timer.Interval = minDelay;
            _timer.Elapsed += new ElapsedEventHandler(TimerElapsed);
        }

        void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            _curTimerState = State.kElapsed;
        }

        Timer _timer = new Timer();
        internal DelayedTaskExecutionTimer(double minDelay = 5000)
        {
            Init(minDelay);
        }

        internal bool Process()
        {
            switch (_curTimerState)
            {
                case State.kNotStarted:
                    _curTimerState = State.kStarted;
                    _timer.Start();
                    // timeout is not elapsed.
                    return false;

                case State.kStarted:
                    // We are waiting..
                    return false;

                case State.kElapsed:
                    _curTimerState = State.kNotStarted;
                    _timer.Stop();
                    break;
                default:
                    break;
            }

            // make finalization, task should be executed.
            return true;
        }

        internal void Reset()
        {
            _curTimerState = State.kNotStarted;
            if (_timer.Enabled)
                _timer.Stop();
        }

    }
}
