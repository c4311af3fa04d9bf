namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Says whether SerializationTypeInfo.MembersList names the members to write or the ones to
	/// leave out.
	/// </summary>
	public enum MembersListUsage
	{
		IncludeMembers,
		ExcludeMembers
	}
}
