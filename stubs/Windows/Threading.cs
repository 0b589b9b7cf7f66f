// Stand-in for the Windows Runtime (the UWP host): Windows.System.Threading.ThreadPoolTimer over
// System.Threading.Timer. As in Windows, a periodic timer runs until it is cancelled, whether or not
// the caller keeps it.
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

        private ThreadPoolTimer(TimerElapsedHandler handler, TimeSpan period)
        {
            _handler = handler;
            lock (_running)
            {
                _running.Add(this);
            }
            _timer = new Timer(Elapsed, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            _timer.Change(period, period);
        }

        public static ThreadPoolTimer CreatePeriodicTimer(TimerElapsedHandler handler, TimeSpan period)
        {
            return new ThreadPoolTimer(handler, period);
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
            _handler(this);
        }
    }
}
