/*
 * A static registry that resolves "prefix:name" keys. The prefix picks a registered resource
 * admin, and the rest of the key is looked up through that admin. Registration writes into a
 * hashtable that RegisteredAdmins wraps, so a new admin is visible there at once. The class's own
 * resource manager supplies the messages for the exceptions it and the admins throw. Its shared
 * default table is the last fallback for typed object lookups.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

using Special.CommonClasses;

namespace Special.LocalizationService {
	public sealed class Localization {

		static ResourceManager resourceManager;
		static Hashtable resourceAdminCollection;
		static ResourceAdminDictionary registeredAdmins;
		static DefaultResourceDictionary defaultResources;

		static Localization() {
			resourceManager = new ResourceManager("LocalizationService.LocalizationExceptions", Assembly.GetExecutingAssembly());
			resourceAdminCollection = new Hashtable();
			defaultResources = new DefaultResourceDictionary();
			registeredAdmins = new ResourceAdminDictionary(resourceAdminCollection);
		}

		private Localization() {
		}

		public static ResourceManager ResourceManager {
			get {
				return resourceManager;
			}
		}

		public static ResourceAdminDictionary RegisteredAdmins {
			get {
				return registeredAdmins;
			}
		}

		public static DefaultResourceDictionary DefaultResources {
			get {
				return defaultResources;
			}
		}

		public static void SetCurrentCulture(string cultureTag) {
			try {
				// Only the calling thread's UI culture changes, and an ArgumentException for an
				// unknown tag is rethrown as ArgumentOutOfRangeException.
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureTag);
			}
			catch (ArgumentException) {
				throw new ArgumentOutOfRangeException(
					"cultureTag", 
					cultureTag,
					resourceManager.GetString("CultureArgumentOutOfRangeException")
				);
			}
		}


		/// <summary>
		/// A key with no colon is returned as the text itself, and a colon in the first or last
		/// position is rejected. Only the first colon splits, so "ui:a:b" asks admin "ui" for
		/// "a:b".
		/// </summary>
		public static string GetString(string text) {

			if (StringOperations.IsEmpty(text)) {
				throw new ArgumentEmptyStringException("text");
			}

			int colonOccurence = text.IndexOf(":");

			if (colonOccurence == -1) {
				return text;
			}

            if (colonOccurence == 0 || colonOccurence == text.Length - 1) {
				throw new ArgumentException(
					resourceManager.GetString("ParametrFormatException"), "text"
				);
			}

			ResourceAdmin resourceAdmin;
			string formattedString = FormatString(text, out resourceAdmin);

			return resourceAdmin.GetString(formattedString);
		}

		public static object GetObject(string resourceName) {

			if (StringOperations.IsEmpty(resourceName)) {
				throw new ArgumentEmptyStringException("resourceName");
			}

			int colonOccurence = resourceName.IndexOf(":");

			// Unlike GetString, this treats a key without a colon as an error, because there is no
			// literal fallback for objects.
			if (colonOccurence == -1 || colonOccurence == 0 || colonOccurence == resourceName.Length - 1) {
				throw new ArgumentOutOfRangeException(
					"resourceName", 
					resourceName, 
					resourceManager.GetString("ParametrFormatException")
				);
			}

			ResourceAdmin resourceAdmin;
			string formattedString = FormatString(resourceName, out resourceAdmin);

			return resourceAdmin.GetObject(formattedString);
		}

		private static string FormatString(string str, out ResourceAdmin resourceAdmin) {

			int indexOfColon = str.IndexOf(":");
			string shortName = str.Substring(0, indexOfColon);

			resourceAdmin = registeredAdmins[shortName];

			// The exception names "resourceName" even when the call comes from GetString.
			if (resourceAdmin == null) {
				throw new ArgumentOutOfRangeException(
					"resourceName",
					shortName,
					resourceManager.GetString("ObjectNotRegistredException")
				);
			}

			return str.Substring(indexOfColon + 1);
		}

		public static void RegisterResourceAdmin(ResourceAdmin resourceAdmin) {
			// A duplicate short name is rejected rather than replacing the admin already
			// registered.
			if (resourceAdminCollection.Contains(resourceAdmin.ShortName)) {
				throw new ArgumentException(
					resourceManager.GetString("RepeatingKeyException"), "shortName"
				);
			}

			resourceAdminCollection.Add(resourceAdmin.ShortName, resourceAdmin);
		}
	}
}
