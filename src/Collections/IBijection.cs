using System.Collections;

namespace Special.Collections
{
	/// <summary>
	/// A dictionary whose values are unique too, so a pair can be found and removed from either
	/// side.
	/// </summary>
	public interface IBijection : IDictionary
	{
		bool ContainsKey (object key);
		bool ContainsValue (object value);
		void RemoveByKey (object key);
		void RemoveByValue (object value);
	}
}
