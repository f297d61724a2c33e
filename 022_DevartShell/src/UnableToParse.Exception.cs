using System;

namespace Devart.Shell
{
	/// <summary>
	/// An exception which indicates that resource, which text has to be parsed is in unsopported
	/// format, and could not be parsed.
	/// </summary>
	public class UnableToParseException : System.SystemException
	{
		/// <summary>
		/// Initializes instance of the class.
		/// </summary>
		/// <param name="message">Message further passed to parsing subsystem.</param>
		public UnableToParseException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes instance of the class.
		/// </summary>
		public UnableToParseException()
		{
		}
	}
}
