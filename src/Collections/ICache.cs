using System.Collections;

namespace Special.Collections
{
	/// <summary>
	/// Keeps objects under a key made of one or several parts. An instance may be dropped by the
	/// cache at any time, so a lookup can give null.
	/// </summary>
	public interface ICache : ICollection
	{
		void Add (object instance, params object[] key);
		void Add (object instance, object key);
		void Remove (params object[] key);
		void Remove (object key);
		bool Contains (params object[] key);
		bool Contains (object key);
		object this [params object[] key] {get;}
		object this [object key] {get;}
	}
}
