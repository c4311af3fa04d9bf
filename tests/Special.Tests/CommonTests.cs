/*
 * Unit tests for shared helpers: argument exceptions with resource messages, a timing harness that
 * runs named delegates and reports each one, Unicode range and culture detection, an exception
 * handler whose subscribers can mark errors handled, small value helpers, and transaction groups
 * that are undone through their antipodes. The transaction tests share a mutable Counter between
 * two transaction kinds, so the order in which a group runs its members decides the result.
 */
using System;
using System.Collections;
using System.Globalization;
using Special.CommonClasses;
using Special.CommonClasses.TransactionServices;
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
			// A null among the delegates is caught when the test is constructed, before any run.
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

			// The title pairs the test name with a run count of one, even though 1000 loops are
			// set, so the count does not follow TestLoops.
			Assert.Equal("Sort (1 run)", report.Title);
			Assert.Equal(2, report.TestEntries.Count);
			Assert.Equal("Sort", report.TestEntries[0].Name);
			Assert.Equal("Reverse", report.TestEntries[1].Name);
			// Timings vary from run to run, so only non-negative values are checked.
			Assert.True(report.TestEntries[0].ElapsedTime >= 0 && report.TestEntries[1].ElapsedTime >= 0);
			Assert.Contains("Sort", report.GetFormattedString());
			Assert.Contains("Reverse", report.GetFormattedString());

			// A delegate that throws ends the run, and the next one may start.
			PerfomanceTest failing = new PerfomanceTest("Fail", new Action(Fail));
			// A throwing delegate's exception is expected to propagate out of RunTest to the
			// caller.
			Assert.ThrowsAny<Exception>(() => failing.RunTest());
			Assert.False(failing.TestInProcess);
			// The assignment is only expected to succeed here because the failed run already
			// ended.
			failing.TestLoops = 1;
		}

		private void Fail()
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Sort and Reverse both change this one array, so its contents after many loops are
		/// irrelevant; only the reported names and times are checked.
		/// </summary>
		private int[] numbers = { 3, 1, 2 };

		private void Sort()
		{
			Array.Sort(numbers);
		}

		private void Reverse()
		{
			Array.Reverse(numbers);
		}

		[Fact]
		public void UnicodeTellsRangesCulturesAndVowels()
		{
			Assert.Equal(UnicodeCharactersRange.Cyrillic, Unicode.GetCharacterRange("Привет"));
			// A leading digit and space make the string report ASCII even though Cyrillic letters
			// follow.
			Assert.Equal(UnicodeCharactersRange.ASCII, Unicode.GetCharacterRange("1 Привет"));
			Assert.Equal("ru-RU", Unicode.GetClosestCulture("Привет").Name);
			// Text with no matching range falls back to the invariant culture.
			Assert.Equal(CultureInfo.InvariantCulture, Unicode.GetClosestCulture("Hello"));
			Assert.True(Unicode.IsOpenLetter('а'));
			Assert.False(Unicode.IsOpenLetter('б'));
		}

		[Fact]
		public void ExceptionHandlerRethrowsUnlessHandled()
		{
			ExceptionHandler handler = new ExceptionHandler();
			InvalidOperationException error = new InvalidOperationException("x");
			// With no subscribers the very same exception instance is rethrown.
			Assert.Same(error, Assert.Throws<InvalidOperationException>(() => handler.HandleException(error)));

			handler.ExceptionThown += delegate(object sender, ExceptionEventArgs e) { };
			// A subscriber that leaves Handled false does not stop the rethrow.
			Assert.Throws<InvalidOperationException>(() => handler.HandleException(error));

			handler.ExceptionThown += delegate(object sender, ExceptionEventArgs e) { e.Handled = true; };
			// Now two subscribers are attached and the second sets Handled, so nothing is thrown.
			handler.HandleException(error);
		}

		private class TwoFields
		{
			public int Count = 0;
			public double Weight = 0;
		}

		[Fact]
		public void SmallHelpers()
		{
			// 15 lies outside the bounds 10 and 0, which are given high first, so the result is
			// the bound 10.
			Assert.Equal(10, Int.Trim(15, 10, 0));
			// A boxed int and a boxed long with the same value are not equal.
			Assert.False(ObjectOperations.Equals(1, 1L));
			Assert.True(ObjectOperations.Equals(null, null));
			Assert.True(StringOperations.IsEmpty(""));
			Assert.False(StringOperations.IsEmpty(" "));
			// 12 is the int's 4 bytes plus the double's 8 bytes, with no padding counted.
			Assert.Equal(12, TypeOperations.SizeOf(typeof(TwoFields)));
		}

		private class Counter
		{
			public double X;
		}

		/// <summary>
		/// Adds a fixed amount; its antipode adds the negated amount.
		/// </summary>
		private class Add : TransactionBase
		{
			private Counter counter;
			private double amount;

			public Add(Counter counter, double amount)
			{
				this.counter = counter;
				this.amount = amount;
			}

			public override void Execute()
			{
				counter.X += amount;
			}

			public override ITransaction GetAntipode()
			{
				return new Add(counter, -amount);
			}
		}

		/// <summary>
		/// Multiplies by a factor; its antipode multiplies by the reciprocal.
		/// </summary>
		private class Multiply : TransactionBase
		{
			private Counter counter;
			private double factor;

			public Multiply(Counter counter, double factor)
			{
				this.counter = counter;
				this.factor = factor;
			}

			public override void Execute()
			{
				counter.X *= factor;
			}

			public override ITransaction GetAntipode()
			{
				return new Multiply(counter, 1 / factor);
			}
		}

		[Fact]
		public void TransactionGroupIsUndoneByItsAntipode()
		{
			Counter counter = new Counter();
			counter.X = 3;
			// Worked: starting at 3, Add then Multiply gives (3 + 1) * 2 = 8.
			TransactionGroup group = new TransactionGroup(new ITransaction[] { new Add(counter, 1), new Multiply(counter, 2) });

			group.Execute();
			Assert.Equal(8, counter.X);
			// The antipode must undo in reverse order: 8 / 2 = 4, then 4 - 1 = 3. Undoing in
			// forward order would give (8 - 1) / 2 = 3.5.
			group.GetAntipode().Execute();
			Assert.Equal(3, counter.X);

			// The transaction list, used through the non-generic IList, rejects an item that is
			// not a transaction.
			Assert.Throws<ArgumentException>(() => ((IList) group.Transactions).Add("not a transaction"));
		}
	}
}
