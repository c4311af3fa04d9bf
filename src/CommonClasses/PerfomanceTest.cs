/*
 * Times a set of parameterless delegates. Each delegate is invoked TestLoops times per lap through
 * DynamicInvoke. From that time is subtracted the time of the same number of calls to an empty
 * method, static or instance to match the delegate. Every lap measures both baselines afresh and
 * then each delegate in turn, adding one PerfTestEntry per delegate to a new report. The
 * testInProcess flag stops a second run from starting, and the settings from changing, while a run
 * is going.
 */
using System;
using System.Threading;

using Special.Collections;

namespace Special.CommonClasses
{
	public class PerfomanceTest
	{
		public const int DefaultTestLoops = 100000;
		public const int DefaultTestLaps = 1;
		

		private Delegate[] delegates;

		private string name;
		private int runsDone;
		private bool testInProcess;
		private int testLoops = DefaultTestLoops;
		private int testLaps = DefaultTestLaps;



		/// <summary>
		/// Items are checked for null here; each is later called by DynamicInvoke with no
		/// arguments, so it must take none.
		/// </summary>
		public PerfomanceTest(string name, params Delegate[] delegates)
		{
			if (name == null) throw new ArgumentNullException("name");
			if (delegates == null) throw new ArgumentNullException("delegates");

			foreach(object o in delegates)
			{
				if (o == null)
				{
					throw new ArgumentArrayNullItemException("delegates");
				}
			}
			
			this.name = name;
			this.delegates = delegates;
		}

		public Delegate[] Delegates
		{
			get
			{
				// Hands out a copy, so writing into the returned array does not change the
				// delegates the test runs.
				return ((Delegate[])this.delegates.Clone());
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public int RunsDone
		{
			get
			{
				return this.runsDone;
			}
		}

		public int TestLoops
		{
			get
			{
				return this.testLoops;
			}
			set
			{
				if (this.testInProcess) throw new InvalidOperationException("Cannot change properties while processing test.");
				this.testLoops = value;
			}
		}

		public int TestLaps
		{
			get
			{
				return this.testLaps;
			}
			set
			{
				if (this.testInProcess) throw new InvalidOperationException("Cannot change properties while processing test.");
				this.testLaps = value;
			}
		}

		public bool TestInProcess
		{
			get
			{
				return this.testInProcess;
			}
		}

		public PerfomanceTestReport RunTest()
		{
			// The run number in the title comes from runsDone, which this overload alone advances;
			// the first call gives "name (1 run)".
			return RunTest(this.name + " (" + (++this.runsDone) + " run)");
		}

		public PerfomanceTestReport RunTest(string reportTitle)
		{
			if (this.testInProcess) throw new InvalidOperationException("Test is already processing.");
			this.testInProcess = true;
			// The flag is reset however the run ends, so a delegate that throws does not block
			// later runs.
			try
			{
				PerfomanceTestReport result = new PerfomanceTestReport(reportTitle);

				ThreadStart emptyMethod = new ThreadStart(this.EmptyMethod);
				ThreadStart staticEmptyMethod = new ThreadStart(StaticEmptyMethod);

				// Each baseline is called once untimed before the laps, so the cost of a first
				// call does not fall into the timed loops.
				emptyMethod.DynamicInvoke(null);
				staticEmptyMethod.DynamicInvoke(null);
			
				for (int i = 0; i < this.testLaps; i++)
				{
					TimeCounter counter = new TimeCounter();
			
					Int32 loop;

					// EmptyMethod test
					counter.Start();

					for (loop = 0; loop < this.testLoops; loop++)
					{
						emptyMethod.DynamicInvoke(null);
					}

					counter.Stop();

					double emptyMethodTime = counter.ElapsedTime;


					counter.Start();

					// StaticEmptyMethod test
					for (loop = 0; loop < this.testLoops; loop++)
					{
						staticEmptyMethod.DynamicInvoke(null);
					}

					counter.Stop();

					double staticMethodTime = counter.ElapsedTime;


					foreach(Delegate method in this.delegates)
					{
						DateTime startTime = DateTime.Now;
						counter.Start();

						// method test
						for (loop = 0; loop < this.testLoops; loop++)
						{
							method.DynamicInvoke(null);
						}

						counter.Stop();

						string methodName = method.Method.Name;

						if (this.testLaps > 1)
						{
							methodName = String.Format("{0} (lap {1})", methodName, i);
						}

						double totalTime;

						// A delegate with no Target is static and is compared with the static
						// baseline, others with the instance one. Example: 0.30 measured minus a
						// 0.05 baseline records 0.25, and a result under the baseline is recorded
						// as 0.
						if (method.Target == null)
						{
							totalTime = counter.ElapsedTime - staticMethodTime;
						}
						else
						{
							totalTime = counter.ElapsedTime - emptyMethodTime;
						}

						if (totalTime < 0) totalTime = 0;

						result.TestEntries.Add( new PerfTestEntry(methodName, startTime, totalTime) );
					}
				}

				return result;
			}
			finally
			{
				this.testInProcess = false;
			}
		}

		void EmptyMethod()
		{
		}

		static void StaticEmptyMethod()
		{
		}
	}
}
