/*
 * Resolves storage references that begin with FileDataStorage.Prefix: the prefix is stripped, and
 * the rest is looked up under each directory of StorageServices.FilePaths in order, the first
 * existing file winning.
 */
using System;
using System.IO;

using Special.CommonClasses;

namespace Special.CommonClasses.Serialization
{
	public class FileStorageProvider: IStorageProvider
	{
		public FileStorageProvider()
		{
		}
		protected string CutPrefix(string storageReferenceName)
		{
			int pos = storageReferenceName.IndexOf(FileDataStorage.Prefix) + FileDataStorage.Prefix.Length;
			return storageReferenceName.Substring(pos, storageReferenceName.Length - pos);
		}
		public bool CanParseReference(string storageReferenceName)
		{
			if(StringOperations.IsEmpty(storageReferenceName))
			{
				throw new ArgumentException("storageReferenceName is empty", "storageReferenceName");
			}

			return (storageReferenceName.StartsWith(FileDataStorage.Prefix));
		}

		public IDataStorage GetStorage(string storageReferenceName)
		{
			if(!CanParseReference(storageReferenceName))
			{
				throw new ArgumentException("Cannot provide data storage - unknown reference name", "storageReferenceName");
			}

			string tempRef = CutPrefix(storageReferenceName);
			foreach(string path in StorageServices.FilePaths)
			{
				// Path.Combine returns tempRef unchanged when it is rooted, so an absolute path is
				// checked as is.
				string newRef = Path.Combine(path, tempRef);
				if(File.Exists(newRef))
				{
					return new FileDataStorage(newRef);
				}
			}
			// When no directory holds the file this throws; no file is ever created here.
			throw new ArgumentException(string.Format("Cannot find data storage '{0}'", storageReferenceName));
		}
	}
}
