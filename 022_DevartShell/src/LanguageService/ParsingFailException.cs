using System;

namespace Devart.Shell.LanguageService
{
	/// <summary>
	/// Special exception for handling parsing errors.
	/// </summary>
	[Serializable]
	public class ParsingFailException : MessageException
	{
		public ParsingFailException()
		{
		}

		public ParsingFailException(string message) : base(message)
		{
		}

		public ParsingFailException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Only this overload records where in the text the failure happened; the others leave
		/// TextSpan at its default value.
		/// </summary>
		public ParsingFailException(string message, Exception innerException, TextSpan textSpan) : base(message, innerException)
		{
			this.TextSpan = textSpan;
		}

		/// <summary>
		/// Span of text, where error occured.
		/// </summary>
		public TextSpan TextSpan { get; private set; }
	}
}
