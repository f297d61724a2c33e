namespace Devart.Shell
{
	/// <summary>
	/// An exception which indicates that source of the text have been changed, and could not be
	/// parsed with the cached version of the tokenizer. For example, in an editor environment
	/// this exception means that client should request a new tokenizer.
	/// </summary>
	public class SourceChangedException : UnableToParseException
	{
		/// <summary>
		/// Initializes instannce of the class.
		/// </summary>
		public SourceChangedException()
		{
		}
	}
}
