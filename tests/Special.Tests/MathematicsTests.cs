/*
 * Unit tests for Gaussian elimination and matrix views. GaussSolver solves at once with Evaluate
 * or one step at a time through the stepper from EvaluateAsync, and stays busy until it finishes
 * or is aborted. LinearComposer builds a system from IVariableProvider objects, each filling its
 * own row and reading back its own value. Matrix rows and columns are live views over one shared
 * storage.
 */
using System;
using System.Collections;
using Special.Mathematics;
using Xunit;

namespace Special.Tests
{
	public class MathematicsTests
	{
		private static GaussSolver SolverFor(double[,] a, double[,] b)
		{
			// The right-hand side is the single column of a one-column matrix.
			return new GaussSolver(new Matrix(a), new Matrix(b).Columns[0]);
		}

		private static GaussSolver ThreeByThree()
		{
			// The system has the solution 2, 3, -1; for example, 2*2 + 3 - (-1) = 8 in the first
			// row.
			return SolverFor(new double[,] { { 2, 1, -1 }, { -3, -1, 2 }, { -2, 1, 2 } }, new double[,] { { 8 }, { -11 }, { -3 } });
		}

		private static void AssertValues(IColumn values, params double[] expected)
		{
			Assert.Equal(expected.Length, values.Height);
			for (int i = 0; i < expected.Length; i++)
			{
				// Values are compared to 9 decimal places to allow for rounding.
				Assert.Equal(expected[i], values[i], 9);
			}
		}

		[Fact]
		public void EvaluateSolvesAtOnce()
		{
			GaussSolver solver = ThreeByThree();
			solver.Evaluate();
			AssertValues(solver.Values, 2, 3, -1);

			// The first pivot is zero, so the rows are swapped; y = 2 and x = 3 give the values 3,
			// 2.
			GaussSolver reordered = SolverFor(new double[,] { { 0, 1 }, { 1, 0 } }, new double[,] { { 2 }, { 3 } });
			reordered.Evaluate();
			AssertValues(reordered.Values, 3, 2);

			ArgumentException e = Assert.Throws<ArgumentException>(
				() => SolverFor(new double[,] { { 1, 2 }, { 2, 4 } }, new double[,] { { 1 }, { 2 } }).Evaluate());
			Assert.Equal("coefficient matrix is singular", e.Message);

			// Elimination leaves a zero on the second diagonal place: a lower row is swapped up.
			GaussSolver zeroPivot = SolverFor(new double[,] { { 1, 1, 1 }, { 1, 1, 2 }, { 1, 2, 1 } }, new double[,] { { 6 }, { 9 }, { 8 } });
			zeroPivot.Evaluate();
			AssertValues(zeroPivot.Values, 1, 2, 3);
		}

		[Fact]
		public void EvaluateAsyncSolvesStepByStep()
		{
			GaussSolver solver = ThreeByThree();
			IEvaluationStepper stepper = solver.EvaluateAsync();
			int done = 0;
			stepper.Done += delegate { done++; };
			Assert.Equal(8, stepper.PredictedStepsCount);
			// A second run while one is in progress is refused.
			Assert.Throws<NotSupportedException>(() => solver.EvaluateAsync());

			int steps = 0;
			while (!stepper.IsDone)
			{
				stepper.NextStep();
				steps++;
			}
			// The loop confirms exactly as many NextStep calls as were predicted, and Done fires
			// once.
			Assert.Equal(8, steps);
			Assert.Equal(1, done);
			AssertValues(solver.Values, 2, 3, -1);
		}

		[Fact]
		public void AbortMakesASolverLeftBusyBySingularMatrixIdle()
		{
			GaussSolver solver = SolverFor(new double[,] { { 1, 2 }, { 2, 4 } }, new double[,] { { 1 }, { 2 } });
			IEvaluationStepper stepper = solver.EvaluateAsync();
			// The stepper throws on a singular matrix and leaves the solver busy.
			Assert.Throws<ArgumentException>(() => { while (!stepper.IsDone) stepper.NextStep(); });
			Assert.True(solver.Buzy);

			// Abort is what returns the solver to idle after such a failure.
			stepper.Abort();
			Assert.False(solver.Buzy);

			// The synchronous run aborts by itself before the exception reaches the caller.
			Assert.Throws<ArgumentException>(() => solver.Evaluate());
			Assert.False(solver.Buzy);
		}

