/*
 * Prints a text editor using the shared "Text" print options and puts the editors back afterwards.
 * Initialize reads those options, turns off outlining and switches the print editor to the
 * "TextPrint" style group, saving the old values and holding the source editor in an update.
 * OnPrintPage reapplies the options before each page, and Deinitialize and OnEndPrint both undo
 * Initialize through one helper.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using QWhale.Editor;

namespace Devart.Shell
{
	internal class TextEditorPrintDocument : EditorPrintDocument
	{
		/// <summary>
		/// Values saved by Initialize and restored when printing ends.
		/// </summary>
		private string initialStyleGroup;
		private bool allowOutlining;
		/// <summary>
		/// Source editor held in BeginUpdate; while it is non-null, the saved state still has to be
		/// restored.
		/// </summary>
		private TextEditBase editSource;

		public TextEditorPrintDocument(IPrinting printing, PrinterSettings printerSettings) : base(printing, printerSettings)
		{
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			if(PrintEdit != null)
			{
				if ((bool)ServiceManager.Options.GetValue("Text", "PrintLinenumbers"))
					PrintEdit.Gutter.Options |= GutterOptions.PaintLineNumbers;
				else
					PrintEdit.Gutter.Options &= ~GutterOptions.PaintLineNumbers;

				PrintEdit.WhiteSpace.Visible = (bool)ServiceManager.Options.GetValue("Text", "PrintWhitespace");
				
				base.OnPrintPage(e);
			}
		}

		override public void Initialize(ISyntaxEdit editSource, bool useHorzLine)
		{
			if ((bool)ServiceManager.Options.GetValue("Text", "PrintLinenumbers"))
				Printing.Options |= PrintOptions.LineNumbers;
			else
				Printing.Options &= ~PrintOptions.LineNumbers;

			if ((bool)ServiceManager.Options.GetValue("Text", "PrintTextHeader"))
				Printing.Options |= PrintOptions.UseHeader;
			else
				Printing.Options &= ~PrintOptions.UseHeader;
			if (editSource != null)
				base.Initialize(editSource, useHorzLine);

			PrintEdit.WhiteSpace.Visible = (bool)ServiceManager.Options.GetValue("Text", "PrintWhitespace");
			// Saves and switches only when nothing is pending, so a repeated Initialize neither
			// overwrites the saved originals nor nests another BeginUpdate.
			if (this.editSource == null)
			{
				TextEditBase textEditor = (TextEditBase)PrintEdit;
				allowOutlining = textEditor.DisplayLines.AllowOutlining;
				textEditor.DisplayLines.AllowOutlining = false;
				initialStyleGroup = textEditor.GetStyleGroup();
				textEditor.SetStyleGroup("TextPrint");
				
				this.editSource = (TextEditBase)editSource;
				this.editSource.BeginUpdate();
			}
		}

		override public void Deinitialize()
		{
			ResetStyleAndAllowOutlining();
			base.Deinitialize ();
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			ResetStyleAndAllowOutlining();
			base.OnEndPrint (e);
		}

		private void ResetStyleAndAllowOutlining()
		{
			if(editSource != null)
			{
				TextEditBase textEditor = (TextEditBase)PrintEdit;
				textEditor.SetStyleGroup(initialStyleGroup);
				textEditor.DisplayLines.AllowOutlining = allowOutlining;

				editSource.EndUpdate();
				// Clearing it turns whichever of Deinitialize and OnEndPrint runs second into a
				// no-op, so EndUpdate matches the single BeginUpdate.
				editSource = null;
			}
		}
	}
}
