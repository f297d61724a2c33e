/*
 * A rich text editor that takes part in the shell command system. For the Standard group it
 * reports state for Print, Copy, Cut and Paste and runs them. Other commands in that group are
 * disabled, and other groups are left unhandled. Enter key messages bypass the base
 * pre-processing.
 */
using System.Windows.Forms;

using DevExpress.XtraRichEdit;

using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor
{

	sealed class RichEdit : RichEditControl, ICommandTarget
	{

		public RichEdit() : base()
		{
			Font = Devart.Shell.VisualStyleConstants.FontUI;
		}

		public override bool PreProcessMessage(ref Message msg)
		{
			// 0x0100 and 0x0101 are WM_KEYDOWN and WM_KEYUP, and 0x0D is the Enter key. Returning
			// false skips the base handling, so Enter goes on to the editor instead of being taken
			// as a dialog key.
			if (msg.Msg == 0x0100 || msg.Msg == 0x0101)
			{
				if (msg.WParam.ToInt32() == 0x0D)
				{
					return false;
				}
			}
			return base.PreProcessMessage(ref msg);
		}

		#region ICommandTarget

		public string ShortcutContext
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Left empty, so no handlers are registered.
		/// </summary>
		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
		}

		public CommandStatus UpdateCommand(ICommand command, object instance)
		{
			if (command.Group != "Standard")
				return CommandStatus.Unhandled;

			if (command.Name == "Print")
			{
				command.Enabled = IsPrintingAvailable;
				command.Visible = true;
			}
			else if (command.Name == "Copy")
			{
				// Copy needs a non-empty selection, and Cut also needs the control to be writable.
				command.Enabled = (Document.Selection.Length > 0);
				command.Visible = true;
			}
			else if (command.Name == "Cut")
			{
				command.Enabled = (!ReadOnly && (Document.Selection.Length > 0));
				command.Visible = true;
			}
			else if (command.Name == "Paste")
			{
				// Paste stays disabled unless the control is writable and the clipboard holds
				// string data.
				command.Enabled = false;
				if (!ReadOnly)
				{
					IDataObject data = MiscUtils.GetDataFromClipboard();
					command.Enabled = (data != null && data.GetDataPresent(DataFormats.StringFormat));
				}
				command.Visible = true;
			}
			else
				return CommandStatus.Disabled;
			return CommandStatus.Done;
		}

		public CommandStatus InvokeCommand(ICommand command, object instance)
		{
			if (command.Group != "Standard")
				return CommandStatus.Unhandled;

			if (command.Name == "Print")
			{
				ShowPrintPreview();
			}
			else if (command.Name == "Copy")
			{
				Copy();
			}
			else if (command.Name == "Cut")
			{
				Cut();
			}
			else if (command.Name == "Paste")
			{
				Paste();
			}
			else
				return CommandStatus.Disabled;
			return CommandStatus.Done;
		}
		#endregion
	}

}
