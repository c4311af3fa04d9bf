/*
 * Watches one side of a Binding. It splits the path into elements once. On Subscribe it gets the
 * objects along the path from AccessingServices.GetPathObjects and hooks the handler to an event
 * named after each element plus "Changed" on the object that owns that element. Unsubscribe
 * releases the chain captured by the last Subscribe.
 */
using System;
using System.Reflection;

using Special.DataServices;
using Special.DataServices.Accessing;

namespace Special.DataServices.Binding
{
    internal class BindingAgent
    {
        public object obj;
        public string path;

        public Binding binding;
        public Delegate handler;

        private string[] pathElements;
        private object[] pathObjects;

        public BindingAgent(object obj, string path, Binding binding, Delegate handler)
        {
            this.obj = obj;
            this.path = path;

            this.binding = binding;
            this.handler = handler;

            // Elements are computed only once, yet pathElements[i] must name the member read from
            // pathObjects[i]. This holds as long as the parser's GetPathElements and its walker
            // yield the same elements in the same order.
            pathElements = binding.PathParser.GetPathElements( obj, path );
        }



        public virtual void Subscribe()
        {
            // exactBinding is passed as suppressExceptions, so an exact binding keeps a partial
            // chain when the walk fails instead of throwing.
            pathObjects = AccessingServices.GetPathObjects( obj, path, null, binding.context, binding.exactBinding );
            SubscribeChain( pathObjects );
        }

        public virtual void Unsubscribe()
        {
            if(pathObjects == null)
            {
                return;
            }
            UnsubscribeChain( pathObjects );
        }



        /// <summary>
        /// Worked case: elements Customer, Address, City with every link non-null give four
        /// targets. The loop runs three times and hooks source.CustomerChanged,
        /// customer.AddressChanged and address.CityChanged, while the final value is never hooked.
        /// A walk cut short at a null leaves that null as the last target, which the loop never
        /// reaches.
        /// </summary>
        private void SubscribeChain(object[] targets)
        {
            int length = targets.Length - 1;
            for(int i = 0; i < length; i++)
            {
                SubscribeOnChangeEvent( targets[i], pathElements[i] );
            }
        }

        private void UnsubscribeChain(object[] targets)
        {
            int length = targets.Length - 1;
            for(int i = 0; i < length; i++)
            {
                UnsubscribeFromChangeEvent( targets[i], pathElements[i] );
            }
        }

        private string GetOnChangeEventName(string propertyName)
        {
            return propertyName + "Changed";
        }

        private bool SubscribeOnChangeEvent(object target, string propertyName)
        {
            EventInfo eventInfo = TypeServices.GetEvent( target, GetOnChangeEventName( propertyName ), binding.context );
            if(eventInfo != null)
            {
                // The handler was built as an EventHandler, so an event of any other delegate type
                // could not take it. Such an event makes Subscribe, and so the Binding
                // constructor, throw.
                if(eventInfo.EventHandlerType != typeof( EventHandler ))
                {
                    throw new BindingException( string.Format( "Event, indicating that the property '{0}' of '{1}' object changed must have an EventHandler type", propertyName, target.GetType().FullName ) );
                }

                // Calling through the RuntimeEventInfo reference binds to the member as declared
                // on that type. This differs from the EventInfo call only if that type hides the
                // base method.
                if((eventInfo as RuntimeEventInfo) != null)
                {
                    (eventInfo as RuntimeEventInfo).AddEventHandler( target, handler );
                }
                else
                {
                    eventInfo.AddEventHandler( target, handler );
                }
                return true;
            }
            return false;
        }

        private void UnsubscribeFromChangeEvent(object target, string propertyName)
        {
            EventInfo eventInfo = TypeServices.GetEvent( target, GetOnChangeEventName( propertyName ), binding.context );
            // Only EventHandler events were subscribed, so an event of another type is left
            // alone; the finalizer of a binding whose constructor refused one comes here too.
            if(eventInfo != null && eventInfo.EventHandlerType == typeof( EventHandler ))
            {
                if((eventInfo as RuntimeEventInfo) != null)
                {
                    (eventInfo as RuntimeEventInfo).RemoveEventHandler( target, handler );
                }
                else
                {
                    eventInfo.RemoveEventHandler( target, handler );
                }
            }
        }
    }
}
