/*
 * Turns names of the form "Namespace.Type, Assembly" into Type objects by searching assemblies
 * already loaded in the current AppDomain, and builds such names from types. GetType splits the
 * string with GetAssemblyName(string), finds the assembly with GetAssembly, then asks it for the
 * type. GetTypeName produces the same short form, so its output can be passed back to GetType.
 * Every lookup is cached in static tables shared by all instances, including Instance.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Provides a basic implementation of a type provider
	/// that uses the Reflection to find the specified type
	/// </summary>
	public class DefaultTypeProvider : ITypeProvider
	{
		/// <summary>
		/// Shared instance that SerializationHost falls back to when no provider is set.
		/// </summary>
		public static readonly DefaultTypeProvider Instance = new DefaultTypeProvider();

		private static Hashtable typeNameToType = new Hashtable();
		private static Hashtable typeNames = new Hashtable();
		private static Hashtable assemblyNames = new Hashtable();
		private static Hashtable loadedAssemblies = new Hashtable();
		
		public DefaultTypeProvider()
		{}

		public Type GetType(string name)
		{
			// The cache is keyed by the whole string passed in, so names that differ only in
			// spacing or trailing version parts are resolved and stored separately.
			Type type = typeNameToType[name] as Type;
			if (type == null)
			{
				string typeName;
				string assemblyName = GetAssemblyName(name, out typeName);
				type = GetAssembly(assemblyName).GetType(typeName);
				typeNameToType[name] = type;
			}
			return type;
		}

		public string GetTypeName(object component)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			return GetTypeName(component.GetType());
		}

		public string GetTypeName(Type componentType)
		{
			if (componentType == null)
				throw new ArgumentNullException("componentType");
			string typeName = typeNames[componentType] as string;
			if (typeName == null)
			{
				// Only the assembly's short name is appended, without version or culture, giving
				// for example "Ns.T, Asm".
				typeName = componentType.FullName + ", " + GetAssemblyName(componentType.Assembly);
				typeNames.Add(componentType, typeName);
			}
			return typeName;
		}

		protected string GetAssemblyName(Assembly assembly)
		{
			string assemblyName = assemblyNames[assembly] as string;
			if (assemblyName == null)
			{
				assemblyName = assembly.GetName().Name;
				assemblyNames.Add(assembly, assemblyName);
			}
			return assemblyName;
		}

		protected string GetAssemblyName(string fullTypeName, out string typeName)
		{
			// Splits at the first comma after any type arguments: "Ns.T, Asm, Culture=neutral"
			// gives typeName "Ns.T" and the assembly name "Asm".
			int parserPosition = fullTypeName.IndexOf(",", Math.Max(fullTypeName.LastIndexOf("]"), 0));
			// Starting the search at the last ']' skips commas inside generic type arguments, and
			// with no ']' the search starts at 0. A name with no comma past that point, such as
			// "Ns.T", is rejected.
			if (parserPosition == -1)
			{
				throw new ArgumentException(string.Format("Unknown type name '{0}'", fullTypeName));
			}
			typeName = fullTypeName.Substring(0, parserPosition);
			string assemblyName = fullTypeName.Substring(parserPosition + 1, fullTypeName.Length - parserPosition - 1).Trim();
			parserPosition = assemblyName.IndexOf(",");
			if (parserPosition == -1)
				return assemblyName;
			assemblyName = assemblyName.Substring(0, parserPosition);
			return assemblyName;
		}

		protected Assembly GetAssembly(string assemblyName)
		{
			Assembly asm = loadedAssemblies[assemblyName] as Assembly;
			if (asm == null)
			{
				string nextName;
				// Only assemblies already loaded are searched, matched by short name, and the
				// first match wins. Nothing is loaded on demand, so a name with no loaded match
				// ends in the ArgumentException below.
				foreach (Assembly nextAssembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					nextName = GetAssemblyName(nextAssembly);
					if (assemblyName.Equals(nextName))
					{
						asm = nextAssembly;
						break;
					}
				}
				if (asm == null)
				{
					throw new ArgumentException(string.Format("Assembly '{0}' not loaded.", assemblyName));
				}
				loadedAssemblies.Add(assemblyName, asm);
			}
			return asm;
		}
	}
}
