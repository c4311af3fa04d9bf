/*
 * Splits a path at every dot once, in the constructor, and hands out the segments one by one
 * through GetNextElement, which returns null after the last one. Enumeration reads the same
 * segments without moving that position. Empty segments are kept, so 'a..b' yields 'a', '', 'b'.
 */
using System;
using System.Collections;

using Special.CommonClasses;

namespace Special.DataServices.Accessing
{
	public class DottedPathWalker : IPathWalker, IEnumerable
	{
		private string path;
		private string[] pathElements;
		private int index;

		public DottedPathWalker (string path)
		{
			if ( StringOperations.IsEmpty (path) )
				throw new ArgumentEmptyStringException ("path");

			this.path = path;
			pathElements = this.path.Split ('.');
			index = 0;
		}

		public string Path
		{
			get
			{
				return path;
			}
		}

		public string GetNextElement()
		{
			if ( index >= pathElements.Length )
				return null;

			return pathElements[index++];
		}

		public IEnumerator GetEnumerator()
		{
			return pathElements.GetEnumerator();
		}
	}
}
