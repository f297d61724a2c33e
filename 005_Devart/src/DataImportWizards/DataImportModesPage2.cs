/*
 * A wizard page for choosing how imported rows are applied to the target table (insert, update,
 * upsert, delete or repopulate) and whether to run in a single transaction or use bulk insert. The
 * constructor reads server capability flags that hide unsupported choices. LoadStateInternal maps
 * the import's stored mode onto the radio buttons on first load, then enables choices based on
 * whether the target table exists and has key mappings. SaveState writes the selection back to the
 * import. OnModeCheckedChanged re-evaluates bulk insert availability whenever the mode changes
 * outside loading.
 */
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Wizards;
using System;

namespace DataImportWizards
{
	internal partial class DataImportModesPage2 : WizardPage
	{
		/// <summary>
		/// Assigned only when the server supports bulk insert, so it stays false otherwise.
		/// </summary>
		private bool supportsUpsertInBulkInsert;

		/// <summary>
		/// Also controls whether the Replace option and its label are visible at all.
		/// </summary>
		private bool supportsAppendUpdate;

		private DataImportOptions options;

		public DataImportModesPage2(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			LocalizeComponent();
			Import dataImport = ((DataImportWizard2)base.Wizard).DataImport;
			options = (DataImportOptions)(object)dataImport.Options;
			chkUseSingleTransaction.Font = (chkUseBulkInsert.Font = rbRepopulate.Font = rbDelete.Font = rbReplace.Font = rbUpdate.Font = rbAppend.Font = VisualStyleConstants.FontUIBold);
			IImageRepository service = ServiceManager.GetService<IImageRepository>();
			if (service != null)
			{
				lbWarning.Appearance.Image = service.GetImage(22);
			}
			IServerInformation serverInformation = ((SytaTorWizard)wizard).ConnectionSupport.ServerInformation;
			rbReplace.Visible = (lbReplace.Visible = (supportsAppendUpdate = ((IPropertyProvider)serverInformation).IsPropertySupported("SupportsAppendUpdate")));
			if (!((IPropertyProvider)serverInformation).IsPropertySupported("SupportsBulkInsert"))
			{
				lbBulkInsert.Visible = (chkUseBulkInsert.Visible = false);
			}
			else
			{
				supportsUpsertInBulkInsert = ((IPropertyProvider)serverInformation).IsPropertySupported("SupportsUpsertInBulkInsertMode");
			}
		}

		/// <summary>
		/// Bulk insert is allowed for Append and Repopulate, and for Replace only when the server
		/// supports upsert in bulk mode. For example, Update gives false, and Replace with that
		/// support gives true.
		/// </summary>
		private bool CanUseBulkInsert()
		{
			if (!rbAppend.Checked && !rbRepopulate.Checked)
			{
				if (supportsUpsertInBulkInsert)
				{
					return rbReplace.Checked;
				}
				return false;
			}
			return true;
		}

		protected override void LoadStateInternal(bool firstLoad)
		{
			base.LoadStateInternal(firstLoad);
			Import dataImport = ((DataImportWizard2)base.Wizard).DataImport;
			if (firstLoad)
			{
				switch (dataImport.Mode)
				{
				case DmlType.Insert:
					rbAppend.Checked = true;
					break;
				case DmlType.Update:
					rbUpdate.Checked = true;
					break;
				case DmlType.UpsertOnDuplicateKeyUpdate:
					// Without server support Append/Update is hidden, so Append is checked instead.
					if (supportsAppendUpdate)
						rbReplace.Checked = true;
					else
						rbAppend.Checked = true;
					break;
				case DmlType.Delete:
					rbDelete.Checked = true;
					break;
				case DmlType.Repopulate:
					rbRepopulate.Checked = true;
					break;
				}
				chkUseSingleTransaction.Checked = options.ExecuteAsSingleTransaction;
				// The stored bulk insert flag is restored only if the selected mode permits it.
				chkUseBulkInsert.Checked = options.UseBulkInsert && CanUseBulkInsert();
			}
			// For a missing target table, every mode except Append is disabled and Append is
			// forced.
			if (dataImport.TargetTable.ObjectState == DbObjectState.Missing)
			{
				rbUpdate.Enabled = (rbReplace.Enabled = (rbDelete.Enabled = (rbRepopulate.Enabled = false)));
				lbUpdate.Enabled = (lbReplace.Enabled = (lbDelete.Enabled = (lbRepopulate.Enabled = false)));
				lbWarning.Visible = false;
				if (!rbAppend.Checked)
				{
					rbAppend.Checked = true;
				}
			}
			else
			{
				// Key mappings gate Update, Replace and Delete, and the warning appears when there
				// are none. Repopulate stays enabled either way.
				bool hasKeyColumns = dataImport.GetColumnMappings().HasKeyMapping();
				rbReplace.Enabled = (rbDelete.Enabled = hasKeyColumns);
				lbUpdate.Enabled = (lbReplace.Enabled = (lbDelete.Enabled = (rbUpdate.Enabled = hasKeyColumns)));
				rbRepopulate.Enabled = (lbRepopulate.Enabled = true);
				lbWarning.Visible = !hasKeyColumns;
			}
			// Evaluated after any forced switch to Append, so it reflects the final mode.
			chkUseBulkInsert.Enabled = CanUseBulkInsert();
		}

		public override void SaveState()
		{
			base.SaveState();
			DataImportWizard2 wizard = (DataImportWizard2)base.Wizard;
			if (rbAppend.Checked)
			{
				wizard.DataImport.Mode = DmlType.Insert;
			}
			else if (rbUpdate.Checked)
			{
				wizard.DataImport.Mode = DmlType.Update;
			}
			else if (rbReplace.Checked)
			{
				wizard.DataImport.Mode = DmlType.UpsertOnDuplicateKeyUpdate;
			}
			else if (rbDelete.Checked)
			{
				wizard.DataImport.Mode = DmlType.Delete;
			}
			else if (rbRepopulate.Checked)
			{
				wizard.DataImport.Mode = DmlType.Repopulate;
			}
			DataImportOptions dataImportOptions = (DataImportOptions)(object)wizard.DataImport.Options;
			dataImportOptions.ExecuteAsSingleTransaction = chkUseSingleTransaction.Checked;
			// A disabled but checked box is saved as false.
			dataImportOptions.UseBulkInsert = (chkUseBulkInsert.Enabled && chkUseBulkInsert.Checked);
		}

		private void OnModeCheckedChanged(object sender, EventArgs e)
		{
			// Skipped while the base page reports loading, so the values set during loading are
			// not overwritten.
			if (!base.IsLoading)
			{
				chkUseBulkInsert.Enabled = CanUseBulkInsert();
				// Each mode change resets the checkbox from the stored option, discarding an
				// unsaved toggle.
				chkUseBulkInsert.Checked = options.UseBulkInsert && CanUseBulkInsert();
			}
		}
	}
}
