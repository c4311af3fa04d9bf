namespace Special.CommonClasses.TransactionServices
{
	/// <summary>
	/// A change that can be executed and undone: the antipode's Execute undoes this one's.
	/// </summary>
	public interface ITransaction
	{
		ITransaction GetAntipode();
		void Execute();
	}
}
