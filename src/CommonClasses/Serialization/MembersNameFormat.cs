namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Says whether a member is written under its own name or under its declaring type's name
	/// and its own, which keeps apart fields of the same name in a base and a derived class.
	/// </summary>
	public enum MembersNameFormat
	{
		ShortName,
		IncludeTypeName
	}
}
