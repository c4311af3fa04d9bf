/*
 * Looks up strings and objects across an ordered list of resource files in one assembly, using one
 * resource manager per file. Typed object lookups fall back first to this admin's own default
 * table and then to the shared table in Localization. An admin can register itself under its short
 * name, after which "shortName:resource" keys are routed to it.
 */
using System;
using System.Reflection;
using System.Resources;

using Special.CommonClasses;

namespace Special.LocalizationService {
	public class ResourceAdmin {

		ResourceManager[] resourceManagers;
		Assembly mainAssembly;
		string[] resourceFiles;
		string shortName = null;
		DefaultResourceDictionary defaultResources = new DefaultResourceDictionary();


		public ResourceAdmin(
			string shortName,
			Assembly assembly,
			bool registrate,
			params string[] resourceFiles
		) {
			if (assembly == null) {
				throw new ArgumentNullException("assembly");
			}

			if (resourceFiles == null) {
				throw new ArgumentNullException("resourceFiles");
			}

			// The managers are built before shortName is checked, so an empty name still throws,
			// only later. With an empty file list, every string lookup reports not found.
			resourceManagers = new ResourceManager[resourceFiles.Length];
			for (int index = 0; index < resourceManagers.Length; index++) {
				resourceManagers[index] = 
					new ResourceManager(resourceFiles[index], assembly);
			}

			this.shortName = shortName;
			mainAssembly = assembly;
			this.resourceFiles = resourceFiles;

			if (StringOperations.IsEmpty(shortName)) {
				throw new ArgumentEmptyStringException("shortName");
			}

			// Registration comes last, so only an admin with a non-empty name and built managers
			// is added.
			if (registrate) {
			    Localization.RegisterResourceAdmin(this);
		    }
		}


		public ResourceAdmin(
			string shortName,
			Assembly assembly,
			params string[] resourceFiles
		) : this(shortName, assembly, false, resourceFiles) {
		}


		public string GetString(
			string resourceName
		) {
			if (StringOperations.IsEmpty(resourceName)) {
				throw new ArgumentEmptyStringException("resourceName");
			}

			string result = null;
			// Files are searched in the order given and the first non-null string wins, so earlier
			// files override later ones for the same name.
			for (int index = 0; index < resourceManagers.Length; index++) {
				try {
					result = resourceManagers[index].GetString(resourceName);
				}
				catch (MissingManifestResourceException) {
					throw new MissingManifestResourceException(
						resourceFiles[index] + 
						Localization.ResourceManager.GetString("MissingManifestResourceException") + 
						MainAssembly.FullName
					);
				}
				if (result != null) {
					break;
				}
			}

			if (result == null) {
				throw new ArgumentOutOfRangeException(
					"resourceName", 
					resourceName, 
					Localization.ResourceManager.GetString("ResourceNotFoundException")
				);
			}

			return result;
		}


		/// <summary>
		/// The throwException flag covers only a name that no file contains; an empty name or a
		/// missing file still throws.
		/// </summary>
		public object GetObject(
			string resourceName,
			bool throwException
		) {
			if (StringOperations.IsEmpty(resourceName)) {
				throw new ArgumentEmptyStringException("resourceName");
			}

			object result = null;
			for (int index = 0; index < resourceManagers.Length; index++) {
				try {
					result = resourceManagers[index].GetObject(resourceName);
				}
				catch (MissingManifestResourceException) {
					throw new MissingManifestResourceException(
						resourceFiles[index] + 
						Localization.ResourceManager.GetString("MissingManifestResourceException") + 
						MainAssembly.FullName
					);
				}
                
				if (result != null) {
					break;
				}
			}

			if (result == null) {
				if (throwException) {
					throw new ArgumentOutOfRangeException(
						"resourceName", 
						resourceName, 
						Localization.ResourceManager.GetString("ResourceNotFoundException")
					);
				}
				else {
					return null;
				}
			}

			return result;
		}

		public object GetObject(string resourceName) {
			return GetObject(resourceName, true);
		}


		public object GetObject(
			string resourceName,
			Type resourceType,
			bool throwException
		) {
			// The fallback order is resource files, then this admin's defaults for resourceType,
			// then Localization's shared defaults, and the first value found stops the search.
			object result = GetObject(resourceName, false);

			if (result == null) {
				result = defaultResources[resourceType];
				if (result == null) {
					result = Localization.DefaultResources[resourceType];
				}
			}

			if (result == null) {
				if (throwException) {
					throw new ArgumentOutOfRangeException(
						"resourceName", 
						resourceName, 
						Localization.ResourceManager.GetString("ResourceNotFoundException")
					);
				}
				else {
					return null;
				}
			}

			return result;
		}

		public object GetObject(string resourceName, Type resourceType) {
			return GetObject(resourceName, resourceType, true);
		}

		public string ShortName {
			get {
				return shortName;
			}
		}

		public Assembly MainAssembly {
			get {
				return mainAssembly;
			}
		}

		public string[] ResourceFiles {
			get {
				return resourceFiles;
			}
		}

		public DefaultResourceDictionary DefaultResources {
			get {
				return defaultResources;
			}
		}
	}
}
