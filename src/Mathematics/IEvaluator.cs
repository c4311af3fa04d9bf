/*
 * Evaluate returns an IEvaluationStepper, which the caller advances step by step.
 */
namespace Special.Mathematics
{
	public interface IEvaluator
	{
		IEvaluationStepper Evaluate();
		bool Buzy{get;}
	}
}