		/// <summary>
		/// Fills its row from the coefficient table, keyed by provider, plus a constant, and keeps
		/// the value solved for it; it can be told to write into the results to test that this is
		/// refused.
		/// </summary>
		private class Unknown : IVariableProvider
		{
			public Hashtable Coefficients = new Hashtable();
			public double Constant;
			public double Result;
			public bool WriteInAccept;

			public void FillRow(IDataRow dataRow)
			{
				foreach (DictionaryEntry entry in Coefficients)
				{
					dataRow[(IVariableProvider) entry.Key] = (double) entry.Value;
				}
				dataRow.Constant = Constant;
			}

			public void AcceptResult(IDataRow values)
			{
				Result = values[this];
				if (WriteInAccept)
				{
					values[this] = 0;
				}
			}
		}

		[Fact]
		public void LinearComposerSolvesThroughProviders()
		{
			Unknown x = new Unknown();
			Unknown y = new Unknown();
			// x's row is x + y = 3 and y's row is x - y = 1, so x = 2 and y = 1.
			x.Coefficients[x] = 1.0;
			x.Coefficients[y] = 1.0;
			x.Constant = 3;
			y.Coefficients[x] = 1.0;
			y.Coefficients[y] = -1.0;
			y.Constant = 1;
			LinearComposer composer = new LinearComposer();
			composer.Variables.Add(x);
			composer.Variables.Add(y);

			composer.Evaluate();
			Assert.Equal(2, x.Result, 9);
			Assert.Equal(1, y.Result, 9);

			// With x + y = 5, the next Evaluate refills the rows and gives x = 3 and y = 2.
			x.Constant = 5;
			composer.Evaluate();
			Assert.Equal(3, x.Result, 9);
			Assert.Equal(2, y.Result, 9);

			y.WriteInAccept = true;
			// Writing into the result row from AcceptResult is not supported.
			Assert.Throws<NotSupportedException>(() => composer.Evaluate());
			y.WriteInAccept = false;

			// Compose before the first Evaluate.
			composer = new LinearComposer();
			composer.Variables.Add(x);
			composer.Variables.Add(y);
			composer.Compose();
			composer.Evaluate();
			Assert.Equal(3, x.Result, 9);

			// The same count with another provider: y moves to row 0 and z takes row 1.
			Unknown z = new Unknown();
			y.Coefficients.Clear();
			y.Coefficients[y] = 1.0;
			y.Coefficients[z] = 1.0;
			y.Constant = 5;
			z.Coefficients[y] = 1.0;
			z.Coefficients[z] = -1.0;
			z.Constant = 1;
			composer.Variables.Remove(x);
			composer.Variables.Add(z);
			composer.Evaluate();
			Assert.Equal(3, y.Result, 9);
			Assert.Equal(2, z.Result, 9);
		}

		[Fact]
		public void MatrixViewsShareStorage()
		{
			Matrix matrix = new Matrix(new double[,] { { 1, 2, 3 }, { 4, 5, 6 } });
			IVector row = matrix.Rows[1];
			// Writing through a row view changes the shared storage, which the column view and the
			// jagged copy then show.
			row[2] = 9;
			Assert.Equal(9, matrix.Columns[2][1]);
			Assert.Equal(9, matrix.ToJaggedArray()[1][2]);

			matrix.SwapRows(0, 1);
			Assert.Equal(new double[] { 4, 5, 9 }, matrix.ToJaggedArray()[0]);
			Assert.Equal(new double[] { 1, 2, 3 }, matrix.ToJaggedArray()[1]);
			// Only rows 0 and 1 exist.
			Assert.Throws<ArgumentOutOfRangeException>(() => matrix.SwapRows(0, 2));

			IVector first = matrix.Rows[0];
			first.Modifier.Add(matrix.Rows[1]);
			// Worked: (4, 5, 9) + (1, 2, 3) = (5, 7, 12).
			Assert.Equal(new double[] { 5, 7, 12 }, matrix.ToJaggedArray()[0]);
			first.Modifier.Substract(matrix.Rows[1]);
			// Subtracting restores (4, 5, 9), and doubling gives (8, 10, 18).
			first.Modifier.Multiply(2);
			Assert.Equal(new double[] { 8, 10, 18 }, matrix.ToJaggedArray()[0]);
			// A column cannot be added to a row.
			Assert.Throws<ArgumentException>(() => first.Modifier.Add(matrix.Columns[0]));
		}
	}
}
