/*
 * Signals a binding that cannot be set up, such as a change event with the wrong delegate type.
 */
using System;

namespace Special.DataServices.Binding
{
    public class BindingException : Exception
    {
        public BindingException(string message) : base(message)
        {
        }
    }
}
