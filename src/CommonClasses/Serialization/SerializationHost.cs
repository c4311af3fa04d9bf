/*
 * Holds the settings one serialization run shares: known component types, tuners, recovery
 * support, type provider, surrogate selector, streaming context and filter. Errors go through two
 * separate ExceptionHandler instances, one for each direction. ResolveInstance lets
 * InstanceResolve subscribers supply an object for a given type.
 */
using System;
using Special.CommonClasses.Serialization.Tuners;
using System.Runtime.Serialization;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Host serialized components
	/// </summary>
	public class SerializationHost
	{
		public SerializationHost(SerializationTypeCollection componentTypes)
		{
			if (componentTypes == null)
				throw new ArgumentNullException("componentTypes");
			this.componentTypes = componentTypes;
			tuners = new SerializationTunerCollection(this);
		}

		public SerializationHost(ComponentSerializationType defaultSerializationType):
			this(new SerializationTypeCollection(defaultSerializationType))
		{ }

		/// <summary>
		/// Uses a type collection whose default serialization type is ByFields.
		/// </summary>
		public SerializationHost() : this(new SerializationTypeCollection())
		{
		}

		private SerializationTunerCollection tuners;
		private IRecoverSupporter recoverSupporter;
		public SerializationTunerCollection Tuners
		{
			get {return tuners;}
		}

		public IRecoverSupporter RecoverSupporter
		{
			get {return recoverSupporter;}
			set {recoverSupporter = value;}
		}

		private ExceptionHandler serializationExceptionHandler = new ExceptionHandler();
		private ExceptionHandler deserializationExceptionHandler = new ExceptionHandler();

		/// <summary>
		/// Raises ExceptionOnSerialization. Unless a subscriber sets Handled to true, the exception
		/// is rethrown to the caller, and this includes the case where there are no subscribers.
		/// </summary>
		public void HandleSerializationException(Exception e)
		{
			serializationExceptionHandler.HandleException(e);
		}

		/// <summary>
		/// Follows the same rule for ExceptionOnDeserialization, which uses its own handler so the
		/// two subscriber lists stay apart.
		/// </summary>
		public void HandleDeserializationException(Exception e)
		{
			deserializationExceptionHandler.HandleException(e);
		}


		/// <summary>
		/// Subscriptions are stored on the inner handler rather than on this host.
		/// </summary>
		public event ExceptionEventHandler ExceptionOnSerialization
		{
			add {serializationExceptionHandler.ExceptionThown += value;}
			remove {serializationExceptionHandler.ExceptionThown -= value;}
		}

		public event ExceptionEventHandler ExceptionOnDeserialization
		{
			add {deserializationExceptionHandler.ExceptionThown += value;}
			remove {deserializationExceptionHandler.ExceptionThown -= value;}
		}

		#region Instance Founding
		public event InstanceResolveEventHandler InstanceResolve;

		/// <summary>
		/// Returns null when nobody subscribes or no subscriber sets Instance. Several subscribers
		/// share one args object, so the last one to set Instance decides the result.
		/// </summary>
		internal object ResolveInstance(Type type, SerializationInfo serializationInfo)
		{
			if (InstanceResolve != null)
			{
				InstanceResolveEventArgs args = new InstanceResolveEventArgs(type, serializationInfo);
				InstanceResolve(this, args);
				return args.Instance;
			}
			return null;
		}


		#endregion

		#region Type Provider
		private ITypeProvider typeProvider;
		public ITypeProvider TypeProvider
		{
			// Setting this to null restores the fallback to DefaultTypeProvider.Instance.
			get {return typeProvider == null ? DefaultTypeProvider.Instance : typeProvider;}
			set {typeProvider = value;}
		}
		#endregion

		#region Surragate Selector
        
		private ISurrogateSelector surrogateSelector;

		public ISurrogateSelector SurrogateSelector
		{
			get {return surrogateSelector;}
			set {surrogateSelector = value;}
		}
		public  virtual bool HasProperSerializationSurrogate(object component)
		{
			return GetProperSerializationSurrogate(component) != null;
		}

		public virtual ISerializationSurrogate GetProperSerializationSurrogate(object component)
		{
			// Returns null when there is no component or no selector. Otherwise the lookup uses
			// the component's runtime type and the current Context.
			if (component == null || surrogateSelector == null)
				return null;
			ISurrogateSelector selector;
			return surrogateSelector.GetSurrogate(component.GetType(), Context, out selector);
		}

		public virtual ISurrogateSelector GetProperSurrogateSelector(object component)
		{
			if (component == null || surrogateSelector == null)
				return null;
			ISurrogateSelector result;
			// The out parameter reports which selector in the chain supplied the surrogate, and
			// the surrogate itself is discarded.
			surrogateSelector.GetSurrogate(component.GetType(), Context, out result);
			return result;
		}
		#endregion

		#region Streaming Context
		private StreamingContext context;
		public StreamingContext Context
		{
			get {return context;}
			set {context = value;}
		}
		#endregion

		private SerializationTypeCollection componentTypes;

		public SerializationTypeCollection ComponentTypes
		{
			get {return componentTypes;}
		}
		#region Serialization Filters

		private ISerializationFilter serializationFilter;

		public ISerializationFilter SerializationFilter
		{
			get {return serializationFilter;}
			set {serializationFilter = value;}
		}

		#endregion
	}
}
