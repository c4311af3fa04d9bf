using System;

namespace Special.CommonClasses.TransactionServices
{
	/// <summary>
	/// Provides a data about a transaction for TransactionExecute and TransactionExecuted events
	/// </summary>
	public class TransactionEventArgs : EventArgs
	{
		private ITransaction transaction;

		/// <summary>
		/// Creates a new instance of this class
		/// </summary>
		/// <param name="transaction"></param>
		public TransactionEventArgs(ITransaction transaction)
		{
			// Stored as given, with no null check, for TransactionExecute and TransactionExecuted
			// handlers.
			this.transaction = transaction;
		}

		/// <summary>
		/// Gets the current active transaction
		/// </summary>
		public ITransaction Transaction
		{
			get {return transaction;}
		}
	}
}
