/*
 * Process-wide registry, filled by the static constructor with the file provider and one search
 * path. GetDataStorage picks the first provider that accepts the reference and asks it for the
 * storage. With throwException false, a missing provider or a failing lookup yields null instead
 * of an exception.
 */
using System;
using System.Collections.Specialized;

namespace Special.CommonClasses.Serialization
{
	public class StorageServices
	{
		public static StorageProviderCollection StorageProviders
		{
			get
			{
				return availableStorageProviders;
			}
		}
		static StorageServices()
		{
			availableStorageProviders = new StorageProviderCollection();
			filePaths = new StringCollection();

			StorageProviders.Add(new FileStorageProvider());
			// The current directory is read once, at first use of the class, so later directory
			// changes do not alter this entry.
			FilePaths.Add(System.IO.Directory.GetCurrentDirectory());
		}

		public static StringCollection FilePaths
		{
			get
			{
				return filePaths;
			}
		}
		public static IDataStorage GetDataStorage(string storageReferenceName, bool throwException)
		{
			IStorageProvider provider = availableStorageProviders[storageReferenceName];
			if(provider == null)
			{
				if(throwException)
				{
					throw new ArgumentException(string.Format("Cannot find data storage : {0}", storageReferenceName));
				}
				return null;
			}
			try
			{
				return provider.GetStorage(storageReferenceName);
			}
			catch(Exception exception)
			{
				if(throwException)
				{
					throw exception;
				}
				return null;
			}
		}
		
		private static StorageProviderCollection availableStorageProviders;
		private static StringCollection filePaths;
	}
}
