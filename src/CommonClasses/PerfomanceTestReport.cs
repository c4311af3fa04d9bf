/*
 * A titled list of PerfTestEntry results, as filled in by PerfomanceTest.RunTest, that can be
 * rendered as a plain-text table.
 */
using System;
using System.Text;

namespace Special.CommonClasses
{
	public class PerfomanceTestReport
	{
		private string title;
		private PerfTestEntryCollection testEntries;

		public PerfomanceTestReport(string title, PerfTestEntry[] testEntries)
		{
			if (title == null) throw new ArgumentNullException("title");
			this.title = title;
			this.testEntries = new PerfTestEntryCollection(testEntries);
		}

		/// <summary>
		/// A null entry array leaves the list empty, since PerfTestEntryCollection skips it.
		/// </summary>
		public PerfomanceTestReport(string title) : this(title, null)
		{
		}
		
		public string Title
		{
			get
			{
				return this.title;
			}
		}

		public PerfTestEntryCollection TestEntries
		{
			get
			{
				return this.testEntries;
			}
		}

		public string GetFormattedString()
		{
			StringBuilder stringBuilder = new StringBuilder(title);
			stringBuilder.Append(Environment.NewLine);
			stringBuilder.Append(Environment.NewLine);
			// Names are left-aligned in 20 characters and times right-aligned in 10; a longer name
			// widens its own line and shifts that time to the right.
			stringBuilder.AppendFormat("{0,-20}{1,10}", "Name", "ElapsedTime");
			stringBuilder.Append(Environment.NewLine);

			foreach(PerfTestEntry testEntry in this.testEntries)
			{
				stringBuilder.AppendFormat("{0,-20}{1,10}", testEntry.Name, testEntry.ElapsedTime.ToString());
				stringBuilder.Append(Environment.NewLine);
			}

			return stringBuilder.ToString();
		}
	}
}
