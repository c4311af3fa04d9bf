using System;
using System.Collections;
using Special.Collections;

namespace Special.CommonClasses.TransactionServices
{
	/// <summary>
	/// Specifies the transaction container in which
	/// you can put any amount of other transactions.
	/// </summary>
	public class TransactionGroup : TransactionBase
	{
		/// <summary>
		/// List of transactions.
		/// </summary>
		protected TransactionCollection transactions;

		/// <summary>
		/// Initializes a new instance of this class
		/// </summary>
		/// <param name="transactions">Transactions to execute.</param>
		public TransactionGroup(TransactionCollection transactions)
		{
			if (transactions == null)
				throw new ArgumentNullException("transactions");
			// The collection is held by reference, so later changes to it change what Execute
			// runs.
			this.transactions = transactions;
		}
        
		/// <summary>
		/// Initializes a new instance of this class
		/// </summary>
		/// <param name="transactions">Transactions to execute.</param>
		public TransactionGroup(ITransaction[] transactions)
		{
			if (transactions == null)
				throw new ArgumentNullException("transactions");
			// The array is wrapped in a new collection, and the group then uses that collection.
			this.transactions = new TransactionCollection(transactions);
		}

		/// <summary>
		/// Initializes a new instance of this service.
		/// </summary>
		public TransactionGroup() : this(new TransactionCollection())
		{}

		/// <summary>
		/// Gets a list of transaction to execute.
		/// </summary>
		public TransactionCollection Transactions
		{
			get {return transactions;}
		}

		/// <summary>
		/// Executes contained transactions.
		/// </summary>
		public override void Execute()
		{
			// Transactions run in collection order. An exception stops the loop, and transactions
			// already run are not undone here.
			foreach (ITransaction tran in transactions)
				tran.Execute();
		}

		/// <summary>
		/// Gets the antipode of the current object.
		/// </summary>
		/// <returns>The antipode of this object.</returns>
		public override ITransaction GetAntipode()
		{
			TransactionCollection col = new TransactionCollection();
			// Antipodes are built from the current contents in reverse order, so the last
			// transaction is undone first.
			foreach (ITransaction tran in transactions)
				((IList)col).Insert(0, tran.GetAntipode());
			// The result is itself a group, so nested groups produce nested antipodes.
			return new TransactionGroup(col);
		}
	}
}
