/*
 * Holds one named resource as the raw bytes of its serialized object; an empty name (by
 * StringOperations.IsEmpty) or null data throws.
 */
using System;

using Special.CommonClasses;

namespace Special.CommonClasses.Serialization
{
	public class FileResource
	{
		public FileResource(string name, byte[] data)
		{
			if(StringOperations.IsEmpty(name))
			{
				throw new ArgumentException("resource name is empty", "name");
			}
			if(data == null)
			{
				throw new ArgumentNullException("data");
			}
			this.name = name;
			this.data = data;
		}
		public string Name
		{
			get
			{
				return name;
			}
		}
		public byte[] Data
		{
			get
			{
				return data;
			}
		}
		private string name;
		private byte[] data;
	}
}
