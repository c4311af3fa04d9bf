/*
 * Base for actions run by ComponentInfoIterator: one overload receives each visited record, the
 * other each entry with its path. The iterator's constructor sets Iterator, which
 * ComponentIterator exposes so a subclass can call SuppressIteration.
 */
namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region ComponentInfoOperation
	public abstract class ComponentInfoOperation
	{
		private ComponentInfoIterator iterator;

		public ComponentInfoOperation()
		{
		}

		internal ComponentInfoIterator Iterator
		{
			get{return iterator;}
			set{iterator = value;}
		}

		public abstract void DoOperation(ComponentInfo componentInfo, ComponentPath parentPath);

		public abstract void DoOperation(ObjectEntryInfo objectEntryInfo, ComponentPath entryPath);

		public ComponentInfoIterator ComponentIterator
		{
			get{return iterator;}
		}
	}
	#endregion ComponentInfoOperation
}
