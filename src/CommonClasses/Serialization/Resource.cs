/*
 * Couples a resource name with its loaded object, which may be null. Load builds a new Resource
 * named by the reference, holding the object the reference returns, possibly its cached one.
 */
using System;

using Special.CommonClasses;

namespace Special.CommonClasses.Serialization
{
	public class Resource
	{
		public Resource(string name, object resourceObject)
		{
			if(StringOperations.IsEmpty(name))
			{
				throw new ArgumentException("name is empty", "name");
			}
			this.name = name;
			this.resourceObject = resourceObject;
		}
		public string Name
		{
			get
			{
				return name;
			}
		}
		public object ResourceObject
		{
			get
			{
				return resourceObject;
			}
		}

		public static Resource Load(ResourceReference reference, ISerializationProvider serializationProvider)
		{
			object resObject = reference.LoadResource(serializationProvider).ResourceObject;
			return new Resource(reference.ResourceName, resObject);
		}
		private string name;
		private object resourceObject;
	}
}
