/*
 * Unit tests for the data services: service collections that resolve a type through its bases, its
 * interfaces or an attached provider; run-time properties and events whose values live in provider
 * objects; a CustomType built from another class's members; reading and writing along dotted
 * paths; and Binding objects that keep two properties in step. The helper classes are small
 * fixtures. Bag stores property values and logs event subscriptions, ProvidedType and its provider
 * expose ProvidedProperties as a type's members, and Side raises a change event for each property
 * so a Binding can follow it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using Special.DataServices;
using Special.DataServices.Accessing;
using Special.DataServices.Binding;
using Xunit;

namespace Special.Tests
{
	public class DataServicesTests
	{
		/// <summary>
		/// Returns its Service only when asked for exactly the Target type, and null for any other
		/// type.
		/// </summary>
		private class Provider : Special.DataServices.IServiceProvider
		{
			public Type Target;
			public object Service;

			public object GetServiceFor(Type targetType)
			{
				return targetType == Target ? Service : null;
			}
		}

		/// <summary>
		/// Declares only its type, so the collection has nothing but Type to index it by.
		/// </summary>
		private class IntConverter : ITypeConverter
		{
			public Type Type
			{
				get { return typeof(int); }
			}
		}

		[Fact]
		public void ServiceCollectionsResolveThroughBasesInterfacesAndProvider()
		{
			IServiceCollection services = new ServiceCollection();
			services.Add("list", typeof(IList));
			services.Add("stream", typeof(Stream));
			// ArrayList is not registered itself; the lookup reaches the entry registered for its
			// interface IList.
			Assert.Equal("list", services[typeof(ArrayList)]);
			// MemoryStream resolves through its base class Stream.
			Assert.Equal("stream", services[typeof(MemoryStream)]);
			// ContainsFor accepts an instance and checks its type.
			Assert.True(services.ContainsFor(new MemoryStream()));
			// A second registration for a type that is already registered is refused.
			Assert.Throws<InvalidOperationException>(() => services.Add("again", typeof(Stream)));

			services.RemoveFor(typeof(Stream));
			// After the Stream entry is removed, MemoryStream no longer resolves to anything and
			// null comes back.
			Assert.Null(services[typeof(MemoryStream)]);

			Provider provider = new Provider { Target = typeof(MemoryStream), Service = "provided" };
			IServiceCollection withProvider = new ServiceCollection(provider);
			withProvider.Add("stream", typeof(Stream));
			// The provider's answer for MemoryStream wins over the entry registered for Stream.
			Assert.Equal("provided", withProvider[typeof(MemoryStream)]);

			TypeConverterCollection converters = new TypeConverterCollection();
			IntConverter converter = new IntConverter();
			converters.Add(converter);
			Assert.Same(converter, converters[typeof(int)]);

			// The provider hands back a plain string, which is not a runtime type provider, so the
			// indexer yields null.
			RuntimeTypeProviderCollection providers = new RuntimeTypeProviderCollection(
				new Provider { Target = typeof(string), Service = "no runtime type provider" });
			Assert.Null(providers[typeof(string)]);
		}

		private class Owner
		{
		}

		/// <summary>
		/// Acts as both property and event value provider: values are kept by property name, and
		/// each event subscription or removal is logged as "add X" or "remove X".
		/// </summary>
		private class Bag : IPropertyValueProvider, IEventValueProvider
		{
			public Hashtable Values = new Hashtable();
			public ArrayList Calls = new ArrayList();

			public bool CanReadProperty(PropertyInfo propertyInfo) { return true; }
			public bool CanWriteProperty(PropertyInfo propertyInfo) { return true; }
			/// <summary>
			/// No index parameters, so properties are treated as non-indexed.
			/// </summary>
			public ParameterInfo[] GetIndexParameters(PropertyInfo propertyInfo) { return null; }

			public object GetPropertyValue(PropertyInfo propertyInfo, object instance, object[] index, CultureInfo culture)
			{
				return Values[propertyInfo.Name];
			}

			public void SetPropertyValue(PropertyInfo propertyInfo, object instance, object value, object[] index, CultureInfo culture)
			{
				Values[propertyInfo.Name] = value;
			}

			public void AddEventHandler(EventInfo eventInfo, object target, Delegate handler)
			{
				Calls.Add("add " + eventInfo.Name);
			}

			public void RemoveEventHandler(EventInfo eventInfo, object target, Delegate handler)
			{
				Calls.Add("remove " + eventInfo.Name);
			}
		}

		/// <summary>
		/// Reports the ProvidedProperties it is given as its members.
		/// </summary>
		private class ProvidedType : RuntimeType
		{
			public ProvidedProperties Properties;

			public override MemberInfo[] GetMembers(object instance)
			{
				return Properties.ToPropertyInfo();
			}
		}

		/// <summary>
		/// Hands back the same ProvidedType whatever source it is asked about.
		/// </summary>
		private class ProvidedTypeProvider : IRuntimeTypeProvider
		{
			public ProvidedType Type;

			public IRuntimeType GetRuntimeType(object source)
			{
				return Type;
			}
		}

		[Fact]
		public void RunTimePropertiesAndEventsGoThroughTheirProviders()
		{
			Owner owner = new Owner();
			// The values are tied to this owner; the property was given 5 as its initial value.
			ProvidedProperties properties = new ProvidedProperties(owner);
			properties.AddProperty("Size", typeof(int), 5);
			PropertyInfo size = properties.ToPropertyInfo()[0];
			Assert.Equal(5, size.GetValue(owner, null));
			size.SetValue(owner, 7, null);
			Assert.Equal(7, size.GetValue(owner, null));
			// Reading the property through a different Owner instance is rejected.
			Assert.Throws<ArgumentException>(() => size.GetValue(new Owner(), null));

			ProvidedProperties readOnly = new ProvidedProperties(owner);
			// The two flags make the property readable but not writable, as the following asserts
			// confirm.
			readOnly.AddProperty(new PropertyDescription("Name", typeof(string), true, false), "n");
			Assert.True(readOnly.ToPropertyInfo()[0].CanRead);
			Assert.False(readOnly.ToPropertyInfo()[0].CanWrite);

			Bag bag = new Bag();
			// NestedPropertyInfo reads and writes through the instance itself, since Bag is an
			// IPropertyValueProvider, so the value ends up in bag.Values under "Count".
			NestedPropertyInfo count = new NestedPropertyInfo(typeof(Bag), typeof(int), "Count");
			count.SetValue(bag, 3, null);
			Assert.Equal(3, bag.Values["Count"]);
			Assert.Equal(3, count.GetValue(bag, null));

			EventHandler handler = delegate { };
			// ProvidedEventInfo routes to the provider it is constructed with (bag), while
			// NestedEventInfo below routes to the target instance; both calls are logged in order.
			new ProvidedEventInfo(bag, typeof(Owner), "Provided").AddEventHandler(owner, handler);
			new ProvidedEventInfo(bag, typeof(Owner), "Provided").RemoveEventHandler(owner, handler);
			NestedEventInfo nested = new NestedEventInfo(typeof(Bag), "Nested");
			nested.AddEventHandler(bag, handler);
			nested.RemoveEventHandler(bag, handler);
			Assert.Equal(new object[] { "add Provided", "remove Provided", "add Nested", "remove Nested" }, bag.Calls.ToArray());

			BindingContext context = new BindingContext();
			context.RuntimeTypeProviders.Add(new ProvidedTypeProvider { Type = new ProvidedType { Properties = properties } }, typeof(Owner));
			// With the context's provider for Owner, the lookup finds the very PropertyInfo that
			// ProvidedProperties created.
			Assert.Same(size, TypeServices.GetProperty(owner, "Size", context));
			// Without the context, Owner has no Size member, so the lookup returns null.
			Assert.Null(TypeServices.GetProperty(owner, "Size"));

			// The framework's attribute lookup casts to an attribute array.
			Attribute[] obsolete = new Attribute[] { new ObsoleteAttribute() };
			Assert.Single(Attribute.GetCustomAttributes(new NestedPropertyInfo(typeof(Bag), typeof(int), "Count", obsolete), typeof(ObsoleteAttribute), false));
			Assert.Single(Attribute.GetCustomAttributes(new NestedEventInfo(typeof(Bag), "Nested", obsolete), typeof(ObsoleteAttribute), false));
		}

		/// <summary>
		/// Borrows one public field, one property and the ToString method from Child; GUID and
		/// InvokeMember are overridden because the base class requires them.
		/// </summary>
		private class Shape : CustomType
		{
			public Shape(string name) : base(name, null, null)
			{
			}

			protected override FieldInfo[] CreatePrivateFields()
			{
				return typeof(Child).GetFields();
			}

			protected override PropertyInfo[] CreatePublicProperties()
			{
				return typeof(Child).GetProperties();
			}

			protected override MethodInfo[] CreatePublicMethods()
			{
				return new MethodInfo[] { typeof(Child).GetMethod("ToString") };
			}

			public override Guid GUID
			{
				get { return Guid.Empty; }
			}

			public override object InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters)
			{
				throw new NotSupportedException();
			}
		}

		[Fact]
		public void CustomTypesDescribeThemselves()
		{
			Shape circle = new Shape("Shapes.Circle");
			// Shapes with different names are not equal.
			Assert.False(circle.Equals(new Shape("Shapes.Square")));
			Assert.Empty(circle.GetMembers(BindingFlags.Static));
			// Three matches: as many members as the three overrides return together.
			Assert.Equal(3, circle.GetMembers(BindingFlags.Public | BindingFlags.Instance).Length);
			Assert.True(CustomType.ValidateTypeName("A", false));
			// The '#' characters make this name invalid.
			Assert.False(CustomType.ValidateTypeName("#Circle#", false));
			Assert.Empty(circle.GetCustomAttributes(true));
			Assert.Empty(circle.GetConstructors());
			Assert.False(circle.IsByRef);
		}

		/// <summary>
		/// Path target: Value is a field and Text is a property, so paths here cover both member
		/// kinds.
		/// </summary>
		public class Child
		{
			public int Value;
			private string text;

			public string Text { get { return text; } set { text = value; } }
		}

		public class Node
		{
			private Child child;

			public Child Child { get { return child; } set { child = value; } }
		}

		[Fact]
		public void DottedPathsReadAndWrite()
		{
			Node node = new Node { Child = new Child { Value = 4 } };
			// The path walks the Child property, then the Value field.
			Assert.Equal(4, AccessingServices.GetObject(node, "Child.Value"));
			Assert.True(AccessingServices.SetObject(node, "Child.Text", "new"));
			Assert.Equal("new", node.Child.Text);
			// The path yields the root, each intermediate object, and the final value: three
			// objects for two segments.
			Assert.Equal(new object[] { node, node.Child, 4 }, AccessingServices.GetPathObjects(node, "Child.Value", null, null, false));

			// The accessor keeps the root and the path and walks them again on each call, which is
			// why clearing Child below affects it.
			ObjectAccessor accessor = new ObjectAccessor(node, "Child.Value");
			Assert.Equal(4, accessor.GetObjectByPath());
			Assert.Equal(3, accessor.GetPathObjects().Length);

			node.Child = null;
			// A null along the path throws MissingMemberException unless the extra flag is true,
			// in which case null is returned.
			Assert.Throws<MissingMemberException>(() => AccessingServices.GetObject(node, "Child.Value"));
			Assert.Null(AccessingServices.GetObject(node, "Child.Value", true));
			Assert.Throws<MissingMemberException>(() => accessor.GetObjectByPath());
			Assert.Null(accessor.GetObjectByPath(true));

			// A context's own parser is used when no parser is given.
			BindingContext slashes = new BindingContext();
			slashes.PathParser = new SlashParser();
			node.Child = new Child { Value = 4 };
			Assert.Equal(4, AccessingServices.GetObject(node, "Child/Value", slashes));
			Assert.True(AccessingServices.SetObject(node, "Child/Text", "slash", slashes));
			Assert.Equal("slash", node.Child.Text);

			// A value-type owner along the path is written back.
			Placed placed = new Placed();
			// Spot is a struct property, so X is set on a copy that must be assigned back for
			// placed.Spot.X to read 5.
			Assert.True(AccessingServices.SetObject(placed, "Spot.X", 5));
			Assert.Equal(5, placed.Spot.X);
		}

		/// <summary>
		/// Turns slashes into dots so the dotted walker can handle the path.
		/// </summary>
		private class SlashParser : PathParser
		{
			public override IPathWalker GetPathWalker(string path)
			{
				return new DottedPathWalker(path.Replace('/', '.'));
			}
		}

		public struct Point
		{
			public int X;
		}

		public class Placed
		{
			public Point Spot { get; set; }
		}

		/// <summary>
		/// Raises ValueChanged and ChildChanged from its setters, which is how a Binding notices
		/// changes; Dispose raises Disposed.
		/// </summary>
		public class Side
		{
			private int value;
			private Side child;

			public int Value
			{
				get { return value; }
				set { this.value = value; if (ValueChanged != null) ValueChanged(this, EventArgs.Empty); }
			}

			public Side Child
			{
				get { return child; }
				set { child = value; if (ChildChanged != null) ChildChanged(this, EventArgs.Empty); }
			}

			public event EventHandler ValueChanged;
			public event EventHandler ChildChanged;
			public event EventHandler Disposed;

			public void Dispose()
			{
				Disposed(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Its change event is an Action rather than an EventHandler, which the last binding test
		/// uses.
		/// </summary>
		public class OddSide
		{
			public int Value { get; set; }
			public event Action ValueChanged;

			public void Raise()
			{
				ValueChanged();
			}
		}

		[Fact]
		public void BindingKeepsValuesInStep()
		{
			Side a = new Side { Value = 1 };
			Side b = new Side { Value = 2 };
			// CopyDirection.SecondToFirst copies b's 2 into a at construction; SyncDirection.Both
			// then passes later changes either way.
			Binding both = new Binding(a, "Value", b, "Value", null, SyncDirection.Both, CopyDirection.SecondToFirst, false);
			Assert.Equal(2, a.Value);
			a.Value = 5;
			Assert.Equal(5, b.Value);
			b.Value = 6;
			Assert.Equal(6, a.Value);
			both.Unbind();
			a.Value = 7;
			// After Unbind, a change to a is no longer passed on, so b keeps 6.
			Assert.Equal(6, b.Value);

			Side c = new Side { Value = 1 };
			Side d = new Side();
			// The construction copy sets d to 1; with one-way sync, the later change to d is not
			// passed back to c.
			Binding oneWay = new Binding(c, "Value", d, "Value", null, SyncDirection.FirstToSecond, CopyDirection.FirstToSecond, false);
			d.Value = 9;
			Assert.Equal(1, c.Value);
			c.Value = 3;
			Assert.Equal(3, d.Value);
			oneWay.Dispose();
			c.Value = 4;
			// Disposing the binding also stops syncing, so d keeps 3.
			Assert.Equal(3, d.Value);

			Side parent = new Side { Child = new Side { Value = 1 } };
			Side target = new Side();
			Side oldChild = parent.Child;
			// A path binding follows Child.Value: the initial copy gives target 1.
			new Binding(parent, "Child.Value", target, "Value", null, SyncDirection.Both, CopyDirection.FirstToSecond, false);
			Assert.Equal(1, target.Value);
			parent.Child = new Side { Value = 8 };
			// Replacing Child raises ChildChanged, so the binding moves to the new child and
			// copies its 8.
			Assert.Equal(8, target.Value);
			parent.Child.Value = 9;
			Assert.Equal(9, target.Value);
			oldChild.Value = 100;
			// The old child is no longer watched, so its change to 100 is ignored.
			Assert.Equal(9, target.Value);

			parent.Dispose();
			parent.Child.Value = 10;
			// Once parent has raised Disposed, the binding no longer follows the child, so target
			// stays 9.
			Assert.Equal(9, target.Value);

			int disposed = 0;
			Binding watched = new Binding(new Side(), "Value", new Side(), "Value", null, SyncDirection.Both, CopyDirection.FirstToSecond, false);
			watched.Disposed += delegate { disposed++; };
			watched.Dispose();
			// The binding raises its own Disposed event exactly once.
			Assert.Equal(1, disposed);

			// An Action-typed ValueChanged is rejected with a BindingException.
			Assert.Throws<BindingException>(() => new Binding(new OddSide(), "Value", new Side(), "Value", null, SyncDirection.Both, CopyDirection.FirstToSecond, false));
		}
	}
}
