/*
 * A step handle for a GaussSolver run. It passes NextStep and the progress and completion queries
 * to the solver, raises Done when the solver completes, and raises Aborted when Abort is called.
 * The solver listens to Aborted to reset itself.
 */
using System;

namespace Special.Mathematics {

	public class GaussStepper : IEvaluationStepper {

		private GaussSolver gaussSolver;

		public GaussStepper(GaussSolver gaussSolver) {
			if (gaussSolver == null) {
				throw new ArgumentNullException("gaussSolver");
			}
			this.gaussSolver = gaussSolver;
		}

		public GaussSolver Solver {
			get {
				return gaussSolver;
			}
		}

		#region Events
		public event EventHandler Done;

		protected virtual void OnDone() {
			if (Done != null) {
				Done(this, EventArgs.Empty);
			}
		}

		internal void OnEvaluationCompleteInternal() {
			OnDone();
		}

		public event EventHandler Aborted;

		protected virtual void OnAborted() {
			if (Aborted != null) {
				Aborted(this, EventArgs.Empty);
			}
		}
		#endregion
		                                   
		#region IEvaluationStepper Members

		public void Abort() {
			OnAborted();
		}

		public bool IsDone {
			get {
				return !gaussSolver.Buzy;
			}
		}

		public int CurrentStep {
			get {
				return gaussSolver.CurrentStep;
			}
		}

		/// <summary>
		/// Matches the solver's passes: n-1 reordering steps, n(n-1)/2 elimination steps and n
		/// substitution steps, so n = 3 gives 2 + 3 + 3 = 8.
		/// </summary>
		public int PredictedStepsCount {
			get {
				int n = gaussSolver.CoeffsMatrix.Height;
				int reodering = n - 1;
				int directPass = n * (n - 1) / 2;
				int reversePass = n;
				return reodering + directPass + reversePass;
			}
		}

		public void NextStep() {
			gaussSolver.DoNextStep();
		}

		#endregion
	}
}
