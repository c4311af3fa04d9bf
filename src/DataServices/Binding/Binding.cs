/*
 * Keeps a member path on one object in step with a member path on another. Each side is watched by
 * a BindingAgent that hooks the element-named Changed events along its path. When one of those
 * events fires, the handler copies the value across with AccessingServices, and if the copy does
 * not round-trip it copies the other way so both sides agree. The constructor may copy once,
 * subscribes the sides that syncDirection names, and unbinds when either object raises a Disposed
 * event.
 */
using System;
using System.Reflection;

using Special.CommonClasses;
using Special.DataServices;
using Special.DataServices.Accessing;

namespace Special.DataServices.Binding
{
    public class Binding : IDisposable
    {
        private BindingAgent firstAgent;
        private BindingAgent secondAgent;

        private EventHandler onDisposed;

        private EventHandler onFirstChanged;
        private EventHandler onSecondChanged;

        internal bool exactBinding;

        private SyncDirection syncDirection;
        internal BindingContext context;

        public Binding(object first, string firstPath, object second, string secondPath, 
                        BindingContext context, SyncDirection syncDirection, CopyDirection copyDirection, bool exactBinding)
        {
            if(first == null)
            {
                throw new ArgumentNullException( "first" );
            }
            if(second == null)
            {
                throw new ArgumentNullException( "second" );
            }
            if(StringOperations.IsEmpty( firstPath ))
            {
                throw new ArgumentEmptyStringException( "firstPropName" );
            }
            if(StringOperations.IsEmpty( secondPath ))
            {
                throw new ArgumentEmptyStringException( "secondPropName" );
            }
            
            // The context must be stored before the agents are built, because BindingAgent's
            // constructor asks this binding's PathParser, which reads the context. Any
            // copyDirection other than the two handled below leaves both sides untouched.
            this.syncDirection = syncDirection;
            this.exactBinding = exactBinding;
            this.context = context;

            firstAgent = new BindingAgent( first, firstPath, this, new EventHandler( OnFirstChanged ) );
            secondAgent = new BindingAgent( second, secondPath, this, new EventHandler( OnSecondChanged ) );

            switch(copyDirection)
            {
                case CopyDirection.FirstToSecond:
                    CopyFirstToSecond();
                    break;
                case CopyDirection.SecondToFirst:
                    CopySecondToFirst();
                    break;
            }

            // This is a flag test: OR-ing in FirstToSecond leaves syncDirection unchanged only if
            // all its bits are already set. A value holding both flags therefore subscribes both
            // agents.
            if((syncDirection | SyncDirection.FirstToSecond) == syncDirection)
            {
                firstAgent.Subscribe();
            }
            if((syncDirection | SyncDirection.SecondToFirst) == syncDirection)
            {
                secondAgent.Subscribe();
            }
            
            

            // One handler instance serves both objects. The Disposed event is found by name
            // through TypeServices, and an object without one is simply not watched.
            EventHandler handler = new EventHandler( OnSourceOrTargetDisposed );
            SubscribeOnDisposeEvent( first, handler );
            SubscribeOnDisposeEvent( second, handler );
        }



        // Properties

        public event EventHandler Disposed
        {
            // Synchronized accessors lock on this instance while the delegate is changed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                onDisposed += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                onDisposed -= value;
            }
        }

