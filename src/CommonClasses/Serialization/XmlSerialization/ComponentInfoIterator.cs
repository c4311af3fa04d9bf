/*
 * Walks a ComponentInfo depth first and hands every record and entry to a ComponentInfoOperation.
 * The root is visited first, then each entry in order. When an entry is a ReferenceEntryInfo with
 * a linked ComponentInfo, that record and its own entries follow, unless the operation called
 * SuppressIteration during the entry visit.
 */
namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region ComponentInfoIterator
	public class ComponentInfoIterator
	{
		private ComponentInfo componentInfo;

		private ComponentInfoOperation operation;

		/// <summary>
		/// Entries from the root down to the current one. The collection has no owner, so adding
		/// entries here leaves their Owner untouched. Every ComponentPath wraps this same
		/// collection, so a path is only accurate during the call it was passed to.
		/// </summary>
		protected ObjectEntryInfoCollection currentRootPath = new ObjectEntryInfoCollection();

		protected bool canIterate = true;

		public ComponentInfoIterator(ComponentInfo componentInfo, ComponentInfoOperation operation)
		{
			this.componentInfo = componentInfo;
			this.operation = operation;
			this.operation.Iterator = this;
		}

		public ComponentInfo ComponentInfo
		{
			get{return componentInfo;}
		}

		public ComponentInfoOperation Operation
		{
			get{return operation;}
		}

		public virtual void Iterate()
		{
			operation.DoOperation(componentInfo, new ComponentPath(currentRootPath));
			Iterate(componentInfo);
		}

		protected virtual void Iterate(ComponentInfo ci)
		{
			foreach(ObjectEntryInfo entryInfo in ci.Entries)
			{
				currentRootPath.Add(entryInfo);
				// Reset for each entry, so a suppression affects only the entry being visited.
				canIterate = true;
				operation.DoOperation(entryInfo,new ComponentPath(currentRootPath));
				if(canIterate)
				{
					ReferenceEntryInfo refEntry = entryInfo as ReferenceEntryInfo;
					if(refEntry != null)
						if(refEntry.ComponentInfo!= null)
					{
						operation.DoOperation(refEntry.ComponentInfo, new ComponentPath(currentRootPath));
						Iterate(refEntry.ComponentInfo);
					}
				}
				currentRootPath.RemoveLast();
			}
		}
		
		public void SuppressIteration()
		{
			canIterate = false;
		}
	}
	#endregion ComponentInfoIterator
}
