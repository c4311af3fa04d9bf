/*
 * Typed list of FileResource entries with lookup by name. The string indexer scans in order and
 * returns the first entry whose name is exactly equal (case-sensitive), or null; Contains(string)
 * relies on it.
 */
using System;

namespace Special.CommonClasses.Serialization
{
	public class FileResourceCollection: Special.Collections.TypedCollection
	{
		public FileResourceCollection()
		{
		}
		protected override Type ItemType
		{
			get
			{
				return typeof(FileResource);
			}
		}
		/// <summary>
		/// Duplicate names are not checked here; FileDataStorage removes an existing entry before
		/// adding.
		/// </summary>
		public int Add(FileResource fileResource)
		{
			return List.Add(fileResource);
		}
		public bool Contains(FileResource fileResource)
		{
			return List.Contains(fileResource);
		}
		public bool Contains(string resourceName)
		{
			return (this[resourceName] != null);
		}
		public void Remove(FileResource fileResource)
		{
			List.Remove(fileResource);
		}
		public FileResource this[string resourceName]
		{
			get
			{
				foreach(FileResource resource in this)
				{
					if(resource.Name == resourceName)
					{
						return resource;
					}
				}
				return null;
			}
		}
	}
}
