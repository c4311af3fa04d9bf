/*
 * Extends System.Collections.DictionaryBase with public Keys and Values taken from its inner
 * dictionary, which the base class exposes only through the IDictionary interface.
 */
namespace Special.Collections
{
	public class DictionaryBase : System.Collections.DictionaryBase
	{
		#region *** Конструкторы ***

		public DictionaryBase() : base()
		{
		}

		#endregion

		#region *** Открытые свойства ***

		public System.Collections.ICollection Keys
		{
			get
			{
				return Dictionary.Keys;
			}
		}

		public System.Collections.ICollection Values
		{
			get
			{
				return Dictionary.Values;
			}
		}

		#endregion
	}
}
