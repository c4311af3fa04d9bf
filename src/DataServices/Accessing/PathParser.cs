/*
 * Turns a path string into an IPathWalker, by default a DottedPathWalker. GetPathElements gathers
 * the walker's segments into a string array, so 'a.b.c' gives 'a', 'b', 'c'. A shared instance
 * lives in DefaultPathParser, which refuses null. Both GetPathWalker overloads are virtual, and
 * the one taking a root ignores it unless overridden.
 */
using System;
using System.Collections;

using Special.CommonClasses;

namespace Special.DataServices.Accessing
{
	public class PathParser
	{
		private static PathParser defaultPathParser = new PathParser ();

		public PathParser ()
		{
		}

		public static PathParser DefaultPathParser
		{
			get
			{
				return defaultPathParser;
			}
			set
			{
				if ( value == null )
					throw new ArgumentNullException ("ObjectAccessor.DefaultPathParser value");

				defaultPathParser = value;
			}
		}

		public virtual IPathWalker GetPathWalker (string path)
		{
			return new DottedPathWalker (path);
		}

		public virtual IPathWalker GetPathWalker (object root, string path)
		{
			return GetPathWalker (path);
		}

		public string[] GetPathElements (object root, string path)
		{
			ArrayList pathElements = new ArrayList ();

			foreach (string pathElement in GetPathWalker (root, path))
				pathElements.Add (pathElement);

			return pathElements.ToArray (typeof (string)) as string[];
		}
	}
}
