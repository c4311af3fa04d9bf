using System;

namespace Special.CommonClasses
{
	#region Exception Event Args

	/// <summary>
	/// Provides information about an exception
	/// </summary>
	public class ExceptionEventArgs : EventArgs
	{
		private Exception exception;
		/// <summary>
		/// Handled starts false. A subscriber sets it to stop HandleException from rethrowing.
		/// </summary>
		private bool handled;
		private object additional;
	
		/// <summary>
		/// Creates a new instance of the ExceptionEventArgs class
		/// </summary>
		/// <param name="e">The exception</param>
		public ExceptionEventArgs(Exception e)
		{
			exception = e;
		}

		/// <summary>
		/// Gets the Exception object
		/// </summary>
		public Exception Exception
		{
			get {return exception;}
		}

		/// <summary>
		/// Gets or sets the handled indicator
		/// </summary>
		public bool Handled
		{
			get {return handled;}
			set {handled = value;}
		}

		/// <summary>
		/// Gets or sets additional data
		/// </summary>
		public object AdditionalData
		{
			get {return additional;}
			set {additional = value;}
		}
	}
	/// <summary>
	/// Represents the method that handles an exception event
	/// </summary>
	public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);
	#endregion

	#region Exception Handler

	/// <summary>
	/// Class that can handle exceptions using
	/// the ExceptionHandler events
	/// </summary>
	public class ExceptionHandler
	{
		/// <summary>
		/// Occurs when an exception was throwned
		/// </summary>
		public event ExceptionEventHandler ExceptionThown;

		/// <summary>
		/// Initializes a new instance of this class
		/// </summary>
		public ExceptionHandler()
		{}

		/// <summary>
		/// Should be called when an exception was throwned
		/// </summary>
		/// <param name="e"></param>
		public void HandleException(Exception e)
		{
			ExceptionEventArgs args = new ExceptionEventArgs(e);
			// Every subscriber gets the same args, so one that sets Handled covers the rest. With
			// no subscribers the exception is always rethrown.
			if (ExceptionThown != null)
				ExceptionThown(this, args);
			if (args.Handled == false)
				throw e;
		}
	}
	#endregion
}
