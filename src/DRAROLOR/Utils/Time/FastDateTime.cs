using System;
using System.Diagnostics;

namespace com.lordazo.DRAROLOR.Utils.Time
{
	/// <summary>
	/// The current local time taken from a running stopwatch added to the time it was started,
	/// which is cheaper to read than DateTime.Now.
	/// </summary>
	public static class FastDateTime
	{
		private static readonly DateTime startTime = DateTime.Now;
		private static readonly Stopwatch stopwatch = Stopwatch.StartNew();

		public static DateTime Now
		{
			get { return startTime.AddTicks(stopwatch.Elapsed.Ticks); }
		}
	}
}
