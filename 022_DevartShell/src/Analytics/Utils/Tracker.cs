using System;
using System.Diagnostics;

namespace Devart.Shell.Analytics.Utils
{
    /// <summary>
    /// Generic class for counting time of actions via its Start and Stop methods.
    /// </summary>
    public sealed class Tracker
    {
		/// <summary>
		/// The stopwatch measures only the current interval; totals are gathered in summaryTime.
		/// </summary>
		private readonly Stopwatch stopwatch = new Stopwatch();
		private readonly Guid id = Guid.NewGuid();
		private TimeSpan summaryTime;
		private int startsCount;

		/// <summary>
        /// Creates tracker in stopped state.
		/// </summary>
		public Tracker()
		{
			
		}

        /// <summary>
        /// Starts tracking time for this instance, except tracking instance already tracks the time.
        /// </summary>
        public void Start()
        {
            if (!stopwatch.IsRunning)
            {
                // Restart, not Start, so each interval begins at zero and Stop adds only that
                // interval to the total.
                stopwatch.Restart();
                ++StartedTimes;
            }
        }

        /// <summary>
        /// Stops tracking time for this instance, except tracking instance is already stopped.
        /// </summary>
        /// <returns>Total time for all time intervals while this instance was in the tracking state.</returns>
        public TimeSpan Stop()
        {
            // Calling Stop twice adds nothing the second time and just returns the running total.
            if (stopwatch.IsRunning)
            {
                stopwatch.Stop();
                // For example intervals of 2 s and 3 s give a returned total of 5 s, while
                // StartedTimes is 2.
                summaryTime += stopwatch.Elapsed;
            }

            return summaryTime;        
        }

        /// <summary>
        /// Gets total tracker starts count.
        /// </summary>
        public int StartedTimes
        {
            get { return startsCount; }
            private set { startsCount = value; }
        }

        /// <summary>
        /// Gets tracker unique ID, tracker can be used to track time of the tasks with same type/names, so ID is used to distinguish between them.
        /// </summary>
        public Guid Id
        {
            get { return id; }
        }
    }
}
