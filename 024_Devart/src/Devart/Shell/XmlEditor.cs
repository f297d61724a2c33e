/*
 * XML text editor that uses XmlParser as its lexer with a tab stop of 2 and registers a
 * FormatDocument command. Formatting walks the parser's syntax tree and inserts a line break
 * before each element, comment or document-type node that starts on the same line as its parent
 * element. It then restores the caret and runs smart formatting on the whole document. The command
 * runs as one compound action and is enabled only when there is text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;

using QWhale.Syntax;
using QWhale.Editor;
using QWhale.Editor.TextSource;
using QWhale.Common;

namespace Devart.Shell
{
	internal class XmlEditor : TextEditor
	{
		/// <summary>
		/// Node type codes compared against ISyntaxNode.NodeType in NeedToInsertLineBreak.
		/// </summary>
		private const int ElementNodeType = 2;
		private const int CommentNodeType = 3;
		private const int DocumentTypeNodeType = 6;

		public XmlEditor()
		{
			syntaxEdit.Lexer = new XmlParser();

			syntaxEdit.Source.Lines.TabStops = new int[] { 2 };
			// formatting
			RegisterCommandHandlers(
				"FormatDocument",
				"TextEditor",
				FormatDocument_Invoke,
				FormatDocument_Update
				);
		}

		protected override void Dispose(bool disposing)
		{
            base.Dispose(disposing);
        }

        #region [Properties]

        public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		#endregion

		public void FormatXml()
		{
			Point pos = syntaxEdit.Position;
			syntaxEdit.Source.BeginUpdate();
			try
			{
				InsertLineBreak(((XmlParser)syntaxEdit.Lexer).SyntaxTree.Root);
			}
			finally
			{
				// The caret is restored in finally, so it returns to its old point even if the
				// tree walk throws.
				syntaxEdit.Position = pos;
				syntaxEdit.Source.EndUpdate();
			}
			syntaxEdit.Selection.SmartFormatDocument();
		}

		private void InsertLineBreak(ISyntaxNode node)
		{
			// Children are processed last to first, and before the node's own break, so inserting
			// breaks never shifts text that has not been processed yet.
			if (node.HasChildren)
				for (int i = node.ChildCount - 1; i >= 0; i--)
					InsertLineBreak(node.ChildList[i]);

			if (NeedToInsertLineBreak(node))
			{
				syntaxEdit.Position = node.Position;
				syntaxEdit.Source.NewLine();
			}
		}

		private bool NeedToInsertLineBreak(ISyntaxNode node)
		{
			if (node.Parent == null)
				return false;

			// A break is needed only for element, comment or document-type nodes that start on
			// their parent element's line. The root node never needs one.
			if (node.Parent.Position.Y == node.Position.Y && node.Parent.NodeType == ElementNodeType)
				if (node.NodeType == CommentNodeType || node.NodeType == ElementNodeType || node.NodeType == DocumentTypeNodeType)
					return true;

			return false;
		}

		private void FormatDocument_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			StartCompoundAction(TextEditorSR.FormatDocumentCmdText);
			try
			{
				FormatXml();
			}
			finally
			{
				FinishCompoundAction();
			}
		}

		private void FormatDocument_Update(ICommand command, ref CommandStatus status, object instance)
		{
			command.Visible = true;
			// Disabled for null or empty text, since there is nothing to format.
			command.Enabled = !string.IsNullOrEmpty(Text);
		}
    }
}
