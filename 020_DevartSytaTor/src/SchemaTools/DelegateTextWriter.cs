/*
 * Adapts TextWriter output to caller-supplied delegates: strings and WriteLine's newline go to one
 * delegate with its flag set to false, and single characters go to the other.
 */
using System;
using System.IO;
using System.Text;

namespace Devart.SytaTor.SchemaTools {
	internal class DelegateTextWriter : TextWriter {
		Encoding encoding;
		Action<string, bool> write;
		Action<char> writeChar;
		public DelegateTextWriter (Encoding encoding, Action<string, bool> write, Action<char> writeChar) {
			this.encoding = encoding;
			this.write = write;
			this.writeChar = writeChar;
		}
		public override Encoding Encoding { get { return encoding; } }
		/// <summary>
		/// Both string paths pass false, so the delegate sees a line end only as
		/// Environment.NewLine text, never through the flag.
		/// </summary>
		public override void Write (string value) { write(value, false); }
		public override void WriteLine () { write(Environment.NewLine, false); }
		public override void Write (char value) { writeChar(value); }
	}
}