        public event EventHandler FirstChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                onFirstChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                onFirstChanged -= value;
            }
        }

        public event EventHandler SecondChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                onSecondChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                onSecondChanged -= value;
            }
        }

        public bool ExactBinding
        {
            get
            {
                return exactBinding;
            }
        }



        public object FirstObject
        {
            get
            {
                return firstAgent.obj;
            }
        }

        public string FirstPath
        {
            get
            {
                return firstAgent.path;
            }
        }



        public object SecondObject
        {
            get
            {
                return secondAgent.obj;
            }
        }

        public string SecondPath
        {
            get
            {
                return secondAgent.path;
            }
        }



        public SyncDirection SyncDirection
        {
            get
            {
                return syncDirection;
            }
        }



        public BindingContext BindingContext
        {
            get
            {
                return context;
            }
        }



        // Utilities

        public bool CopyFirstToSecond()
        {
            // Reads the first side, writes that value to the second, then reads the second back.
            // The result is true only when the read-back equals the value sent, so a setter that
            // converts or rejects the value gives false. The reads pass a null parser and the
            // write passes PathParser, but both pick the same parser: the context's, or else the
            // default.
            try
            {
                object value = AccessingServices.GetObject( firstAgent.obj, firstAgent.path, null, context, false );
                AccessingServices.SetObject( secondAgent.obj, secondAgent.path, value, PathParser, context, false );
                object copiedValue = AccessingServices.GetObject( secondAgent.obj, secondAgent.path, null, context, false );

                return ObjectOperations.Equals( value, copiedValue );
            }
            catch(MissingMemberException)
            {
                // MissingMemberException comes from a null partway along either path or from a
                // name missing on the write side. An exact binding reports false. Otherwise the
                // second side is cleared to null and the copy counts as done. If the second path
                // itself is what failed, this write throws again and the exception leaves the
                // method.
                if(exactBinding)
                {
                    return false;
                }
                else
                {
                    AccessingServices.SetObject( secondAgent.obj, secondAgent.path, null, PathParser, context, false );
                    return true;
                }
            }
        }

        public bool CopySecondToFirst()
        {
            // Mirror of CopyFirstToSecond with the two sides swapped, including the null-clearing
            // of the first side on a non-exact failure.
            try
            {
                object value = AccessingServices.GetObject( secondAgent.obj, secondAgent.path, null, context, false );
                AccessingServices.SetObject( firstAgent.obj, firstAgent.path, value, PathParser, context, false );
                object copiedValue = AccessingServices.GetObject( firstAgent.obj, firstAgent.path, null, context, false );

                return ObjectOperations.Equals( value, copiedValue );
            }
            catch(MissingMemberException)
            {
                if(exactBinding)
                {
                    return false;
                }
                else
                {
                    AccessingServices.SetObject( firstAgent.obj, firstAgent.path, null, PathParser, context, false );
                    return true;
                }
            }
        }

        // Private
        internal PathParser PathParser
        {
            // Gives the parser used for writes and for splitting paths into elements: the
            // context's parser if it has one, otherwise the default.
            get
            {
                if(context == null || context.PathParser == null)
                {
                    return PathParser.DefaultPathParser;
                }
                else
                {
                    return context.PathParser;
                }
            }
        }

        private void SubscribeOnDisposeEvent(object target, EventHandler handler)
        {
            EventInfo eventInfo = TypeServices.GetEvent( target, "Disposed", context );
            if(eventInfo != null)
            {
                eventInfo.AddEventHandler( target, handler );
            }
        }

        private void UnsubscribeFromDisposeEvent(object target, EventHandler handler)
        {
            EventInfo eventInfo = TypeServices.GetEvent( target, "Disposed", context );
            if(eventInfo != null)
            {
                eventInfo.RemoveEventHandler( target, handler );
            }
        }

        /// <summary>
        /// Runs when an event on the first path fires. The first agent is unhooked during the copy,
        /// so a fallback CopySecondToFirst, which changes the first side, does not call back into
        /// this handler. If the second side would not take the value, the second side's value is
        /// copied back so that the first matches it.
        /// </summary>
        private void OnFirstChanged(object sender, System.EventArgs e)
        {
            firstAgent.Unsubscribe();
            try
            {
                if(!CopyFirstToSecond())
                {
                    CopySecondToFirst();
                }
            }
            finally
            {
                // Subscribe rebuilds the chain from the current objects. If an object partway
                // along the path was replaced, the new one is now watched, and the Unsubscribe
                // above released the old chain.
                firstAgent.Subscribe();
            }
        }

        /// <summary>
        /// Same steps as OnFirstChanged with the sides swapped.
        /// </summary>
        private void OnSecondChanged(object sender, System.EventArgs e)
        {
            secondAgent.Unsubscribe();
            try
            {
                if(!CopySecondToFirst())
                {
                    CopyFirstToSecond();
                }
            }
            finally
            {
                secondAgent.Subscribe();
            }
        }

        private void OnSourceOrTargetDisposed(object sender, System.EventArgs e)
        {
            Unbind();
        }
        
        /// <summary>
        /// SyncDirection.None marks an ended binding, so repeated calls from Dispose, the finalizer
        /// or a Disposed event do nothing. A binding constructed with None returns here at once,
        /// because its agents never subscribed.
        /// </summary>
        public void Unbind()
        {
            if(syncDirection == SyncDirection.None)
            {
                return;
            }

            firstAgent.Unsubscribe();
            secondAgent.Unsubscribe();

            syncDirection = SyncDirection.None;
        }

        /// <summary>
        /// Subscribers to Disposed are notified only after the sync has been torn down.
        /// </summary>
        public void Dispose()
        {
            Unbind();
            if(onDisposed != null)
            {
                onDisposed( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Runs Unbind when the runtime finalizes the binding. Disposed is not raised from here.
        /// </summary>
        ~Binding()
        {
            Unbind();
        }
    }
}
