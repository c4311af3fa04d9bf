/*
 * Names a resource as a storage reference plus a resource name, parsed from "storage:resource"
 * strings, and loads it through StorageServices. The storage is looked up on first use and cached;
 * a missing storage throws because the lookup asks for exceptions. The loaded Resource is cached
 * too, so LoadResource keeps returning the same instance until ReloadResource fetches it again.
 */
using System;

using Special.CommonClasses;

namespace Special.CommonClasses.Serialization
{
	public class ResourceReference
	{
		public ResourceReference(string storageReferenceName, string resourceName)
		{
			this.storageReferenceName = storageReferenceName;
			this.resourceName = resourceName;
		}
		public string ResourceName
		{
			get
			{
				return resourceName;
			}
		}
		public string StorageReferenceName
		{
			get
			{
				return storageReferenceName;
			}
		}
		public virtual Type ResourceType
		{
			get
			{
				return typeof(object);
			}
		}
		public IDataStorage DataStorage
		{
			get
			{
				if(dataStorage == null)
				{
					dataStorage = StorageServices.GetDataStorage(storageReferenceName, true);
				}
				return dataStorage;
			}
		}
		
		public Resource LoadResource(ISerializationProvider serializationProvider)
		{
			if(resource == null)
			{
				return ReloadResource(serializationProvider);
			}
			return resource;
		}
		public Resource ReloadResource(ISerializationProvider serializationProvider)
		{
			resource = DataStorage.GetResource(resourceName, serializationProvider);
			return resource;
		}

		public static ResourceReference Parse(string resourceReferenceString)
		{
			if(StringOperations.IsEmpty(resourceReferenceString))
			{
				throw new ArgumentException("resourceReferenceString is empty", "resourceReferenceString");
			}
			int pos = resourceReferenceString.LastIndexOf(":");
			if(pos == -1)
			{
				throw new ArgumentException("Unknown format of reference name", "resourceReferenceString");
			}

			string dataStorageReference = resourceReferenceString.Substring(0, pos);
			string resourceName = resourceReferenceString.Substring(pos+1, resourceReferenceString.Length - pos - 1);

			return new ResourceReference(dataStorageReference, resourceName);
		}
		/// <summary>
		/// Lets a string be used wherever a ResourceReference is expected; an empty string or one
		/// without a colon throws during the conversion.
		/// </summary>
		public static implicit operator ResourceReference(string resourceReferenceString)
		{
			return Parse(resourceReferenceString);
		}
		private string resourceName;
		private string storageReferenceName;
		private IDataStorage dataStorage;
		private Resource resource;
	}
}
