/*
 * Gives a text editor a new lexer whose scheme is read from the html syntax resource embedded in
 * the SyntaxEdit assembly.
 */
namespace Devart.Shell {
	using QWhale.Editor;
	using System.IO;
	using QWhale.Syntax;
	using QWhale.Syntax.Lexer;

	internal class HtmlEditor : TextEditor {
		public HtmlEditor() {
			this.syntaxEdit.Lexer = new Lexer();
			string schemeName = "TextEditor.SyntaxSchemes.html.xml";
			using (StreamReader reader = new StreamReader(typeof(SyntaxEdit).Assembly.GetManifestResourceStream(schemeName)))
				((IImport)this.syntaxEdit.Lexer.Scheme).LoadStream(reader);
		}
	}
}
