/*
 * Same values as CopyDirection, plus Both for both directions at once.
 */
namespace Special.DataServices.Binding
{
	public enum SyncDirection
	{
		None,
		FirstToSecond,
		SecondToFirst,
		Both
	}
}
