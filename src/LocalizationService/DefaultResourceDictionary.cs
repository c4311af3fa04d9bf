/*
 * Maps a type to a default resource object, which is held in the inherited Services store with the
 * type as its key.
 */
using System;
using Special.DataServices;

namespace Special.LocalizationService {

	public class DefaultResourceDictionary : ServiceCollection {

		public DefaultResourceDictionary() {
		}


		public void Add(
			Type resourceType,
			object defaultResource
		) {
			Services.Add(defaultResource, resourceType);
        }


		public object this[System.Type resourceType] {
			get {
				return Services[resourceType];
			}
		}
	}

}
