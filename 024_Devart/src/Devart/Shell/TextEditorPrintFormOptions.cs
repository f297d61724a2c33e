/*
 * Print settings for a text editor that allow a fixed set of options, take the line-number default
 * from the editor and print through TextEditorPrintDocument.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using QWhale.Editor;
using Devart.Shell.Common;

namespace Devart.Shell
{
	internal class TextEditorPrintFormOptions : Printing
	{
		public TextEditorPrintFormOptions(TextEditBase editControl) : base(editControl)
		{
			AllowedOptions = PrintOptions.LineNumbers | PrintOptions.PageNumbers |
				PrintOptions.WordWrap | PrintOptions.PrintSelection | 
				PrintOptions.UseColors | PrintOptions.UseHeader  | PrintOptions.DisplayProgress;
				
			Options = (PrintOptions)(-187);

			PrintDialog.ShowHelp = false;
			// Comes after the whole-mask assignment above so the editor's own line-number setting
			// wins.
			Options = (editControl.ShowLineNumbers) ? (Options | PrintOptions.LineNumbers) : (Options & ~PrintOptions.LineNumbers);
		}

		protected override EditorPrintDocument CreatePrintDocument(PrinterSettings printerSettings)
		{
			return new TextEditorPrintDocument(this, printerSettings);
		}

		public override void Print()
		{
			try
			{
				base.Print();
			}
			catch (NullReferenceException)
			{
				// A NullReferenceException is swallowed only while no print document exists;
				// otherwise it is rethrown.
				if (PrintDocument != null) throw;
			}
		}
	}
}
