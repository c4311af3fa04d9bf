using System;
using Special.CommonClasses;
using Xunit;

namespace Special.Tests
{
	public class CommonTests
	{
		[Fact]
		public void ArgumentExceptionsTakeTheirMessagesFromTheResources()
		{
			Assert.StartsWith("The parameter cannot be an empty string or null.", new ArgumentEmptyStringException("word").Message);
			Assert.StartsWith("Value should be of System.Int32 type.", new ArgumentTypeException(typeof(int), "x").Message);
			ArgumentArrayNullItemException e = Assert.Throws<ArgumentArrayNullItemException>(
				() => new PerfomanceTest("Sort", new Action(Sort), null));
			Assert.StartsWith("Array cannot contain null items.", e.Message);
		}

		[Fact]
		public void PerfomanceTestReportsEachMethod()
		{
			PerfomanceTest test = new PerfomanceTest("Sort", new Action(Sort), new Action(Reverse));
			test.TestLoops = 1000;
			PerfomanceTestReport report = test.RunTest();

			Assert.Equal("Sort (1 run)", report.Title);
			Assert.Equal(2, report.TestEntries.Count);
			Assert.Equal("Sort", report.TestEntries[0].Name);
			Assert.Equal("Reverse", report.TestEntries[1].Name);
			Assert.True(report.TestEntries[0].ElapsedTime >= 0 && report.TestEntries[1].ElapsedTime >= 0);
			Assert.Contains("Sort", report.GetFormattedString());
			Assert.Contains("Reverse", report.GetFormattedString());
		}

		private int[] numbers = { 3, 1, 2 };

		private void Sort()
		{
			Array.Sort(numbers);
		}

		private void Reverse()
		{
			Array.Reverse(numbers);
		}
	}
}
