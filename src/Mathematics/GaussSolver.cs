/*
 * Solves a linear system by Gaussian elimination run one step at a time. EvaluateAsync arms a
 * state machine and returns one GaussStepper that is reused across runs. Each NextStep on it calls
 * DoNextStep, which on the first step validates the inputs and sets up the cursors. After that it
 * advances one of three passes: choosing pivots, clearing one row pair, or solving one unknown
 * backwards. The given coefficients and constants are rewritten in place, and the results go to
 * Values.
 */
using System;

namespace Special.Mathematics {

	public class GaussSolver : IEvaluator {

		private enum EvaluationPass {
			Reodering, Direct, Reverse, AllDone
		}

		#region Fields

		private IMatrix coeffsMatrix;

		private IColumn constantColumn;

		private IColumn values;


		/// <summary>
		/// When idle, currentPass is AllDone, and Buzy is derived from it; currentStep counts the
		/// steps completed since EvaluateAsync.
		/// </summary>
		int currentStep = 0;
		EvaluationPass currentPass = EvaluationPass.AllDone;
		GaussStepper currentStepper;

		int currentReoderingRowIndex;

		/// <summary>
		/// In the direct pass the subtrahend row holds the current pivot, and the minuend row is
		/// the row being cleared below it.
		/// </summary>
		int subtrahendRowIndex;
		int minuendRowIndex;

		int subtrahendRowLimit;
		int minuendRowLimit;

		int reversePassRowIndex;

		#endregion

		#region Constructors

		public GaussSolver(IMatrix coeffsMatrix, IColumn constantColumn) {
			this.coeffsMatrix = coeffsMatrix;
			this.constantColumn = constantColumn;
			AssertNumbersColumn(constantColumn);
		}

		public GaussSolver(Composition composition) {
			this.coeffsMatrix = composition.CoeffsMatrix;
			this.constantColumn = composition.ConstantColumn;
			AssertNumbersColumn(constantColumn);
		}
		#endregion

		#region Properties

		public IMatrix CoeffsMatrix {
			get {
				return coeffsMatrix;
			}
			// Changing an input is refused while a run is in progress, and assigning the same
			// reference does nothing. Column heights are checked again when a run starts.
			set {
				if (coeffsMatrix != value) {
					AssertEvaluationInProgress();
					coeffsMatrix = value;
				}
			}
		}

		public IColumn ConstantColumn {
			get {
				return constantColumn;
			}
			set {
				if (constantColumn != value) {
					AssertEvaluationInProgress();
					AssertNumbersColumn(value);
					constantColumn = value;
				}
			}
		}

		public IColumn Values {
			get {
				return values;
			}
		}

		/// <summary>
		/// Synchronous run. An exception for a singular matrix aborts the run and propagates to the
		/// caller.
		/// </summary>
		public void Evaluate() {
			// A step that throws leaves the solver busy until Abort is called, so the catch aborts
			// before rethrowing, which lets a later run start.
			IEvaluationStepper evaluationStepper = EvaluateAsync(); 

			try {
				while (!evaluationStepper.IsDone) {
					evaluationStepper.NextStep();
				}
			}
			catch {
				evaluationStepper.Abort();
				throw;
			}
		}

		public IEvaluationStepper EvaluateAsync() {

			if (Buzy) {
				throw new NotSupportedException(
					"cannot restart solve during evaluation process"
				);
			}

			// The stepper and its Aborted subscription are created once and reused for every run.
			if (currentStepper == null) {
				currentStepper = new GaussStepper(this);
				currentStepper.Aborted += new EventHandler(gaussStepper_Aborted);
			}

			currentStep = 0;
			currentPass = EvaluationPass.Reodering;

			return currentStepper;
		}


		#endregion

		#region Internal Processing

		public bool Buzy {
			get {
                return (currentPass != EvaluationPass.AllDone);  
			}
		}

		IEvaluationStepper IEvaluator.Evaluate() {
			return EvaluateAsync();
		}
		#endregion

		#region Events

		protected virtual void OnAborted() {
			currentPass = EvaluationPass.AllDone;
			currentStep = 0;
		}
	
		private void gaussStepper_Aborted(object sender, EventArgs e) {
			if (sender.Equals(currentStepper)) {
				OnAborted();
			}
		}

		#endregion

		#region Auxilary Functions

		private void AssertNumbersColumn(IColumn column) {
			if (column != null && coeffsMatrix != null && coeffsMatrix.Height != column.Height) {
				throw new ArithmeticException(
					"Number of rows in CoeffsMatrix & NumbersColumn should be equal"
				);
			}
		}

		private void AssertMatrixes() {
			if (coeffsMatrix == null) {
				throw new ArgumentNullException("coeffsMatrix");
			}

			if (constantColumn == null) {
				throw new ArgumentNullException("numbersColumn");
			}

			AssertNumbersColumn(constantColumn);
		}

		private void AssertEvaluationInProgress() {
			if (Buzy) {
				throw new NotSupportedException(
					"cannot change conditions during evaluation process"
				);
			}
		}
		#endregion


		internal int CurrentStep {
			get {
				return currentStep;
			}
		}

