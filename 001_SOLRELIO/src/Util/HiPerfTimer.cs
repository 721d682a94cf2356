/*
 * Timeout timer on the high-resolution Stopwatch: Start(ms) arms it for the given number of
 * milliseconds (again from now when called again), and IsExpired tells whether that time has
 * passed since the last Start. A timer that was never started counts as expired.
 */
using System.Diagnostics;

namespace SOLRELIO.Util
{
    public class HiPerfTimer
    {
        private readonly Stopwatch _Stopwatch = new Stopwatch();
        private long _TimeoutMilliseconds;

        /// <summary>
        /// Arms the timer to expire after the given milliseconds.
        /// </summary>
        public void Start(int milliseconds)
        {
            _TimeoutMilliseconds = milliseconds;
            _Stopwatch.Restart();
        }

        /// <summary>
        /// True once the time given to Start has passed.
        /// </summary>
        public bool IsExpired
        {
            get { return !_Stopwatch.IsRunning || _Stopwatch.ElapsedMilliseconds >= _TimeoutMilliseconds; }
        }
    }
}
