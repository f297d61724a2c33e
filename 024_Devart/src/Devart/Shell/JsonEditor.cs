/*
 * Gives a text editor a new lexer whose scheme is loaded from the java_script syntax resource
 * embedded in the SyntaxEdit assembly; the reader is closed afterwards.
 */
namespace Devart.Shell {
	using QWhale.Editor;
	using System.IO;
	using QWhale.Syntax;
	using QWhale.Syntax.Lexer;

	internal class JsonEditor : TextEditor {
		public JsonEditor() {
			this.syntaxEdit.Lexer = new Lexer();
			string schemeName = "TextEditor.SyntaxSchemes.java_script.xml";
			using (StreamReader reader = new StreamReader(typeof(SyntaxEdit).Assembly.GetManifestResourceStream(schemeName)))
				((IImport)this.syntaxEdit.Lexer.Scheme).LoadStream(reader);
		}
	}
}
