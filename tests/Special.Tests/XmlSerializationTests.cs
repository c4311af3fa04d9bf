/*
 * Tests the XML pipeline. ComponentInfoCollector turns an object into flat records, and
 * EncloseComponents nests them. XmlDocumentGenerator writes the graph as XML, and
 * XmlDocumentDeserializer reads it back into a graph. ObjectGraphInfoPopulator then rebuilds
 * objects, guided by a SerializationHost that registers the component types. Each test checks that
 * shared objects, cycles, structs and typed values survive. Further tests cover path lookups,
 * constructor-based restoring, and the event hooks that decide enclosing and object creation.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Special.CommonClasses.Serialization;
using Special.CommonClasses.Serialization.XmlSerialization;
using Xunit;

namespace Special.Tests
{
	public class XmlSerializationTests
	{
		public class Item
		{
			private string name;
			private int weight;

			public string Name { get { return name; } set { name = value; } }
			public int Weight { get { return weight; } set { weight = value; } }
		}

		public class Box
		{
			private string title;
			private Item main;
			/// <summary>
			/// Items has no setter, so the populator has to fill the existing list rather than
			/// assign a new one.
			/// </summary>
			private ArrayList items = new ArrayList();

			public string Title { get { return title; } set { title = value; } }
			public Item Main { get { return main; } set { main = value; } }
			public ArrayList Items { get { return items; } }
		}

		/// <summary>
		/// Main is also added as Items[1], so the graph holds one Item reachable by two routes.
		/// </summary>
		private static Box NewBox()
		{
			Box box = new Box { Title = "box", Main = new Item { Name = "main", Weight = 3 } };
			box.Items.Add(new Item { Name = "first", Weight = 1 });
			box.Items.Add(box.Main);
			return box;
		}

		/// <summary>
		/// Collects flat records first, then encloses them so that each component is written in
		/// full once, nested under a single owner.
		/// </summary>
		private static ObjectGraphInfo Enclose(ComponentInfoCollector collector, object root)
		{
			return collector.EncloseComponents(collector.GetObjectGraphInfo(root));
		}

		/// <summary>
		/// The host serializes by properties by default and also registers Box and Item explicitly
		/// with that mode.
		/// </summary>
		private static ObjectGraphInfoPopulator NewPopulator()
		{
			SerializationHost host = new SerializationHost(ComponentSerializationType.ByProperties);
			host.ComponentTypes.Add(typeof(Box), ComponentSerializationType.ByProperties);
			host.ComponentTypes.Add(typeof(Item), ComponentSerializationType.ByProperties);
			return new ObjectGraphInfoPopulator(host);
		}

		[Fact]
		public void XmlRoundTripKeepsValuesAndSharedItem()
		{
			XmlDocument document = new XmlDocumentGenerator().GenerateXml(Enclose(new ComponentInfoCollector(), NewBox()));

			// There are four components (Box, its ArrayList, and the two Items), so the shared
			// Item is counted once.
			Assert.Equal(4, document.GetElementsByTagName("Component").Count);
			// After enclosing, only the root Box remains at the top level.
			Assert.Single(document.DocumentElement.ChildNodes);
			XmlNodeList references = document.GetElementsByTagName("Reference");
			Assert.Single(references);
			Assert.Equal("Main", references[0].ParentNode.Name);
			// Walks from the Box through Items to collection element 1, where the shared Item is
			// written in full; the Main property only refers to it by RefID.
			XmlElement shared = (XmlElement) document.DocumentElement.SelectSingleNode("Component/Items/Component/CollectionElement_1_/Component");
			Assert.Equal(shared.GetAttribute("ID"), ((XmlElement) references[0]).GetAttribute("RefID"));

			// The iterator hands every record, enclosed ones too, to the operation.
			CountingOperation counting = new CountingOperation();
			// The iteration starts from the root record alone but still reaches all four, so the
			// iterator descends into enclosed records.
			new ComponentInfoIterator(Enclose(new ComponentInfoCollector(), NewBox()).ComponentInfos[0], counting).Iterate();
			Assert.Equal(4, counting.Records);

			Box box = (Box) NewPopulator().PopulateComponents(new XmlDocumentDeserializer().Deserialize(document));

			Assert.Equal("box", box.Title);
			Assert.Equal("main", box.Main.Name);
			Assert.Equal(3, box.Main.Weight);
			Assert.Equal(2, box.Items.Count);
			Assert.Equal("first", ((Item) box.Items[0]).Name);
			// The Main reference and list element 1 are expected to restore to one and the same
			// object.
			Assert.Same(box.Main, box.Items[1]);
		}

		/// <summary>
		/// Counts component records and ignores entries, so Records equals the number of components
		/// visited.
		/// </summary>
		private class CountingOperation : ComponentInfoOperation
		{
			public int Records;

			public override void DoOperation(ComponentInfo componentInfo, ComponentPath parentPath)
			{
				Records++;
			}

			public override void DoOperation(ObjectEntryInfo objectEntryInfo, ComponentPath entryPath)
			{
			}
		}

		/// <summary>
		/// A value type, used to check that struct properties are copied back.
		/// </summary>
		public struct Spot
		{
			public int X { get; set; }
			public int Y { get; set; }
		}

		public class Node
		{
			public string Name { get; set; }
			public bool Open { get; set; }
			public decimal Price { get; set; }
			public Spot Place { get; set; }
			public int[,] Grid { get; set; }
			public Node Child { get; set; }
			public Node Parent { get; set; }
		}

		[Fact]
		public void XmlRoundTripKeepsCyclesStructsAndTypedValues()
		{
			Node root = new Node { Name = "root", Open = true, Price = 2.5m, Place = new Spot { X = 1, Y = 2 } };
			// Child.Parent points back to root, which forms a cycle that the round trip must keep.
			root.Child = new Node { Name = "child", Parent = root };

			Node copy = (Node) NewPopulator().PopulateComponents(new XmlDocumentDeserializer().Deserialize(
				new XmlDocumentGenerator().GenerateXml(Enclose(new ComponentInfoCollector(), root))));

			Assert.Equal("root", copy.Name);
			Assert.True(copy.Open);
			Assert.Equal(2.5m, copy.Price);
			Assert.Equal(2, copy.Place.Y);
			Assert.Equal("child", copy.Child.Name);
			// The cycle is restored as the same instance, not as a second copy of root.
			Assert.Same(copy, copy.Child.Parent);

			// An in-memory graph keeps the shape of a multi-dimensional array.
			Node grid = new Node { Grid = new int[,] { { 1, 2, 3 }, { 4, 5, 6 } } };
			// Here there is no XML step: the enclosed in-memory graph is populated directly and
			// compared with the original 2 by 3 array.
			Assert.Equal(grid.Grid, ((Node) NewPopulator().PopulateComponents(Enclose(new ComponentInfoCollector(), grid))).Grid);

			// Elements gathered by AdvancedInfoCollector are added back by AdvancedInfoPopulator.
			SerializationHost host = new SerializationHost(ComponentSerializationType.ByProperties);
			// Collects the list's elements; its SerializationInfo is then attached to a new empty
			// list, which the populator is expected to fill with 1 and "a".
			SerializationDataCollection gathered = new AdvancedInfoCollector(host).CollectObjectData(new ArrayList { 1, "a" });
			ArrayList filled = new ArrayList();
			SerializationDataCollection data = new SerializationDataCollection(DataCollectionUsage.ForDeserialization);
			data.Add(new ComponentSerializationData(filled, gathered[0].SerializationInfo));
			new AdvancedInfoPopulator(host).PopulateComponents(data);
			Assert.Equal(new object[] { 1, "a" }, filled.ToArray());
		}

		[Fact]
		public void XmlSerializerWritesTheGeneratedDocument()
		{
			MemoryStream stream = new MemoryStream();
			new Special.CommonClasses.Serialization.XmlSerializer().Serialize(stream, NewBox());
			// The stream is rewound before loading, because the writes leave the position at the
			// end.
			stream.Position = 0;
			XmlDocument document = new XmlDocument();
			document.Load(stream);

			ObjectGraphInfo graph = new XmlDocumentDeserializer().Deserialize(document);

			ComponentInfo boxInfo = null;
			foreach (ComponentInfo info in graph.ComponentInfos)
			{
				// StartsWith allows the stored type text to carry more than the full type name.
				if (info.Type.StartsWith(typeof(Box).FullName))
				{
					boxInfo = info;
				}
			}
			// The entry is keyed by the private field name "title", not by the property name.
			Assert.Equal("box", ((ValueEntryInfo) boxInfo.GetObjectEntry("title")).Value);
		}

		[Fact]
		public void GraphPathsFindValues()
		{
			Box box = new Box { Title = "box", Main = new Item { Name = "main", Weight = 3 } };
			ObjectGraphInfo graph = Enclose(new ComponentInfoCollector(), box);
			ComponentInfo boxInfo = graph.ComponentInfos[0];

			// Dotted paths follow reference entries; a missing member or a step into a plain value
			// such as Title gives null when the flag is false.
			Assert.Equal("main", ObjectGraphServices.GetValueByPath(boxInfo, "Main.Name", true));
			Assert.Null(ObjectGraphServices.GetValueByPath(boxInfo, "Main.Colour", false));
			Assert.Null(ObjectGraphServices.GetValueByPath(boxInfo, "Title.Length", false));
			// A path that ends on a reference instead of a value is expected to throw when the
			// flag is true.
			Assert.Throws<ApplicationException>(() => ObjectGraphServices.GetValueByPath(boxInfo, "Main", true));

			// The values found at the two paths are passed, in order, to Named's (string, int)
			// constructor.
			Named named = (Named) ObjectGraphServices.RestoreComponentByValueEntries(
				boxInfo, typeof(Named), new string[] { "Main.Name", "Main.Weight" });
			Assert.Equal("main", named.Name);
			Assert.Equal(3, named.Weight);
		}

		/// <summary>
		/// Named has no parameterless constructor or setters, so it can only be rebuilt through its
		/// constructor.
		/// </summary>
		public class Named
		{
			private string name;
			private int weight;

			public Named(string name, int weight)
			{
				this.name = name;
				this.weight = weight;
			}

			public string Name { get { return name; } }
			public int Weight { get { return weight; } }
		}

		[Fact]
		public void HooksDecideEnclosingAndCreation()
		{
			Box box = new Box { Title = "box", Main = new Item { Name = "main" } };
			ComponentInfoCollector collector = new ComponentInfoCollector();
			// Turning CanEnclose off for Main keeps Item as a separate top-level record, so the
			// entry carries only its ID.
			collector.Enclosing += delegate(object sender, EnclosingArgs e)
			{
				if (e.MemberName == "Main")
				{
					((ComponentInfoCollector) sender).CanEnclose = false;
				}
			};
			ObjectGraphInfo graph = Enclose(collector, box);
			Assert.Equal(2, graph.ComponentInfos.Count);
			Assert.Same(box.Main, graph.ComponentInfos[1].Component);
			ReferenceEntryInfo mainEntry = (ReferenceEntryInfo) graph.ComponentInfos[0].GetObjectEntry("Main");
			Assert.Null(mainEntry.ComponentInfo);
			Assert.Equal(graph.ComponentInfos[1].ID, mainEntry.ID);

			XmlDocument document = new XmlDocumentGenerator().GenerateXml(graph);

			Item supplied = new Item();
			ObjectGraphInfoPopulator populator = NewPopulator();
			// The hook hands back a prepared Item, which the populator then fills instead of
			// creating one.
			populator.Creating += delegate(object sender, CreationEventArgs e)
			{
				if (e.Type == typeof(Item))
				{
					e.Component = supplied;
				}
			};
			Box copy = (Box) populator.PopulateComponents(new XmlDocumentDeserializer().Deserialize(document));
			Assert.Same(supplied, copy.Main);
			Assert.Equal("main", supplied.Name);

			ComponentInfoCollector readOnly = new ComponentInfoCollector();
			((AdvancedInfoCollector) readOnly.SerializationInfoCollector).NeedCollectReadOnlyProperties = true;
			ObjectGraphInfoPopulator constructing = NewPopulator();
			// Maps the constructor's parameter types to the entries "Name" and "Weight", matched
			// by position.
			constructing.AddConstroctorInfo(typeof(Named), new Type[] { typeof(string), typeof(int) }, new string[] { "Name", "Weight" });
			Named named = (Named) constructing.PopulateComponents(
				new XmlDocumentDeserializer().Deserialize(new XmlDocumentGenerator().GenerateXml(
					Enclose(readOnly, new Named("made", 5)))));
			Assert.Equal("made", named.Name);
			Assert.Equal(5, named.Weight);
		}
	}
}
