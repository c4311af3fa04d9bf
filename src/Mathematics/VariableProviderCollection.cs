/*
 * Ordered list of IVariableProvider items; LinearComposer uses this order as its row and column
 * order. Add, Remove and the setter lock on the collection, while reads do not.
 */
using System;
using Special.Collections;

namespace Special.Mathematics
{
	public class VariableProviderCollection: TypedCollection
	{
		public VariableProviderCollection()
		{
		}


		#region TypedCollection override

		protected override Type ItemType
		{
			get
			{
				return typeof(IVariableProvider);
			}
		}
		
		#endregion

		public int Add(IVariableProvider variableProvider)
		{
			int result;

			lock(this)
			{
				result = this.List.Add(variableProvider);
			}

			return result;
		}
		
		/// <summary>
		/// Adds each provider through Add, taking the lock once per item, so a change from another
		/// thread can fall between them; a null array throws.
		/// </summary>
		public void AddRegion(IVariableProvider[] variableProviders)
		{
			foreach(IVariableProvider variableProvider in variableProviders)
			{
				this.Add(variableProvider);
			}
		}

		public bool Contains(IVariableProvider variableProvider)
		{
			return this.List.Contains(variableProvider);
		}
		
		public int IndexOf(IVariableProvider variableProvider)
		{
			return this.List.IndexOf(variableProvider);
		}
		
		public void Remove(IVariableProvider variableProvider)
		{
			lock(this)
			{
				this.List.Remove(variableProvider);
			}
		}

		
		public IVariableProvider this[int index]
		{
			get
			{
				return this.List[index] as IVariableProvider;
			}
			set
			{
				lock(this)
				{
					this.List[index] = value;
				}
			}
		}
	}
}
