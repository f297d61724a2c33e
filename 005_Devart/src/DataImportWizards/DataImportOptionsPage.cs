/*
 * Shows an options control for the wizard's current import and writes its values back into the
 * import options. Each reloading load detaches the previous control's preview handlers, disposes
 * it and builds a new one; a plain load only refreshes the existing control. While a preview runs,
 * Continue is off and wizard navigation is locked. When the preview finishes, both are released
 * and text formats get delimiter detection on the preview data.
 */
using System;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Wizards;

namespace DataImportWizards
{
	internal class DataImportOptionsPage : WizardPage
	{
		private OptionsControl optionsControl;
		private DataImportWizard2 importWizard;
		/// <summary>
		/// Backing value for CanContinue; it is set false on every reload and preview start, and
		/// true when a preview completes.
		/// </summary>
		private bool canContinue;
		public DataImportOptionsPage(Devart.Shell.IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			importWizard = (DataImportWizard2)(object)base.Wizard;
		}

		public override void SaveState()
		{
			base.SaveState();

			if (optionsControl == null)
			{
				return;
			}

			// Mapping is reset before the new options are stored, and only when the control
			// reports a change.
			if (optionsControl.IsModified())
			{
				importWizard.ResetMappingAndReload();
			}

			optionsControl.SaveState(importWizard.DataImport.Options);
		}

		public override string HelpKeyword
		{
			get => optionsControl.GetHelpKeyword();

			set => base.HelpKeyword = value;
		}

		protected override bool CanContinue
		{
			get => canContinue;

			set => canContinue = value;
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			if (reload)
			{
				// Handlers come off the old control before disposal so it no longer calls into
				// this page.
				if (optionsControl != null)
				{
					optionsControl.RemovePreviewStarting(new EventHandler(OnPreviewStarting));
					optionsControl.RemovePreviewCompleted(new Action<object, object>(OnPreviewCompleted));
                    optionsControl.Dispose();
				}
				CanContinue = false;
                this.SuspendLayout();

				optionsControl = CreateOptionsControl(importWizard.DataImport.Format);
                optionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
				optionsControl.AddPreviewStarting(new EventHandler(OnPreviewStarting));
				optionsControl.AddPreviewCompleted(new Action<object, object>(OnPreviewCompleted));
                this.Controls.Add(optionsControl);
                this.ResumeLayout(false);

			}
			// With reload false this relies on a control built by an earlier reloading call.
			optionsControl.LoadState(reload, importWizard.DataImport.Options);
		}

		private void InitializeComponent()
		{
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DataImportOptionsPage";
            this.ResumeLayout(false);
		}

		private void OnPreviewStarting(object sender, EventArgs e)
		{
			CanContinue = false;
			base.Wizard.SetButtonsState((WizardButtons)127, CanContinue);
			importWizard.SetNavigationLocked(true);
		}

		private void OnPreviewCompleted(object sender, object data)
		{
			CanContinue = true;
			base.Wizard.SetButtonsState((WizardButtons)127, CanContinue);
			importWizard.SetNavigationLocked(false);
			// Delimiter detection uses the preview data together with the kind of the wizard's
			// current format item.
			if (importWizard.DataImport.IsTextFormat())
			{
				importWizard.DataImport.DetectDelimiter(data, importWizard.GetFormatItem().GetKind());
			}
		}

		private OptionsControl CreateOptionsControl(FileFormats format)
		{
			OptionsControl result = new OptionsControl(importWizard.DataImport);
            result.Dock = System.Windows.Forms.DockStyle.Fill;
            result.Padding = new System.Windows.Forms.Padding(8);
			return result;
		}
	}
}
