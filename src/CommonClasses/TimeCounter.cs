using System.Diagnostics;

namespace Special.CommonClasses
{
	/// <summary>
	/// Measures one interval at a time. Start begins a new interval, Stop ends it, and ElapsedTime
	/// gives the last interval in seconds.
	/// </summary>
	public class TimeCounter
	{
		private Stopwatch stopwatch = new Stopwatch();

		public TimeCounter()
		{
		}

		public void Start()
		{
			stopwatch.Reset();
			stopwatch.Start();
		}

		public void Stop()
		{
			stopwatch.Stop();
		}

		public double ElapsedTime
		{
			get
			{
				return stopwatch.Elapsed.TotalSeconds;
			}
		}
	}
}
