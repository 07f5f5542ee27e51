using System;
using System.Windows.Threading;

namespace Miravia.Application {
    /// <summary>
    /// One timer per instance, so calls on the same instance cancel each other's pending action.
    /// </summary>
    public class DebounceDispatcher {
        public DebounceDispatcher() {
            timer = null;
        }

        /// <summary>
        /// Starts a year back so the first Throttle call never finds a timeout still running.
        /// </summary>
        private DateTime timerStarted { get; set; } = DateTime.UtcNow.AddYears(-1);

        private DispatcherTimer timer;

        public void Debounce(int interval, Action<object> action, object param = null, DispatcherPriority priority = DispatcherPriority.ApplicationIdle, Dispatcher disp = null) {
            // kill pending timer and pending ticks
            timer?.Stop();
            timer = null;

            // Without an explicit dispatcher the timer runs on the calling thread's dispatcher.
            if (disp == null) {
                disp = Dispatcher.CurrentDispatcher;
            }

            // timer is recreated for each event and effectively
            // resets the timeout. Action only fires after timeout has fully
            // elapsed without other events firing in between
            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), priority,
                (s, e) => {
                    // A tick can still arrive after the timer was replaced or stopped; the null
                    // check drops it.
                    if (timer == null) {
                        return;
                    }

                    timer?.Stop();
                    // Cleared before the action runs, so each timer fires the action at most once.
                    timer = null;
                    action.Invoke(param);
                }
                , disp);

            timer.Start();
        }

        /// <summary>
        /// Unlike Debounce, this shortens the wait by the time elapsed since the previous call.
        /// </summary>
        public void Throttle(int interval, Action<object> action, object param = null,
            DispatcherPriority priority = DispatcherPriority.ApplicationIdle, Dispatcher disp = null) {
            // kill pending timer and pending ticks
            timer?.Stop();
            timer = null;

            if (disp == null) {
                disp = Dispatcher.CurrentDispatcher;
            }

            // if timeout is not up yet - adjust of timeout to fire with remaining time
            DateTime now = DateTime.UtcNow;
            // Example: interval 500 ms, previous call 200 ms ago, so the new timer waits 300 ms.
            if (now.Subtract(timerStarted).TotalMilliseconds < interval) {
                interval -= (int)(now.Subtract(timerStarted)).TotalMilliseconds;
            }

            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), priority,
                (s, e) => {
                    if (timer == null) {
                        return;
                    }

                    timer?.Stop();
                    timer = null;
                    action.Invoke(param);
                }
                , disp);

            timer.Start();
            // Recorded after starting, so the next call measures from this call.
            timerStarted = now;
        }
    }
}
