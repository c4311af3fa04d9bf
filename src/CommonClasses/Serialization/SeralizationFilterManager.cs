namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Summary description for SeralizationFilterManager.
	/// </summary>
	public class SeralizationFilterManager : ISerializationFilter
	{
		private SerializationFilterCollection filters = new SerializationFilterCollection();

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		public SeralizationFilterManager()
		{
		}

		/// <summary>
		/// Returns a collection of filters this filer manager contains.
		/// </summary>
		public SerializationFilterCollection Filters
		{
			get {return filters;}
		}

		public bool ShouldSerialize(object component)
		{
			// A component is kept only if every filter agrees, and the first refusal ends the
			// loop. With no filters everything is serialized.
			for (int i = 0; i < filters.Count; i++)
			{
				if (filters[i].ShouldSerialize(component) == false)
					return false;
			}
			return true;
		}
	}
}
