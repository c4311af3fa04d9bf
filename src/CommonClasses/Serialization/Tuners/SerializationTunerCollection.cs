/*
 * Keeps tuners applied to one SerializationHost, fixed at construction and never null. Through the
 * collection's insert and remove hooks, each tuner configures the host when it is inserted and
 * deconfigures it when removed. Adding a tuner twice configures the host twice, and each removal
 * undoes one of them.
 */
using System;

using Special.CommonClasses;

namespace Special.CommonClasses.Serialization.Tuners
{
	public class SerializationTunerCollection: Special.Collections.TypedCollection
	{
		public SerializationTunerCollection(SerializationHost serializationHost)
		{
			if(serializationHost == null)
			{
				throw new ArgumentNullException("serializationHost");
			}
			this.serializationHost = serializationHost;
		}
		protected override Type ItemType
		{
			get
			{
				return typeof(ISerializationTuner);
			}
		}
		protected override void OnInsertComplete(int index, Object value)
		{
			ISerializationTuner tuner = value as ISerializationTuner;
			tuner.ConfigureSerializationHost(this.serializationHost);
			base.OnInsertComplete (index, value);
		}
		protected override void OnRemoveComplete(int index, Object value)
		{
			ISerializationTuner tuner = value as ISerializationTuner;
			tuner.DeconfigureSerializationHost(this.serializationHost);
			base.OnRemoveComplete (index, value);
		}
		public int Add(ISerializationTuner serializationTuner)
		{
			return List.Add(serializationTuner);
		}
		public bool Contains(ISerializationTuner serializationTuner)
		{
			return List.Contains(serializationTuner);
		}
		public void Remove(ISerializationTuner serializationTuner)
		{
			List.Remove(serializationTuner);
		}
		/// <summary>
		/// This indexer only reads, and its value is typed, so an entry is not replaced through it.
		/// </summary>
		public new ISerializationTuner this[int index]
		{
			get
			{
				return List[index] as ISerializationTuner;
			}
		}

		private SerializationHost serializationHost;
	}
}
