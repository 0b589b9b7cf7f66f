// Stand-in for the Windows Runtime (the UWP host): Windows.System.Threading.ThreadPoolTimer over
// System.Threading.Timer. As in Windows, a timer runs until it is cancelled (or, once, has elapsed)
// whether or not the caller keeps it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Windows.System.Threading
{
    public delegate void TimerElapsedHandler(ThreadPoolTimer timer);

    public sealed class ThreadPoolTimer
    {
        private static readonly HashSet<ThreadPoolTimer> _running = new HashSet<ThreadPoolTimer>();
        private readonly Timer _timer;
        private readonly TimerElapsedHandler _handler;

        private ThreadPoolTimer(TimerElapsedHandler handler, TimeSpan delay, TimeSpan period)
        {
            _handler = handler;
            Delay = delay;
            Period = period;
            lock (_running)
            {
                _running.Add(this);
            }
            _timer = new Timer(Elapsed, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            _timer.Change(period == TimeSpan.Zero ? delay : period, period == TimeSpan.Zero ? Timeout.InfiniteTimeSpan : period);
        }

        public TimeSpan Delay { get; }

        public TimeSpan Period { get; }

        public static ThreadPoolTimer CreateTimer(TimerElapsedHandler handler, TimeSpan delay)
        {
            return new ThreadPoolTimer(handler, delay, TimeSpan.Zero);
        }

        public static ThreadPoolTimer CreatePeriodicTimer(TimerElapsedHandler handler, TimeSpan period)
        {
            return new ThreadPoolTimer(handler, TimeSpan.Zero, period);
        }

        public void Cancel()
        {
            _timer.Dispose();
            lock (_running)
            {
                _running.Remove(this);
            }
        }

        private void Elapsed(object state)
        {
            if (Period == TimeSpan.Zero)
            {
                Cancel();
            }
            _handler(this);
        }
    }
}
