using System.Collections;

namespace Special.DataServices.Accessing
{
	/// <summary>
	/// Summary description for IPathWalker.
	/// </summary>
	public interface IPathWalker: IEnumerable
	{
		/// <summary>
		/// The path this walker steps through; it also enumerates its elements.
		/// </summary>
		string Path{get;}
		string GetNextElement();
	}
}
