using System;
using Special.Collections;

namespace Special.DataServices
{
	/// <summary>
	/// Filtered view over a folder's FolderItemCollection that exposes only the Folder items.
	/// </summary>
	[Serializable]
	public class FolderCollection : CollectionView
	{
		public FolderCollection(FolderItemCollection items) : base(items)
		{
		}

		protected FolderItemCollection Items
		{
			get
			{
				return Collection as FolderItemCollection;
			}
		}

		/// <summary>
		/// Determine if a item in the wrapped collection can be visible.
		/// </summary>
		/// <param name="value">The item to test for visibility.</param>
		/// <returns>
		/// True to make item visible, false if item hidden.
		/// </returns>
		protected override bool IsItemVisible(object value)
		{
			return value is Folder;
		}


		/// <summary>
		/// Generaly done after base.OnValidate, allows to modify item before insert in collection.
		/// </summary>
		/// <param name="value">The item to append.</param>
		protected override void SetItemProperties(object value)
		{
			// Rejects anything that is not a Folder, including null, before it reaches the wrapped
			// collection.
			if (!(value is Folder))
			{
				throw new ArgumentException(this.GetType().ToString() + 
					" cannot contain '" +
					(value == null ? "<null>" : value.ToString()) +
					"'. It can only contain objects of Special.DataServices.Folder type");
			}
			base.SetItemProperties(value);
		}

		public int Add(Folder folder)
		{
			return List.Add(folder);
		}
		public bool Contains(Folder folder)
		{
			return List.Contains(folder);
		}
		/// <summary>
		/// Goes through the wrapped collection's string indexer, so a bracketed path to a nested
		/// folder also counts.
		/// </summary>
		public bool Contains(string folderName)
		{
			return Items[folderName] is Folder;
		}
		public int IndexOf(Folder folder)
		{
			return List.IndexOf(folder);
		}
		public void Remove(Folder folder)
		{
			List.Remove(folder);
		}
		public Folder this[int index]
		{
			get
			{
				return List[index] as Folder;
			}
		}
		public Folder this[string name]
		{
			get
			{
				return Items[name] as Folder;
			}
		}
	}
}
