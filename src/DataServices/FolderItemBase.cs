/*
 * Base for named folder items that have an enabled flag and a priority, each raising an event only
 * when its value actually changes. A new name goes through FolderPath.IsItemNameLegal and then
 * NameChanging, whose subscribers may cancel it with a reason. Only then is the name stored and
 * NameChanged raised. Items start enabled with Intermediate priority.
 */
using System;

namespace Special.DataServices
{
    [Serializable]
    public abstract class FolderItemBase : IFolderItem
    {
        private NameChangingEventHandler onNameChanging;
        private NameChangedEventHandler onNameChanged;
        private EventHandler onEnabledChanged;
        private EventHandler onPriorityChanged;

        private string name;
        private bool enabled = true;
        private FolderItemPriority priority = FolderItemPriority.Intermediate;

        public FolderItemBase(string name)
        {
            // The parameterless constructor passes null, so null must be a name that
            // FolderPath.IsItemNameLegal accepts. The true argument asks for an exception on an
            // illegal name.
            FolderPath.IsItemNameLegal( name, true );

            this.name = name;
        }

        public FolderItemBase() : this(null)
        {
        }



        public string Name
        {
            get
            {
                return name;
            }
            // An equal value returns without raising events. An illegal name throws from the
            // legality check, and a cancelled NameChanging throws ArgumentException; either way
            // the old name stays in place. Only a name that passes all three checks is stored, and
            // NameChanged then sees the new value.
            set
            {
                if(name == value)
                { 
                    return;
                }

                FolderPath.IsItemNameLegal( value, true );

                OnNameChanging( value );
                name = value;
                OnNameChanged();
            }
        }

        /// <summary>
        /// True for both null and the empty string, so an item built with the parameterless
        /// constructor counts as unnamed.
        /// </summary>
        public bool Noname
        {
            get
            {
                return ((name == null) || (name.Length == 0));
            }
        }



        public event NameChangingEventHandler NameChanging
        {
            // Synchronized accessors lock on this instance while the delegate is changed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                onNameChanging += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                onNameChanging -= value;
            }
        }

        /// <summary>
        /// Handlers see the proposed name while Name still returns the old one. All handlers share
        /// one CancelEventArgs, so any of them can set Cancel and a later one can clear it again;
        /// only the state after the last handler counts.
        /// </summary>
        protected virtual void OnNameChanging(string name)
        {
            if(onNameChanging != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                onNameChanging( this, name, e );
                if(e.Cancel)
                {
                    throw new ArgumentException( string.Format( "Cannot set name to value '{0}'.  The reason is: {1}.", name, e.Reason ) );
                }
            }
        }



        public event NameChangedEventHandler NameChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                onNameChanged += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                onNameChanged -= value;
            }
        }

        protected virtual void OnNameChanged()
        {
            if(onNameChanged != null)
            {
                onNameChanged( this );
            }
        }



        public bool Enabled
        {
            get
            {
                return enabled;
            }
            // Setting the current value raises no event.
            set
            {
                if(enabled == value)
                {
                    return;
                }

                enabled = value;
                OnEnabledChanged();
            }
        }

        protected virtual void OnEnabledChanged()
        {
            if(onEnabledChanged != null)
            {
                onEnabledChanged( this, EventArgs.Empty );
            }
        }

        public event EventHandler EnabledChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                onEnabledChanged += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                onEnabledChanged -= value;
            }
        }

        public FolderItemPriority Priority
        {
            get
            {
                return priority;
            }
            // Setting the current priority raises no event.
            set
            {
                if(priority == value)
                {
                    return;
                }

                priority = value;
                OnPriorityChanged();
            }
        }

        public event EventHandler PriorityChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                onPriorityChanged += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                onPriorityChanged -= value;
            }
        }

        protected virtual void OnPriorityChanged()
        {
            if(onPriorityChanged != null)
            {
                onPriorityChanged( this, EventArgs.Empty );
            }
        }



        /// <summary>
        /// Returns null for an item that was never given a name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
