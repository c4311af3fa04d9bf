/*
 * Exposes a fixed array of columns through the base collection's List and by position; the array
 * is kept by reference, not copied.
 */
using System;
using System.Collections;

using Special.Collections;

namespace Special.Mathematics {

	public class ColumnCollection : FixedCollection {

		private IColumn[] columns;


		public ColumnCollection(
			IColumn[] columns
		) {
			if (columns == null) {
				throw new ArgumentNullException("columns");
			}

			this.columns = columns;
		}


		protected override IList List {
			get {
				return columns;
			}
		}

		public IColumn this[int index] {
			get {
				return columns[index];
			}
		}
	}
}
