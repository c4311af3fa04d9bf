namespace Special.DataServices.Binding
{
	/// <summary>
	/// Summary description for CopyDirection.
	/// </summary>
	public enum CopyDirection
	{
		/// <summary>
		/// Has no Both member, so a copy runs one way at most.
		/// </summary>
		None,
		FirstToSecond,
		SecondToFirst
	}
}
