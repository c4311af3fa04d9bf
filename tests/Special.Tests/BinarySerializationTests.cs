/*
 * Tests the library's BinaryFormatter and its SerializationHost. Most tests round-trip a graph
 * through a MemoryStream with RoundTrip and compare the copy with the original. The nested classes
 * are fixtures, each giving one member shape, construction rule or surrogate. Before the round
 * trip, a test configures the host (ComponentTypes, SerializationFilter, event handlers, Tuners)
 * or the formatter's SurrogateSelector. Shared references and cycles are checked with Assert.Same,
 * which needs the very same instance.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using Special.CommonClasses;
using Special.CommonClasses.Serialization;
using Special.CommonClasses.Serialization.Tuners;
using Xunit;

namespace Special.Tests
{
	public class BinarySerializationTests
	{
		/// <summary>
		/// Next can point back to an earlier node, so a test can build a cycle.
		/// </summary>
		[Serializable]
		public class Node
		{
			public string Name;
			public int Size;
			public int[] Values;
			public Node Next;
		}

		/// <summary>
		/// One instance is referenced from two fields and from a list, to check that shared
		/// references come back as one object.
		/// </summary>
		[Serializable]
		public class Part
		{
			public string Label;
		}

		/// <summary>
		/// Holds one member of each kind the round trip must keep: string, int, DateTime, enum,
		/// one- and two-dimensional arrays, ArrayList, Hashtable, a library collection, and
		/// references to other records and parts.
		/// </summary>
		[Serializable]
		public class Record
		{
			public string Name;
			public int Count;
			public DateTime When;
			public DayOfWeek Day;
			public int[] Numbers;
			public int[,] Grid;
			public ArrayList List;
			public Hashtable Table;
			public FileResourceCollection Files;
			public Record Partner;
			public Part First;
			public Part Second;
		}

		/// <summary>
		/// Serializes graph into a fresh stream and rewinds it to position 0 before Deserialize.
		/// Without the rewind, the read would start at the stream's end.
		/// </summary>
		private static object RoundTrip(BinaryFormatter formatter, object graph)
		{
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, graph);
			stream.Position = 0;
			return formatter.Deserialize(stream);
		}

		/// <summary>
		/// Round trip with a formatter built with default settings.
		/// </summary>
		private static object RoundTrip(object graph)
		{
			return RoundTrip(new BinaryFormatter(), graph);
		}

		[Fact]
		public void RoundTripKeepsValuesAndCycle()
		{
			Node first = new Node { Name = "first", Size = 1, Values = new int[] { 4, 5 } };
			// second.Next points back to first, so the graph is a cycle that the copy must close
			// the same way.
			first.Next = new Node { Name = "second", Size = 2, Values = new int[0], Next = first };

			Node copy = (Node) RoundTrip(first);

			Assert.Equal("first", copy.Name);
			Assert.Equal(1, copy.Size);
			Assert.Equal(new int[] { 4, 5 }, copy.Values);
			Assert.Equal("second", copy.Next.Name);
			Assert.Equal(2, copy.Next.Size);
			// The node reached through the cycle must be the copy itself, not a second instance of
			// first.
			Assert.Same(copy, copy.Next.Next);
		}

		[Fact]
		public void RoundTripKeepsEveryKindOfMember()
		{
			Part shared = new Part { Label = "shared" };
			Record record = new Record
			{
				Name = "A", Count = 7, When = new DateTime(2001, 2, 3, 4, 5, 6), Day = DayOfWeek.Friday,
				Numbers = new int[] { 1, 2 }, Grid = new int[,] { { 1, 2, 3 }, { 4, 5, 6 } },
				List = new ArrayList { "x", 5, shared }, Table = new Hashtable { { "k", "v" } },
				Files = new FileResourceCollection(), First = shared, Second = shared
			};
			record.Files.Add(new FileResource("file", new byte[] { 9 }));
			// Partner points back to record, a cycle through two records; its Name is set to null
			// explicitly to cover a null string member.
			record.Partner = new Record { Name = null, Count = 8, Partner = record };

			Record copy = (Record) RoundTrip(record);

			Assert.Equal("A", copy.Name);
			Assert.Equal(7, copy.Count);
			Assert.Equal(record.When, copy.When);
			Assert.Equal(DayOfWeek.Friday, copy.Day);
			Assert.Equal(new int[] { 1, 2 }, copy.Numbers);
			Assert.Equal(record.Grid, copy.Grid);
			Assert.Equal("x", copy.List[0]);
			Assert.Equal(5, copy.List[1]);
			Assert.Equal("v", copy.Table["k"]);
			Assert.Equal(new byte[] { 9 }, copy.Files["file"].Data);
			Assert.Null(copy.Partner.Name);
			Assert.Equal(8, copy.Partner.Count);
			Assert.Same(copy, copy.Partner.Partner);
			Assert.Equal("shared", copy.First.Label);
			// First, Second and List[2] all held one Part, so the copies must be one instance too.
			Assert.Same(copy.First, copy.Second);
			Assert.Same(copy.First, copy.List[2]);
		}

		/// <summary>
		/// Contrasts by-properties with by-fields. The constructor counts its calls in the static
		/// Constructed and sets MadeByConstructor. Hidden is read-only over the private hidden
		/// field.
		/// </summary>
		public class Settings
		{
			public static int Constructed;
			public bool MadeByConstructor;
			/// <summary>
			/// Starts as "unset"; only Hide changes it, and the Hidden property has no setter.
			/// </summary>
			private string hidden = "unset";

			public Settings()
			{
				Constructed++;
				MadeByConstructor = true;
			}

			public string Title { get; set; }
			public int Level { get; set; }
			public string Hidden { get { return hidden; } }

			public string this[int index]
			{
				get { return Title; }
				set { }
			}

			public void Hide(string value)
			{
				hidden = value;
			}
		}

		/// <summary>
		/// Three fields, so a member list can include or exclude Secret alone.
		/// </summary>
		public class Account
		{
			public string Name;
			public string Secret;
			public int Rank;
		}

		/// <summary>
		/// BaseHolder and DerivedHolder each declare a private field named value; the values 1 and
		/// 2 only come back apart if the two same-named fields are told apart.
		/// </summary>
		public class BaseHolder
		{
			private int value;

			public int BaseValue
			{
				get { return value; }
				set { this.value = value; }
			}
		}

		public class DerivedHolder : BaseHolder
		{
			private int value;

			public int DerivedValue
			{
				get { return value; }
				set { this.value = value; }
			}
		}

		[Fact]
		public void TypeRulesChooseMembersAndCreation()
		{
			BinaryFormatter byProperties = new BinaryFormatter();
			byProperties.SerializationHost.ComponentTypes.Add(typeof(Settings), ComponentSerializationType.ByProperties);
			Settings settings = new Settings { Title = "t", Level = 3 };
			settings.Hide("hidden");
			// Cleared on the original, so a true on the copy can only come from the constructor.
			settings.MadeByConstructor = false;
			Settings rebuilt = (Settings) RoundTrip(byProperties, settings);
			Assert.Equal("t", rebuilt.Title);
			Assert.Equal(3, rebuilt.Level);
			// Hidden has no setter, so it is not among the read-write properties written, and the
			// copy shows the field initializer's "unset".
			Assert.Equal("unset", rebuilt.Hidden);
			Assert.True(rebuilt.MadeByConstructor);

			BinaryFormatter byFields = new BinaryFormatter();
			byFields.SerializationHost.ComponentTypes.Add(typeof(Settings), ComponentSerializationType.ByFields);
			int constructed = Settings.Constructed;
			// By fields the constructor is not run, so Constructed is unchanged; hidden and the
			// false MadeByConstructor are restored from the written fields.
			rebuilt = (Settings) RoundTrip(byFields, settings);
			Assert.Equal(constructed, Settings.Constructed);
			Assert.Equal("hidden", rebuilt.Hidden);
			Assert.False(rebuilt.MadeByConstructor);

			Account account = new Account { Name = "n", Secret = "s", Rank = 2 };
			BinaryFormatter excluding = new BinaryFormatter();
			excluding.SerializationHost.ComponentTypes.Add(
				new SerializationTypeInfo(typeof(Account), ComponentSerializationType.ByFields, new string[] { "Secret" }));
			Account copy = (Account) RoundTrip(excluding, account);
			Assert.Equal("n", copy.Name);
			Assert.Null(copy.Secret);
			Assert.Equal(2, copy.Rank);

			SerializationTypeInfo including = new SerializationTypeInfo(typeof(Account), ComponentSerializationType.ByFields, new string[] { "Secret" });
			// The same list, now naming the only members written, so Name and Rank keep their
			// defaults, null and 0.
			including.MembersUsage = MembersListUsage.IncludeMembers;
			BinaryFormatter onlySecret = new BinaryFormatter();
			onlySecret.SerializationHost.ComponentTypes.Add(including);
			copy = (Account) RoundTrip(onlySecret, account);
			Assert.Null(copy.Name);
			Assert.Equal("s", copy.Secret);
			Assert.Equal(0, copy.Rank);

			SerializationTypeInfo qualified = new SerializationTypeInfo(typeof(DerivedHolder));
			// Without type-qualified names, the two private value fields of DerivedHolder would
			// share one name in the stream.
			qualified.MembersNameFormat = MembersNameFormat.IncludeTypeName;
			BinaryFormatter withTypeNames = new BinaryFormatter();
			withTypeNames.SerializationHost.ComponentTypes.Add(qualified);
			DerivedHolder holder = (DerivedHolder) RoundTrip(withTypeNames, new DerivedHolder { BaseValue = 1, DerivedValue = 2 });
			Assert.Equal(1, holder.BaseValue);
			Assert.Equal(2, holder.DerivedValue);

			// A formatter built with a null host and a serialization type reports that type as its
			// DefaultSerializationType.
			Assert.Equal(ComponentSerializationType.ByProperties,
				new BinaryFormatter(null, ComponentSerializationType.ByProperties).DefaultSerializationType);
			// A formatter built with a null host still round-trips Settings and keeps Title.
			Assert.Equal("t", ((Settings) RoundTrip(new BinaryFormatter((SerializationHost) null), settings)).Title);
		}

		[Fact]
		public void SerializationPartsKeepTheirRules()
		{
			// A repeated name in a member list counts once.
			SerializationTypeInfo repeated = new SerializationTypeInfo(typeof(Account), ComponentSerializationType.ByFields, new string[] { "Secret", "Secret", "Rank" });
			// The list excludes by default and contains Rank, so Rank is not serialized; Name is
			// not listed, so it is.
			Assert.False(repeated.ShouldSerializeMember("Rank"));
			Assert.True(repeated.ShouldSerializeMember("Name"));

			// A single by-properties component is populated through its properties.
			SerializationHost host = new SerializationHost();
			host.ComponentTypes.Add(typeof(Labelled), ComponentSerializationType.ByProperties);
			// The library's own SerializationInfo, not the runtime type of the same name, filled
			// by hand with a single value for Text.
			Special.CommonClasses.Serialization.SerializationInfo info = new Special.CommonClasses.Serialization.SerializationInfo(typeof(Labelled), new FormatterConverter());
			info.AddValue("Text", "t");
			Labelled labelled = new Labelled();
			// The populator takes the host's by-properties rule for Labelled and sets Text through
			// its property.
			new SerializationInfoPopulator(host).PopulateComponent(new ComponentSerializationData(labelled, info));
			Assert.Equal("t", labelled.Text);

			// Replacing an entry by index moves the component lookup with it.
			SerializationDataCollection collection = new SerializationDataCollection();
			collection.Add(new ComponentSerializationData(info));
			collection[0] = new ComponentSerializationData(labelled);
			Assert.False(collection.Contains((object) info));
			Assert.True(collection.Contains((object) labelled));

			DefaultTypeProvider types = DefaultTypeProvider.Instance;
			// A closed generic type must survive the trip from type to name and back.
			Assert.Equal(typeof(System.Collections.Generic.List<int>), types.GetType(types.GetTypeName(typeof(System.Collections.Generic.List<int>))));
		}

		[Serializable]
		public class Labelled
		{
			public string Text { get; set; }
		}

		[Fact]
		public void FilteredObjectComesBackNull()
		{
			Part excluded = new Part { Label = "no" };
			Record record = new Record { Name = "kept", First = excluded, Second = new Part { Label = "yes" } };
			// One filter for the excluded Part instance. Set as the host's filter, it leaves First
			// null in the copy, while Name and the other Part are kept.
			SeralizationFilterManager manager = new SeralizationFilterManager();
			manager.Filters.Add(new SerializationFilter(excluded));
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.SerializationHost.SerializationFilter = manager;

			Record copy = (Record) RoundTrip(formatter, record);

			Assert.Equal("kept", copy.Name);
			Assert.Null(copy.First);
			Assert.Equal("yes", copy.Second.Label);
		}

		public class Celsius
		{
			public double Degrees;
		}

		/// <summary>
		/// Writes Degrees times ten and divides by ten on reading, so 21.5 travels as 215 and
		/// returns as 21.5. Written and Read prove each direction ran exactly once.
		/// </summary>
		private class TenthsSurrogate : ISerializationSurrogate
		{
			public int Written;
			public int Read;

			public void GetObjectData(object obj, System.Runtime.Serialization.SerializationInfo info, StreamingContext context)
			{
				Written++;
				info.AddValue("Degrees", ((Celsius) obj).Degrees * 10);
			}

			public object SetObjectData(object obj, System.Runtime.Serialization.SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
			{
				Read++;
				((Celsius) obj).Degrees = info.GetDouble("Degrees") / 10;
				return obj;
			}
		}

		/// <summary>
		/// Hands out the surrogate for Celsius only, null for any other type, and chains no further
		/// selectors.
		/// </summary>
		private class CelsiusSelector : ISurrogateSelector
		{
			public TenthsSurrogate Surrogate = new TenthsSurrogate();

			public void ChainSelector(ISurrogateSelector selector)
			{
			}

			public ISurrogateSelector GetNextSelector()
			{
				return null;
			}

			public ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
			{
				selector = this;
				return type == typeof(Celsius) ? Surrogate : null;
			}
		}

		[Fact]
		public void SurrogateIsUsedBothWays()
		{
			CelsiusSelector selector = new CelsiusSelector();
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.SurrogateSelector = selector;

			Celsius copy = (Celsius) RoundTrip(formatter, new Celsius { Degrees = 21.5 });

			Assert.Equal(21.5, copy.Degrees);
			Assert.Equal(1, selector.Surrogate.Written);
			Assert.Equal(1, selector.Surrogate.Read);
		}

		/// <summary>
		/// Guarded's setter always throws, so setting it by properties fails while Name is set
		/// normally.
		/// </summary>
		public class Fragile
		{
			public string Name { get; set; }

			public int Guarded
			{
				get { return 1; }
				set { throw new InvalidOperationException("cannot set"); }
			}
		}

		/// <summary>
		/// Has no parameterless constructor, so a by-properties copy needs its instance from the
		/// InstanceResolve handler.
		/// </summary>
		public class NoDefault
		{
			public NoDefault(int seed)
			{
			}

			public string Name { get; set; }
		}

		[Fact]
		public void DeserializationErrorPaths()
		{
			MemoryStream foreign = new MemoryStream();
			// A stream holding a single BinaryWriter string is not in the formatter's format, so
			// Deserialize must throw NotSupportedException.
			new BinaryWriter(foreign).Write("another format");
			foreign.Position = 0;
			Assert.Throws<NotSupportedException>(() => new BinaryFormatter().Deserialize(foreign));

			BinaryFormatter handled = new BinaryFormatter();
			handled.SerializationHost.ComponentTypes.Add(typeof(Fragile), ComponentSerializationType.ByProperties);
			ArrayList reported = new ArrayList();
			// Marking the exception handled lets deserialization continue. The single report is
			// the PropertySettingException from Guarded, and Name is still restored.
			handled.SerializationHost.ExceptionOnDeserialization += delegate(object sender, ExceptionEventArgs e)
			{
				reported.Add(e.Exception);
				e.Handled = true;
			};
			Fragile fragile = (Fragile) RoundTrip(handled, new Fragile { Name = "f" });
			Assert.Equal("f", fragile.Name);
			Assert.Single(reported);
			Assert.IsType<Special.DataServices.PropertySettingException>(reported[0]);

			BinaryFormatter resolving = new BinaryFormatter();
			resolving.SerializationHost.ComponentTypes.Add(typeof(NoDefault), ComponentSerializationType.ByProperties);
			// Supplies the instance the formatter cannot construct itself; Name is then set on it
			// from the stream.
			resolving.SerializationHost.InstanceResolve += delegate(object sender, InstanceResolveEventArgs e)
			{
				e.Instance = new NoDefault(0);
			};
			NoDefault resolved = (NoDefault) RoundTrip(resolving, new NoDefault(1) { Name = "resolved" });
			Assert.Equal("resolved", resolved.Name);
		}

		/// <summary>
		/// Records the host passed to each call, so the test can check when each call happened.
		/// </summary>
		private class Tuner : ISerializationTuner
		{
			public SerializationHost Configured;
			public SerializationHost Deconfigured;

			public void ConfigureSerializationHost(SerializationHost serializationHost)
			{
				Configured = serializationHost;
			}

			public void DeconfigureSerializationHost(SerializationHost serializationHost)
			{
				Deconfigured = serializationHost;
			}
		}

		[Fact]
		public void TunersConfigureAndDeconfigureTheirHost()
		{
			SerializationHost host = new SerializationHost();
			Tuner tuner = new Tuner();
			// Adding to Tuners calls Configure at once with the host; Remove then calls
			// Deconfigure.
			host.Tuners.Add(tuner);
			Assert.Same(host, tuner.Configured);
			Assert.Null(tuner.Deconfigured);
			host.Tuners.Remove(tuner);
			Assert.Same(host, tuner.Deconfigured);
		}
	}
}
