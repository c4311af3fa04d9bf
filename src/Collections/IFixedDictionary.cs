using System.Collections;

namespace Special.Collections
{
	/// <summary>
	/// A dictionary that callers can only read.
	/// </summary>
	public interface IFixedDictionary : ICollection
	{
		object this [object key] {get;}
		ICollection Keys {get;}
		ICollection Values {get;}
	}
}
