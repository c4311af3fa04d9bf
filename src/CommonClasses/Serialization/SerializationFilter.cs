using System;

namespace Special.CommonClasses.Serialization
{
	#region SerializationFilter

	/// <summary>
	/// Provides implementation of a basic serialization filter
	/// </summary>
	public class SerializationFilter : ISerializationFilter
	{
		/// <summary>
		/// These are the objects to exclude. Order doesn't matter; any match excludes.
		/// </summary>
		private object[] dontSerializeThis;

		/// <summary>
		/// Initializes a new instance of this class using the specified
		/// object that should be filtered during serialization
		/// </summary>
		/// <param name="dontSerializeThis"></param>
		public SerializationFilter(params object[] dontSerializeThis)
		{
			// Called with no arguments, the array is empty and every object passes.
			this.dontSerializeThis = dontSerializeThis;
		}

		/// <summary>
		/// Indicates whether given object should or shouldnt be serialized
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		public virtual bool ShouldSerialize(object component)
		{
			foreach (object obj in dontSerializeThis)
			{
				// Whether two objects count as the same is decided by ObjectOperations.Equals, not
				// by this class.
				if (ObjectOperations.Equals(component, obj))
					return false;
			}
			return true;
		}
	}
	#endregion
}
