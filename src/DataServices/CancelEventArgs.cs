/*
 * Adds a Reason string to the framework's cancel event arguments, next to Cancel.
 */
namespace Special.DataServices
{
	public class CancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		private string reason;

		public CancelEventArgs( bool cancel ) : base( cancel ) { }
		public CancelEventArgs( ) : base( ) { }

		public string Reason
		{
			get { return reason; }
			set { reason = value; }
		}
	}
}
