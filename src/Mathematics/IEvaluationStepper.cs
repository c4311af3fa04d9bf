/*
 * Step-by-step evaluation: callers call NextStep, read step counters, may Abort, and get Done or
 * Aborted events.
 */
using System;

namespace Special.Mathematics
{
	/// <summary>
	/// Summary description for IEvaluationStepper.
	/// </summary>
	public interface IEvaluationStepper
	{
		event EventHandler Done;
		event EventHandler Aborted;
		void Abort();
		bool IsDone{get;}
		int CurrentStep{get;}
		int PredictedStepsCount{get;}
		void NextStep();
	}
}
