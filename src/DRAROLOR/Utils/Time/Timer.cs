using System;

namespace com.lordazo.DRAROLOR.Utils.Time
{
    /// <summary>
    /// A repeating timer in ticks, advanced by deltas the caller supplies.
    /// </summary>
    public class Timer
    {
        readonly long delayTicks;

        public Timer(TimeSpan delay)
        {
            delayTicks = delay.Ticks;
            Reset();
        }

        public long AccumulatedTicks
        {
            get;
            private set;
        }

        /// <summary>Check if the desired time has passed.</summary>
        /// <param name="deltaTicks">The elapsed time since last check.</param>
        public bool IsReached(long deltaTicks)
        {
            AccumulatedTicks += deltaTicks;
            if (AccumulatedTicks >= delayTicks)
            {
                // Subtracting keeps the overshoot. With a delay of 100, deltas 60 then 70 return
                // true and leave 30. A delta of several periods leaves enough for the following
                // calls to return true as well.
                AccumulatedTicks -= delayTicks;
                return true;
            }
            return false;
        }

        /// <summary>Resets the elapsed time.</summary>
        public void Reset()
        {
            AccumulatedTicks = 0;
        }
    }
}
