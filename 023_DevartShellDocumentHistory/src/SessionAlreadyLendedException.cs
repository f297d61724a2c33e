namespace Devart.Shell.DocumentHistory
{
	/// <summary>
	/// Specifies a exception that is thrown if session is now active in another IDE instance.
	/// </summary>
	public class SessionAlreadyLendedException : MessageException
	{
		public SessionAlreadyLendedException() : this(null)
		{
		}

		/// <summary>
		/// Passes a fixed message to the base class; a null inner exception is allowed.
		/// </summary>
		public SessionAlreadyLendedException(System.Exception innerException) : base("Session is now active in another IDE instance", innerException, false)
		{
		}
	}
}
