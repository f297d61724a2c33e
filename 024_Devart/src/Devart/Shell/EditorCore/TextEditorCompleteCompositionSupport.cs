/*
 * Gives the XML editor an XML lexer and a FormatDocument command. Exec wraps
 * InternalFormatDocument in one compound undo action; that method walks the lexer's syntax tree,
 * breaks lines where AllowNewLine agrees, restores the caret and then runs smart formatting. The
 * settings class only declares, through attributes, the text options it provides.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Devart.Shell.EditorCore
{
	#region Internal XML editor

	#region internal_XmlTextEditor

	internal class internal_XmlTextEditor : BaseTextEditor
	{
		public internal_XmlTextEditor()
			: base()
		{
			edit.Lexer = new QWhale.Syntax.XmlParser();
			edit.Source.Lines.TabStops = new int[] { 2 };

			RegisterCommandHandlers("FormatDocument", "TextEditor", new CommandHandler(FormatDocument_Exec), new CommandHandler(FormatDocument_Query));
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#region Text
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}
		#endregion

		public void InternalFormatDocument()
		{
			// AddNewLine moves the caret to each break point, so the old position is saved and put
			// back in finally, even if a break throws.
			Point oldCaret = edit.Position;
			edit.Source.BeginUpdate();
			try
			{
				// The cast relies on the lexer set in the constructor still being an XmlParser.
				AddNewLine(((QWhale.Syntax.XmlParser)edit.Lexer).SyntaxTree.Root);
			}
			finally
			{
				edit.Position = oldCaret;
				edit.Source.EndUpdate();
			}
			edit.Selection.SmartFormatDocument();
		}

		private void AddNewLine(QWhale.Syntax.ISyntaxNode node)
		{
			if (node.HasChildren)
			{
				// Children are visited last to first, and before the node's own break, so
				// inserting a break never moves the positions of nodes not yet handled.
				for (int i = node.ChildCount - 1; i >= 0; i--)
				{
					AddNewLine(node.ChildList[i]);
				}
			}

			if (AllowNewLine(node))
			{
				edit.Position = node.Position;
				edit.Source.NewLine();
			}
		}

		private bool AllowNewLine(QWhale.Syntax.ISyntaxNode node)
		{
			// The root has no parent, so it never gets a break.
			if (node.Parent == null)
			{
				return false;
			}

			// A break goes in only when the node starts on its parent's row and the parent has
			// type 2. For example, a type 3 child at row 4 under a type 2 parent at row 4 gets a
			// break; the same child at row 5 does not.
			if (node.Parent.Position.Y == node.Position.Y && node.Parent.NodeType == 2)
			{
				if (node.NodeType == 3 || node.NodeType == 2 || node.NodeType == 6)
				{
					return true;
				}
			}
			return false;
		}

		private void FormatDocument_Exec(ICommand command, ref CommandStatus status, object args)
		{
			// Grouping lets all the inserted breaks be undone as one step.
			StartCompoundAction(TextEditorSR.FormatDocumentCmdText);
			try
			{
				InternalFormatDocument();
			}
			finally
			{
				FinishCompoundAction();
			}
		}

		private void FormatDocument_Query(ICommand command, ref CommandStatus status, object args)
		{
			command.Visible = true;
			// The command stays visible but is disabled while the editor text is empty.
			command.Enabled = !String.IsNullOrEmpty(Text);
		}
	}

	#endregion internal_XmlTextEditor

	#region internal_XmlTextSettings

	[UserSettingsProvider]
	[UserSettingsOption("Text",
		Category = "TextEditor", Name = "UserSettings_TextCaption", Order = 0, Description = "UserSettings_TextEditorDescription", Resource = typeof(TextEditorSR)
	)]
	[OptionsUserSettingsCategory, TextEditorUserSettingsCategory]
	internal class internal_XmlTextSettings : Devart.Shell.Common.UserSettingsProvider
	{
		public internal_XmlTextSettings()
			: base()
		{ }
	}

	#endregion internal_XmlTextSettings

	#endregion Internal XML editor

}
