/*
 * A read-only view over a dictionary of resource admins keyed by short name. The wrapped
 * dictionary is kept by reference, so additions made elsewhere appear here.
 */
using System;
using System.Collections;

using Special.CommonClasses;

namespace Special.LocalizationService {

	public class ResourceAdminDictionary : ICollection {

		IDictionary dictionary;
                           

		public ResourceAdminDictionary(
		) {
			dictionary = new Hashtable();
		}

		public ResourceAdminDictionary(
			IDictionary dictionary
		) {
			if (dictionary == null) {
				throw new ArgumentNullException("dictionary");
			}

			this.dictionary = dictionary;
		}



		public ResourceAdmin this[string resourceAdminName] {
			get {
				// With a Hashtable a missing key gives null, and the "as" cast also gives null for
				// a value that is not a ResourceAdmin.
				return dictionary[resourceAdminName] as ResourceAdmin;
			}
		}


		public int Count {
			get {
				return dictionary.Count;
			}
		}


		public bool Contains(string resourceAdminName) {
			return dictionary.Contains(resourceAdminName);
		}

		public bool Contains(ResourceAdmin resourceAdmin) {
			// Returns true only when the entry under the admin's short name is this same instance.
			return dictionary[resourceAdmin.ShortName] == resourceAdmin;
		}

		#region ICollection Memebers

		public bool IsSynchronized {
			get {
				return dictionary.IsSynchronized;
			}
		}

		public void CopyTo(Array array, int index) {
			dictionary.Values.CopyTo(array, index);
		}

		public object SyncRoot {
			get {
				return dictionary.SyncRoot;
			}
		}

		/// <summary>
		/// Enumeration and CopyTo yield the admins themselves, not key-value pairs.
		/// </summary>
		public IEnumerator GetEnumerator() {
			return dictionary.Values.GetEnumerator();
		}

		#endregion
	}
}
