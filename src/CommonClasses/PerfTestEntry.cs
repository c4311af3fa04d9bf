/*
 * Immutable record of one timed measurement: a name, the moment it started and a non-negative
 * elapsed time. The shorter constructors default the name to "Default Test" and, when no start is
 * given, back-date the start from now by the elapsed time read as seconds.
 */
using System;

namespace Special.CommonClasses
{
	public class PerfTestEntry
	{
		private string name;
		private DateTime startTime;
		private double elapsedTime;
		
		public PerfTestEntry(string name, DateTime startTime, double elapsedTime)
		{
			if (name == null) throw new ArgumentNullException("name");
			if (elapsedTime < 0) throw new ArgumentOutOfRangeException("elapsedTime", "value cannot be < 0.");

			this.name = name;
			this.startTime = startTime;
			this.elapsedTime = elapsedTime;
		}

		public PerfTestEntry(DateTime startTime, float elapsedTime) : this("Default Test", startTime, elapsedTime)
		{
		}
		
		/// <summary>
		/// Example: elapsedTime 2.5 gives a start time 2.5 seconds before the moment of
		/// construction.
		/// </summary>
		public PerfTestEntry(string name, float elapsedTime) : this(name, DateTime.Now - TimeSpan.FromSeconds(elapsedTime), elapsedTime)
		{
		}
		
		public PerfTestEntry(float elapsedTime) : this("Default Test", DateTime.Now - TimeSpan.FromSeconds(elapsedTime), elapsedTime)
		{
		}


		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public DateTime StartTime
		{
			get
			{
				return this.startTime;
			}
		}

		public double ElapsedTime
		{
			get
			{
				return this.elapsedTime;
			}
		}

		public override string ToString()
		{
			return "{\"" + this.name + "\";StartTime=" + this.startTime + ";ElapsedTime=" + this.elapsedTime + "}";
		}
	}
}
