/*
 * Lets the user choose which records to export: all, the selected ones, or a numbered range. When
 * reload is true, LoadStateInternal copies the export's general options into the radio buttons and
 * editors. SaveState writes the choice back. EnableDisableRowRange lets the range editors be
 * edited only while Range is checked.
 */
#region Imports

using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell.Wizards;

#endregion

namespace Devart.SytaTor.Wizards
{
	public partial class ExportRangePage : WizardPage
	{
		#region Constructors

		public ExportRangePage(Shell.IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			LocalizeComponent();
		}

		#endregion

		#region Overridden methods

		public override void SaveState()
		{
			base.SaveState();

			DataExportWizard wizard = (DataExportWizard)Wizard;

			if (btAll.Checked)
			{
				wizard.Export.GeneralOptions.RangeType = RangeType.All;
				// Start and count are set to 0 here, since only the Range choice uses them.
				wizard.Export.GeneralOptions.StartRecordIndex = 0;
				wizard.Export.GeneralOptions.ExportRecordCount = 0;
			}
			else
				if (btSelected.Checked)
			{
				wizard.Export.GeneralOptions.RangeType = RangeType.Selected;
				wizard.Export.GeneralOptions.StartRecordIndex = 0;
				wizard.Export.GeneralOptions.ExportRecordCount = 0;
			}
			else
				if (btRange.Checked)
			{
				wizard.Export.GeneralOptions.RangeType = RangeType.Range;
				// The editor shows a one-based record number, so 1 becomes start index 0 and 10
				// becomes 9.
				wizard.Export.GeneralOptions.StartRecordIndex = (int)edSkip.Value - 1;
				wizard.Export.GeneralOptions.ExportRecordCount = (int)edCount.Value;
			}
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);

			if (reload)
			{
				DataExportWizard wizard = (DataExportWizard)Wizard;

				// Selected is offered only for a single DataTable source and stays disabled with
				// multiple results.
				if (wizard.MultipleResults)
					btSelected.Enabled = false;
				else
					btSelected.Enabled = wizard.DataSource is System.Data.DataTable;

				// A saved Selected choice falls back to All when there are multiple results. Any
				// other remaining value checks Selected.
				if (wizard.Export.GeneralOptions.RangeType == RangeType.All)
					btAll.Checked = true;
				else
					if (wizard.Export.GeneralOptions.RangeType == RangeType.Range)
						btRange.Checked = true;
				else
					if (wizard.Export.GeneralOptions.RangeType == RangeType.Selected && wizard.MultipleResults == true)
					btAll.Checked = true;
				else
				{
					btSelected.Enabled = wizard.DataSource is System.Data.DataTable;
					btSelected.Checked = true;
				}

				// A negative stored count is shown as 0.
				edCount.Value = Math.Max(0, wizard.Export.GeneralOptions.ExportRecordCount);
				edSkip.Text = (wizard.Export.GeneralOptions.StartRecordIndex + 1).ToString(
					System.Globalization.CultureInfo.CurrentCulture);

				EnableDisableRowRange(null, EventArgs.Empty);
			}
		}

		#endregion

		#region Implementation

		private void EnableDisableRowRange(object sender, EventArgs e)
		{
			edSkip.Enabled = btRange.Checked;
			edCount.Enabled = btRange.Checked;
		}

		#endregion
	}
}
