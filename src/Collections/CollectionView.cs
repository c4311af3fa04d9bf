/*
 * Presents an IList through a filter. Derived classes override IsItemVisible to hide items, and
 * SetItemProperties to adjust an item stored through the indexer. Nothing is cached, so Count,
 * indexing and enumeration all rescan the underlying list. View positions are mapped to list
 * positions by GetRealIndex and back by GetRelativeIndex. Writes go to the underlying list, and
 * Clear removes only the visible items.
 */
using System;
using System.Collections;

namespace Special.Collections
{
	[Serializable]
	public class CollectionView : IList
	{
		private class CollectionViewEnumerator : IEnumerator
		{
			private CollectionView view;
			private IEnumerator enumerator;

			public CollectionViewEnumerator (CollectionView view)
			{
				if ( view == null )
					throw new ArgumentNullException ("view");

				this.view = view;
				enumerator = ((IEnumerable) this.view.collection).GetEnumerator ();
				Reset ();
			}

			public void Reset()
			{
				enumerator.Reset ();
			}

			public bool MoveNext()
			{
				while ( enumerator.MoveNext () )
					if ( view.IsItemVisible (enumerator.Current) )
						return true;
				
				return false;
			}

			public object Current
			{
				get
				{
					return enumerator.Current;
				}
			}
		}

		private IList collection;

		public CollectionView (IList collection)
		{
			if ( collection == null )
				throw new ArgumentNullException ("collection");

			this.collection = collection;
		}

		protected IList Collection
		{
			get
			{
				return collection;
			}
		}

		protected virtual bool IsItemVisible (object value)
		{
			return true;
		}

		protected virtual void SetItemProperties (object value)
		{
		}

		protected IList List
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Counts visible items until the index-th one is reached. For the list a, b, c with b
		/// hidden, index 1 counts a as 0, skips b, counts c as 1 and returns 2. Returns -1 when
		/// fewer than index + 1 items are visible.
		/// </summary>
		protected int GetRealIndex (int index)
		{
			// Count all visible item
			int realIndex = -1;
			for (int i=0; i<collection.Count; i++)
			{
				if ( IsItemVisible (collection [i]) )
					realIndex++;

				if ( realIndex == index )
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Counts the visible items at list positions 0 through index and subtracts one. With b
		/// hidden in a, b, c, list position 2 gives view position 1.
		/// </summary>
		protected int GetRelativeIndex (int index)
		{
			int realIndex = -1;
			for (int i=0; i<=index; i++)
				if ( IsItemVisible (collection[i]) )
					realIndex++;

			return realIndex;
		}

		bool IList.IsFixedSize
		{
			get
			{
				return collection.IsFixedSize;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return collection.IsReadOnly;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return collection.IsSynchronized;
			}
		}

		public int Count
		{
			get
			{
				int count = 0;

				foreach (object item in collection)
					if ( IsItemVisible (item) )
						count++;
			
				return count;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return collection.SyncRoot;
			}
		}

		bool IList.Contains (object value)
		{
			if
			(
				collection.Contains (value)
				&&
				IsItemVisible (value)
			)
				return true;

			return false;
		}

		object IList.this[int index]
		{
			get
			{
				return collection [ GetRealIndex (index) ];
			}
			set
			{
				collection [ GetRealIndex (index) ] = value;
				SetItemProperties (value);
			}
		}

		int IList.IndexOf (object value)
		{
			// A hidden item has no view index.
			if ( ! collection.Contains (value) || ! IsItemVisible (value) )
				return -1;

			return GetRelativeIndex (collection.IndexOf (value));
		}

		int IList.Add (object value)
		{
			collection.Add (value);

			// The returned position is in the view, and it is -1 when the new item is hidden.
			return List.IndexOf (value);
		}

		/// <summary>
		/// Inserting at the view's count appends to the list.
		/// </summary>
		void IList.Insert (int index, object value)
		{
			// Any other index inserts before the list position of the visible item that is now at
			// that view position.
			collection.Insert (index == Count ? collection.Count : GetRealIndex (index), value);
		}

		void IList.Remove (object value)
		{
			collection.Remove (value);
		}

		public void RemoveAt (int index)
		{
			collection.RemoveAt (GetRealIndex (index));
		}

		public void Clear()
		{
			// invisible items will not be deleted
			int count = collection.Count;

			for (int i=0; i<count; i++)
				if ( IsItemVisible (collection[i]) )
				{
					// Stepping i back revisits the slot that the next item has moved into, and
					// lowering count matches the shorter list.
					collection.RemoveAt (i--);
					count--;
				}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			int count = Count;

			for (int i=0; i<count; i++)
				array.SetValue (List [i], index+i);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new CollectionViewEnumerator (this);
		}
	}
}