		internal void DoNextStep() { 

			if (currentPass == EvaluationPass.AllDone) {
				return;
			}
                    
			// Step 0 validates the inputs again and allocates a fresh Values column, replacing the
			// column from any earlier run.
			if (currentStep == 0) {
				PrepareEvaluation();
			}

			switch (currentPass) {
				case EvaluationPass.Reodering:
					DoReoderingPassStep();
					break;

				case EvaluationPass.Direct:
					DoDirectPassStep();
					break;
					
				case EvaluationPass.Reverse:
					DoReversePassStep();
					break;
			}

			currentStep++;
		}

		private void PrepareEvaluation() {   
      
			AssertMatrixes();

			this.values = new Matrix(coeffsMatrix.Height, 1).Columns[0];
			this.currentReoderingRowIndex = 0;

			subtrahendRowIndex = 0;
			subtrahendRowLimit = coeffsMatrix.Height - 1;

			minuendRowIndex = 1;
			minuendRowLimit = coeffsMatrix.Height;
   
			reversePassRowIndex = coeffsMatrix.Height - 1; 
		}

		private void DoReoderingPassStep() {
			SwapUpAppropriateRow(currentReoderingRowIndex);

			// Columns 0 to n-2 each get a non-zero pivot, one column per step, so n = 3 takes two
			// steps.
			if (++currentReoderingRowIndex == coeffsMatrix.Height - 1) {
				currentPass = EvaluationPass.Direct;
			}
		}


		/// <summary>
		/// Swaps the row that GetAppropriateRowIndex picks for this column up into the row of the
		/// same index, together with its constant.
		/// </summary>
		private void SwapUpAppropriateRow(int rowIndex) {
			int i = GetAppropriateRowIndex(rowIndex);
			if (rowIndex != i) {
				coeffsMatrix.Modifier.SwapRows(rowIndex, i);
				double constant = constantColumn[rowIndex];
				constantColumn[rowIndex] = constantColumn[i];
				constantColumn[i] = constant;
			}
		}

		/// <summary>
		/// When every candidate is zero, the row stays where it is, and the zero pivot is caught in
		/// the direct pass. The direct pass calls it again for a pivot that elimination made zero.
		/// </summary>
		private int GetAppropriateRowIndex(int column) {
			int index = column;
			while (coeffsMatrix[index, column] == 0.0) {
				if (++index == coeffsMatrix.Height) {
					return column;
				}
			}

			return index;
		}

		private void DoDirectPassStep() {

			double mult;
			IRow subtrahendRow = coeffsMatrix.Rows[subtrahendRowIndex];

			// Elimination can leave a zero pivot: a lower row with a non-zero entry is swapped up.
			SwapUpAppropriateRow(subtrahendRowIndex);

			if (subtrahendRow[subtrahendRowIndex] == 0.0) {
				OnMatrixIsSingular();
			}

			// The pivot row is scaled so its pivot is 1; after the first pair for this pivot it
			// already is, so later steps skip the scaling.
			if (subtrahendRow[subtrahendRowIndex] != 1.0) {
				mult = 1.0 / subtrahendRow[subtrahendRowIndex];
				subtrahendRow.Modifier.Multiply(mult);
				constantColumn[subtrahendRowIndex] *= mult;
			}

			IRow minuendRow = coeffsMatrix.Rows[minuendRowIndex];
			// The minuend row is scaled so its entry in the pivot column is 1, then the pivot row
			// is subtracted, leaving 0 there, and the constants go through the same operations.
			// For example, pivot row [2 4 | 6] becomes [1 2 | 3], and minuend [3 1 | 5] becomes [0
			// -5/3 | -4/3].
			if (minuendRow[subtrahendRowIndex] != 0.0) {
				mult = 1.0 / minuendRow[subtrahendRowIndex];
				minuendRow.Modifier.Multiply(mult);
				minuendRow.Modifier.Substract(subtrahendRow);
				constantColumn[minuendRowIndex] *= mult;
				constantColumn[minuendRowIndex] -= constantColumn[subtrahendRowIndex];
			}
                    
			// Each pivot is paired with every lower row before the next pivot starts, so n = 3
			// gives (0,1), (0,2), (1,2). The pivot index stops before n-1, so the last row is
			// never scaled.
			if (++minuendRowIndex == minuendRowLimit) {
				if (++subtrahendRowIndex == subtrahendRowLimit) {
					currentPass = EvaluationPass.Reverse;
					return;
				}

				minuendRowIndex = subtrahendRowIndex + 1;
			}
		}

		private void DoReversePassStep() { 
			// Pivots are read rather than assumed to be 1, because the last row is never
			// normalized. In the example, row 1 gives (-4/3)/(-5/3) = 0.8, and then row 0 gives 3
			// - 2·0.8 = 1.4.
			double denominator = coeffsMatrix[reversePassRowIndex, reversePassRowIndex];
			if (denominator == 0.0) {
				OnMatrixIsSingular();
			}
			double numerator = constantColumn[reversePassRowIndex];
			for (int column = reversePassRowIndex + 1; column < coeffsMatrix.Height; column++) {
				numerator -= coeffsMatrix[reversePassRowIndex, column] * values[column];
			}
			double value = numerator / denominator;

			values[reversePassRowIndex] = value;
			if (--reversePassRowIndex == -1) {
				// Completion sets AllDone and raises the stepper's Done event from inside this
				// last step.
				OnEvaluationComplete();
			}
		}

		protected void OnEvaluationComplete() {
			currentPass = EvaluationPass.AllDone;
			currentStepper.OnEvaluationCompleteInternal();
		}

		protected void OnMatrixIsSingular() {
			throw new ArgumentException("coefficient matrix is singular");
		}
	}
}
