/*
 * Edits Google Sheets export options on a working copy. On each load, LoadStateInternal hands the
 * view the wizard's Google adapter and a clone of the export's SheetsExportOptions. SaveState
 * copies the view's options back, so edits reach the export only through SaveState. The casts
 * require a DataExportWizard whose FormatOptions are SheetsExportOptions, and anything else throws
 * InvalidCastException.
 */
using System.ComponentModel;
using Devart.Shell.Wizards;
using DataImportWizards;

namespace Devart.SytaTor.Wizards
{
	public class GoogleSheetsOptionsPage : WizardPage
	{
		private IContainer components;
		private GoogleSheetsExportOptionsView optionsView;
		
		public GoogleSheetsOptionsPage (Devart.Shell.IWizard wizard)
			: base (wizard)
		{
			InitializeComponent ();
		}
		private DataExportWizard ExportWizard {
			get { return (DataExportWizard)base.Wizard; }
		}
		
		private SheetsExportOptions Options {
			get { return (SheetsExportOptions)ExportWizard.Export.FormatOptions; }
		}
		
		public override void SaveState ()
		{
			base.SaveState ();
			// Copies into the export's own options object rather than replacing it.
			optionsView.Options.CopyTo (Options);
		}
		
		protected override void LoadStateInternal (bool reload)
		{
			base.LoadStateInternal (reload);
			
			optionsView.GoogleAdapter = ExportWizard.GetGoogleAdapter ();
			// A fresh clone is made whatever the value of reload, so view edits not yet saved are
			// discarded on every load.
			optionsView.Options = (SheetsExportOptions)Options.Clone ();
		}
		
		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}
		
		private void InitializeComponent ()
		{
			this.optionsView = new GoogleSheetsExportOptionsView ();
			this.SuspendLayout ();
			// 
			// optionsView
			// 
			this.optionsView.Cursor = System.Windows.Forms.Cursors.Default;
			this.optionsView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.optionsView.Location = new System.Drawing.Point (0, 0);
			this.optionsView.Margin = new System.Windows.Forms.Padding (0);
			this.optionsView.Name = "optionsView";
			this.optionsView.Padding = new System.Windows.Forms.Padding (8);
			this.optionsView.Size = new System.Drawing.Size (364, 167);
			this.optionsView.TabIndex = 0;
			// 
			// GoogleSheetsOptionsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add (this.optionsView);
			this.Location = new System.Drawing.Point (0, 0);
			this.Name = "GoogleSheetsOptionsPage";
			this.Size = new System.Drawing.Size (364, 167);
			this.ResumeLayout (false);
		}
	}
}
