namespace Devart.Shell
{
	/// <summary>
	/// Интерфейс буфера с текстом.
	/// </summary>
	public interface ITextBuffer
	{
		/// <summary>
		/// Text gives the whole buffer and Strings gives it line by line.
		/// </summary>
		string Text { get; }
    int TextLength { get; }
    System.Collections.Generic.IList<string> Strings { get; }
	}
}
