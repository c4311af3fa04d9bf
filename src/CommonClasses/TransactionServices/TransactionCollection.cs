/*
 * Holds ITransaction objects in order. TransactionGroup runs them in that order and builds its
 * reverse-order antipode from them.
 */
using System;
using Special.Collections;

namespace Special.CommonClasses.TransactionServices
{
	/// <summary>
	/// Specifies a collection of transaction objects
	/// </summary>
	public class TransactionCollection : TypedCollection
	{
		public TransactionCollection(ITransaction[] transactions) : base(transactions)
		{}

		public TransactionCollection()
		{}

		/// <summary>
		/// Names ITransaction as the item type for the TypedCollection base.
		/// </summary>
		protected override Type ItemType
		{
			get {return typeof(ITransaction);}
		}

		public int Add(ITransaction transaction)
		{
			return List.Add(transaction);
		}

		public void Remove(ITransaction transaction)
		{
			List.Remove(transaction);
		}

		public bool Contains(ITransaction transaction)
		{
			return List.Contains(transaction);
		}

		public int IndexOf(ITransaction transaction)
		{
			return List.IndexOf(transaction);
		}
	}
}
