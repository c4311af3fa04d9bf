namespace Special.CommonClasses.TransactionServices
{
	/// <summary>
	/// Represents a basic transaction. All transaction 
	/// have to inherit this class
	/// </summary>
	public abstract class TransactionBase : ITransaction
	{
		/// <summary>
		/// GetAntipode returns a transaction whose Execute undoes this one's Execute.
		/// </summary>
		public abstract ITransaction GetAntipode();
		public abstract void Execute();
	}
}
