/*
 * Builds and solves a square linear system in which each variable provider is both one equation
 * and one unknown. Provider i fills row i through a DataRow, writing a coefficient at the column
 * of each provider it refers to, plus a constant. GaussSolver then solves the system, and the same
 * DataRow, switched to read-only, gives each provider the solved values in AcceptResult. The
 * composition and solver are kept and reused while the provider count stays the same.
 */
using System;
using System.Collections;

namespace Special.Mathematics
{
	public class LinearComposer
	{
		private DataRow dataRow;
		private Composition composition;
		private VariableProviderCollection variableProviders = new VariableProviderCollection();
		private GaussSolver solver;

		public LinearComposer()
		{
			this.dataRow = new DataRow(this);
		}

		public VariableProviderCollection Variables
		{
			get
			{
				return this.variableProviders;
			}
		}

		public Composition Compose()
		{
			// A composition is rebuilt only when there is none or the provider count changed;
			// otherwise the same one is cleared and refilled.
			if (composition == null || composition.Capacity != variableProviders.Count)
			{
				composition = new Composition(variableProviders.Count);
			}

			dataRow.Composition = composition;
			composition.Clear();
			dataRow.ReadOnly = false;

			for (int capacity = this.variableProviders.Count, i = 0; i < capacity; i++)
			{
				// Example with providers A and B: while A is current, writing 2 for A, 1 for B and
				// 5 as Constant sets coefficients [0,0]=2 and [0,1]=1 and constant 5 in row 0.
				dataRow.CurrentProvider = this.variableProviders[i];
				this.variableProviders[i].FillRow(dataRow);
			}

			return composition;
		}

		public void Evaluate()
		{
			// The solver is rebuilt along with a new composition, or when it was not made for the
			// current one; otherwise the same solver runs again on the refilled one.
			if (solver == null || solver.CoeffsMatrix != composition.CoeffsMatrix || composition.Capacity != variableProviders.Count)
			{
				solver = new GaussSolver(this.Compose());
			}
			else
			{
				Compose();
			}

			solver.Evaluate();

			// From here the row's indexer returns solved values and rejects writes.
			dataRow.ReadOnly = true;

			for (int capacity = this.variableProviders.Count, i = 0; i < capacity; i++)
			{
				dataRow.CurrentProvider = this.variableProviders[i];
				this.variableProviders[i].AcceptResult(dataRow);
			}
		}


		/// <summary>
		/// Adapter handed to providers; it maps each provider to its index in the composer's
		/// collection, which is its row when current and its column when referred to.
		/// </summary>
		protected class DataRow : IDataRow
		{
			private LinearComposer composer;

			private Composition composition;
			private Hashtable variableToIndex;
			
			private int currentProviderIndex;
			private bool readOnly = false;
			

			public DataRow(LinearComposer composer)
			{
				this.composer = composer;
			}


			public Composition Composition
			{
				get
				{
					return composition;
				}
				set
				{
					this.composition = value;
					// The variable-to-index cache belongs to one Compose run and is dropped with
					// it, since providers may have been replaced or reordered since.
					this.variableToIndex = new Hashtable(this.composition.Capacity);
				}
			}

			public bool ReadOnly
			{
				get
				{
					return readOnly;
				}
				set
				{
					readOnly = value;
				}
			}

			public IVariableProvider CurrentProvider
			{
				get
				{
					return this.composer.variableProviders[this.currentProviderIndex];
				}
				set
				{
					this.currentProviderIndex = this.GetVariableIndex(value);
				}
			}

			
			/// <summary>
			/// Looks up the index with IndexOf once per provider per composition and caches it,
			/// keyed by the provider object.
			/// </summary>
			protected int GetVariableIndex(IVariableProvider variable)
			{
				object index = this.variableToIndex[variable];
				if (index != null)
				{
					return (int)index;
				}

				index = this.composer.variableProviders.IndexOf(variable);

				this.variableToIndex.Add(variable, index);

				return (int)index;
			}
			

			#region IDataRow members

			double IDataRow.this[IVariableProvider variable]
			{
				// Once read-only, in AcceptResult, the row gives the solved values.
				get
				{
					if (this.readOnly)
					{
						return this.composer.solver.Values[GetVariableIndex(variable)];
					}
					return this.composition.CoeffsMatrix[this.currentProviderIndex, GetVariableIndex(variable)];
				}
				set
				{
					if (this.readOnly)
					{
						throw new NotSupportedException("cannot write to read-only object");
					}

					this.composition.CoeffsMatrix[this.currentProviderIndex, GetVariableIndex(variable)] = value;
				}
			}
			
			double IDataRow.Constant
			{
				get
				{
					return this.composition.ConstantColumn[this.currentProviderIndex];
				}
				set
				{
					this.composition.ConstantColumn[this.currentProviderIndex] = value;
				}
			}

			#endregion

		}
	}
}
