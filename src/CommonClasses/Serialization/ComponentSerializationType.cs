namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Says which members of a component are written: its fields or its public read-write
	/// properties.
	/// </summary>
	public enum ComponentSerializationType
	{
		ByFields,
		ByProperties
	}
}
