using System.Timers;

namespace Special.Collections
{
	public class AutoCache : Cache
	{
		/// <summary>
		/// Milliseconds, so two minutes.
		/// </summary>
		public const double DefaultTimerInterval = 120000;

		private Timer timer;

		public AutoCache (double timerInterval) : base()
		{
			timer = new Timer (timerInterval);

			timer.Elapsed += new ElapsedEventHandler (timer_Elapsed);
			timer.Start ();
		}

		public AutoCache () : this (DefaultTimerInterval)
		{
		}

		public bool SweepEnabled
		{
			get
			{
				return timer.Enabled;
			}
			set
			{
				lock (this)
				{
					timer.Enabled = value;
				}
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread. The timer is off during the sweep, so ticks cannot
		/// overlap. A tick that waited while SweepEnabled was turned off does nothing.
		/// </summary>
		private void timer_Elapsed (object sender, System.Timers.ElapsedEventArgs e)
		{
			lock (this)
			{
				if (!timer.Enabled) return;
				timer.Enabled = false;
				RemoveDeadObjects ();
				timer.Enabled = true;
			}
		}
	}
}
