using System;
using System.Collections;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	/// <summary>
	/// Provides data for the events that result from collection modification.
	/// </summary>
	public class ComponentInfoCollectionEventArgs : EventArgs
	{
		public ComponentInfoCollectionEventArgs (ComponentInfo componentInfo)
		{
			this.componentInfo = componentInfo;
		}

		/// <summary>
		/// Represents the ComponentInfo argument that caused collection event.
		/// </summary>
		public ComponentInfo ComponentInfo {
			get {return componentInfo;}
		}
        
		readonly ComponentInfo componentInfo;
	}

	public delegate void ComponentInfoCollectionEventHandler(object sender, ComponentInfoCollectionEventArgs e);

	/// <summary>
	/// Represents a collection of ComponentInfo instances.
	/// </summary>
	[Serializable]
	public class ComponentInfoCollection : CollectionBase
	{
		public ComponentInfoCollection ()
		{
		}
    
		public ComponentInfoCollection (ComponentInfo owner)
		{
			this.owner = owner;
		}
    
		/// <summary>
		/// Gets ComponentInfo owner of the collection.
		/// </summary>
		public ComponentInfo Owner {
			get {return owner;}
		}

		public event ComponentInfoCollectionEventHandler Added;
		public event ComponentInfoCollectionEventHandler Removed;

		/// <summary>
		/// Values that are not ComponentInfo still raise Added, with a null ComponentInfo argument.
		/// </summary>
		protected override void OnInsertComplete (int index, object value)
		{
			base.OnInsertComplete (index, value);
			ComponentInfo ci = value as ComponentInfo;
			if (ci != null)
				ci.Owner = this;
			if (Added != null)
				Added (this, new ComponentInfoCollectionEventArgs (ci));
		}

		/// <summary>
		/// CollectionBase.Clear does not come through here, so cleared items keep their Owner and
		/// raise no Removed event.
		/// </summary>
		protected override void OnRemoveComplete (int index, object value)
		{
			base.OnRemoveComplete (index, value);
			ComponentInfo ci = value as ComponentInfo;
			if (ci != null)
				ci.Owner = null;
			if (Removed != null)
				Removed(this, new ComponentInfoCollectionEventArgs (ci));
		}

		/// <summary>
		/// Adds a new ComponentInfo instance to collection.
		/// </summary>
		/// <param name="componentInfo"> ComponentInfo instance to add.</param>
		public void Add (ComponentInfo componentInfo)
		{
			List.Add (componentInfo);
		}

		/// <summary>
		/// Checks if the collection contains specified ComponentInfo instance.
		/// </summary>
		/// <param name="componentInfo"> ComponentInfo instance to be checked.</param>
		/// <returns> True if collection contains the ComponentInfo instance, false otherwise.</returns>
		public bool Contains (ComponentInfo componentInfo)
		{
			return List.Contains (componentInfo);
		}

		/// <summary>
		/// Removes ComponentInfo instance from collection.
		/// </summary>
		/// <param name="componentInfo"> ComponentInfo instance to be removed from the collection.</param>
		public void Remove (ComponentInfo componentInfo)
		{
			List.Remove (componentInfo);
		}

		public ComponentInfo this[int index]
		{
			get {return List[index] as ComponentInfo;}
		}

		public void Sort (IComparer comparer)
		{
			// Sorting InnerList bypasses the collection hooks, so no Added or Removed events are
			// raised.
			InnerList.Sort (comparer);
		}

		/// <summary>
		/// Not kept by binary serialization, so Owner is null after deserializing.
		/// </summary>
		[NonSerialized] private ComponentInfo owner;
	}
}
