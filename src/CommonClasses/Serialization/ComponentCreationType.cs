namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Says how a component is created on deserialization. Default follows the serialization
	/// type: ByFields creates it uninitialized, ByProperties through its constructor.
	/// </summary>
	public enum ComponentCreationType
	{
		Default,
		CreateUninitialized,
		CreateByConstructor
	}
}
