/*
 * Null and the zero-length string count as empty; a string of spaces does not.
 */
namespace Special.CommonClasses
{
	using System;
	
	public sealed class StringOperations
	{
		private StringOperations()
		{
		}
		
		public static bool IsEmpty(String str)
		{
			return str == null || String.Empty.Equals(str);
		}
	}
}
