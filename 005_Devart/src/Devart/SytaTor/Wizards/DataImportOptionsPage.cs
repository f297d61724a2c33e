/*
 * Hosts a wizard page that shows an OptionsControl for the import and ties the wizard's buttons to
 * that control's data preview. LoadStateInternal with reload set replaces the control and blocks
 * continuing. The control's preview-start and preview-complete events then disable and re-enable
 * the wizard buttons and toggle the wizard's PreviewProgress flag. SaveState writes the control's
 * values back into the import options, telling the wizard first if anything was modified.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor.DataImport;

namespace Devart.SytaTor.Wizards
{
	class DataImportOptionsPage : Devart.Shell.Wizards.WizardPage
	{
		private OptionsControl optionsControl;
		private DataImportWizard dataImportWizard;
		/// <summary>
		/// Backs CanContinue: set false when the control is rebuilt or a preview starts, and true
		/// once a preview completes.
		/// </summary>
		private bool _canContinue;

		public DataImportOptionsPage(Shell.IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			this.dataImportWizard = (DataImportWizard)this.Wizard;
		}
		public override void SaveState()
		{
			base.SaveState();
			// There is nothing to save if LoadStateInternal has never created the control.
			if (this.optionsControl == null)
				return;
			if (this.optionsControl.Modified)
				this.dataImportWizard.OnOptionsChanged();
			this.optionsControl.SaveState(dataImportWizard.DataImport.Options);
		}

		public override string HelpKeyword
		{
			get { return this.optionsControl.HelpKeyword; }
			set { base.HelpKeyword = value; }
		}
		protected override bool CanContinue
		{
			get { return this._canContinue; }
			set { this._canContinue = value; }
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			if (reload)
			{
				if (this.optionsControl != null)
				{
					// The handlers are unhooked before disposal so the discarded control can no
					// longer change this page's button state.
					this.optionsControl.PreviewLoadStarted -= new EventHandler(OnPreviewStarted);
					this.optionsControl.PreviewLoadCompleted -= new Action<object, object>(OnPreviewCompleted);
					this.optionsControl.Dispose();
				}
				// Continuing stays blocked until the new control reports a finished preview.
				CanContinue = false;
				this.SuspendLayout();
				optionsControl = CreateOptionsControl(dataImportWizard.DataImport.Format);
				optionsControl.Dock = DockStyle.Fill;
				optionsControl.PreviewLoadStarted += new EventHandler(OnPreviewStarted);
				optionsControl.PreviewLoadCompleted += new Action<object, object>(OnPreviewCompleted);
				this.Controls.Add(optionsControl);
				this.ResumeLayout(false);
			}
			// This runs on every load; with reload false it reuses the control made by an earlier
			// reload call.
			optionsControl.LoadState(reload, dataImportWizard.DataImport.Options);
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DataImportOptionsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DataImportOptionsPage";
			this.ResumeLayout(false);
		}

		private void OnPreviewStarted(object sender, EventArgs e)
		{
			CanContinue = false;
			this.Wizard.SetButtonsState(Shell.WizardButtons.All, CanContinue);
			dataImportWizard.PreviewProgress = true;
		}
		private void OnPreviewCompleted(object sender, object args)
		{
			CanContinue = true;
			this.Wizard.SetButtonsState(Shell.WizardButtons.All, CanContinue);
			dataImportWizard.PreviewProgress = false;
			// Delimiter detection runs only after a preview has finished, using the preview result
			// and the selected format item's type.
			if (dataImportWizard.DataImport.CanAutodetectDelimiter())
				dataImportWizard.DataImport.AutodetectDelimiter(args, dataImportWizard.FormatItem.ItemType);
		}

		private OptionsControl CreateOptionsControl(FileFormats formatType)
		{
			OptionsControl control = new OptionsControl(dataImportWizard.DataImport);
			control.Dock = DockStyle.Fill;
			control.Padding = new Padding(8);
			return control;
		}
	}
}
