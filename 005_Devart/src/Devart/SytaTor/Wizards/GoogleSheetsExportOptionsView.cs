/*
 * Provides the options panel for exporting to Google Sheets, where the user picks a start cell, a
 * target sheet and whether to write a header row. The view binds its three editors to a view
 * model, and the view model reads and writes those values through a shared SheetsExportOptions
 * object. Assigning Options on the view swaps that object and reloads the sheet list from the
 * adapter, so the adapter should be set first.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using DevExpress.XtraEditors.Controls;

using Devart.SytaTor.DataExport.GoogleSheets;
using DataImportWizards;
using Devart.Shell.Common;

namespace Devart.SytaTor.Wizards
{
    internal partial class GoogleSheetsExportOptionsView : ViewBase
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public SheetsExportOptions Options
        {
            get => this.viewModel.Options;
            set
            {
                this.viewModel.Options = value;
                // The sheet list is reloaded on every Options assignment, and this is the only
                // place the combo is filled.
                this.RefreshSheets();
            }
        }
        public GoogleSheetsAdapter GoogleAdapter
        {
            get => this.viewModel.GoogleAdapter;
            set
            {
                this.viewModel.GoogleAdapter = value;
            }
        }

        private void RefreshSheets()
        {
            // Each pair's Key, the sheet id, becomes the item value and its Value becomes the
            // shown name, so the SheetId binding selects items by id.
            var sheetNamesInfo = this.viewModel.GetSheetNames().Select(
                sheetInfo => new ImageComboBoxItem(
                    description: sheetInfo.Value,
                    value: sheetInfo.Key,
                    imageIndex: -1))
                .ToList();

            // Clearing first keeps repeated Options assignments from piling up duplicate sheet
            // entries.
            this.cbSheet.Properties.Items.Clear();
            this.cbSheet.Properties.Items.AddRange(sheetNamesInfo);
        }

        private readonly GoogleSheetsExportOptionsViewModel viewModel =
            new GoogleSheetsExportOptionsViewModel();

        public GoogleSheetsExportOptionsView()
        {
            // Controls must exist before localized captions replace the designer text and before
            // bindings attach to them.
            this.InitializeComponent();
            this.LocalizeComponent();
            this.CreateDataBindings();
        }

        private void LocalizeComponent()
        {
            this.lcOptions.Text = DataExportImportRes.GoogleSheetsExportOptionsView_lcOptions_Text;
            this.lciStartCell.Text = DataExportImportRes.GoogleSheetsExportOptionsView_lciStartCell_Text;
            this.lciSheet.Text = DataExportImportRes.GoogleSheetsExportOptionsView_lciSheet_Text;
            this.chkAppendHeaders.Properties.Caption = DataExportImportRes.GoogleSheetsExportOptionsView_chkAppendHeaders_Properties_Caption;
        }

        private void CreateDataBindings()
        {
            // OnPropertyChanged writes each edit straight into the view model instead of waiting
            // for the editor to be validated.
            this.edStartCell.DataBindings.Add("Text",
                this.viewModel, "StartCell", false,
                System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

            this.cbSheet.DataBindings.Add("EditValue",
                this.viewModel, "SheetId", false,
                System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

            this.chkAppendHeaders.DataBindings.Add("Checked",
                this.viewModel, "AppendColumnHeaders", false,
                System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
        }
    }

    internal class GoogleSheetsExportOptionsViewModel : ViewModelBase
    {
        private SheetsExportOptions options;

        public SheetsExportOptions Options
        {
            get => this.options;
            set
            {
                // Notification happens only when SetPropertyValue reports that a different options
                // object was stored.
                if (this.SetPropertyValue(ref this.options, value))
                {
                    // SheetId, StartCell and AppendColumnHeaders read through the options object, so
                    // bound editors are told to re-read them when it is replaced.
                    this.OnPropertyChanged(nameof(this.SheetId), nameof(this.StartCell), nameof(this.AppendColumnHeaders));
                }
            }
        }

        /// <summary>
        /// The view model starts with its own adapter, so GetSheetNames has one even if the view
        /// never assigns GoogleAdapter.
        /// </summary>
        private GoogleSheetsAdapter googleAdapter = new GoogleSheetsAdapter();

        public GoogleSheetsAdapter GoogleAdapter
        {
            get => googleAdapter;
            set => googleAdapter = value;
        }

        /// <summary>
        /// These three properties dereference Options, so they hold values only once an options
        /// object has been assigned.
        /// </summary>
        public int SheetId
        {
            get => this.Options.SheetId;
            set => SetPropertyValue(() => Options.SheetId, value);
        }

        public string StartCell
        {
            get => this.Options.StartCell;
            set => SetPropertyValue(() => Options.StartCell, value);
        }

        public bool AppendColumnHeaders
        {
            get => this.Options.AppendHeaders;
            set => SetPropertyValue(() => Options.AppendHeaders, value);
        }

        public IList<KeyValuePair<int, string>> GetSheetNames()
        {
            // Reading Result blocks the calling UI thread until the sheet names arrive, and
            // passing CancellationToken.None means the call cannot be cancelled.
            var result = GoogleAdapter.GetSheetNames(
                System.Threading.CancellationToken.None);

            return result.Result;
        }
    }
}
