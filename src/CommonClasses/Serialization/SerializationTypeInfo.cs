/*
 * Describes how one type is serialized: by fields or by properties, how its objects are created,
 * how member names are formatted, and which names a member list includes or excludes.
 * SerializationInfoCollector asks ShouldSerializeMember for each field or property name and uses
 * MembersNameFormat to name entries. The list becomes a hashtable on first lookup, and that
 * hashtable is rebuilt after MembersList is replaced. An optional parent info answers for any name
 * this info's own list lacks.
 */
using System;
using System.Collections;

namespace Special.CommonClasses.Serialization
{
	public class SerializationTypeInfo
	{
		private Type type;
		private SerializationTypeInfo parentInfo;

		/// <summary>
		/// Values are assigned through the property setters, so an undefined serialization or
		/// creation value throws ArgumentException here too. Members start in exclusion mode and a
		/// null list becomes empty, so without a parent every member is kept.
		/// </summary>
		public SerializationTypeInfo(Type type, ComponentSerializationType serializationType, ComponentCreationType creationType, string[] excludeMembers, SerializationTypeInfo parentInfo)
		{
			this.type = type;

			SerializationType = serializationType;
			CreationType = creationType;
			MembersUsage = MembersListUsage.ExcludeMembers;
			this.parentInfo = parentInfo;

			if (excludeMembers == null)
				membersList = new string[0];
			else
				membersList = excludeMembers;
		}
		/// <summary>
		/// The shorter overloads supply Default creation, no exclusions and no parent.
		/// </summary>
		public SerializationTypeInfo(Type type, ComponentSerializationType serializationType, string[] excludeMembers, SerializationTypeInfo parentInfo)
			: this(type, serializationType, ComponentCreationType.Default, excludeMembers, parentInfo) {}
		public SerializationTypeInfo(Type type, ComponentSerializationType serializationType, string[] excludeMembers)
			: this(type, serializationType, excludeMembers, null) {}
		public SerializationTypeInfo(Type type, ComponentSerializationType serializationType)
			: this(type, serializationType, null) {}

		/// <summary>
		/// Without an explicit serialization type, these overloads read fields.
		/// </summary>
		public SerializationTypeInfo(Type type, SerializationTypeInfo parentInfo)
			: this(type, ComponentSerializationType.ByFields, null, parentInfo) {}
		public SerializationTypeInfo(Type type)
			: this(type, ComponentSerializationType.ByFields, null) {}

		public Type Type {get {return type;}}
		public SerializationTypeInfo ParentInfo {get {return parentInfo;}}

		private ComponentSerializationType serializationType;
		public ComponentSerializationType SerializationType
		{
			get {return serializationType;}
			set
			{
				// Enum.IsDefined rejects an integer cast to the enum that matches none of its
				// named values.
				if (!Enum.IsDefined(typeof(ComponentSerializationType), value))
					throw new ArgumentException("Undefined value", "SerializationType");
				serializationType = value;
			}
		}

		private ComponentCreationType creationType;
		public ComponentCreationType CreationType
		{
			get {return creationType;}
			set
			{
				if (!Enum.IsDefined(typeof(ComponentCreationType), value))
					throw new ArgumentException("Undefined value", "CreationType");
				creationType = value;
			}
		}

		/// <summary>
		/// Until SupportsRecovering is assigned, its value follows the serialization type: true for
		/// ByProperties, false otherwise. Any assignment, even false, fixes the value from then on.
		/// </summary>
		private bool supportsRecoveringNotSet = true;
		private bool supportsRecovering = false;
		public bool SupportsRecovering
		{
			get 
			{
				if (supportsRecoveringNotSet)
				{
					if (serializationType == ComponentSerializationType.ByProperties)
						return true;
					else
						return false;
				}
				else
					return supportsRecovering;
			}
			set {supportsRecovering = value; supportsRecoveringNotSet = false;}
		}

		private string[] membersList;
		public string[] MembersList
		{
			get {return membersList;}
			// Clearing the cached hashtable makes the next lookup rebuild it from the new list.
			set {membersHash = null; membersList = value;}
		}

		private MembersListUsage membersUsage;
		public MembersListUsage MembersUsage
		{
			get {return membersUsage;}
			set
			{
				if (!Enum.IsDefined(typeof(MembersListUsage), value))
					throw new ArgumentException("Undefined value", "MembersUsage");
				membersUsage = value;
			}
		}

		private MembersNameFormat membersNameFormat;
		public MembersNameFormat MembersNameFormat
		{
			get {return membersNameFormat;}
			set
			{
				if (!Enum.IsDefined(typeof(MembersNameFormat), value))
					throw new ArgumentException("Undefined value", "MembersNameFormat");
				membersNameFormat = value;
			}
		}

		/// <summary>
		/// Lazily built set of listed names for key lookup. A repeated name counts once, and the
		/// set is kept only once it is complete. Any other failure gives a null result.
		/// </summary>
		private Hashtable membersHash;
		protected Hashtable MembersHash
		{
			get 
			{
				try
				{
					if (membersHash == null)
					{
						Hashtable hash = new Hashtable();
						foreach(string member in membersList)
							hash[member] = null;
						membersHash = hash;
					}
					return membersHash;
				}
				catch (Exception)
				{
					return null;
				}				
			}
		}

		/// <summary>
		/// A name missing from this list is decided wholly by the parent, if there is one, whatever
		/// this info's usage mode. For example, with list {"A"} in exclusion mode and no parent,
		/// "A" gives false and "B" gives true, and inclusion mode swaps the answers. An unknown
		/// usage value gives false.
		/// </summary>
		public bool ShouldSerializeMember(string name)
		{
			bool contains = MembersHash.ContainsKey(name);
			if (!contains && parentInfo != null)
				return parentInfo.ShouldSerializeMember(name);
			switch (membersUsage)
			{
				case MembersListUsage.IncludeMembers:
					//excludes by field missing
					return contains;
				case MembersListUsage.ExcludeMembers:
					//excludes by field presenting
					return !contains;
			}
			return false;
		}
	}
}
