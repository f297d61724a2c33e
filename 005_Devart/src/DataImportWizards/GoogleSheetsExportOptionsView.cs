/*
 * Edits the start cell, target sheet and header option for a Google Sheets export. Each editor is
 * bound two-way to a GoogleSheetsExportViewModel that reads and writes a SheetsExportOptions
 * object. Assigning Options refills the sheet combo from the view model's adapter, so SetViewModel
 * should come first if another adapter is wanted. The bindings are made in the constructor, after
 * the editors exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.SytaTor.DataExport.GoogleSheets;

namespace DataImportWizards
{
	internal class GoogleSheetsExportOptionsView : ViewBase
	{
		private IContainer components;

		private LayoutControl lcOptions;

		private LayoutControlGroup lcgRoot;

		private TextEdit edStartCell;

		private LayoutControlItem lciStartCell;

		private ImageComboBoxEdit cbSheet;

		private LayoutControlItem lciSheet;

		private CheckEdit chkAppendHeaders;

		private LayoutControlItem lciAppendHeaders;

		/// <summary>
		/// Created at field initialization, so it exists before the constructor's BindControls
		/// targets it. It is the only binding source for the life of the control.
		/// </summary>
		private GoogleSheetsExportViewModel viewModel = new GoogleSheetsExportViewModel();

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SheetsExportOptions Options
		{
			get
			{
				return viewModel.Options;
			}
			set
			{
				// The view model raises change notices for the three bound properties, so the
				// editors re-read them before the sheet list is rebuilt.
				viewModel.Options = value;
				FillSheetList();
			}
		}

		/// <summary>
		/// Returns the adapter held by the view model, not the view model itself.
		/// </summary>
		public GoogleSheetsAdapter GetViewModel()
		{
			return viewModel.GetService();
		}

		/// <summary>
		/// Replaces the adapter without refreshing the combo; the list is rebuilt only when Options
		/// is next assigned.
		/// </summary>
		public void SetViewModel(GoogleSheetsAdapter service)
		{
			viewModel.SetService(service);
		}

		public GoogleSheetsExportOptionsView()
		{
			InitializeComponent();
			LocalizeComponent();
			BindControls();
		}

		private void FillSheetList()
		{
			// Each pair becomes an item whose caption is the sheet name and whose value is the id,
			// with -1 for no image. For example, (7, "Sales") shows "Sales" and sets SheetId to 7.
			// The list is cleared before AddRange, so repeated calls replace items rather than
			// duplicate them.
			IEnumerable<ImageComboBoxItem> items = from sheetInfo in viewModel.GetSheetList()
				select new ImageComboBoxItem(sheetInfo.Value, sheetInfo.Key, -1);
			((global::System.Collections.CollectionBase)cbSheet.Properties.Items).Clear();
			((ComboBoxItemCollection)cbSheet.Properties.Items).AddRange(items.ToList());
		}

		/// <summary>
		/// OnPropertyChanged pushes each edit to the view model immediately rather than on
		/// validation.
		/// </summary>
		private void BindControls()
		{
			((Control)edStartCell).DataBindings.Add("Text", viewModel, "StartCell", false, DataSourceUpdateMode.OnPropertyChanged);
			((Control)cbSheet).DataBindings.Add("EditValue", viewModel, "SheetId", false, DataSourceUpdateMode.OnPropertyChanged);
			((Control)chkAppendHeaders).DataBindings.Add("Checked", viewModel, "AppendColumnHeaders", false, DataSourceUpdateMode.OnPropertyChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			lcOptions = new LayoutControl();
			chkAppendHeaders = new CheckEdit();
			cbSheet = new ImageComboBoxEdit();
			edStartCell = new TextEdit();
			lcgRoot = new LayoutControlGroup();
			lciStartCell = new LayoutControlItem();
			lciSheet = new LayoutControlItem();
			lciAppendHeaders = new LayoutControlItem();
			((global::System.ComponentModel.ISupportInitialize)lcOptions).BeginInit();
			lcOptions.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)chkAppendHeaders).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)chkAppendHeaders.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)cbSheet).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)cbSheet.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)edStartCell).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)edStartCell.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)lcgRoot).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)lciStartCell).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)lciSheet).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)lciAppendHeaders).BeginInit();
			((global::System.Windows.Forms.Control)(object)this).SuspendLayout();
			((Control)lcOptions).AutoSize = true;
			((global::System.Windows.Forms.Control.ControlCollection)(object)((Control)lcOptions).Controls).Add((Control)(object)chkAppendHeaders);
			((global::System.Windows.Forms.Control.ControlCollection)(object)((Control)lcOptions).Controls).Add((Control)(object)cbSheet);
			((global::System.Windows.Forms.Control.ControlCollection)(object)((Control)lcOptions).Controls).Add((Control)(object)edStartCell);
			((Control)lcOptions).Dock = DockStyle.Top;
			((Control)lcOptions).Location = new global::System.Drawing.Point(0, 0);
			((Control)lcOptions).Name = "lcOptions";
			lcOptions.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new global::System.Nullable<global::System.Drawing.Rectangle>(new global::System.Drawing.Rectangle(406, 203, 955, 720));
			lcOptions.Root = lcgRoot;
			((Control)lcOptions).Size = new global::System.Drawing.Size(182, 115);
			((Control)lcOptions).TabIndex = 0;
			((Control)lcOptions).Text = "layoutControl1";
			((Control)chkAppendHeaders).Location = new global::System.Drawing.Point(0, 96);
			((Control)chkAppendHeaders).Name = "chkAppendHeaders";
			((global::DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)chkAppendHeaders.Properties).Caption = "Show a table &header";
			((Control)chkAppendHeaders).Size = new global::System.Drawing.Size(182, 19);
			((BaseControl)chkAppendHeaders).StyleController = (IStyleController)(object)lcOptions;
			((Control)chkAppendHeaders).TabIndex = 6;
			((Control)cbSheet).Location = new global::System.Drawing.Point(0, 65);
			((Control)cbSheet).MinimumSize = new global::System.Drawing.Size(120, 23);
			((Control)cbSheet).Name = "cbSheet";
			((global::DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)cbSheet.Properties).Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[1] { new global::DevExpress.XtraEditors.Controls.EditorButton(global::DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			((Control)cbSheet).Size = new global::System.Drawing.Size(182, 23);
			((BaseControl)cbSheet).StyleController = (IStyleController)(object)lcOptions;
			((Control)cbSheet).TabIndex = 5;
			((Control)edStartCell).Location = new global::System.Drawing.Point(0, 17);
			((Control)edStartCell).MinimumSize = new global::System.Drawing.Size(120, 23);
			((Control)edStartCell).Name = "edStartCell";
			((Control)edStartCell).Size = new global::System.Drawing.Size(182, 20);
			((BaseControl)edStartCell).StyleController = (IStyleController)(object)lcOptions;
			((Control)edStartCell).TabIndex = 4;
			((LayoutGroup)lcgRoot).EnableIndentsWithoutBorders = global::DevExpress.Utils.DefaultBoolean.True;
			((LayoutGroup)lcgRoot).GroupBordersVisible = false;
			((global::DevExpress.XtraLayout.Utils.BaseItemCollection)lcgRoot.Items).AddRange(new global::DevExpress.XtraLayout.BaseLayoutItem[3] { lciStartCell, (global::DevExpress.XtraLayout.BaseLayoutItem)(object)lciSheet, (global::DevExpress.XtraLayout.BaseLayoutItem)(object)lciAppendHeaders });
			((BaseLayoutItem)lcgRoot).Location = new global::System.Drawing.Point(0, 0);
			((BaseLayoutItem)lcgRoot).Name = "Root";
			((BaseLayoutItem)lcgRoot).Padding = new global::DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			((BaseLayoutItem)lcgRoot).Size = new global::System.Drawing.Size(182, 115);
			((BaseLayoutItem)lcgRoot).TextVisible = false;
			lciStartCell.Control = (Control)(object)edStartCell;
			((BaseLayoutItem)lciStartCell).Location = new global::System.Drawing.Point(0, 0);
			((BaseLayoutItem)lciStartCell).Name = "lciStartCell";
			((BaseLayoutItem)lciStartCell).Padding = new global::DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			((BaseLayoutItem)lciStartCell).Size = new global::System.Drawing.Size(182, 40);
			((BaseLayoutItem)lciStartCell).Text = "St&art Cell:";
			lciStartCell.TextAlignMode = TextAlignModeItem.AutoSize;
			((BaseLayoutItem)lciStartCell).TextLocation = global::DevExpress.Utils.Locations.Top;
			((BaseLayoutItem)lciStartCell).TextSize = new global::System.Drawing.Size(48, 13);
			((BaseLayoutItem)lciStartCell).TextToControlDistance = 4;
			((LayoutControlItem)lciSheet).Control = (Control)(object)cbSheet;
			((BaseLayoutItem)lciSheet).Location = new global::System.Drawing.Point(0, 40);
			((BaseLayoutItem)lciSheet).Name = "lciSheet";
			((BaseLayoutItem)lciSheet).Padding = new global::DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			((BaseLayoutItem)lciSheet).Size = new global::System.Drawing.Size(182, 48);
			((BaseLayoutItem)lciSheet).Spacing = new global::DevExpress.XtraLayout.Utils.Padding(0, 0, 8, 0);
			((BaseLayoutItem)lciSheet).Text = "Shee&t:";
			lciSheet.TextAlignMode = TextAlignModeItem.AutoSize;
			((BaseLayoutItem)lciSheet).TextLocation = global::DevExpress.Utils.Locations.Top;
			((BaseLayoutItem)lciSheet).TextSize = new global::System.Drawing.Size(32, 13);
			((BaseLayoutItem)lciSheet).TextToControlDistance = 4;
			((LayoutControlItem)lciAppendHeaders).Control = (Control)(object)chkAppendHeaders;
			((BaseLayoutItem)lciAppendHeaders).Location = new global::System.Drawing.Point(0, 88);
			((BaseLayoutItem)lciAppendHeaders).Name = "lciAppendHeaders";
			((BaseLayoutItem)lciAppendHeaders).Padding = new global::DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			((BaseLayoutItem)lciAppendHeaders).Size = new global::System.Drawing.Size(182, 27);
			((BaseLayoutItem)lciAppendHeaders).Spacing = new global::DevExpress.XtraLayout.Utils.Padding(0, 0, 8, 0);
			((BaseLayoutItem)lciAppendHeaders).TextSize = new global::System.Drawing.Size(0, 0);
			((BaseLayoutItem)lciAppendHeaders).TextVisible = false;
			((ContainerControl)this).AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			((ContainerControl)this).AutoScaleMode = AutoScaleMode.Font;
			((global::System.Windows.Forms.Control.ControlCollection)(object)((Control)this).Controls).Add((Control)(object)lcOptions);
			((Control)this).Name = "GoogleSheetsExportOptionsView";
			((Control)this).Size = new global::System.Drawing.Size(182, 146);
			((global::System.ComponentModel.ISupportInitialize)lcOptions).EndInit();
			((Control)lcOptions).ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)chkAppendHeaders.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)chkAppendHeaders).EndInit();
			((global::System.ComponentModel.ISupportInitialize)cbSheet.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)cbSheet).EndInit();
			((global::System.ComponentModel.ISupportInitialize)edStartCell.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)edStartCell).EndInit();
			((global::System.ComponentModel.ISupportInitialize)lcgRoot).EndInit();
			((global::System.ComponentModel.ISupportInitialize)lciStartCell).EndInit();
			((global::System.ComponentModel.ISupportInitialize)lciSheet).EndInit();
			((global::System.ComponentModel.ISupportInitialize)lciAppendHeaders).EndInit();
			((Control)this).ResumeLayout(false);
			((Control)this).PerformLayout();
		}

		/// <summary>
		/// Runs after InitializeComponent and replaces the designer captions with resource strings.
		/// </summary>
		private void LocalizeComponent()
		{
			((Control)lcOptions).Text = Devart.SytaTor.DataExportImportRes.GoogleSheetsExportOptionsView_lcOptions_Text;
			((BaseLayoutItem)lciStartCell).Text = Devart.SytaTor.DataExportImportRes.GoogleSheetsExportOptionsView_lciStartCell_Text;
			((BaseLayoutItem)lciSheet).Text = Devart.SytaTor.DataExportImportRes.GoogleSheetsExportOptionsView_lciSheet_Text;
			((global::DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)chkAppendHeaders.Properties).Caption = Devart.SytaTor.DataExportImportRes.GoogleSheetsExportOptionsView_chkAppendHeaders_Properties_Caption;
		}
	}
}
