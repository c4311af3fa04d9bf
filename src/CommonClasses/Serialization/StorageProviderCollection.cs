/*
 * Typed list of storage providers. The string indexer asks each provider, in insertion order,
 * whether it can parse the reference and returns the first that can, or null; a provider that
 * throws, as FileStorageProvider does on an empty reference, ends the search.
 */
using System;

using Special.CommonClasses;

namespace Special.CommonClasses.Serialization
{
	public class StorageProviderCollection: Special.Collections.TypedCollection
	{
		public StorageProviderCollection()
		{
		}
		protected override Type ItemType
		{
			get
			{
				return typeof(IStorageProvider);
			}
		}
		public int Add(IStorageProvider storageProvider)
		{
			return List.Add(storageProvider);
		}
		public bool Contains(IStorageProvider storageProvider)
		{
			return List.Contains(storageProvider);
		}
		public void Remove(IStorageProvider storageProvider)
		{
			List.Remove(storageProvider);
		}
		public IStorageProvider this[string storageReferenceName]
		{
			get
			{
				foreach(IStorageProvider provider in this)
				{
					if(provider.CanParseReference(storageReferenceName))
					{
						return provider;
					}
				}
				return null;
			}
		}
	}
}
