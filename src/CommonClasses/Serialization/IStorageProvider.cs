namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Finds the data storage that a storage reference such as "file://store.bin" names.
	/// </summary>
	public interface IStorageProvider
	{
		bool CanParseReference(string storageReferenceName);
		IDataStorage GetStorage(string storageReferenceName);
	}
}
