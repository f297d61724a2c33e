using System;
using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// Contains information about text.
	/// </summary>
	public class StringEventArgs : EventArgs
	{
		private string data;
		/// <summary>
		/// Creates information about text
		/// </summary>
		/// <param name="data">Source data</param>
		public StringEventArgs(string data)
		{
			this.data = data;
		}
		
		/// <summary>
		/// Text.
		/// </summary>
		public string String
		{
			get { return data; }
		}
	}

	/// <summary>
	/// Contains information about paste operation.
	/// </summary>
	public class PasteEventArgs : StringEventArgs
	{
		private bool paste;
		private TextSpan textSpan;
		/// <summary>
		/// Creates a new event argument.
		/// </summary>
		/// <param name="data">Data to paste.</param>
		/// <param name="span">Span in which to paste.</param>
		/// <param name="inPlainText">Whether to paste data as plain text.</param>
		public PasteEventArgs(string data, TextSpan span, bool inPlainText)
			: base(data)
		{
			// Both values have private setters, so they are fixed once the constructor finishes.
			InPlainText = inPlainText;
			TextSpan = span;
		}

		/// <summary>
		/// Whether to paste data as plain text.
		/// </summary>
		public bool InPlainText
		{
			get { return paste; }
			private set { paste = value; }
		}

		/// <summary>
		/// Span in which to paste.
		/// </summary>
		public TextSpan TextSpan
		{
			get { return textSpan; }
			private set { textSpan = value; }
		}
	}
}
