/*
 * A data editor options page: LoadToControls opens an edit session on the "DataEditor" option
 * group, keeps it in gr and copies its values into the check boxes, the page-size box and three
 * radio-style check edits. ApplyChanges writes the controls back into gr and finishes the session
 * with true, while DiscardChanges finishes it with false. The editing-mode controls are hidden,
 * and are neither read nor written, unless the "ExtendedDataEditor" feature is available.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Controls;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor.DataEditorOptions
{
	[DataEditorOptionPageCategory]
	[OptionPageAttribute(Id = "DataEditorGeneral", Order = 0, Category = "DataEditor", Name = "General", Resource = typeof(GlossaryRes), Feature = "DataGrid")]
	sealed class DataEditorGeneralOptions : BaseOptionsControl
	{
		public DataEditorGeneralOptions()
		{
			InitializeComponent();

			// The same feature check is repeated in LoadToControls and ApplyChanges, so the hidden
			// radios never affect the stored mode.
			if (!ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
			{
				rbAsk.Visible = rbReadOnly.Visible = lbAllowDataEditing.Visible = rbEditable.Visible = false;
			}
			LocalizeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public override string HelpKeyword
		{
			get { return DbHelpKeywords.OptionsDataEditorGeneral; }
		}

		#region BaseOptionsControl methods

		public override void LoadToControls()
		{
			// gr stays null until this runs, so ApplyChanges depends on LoadToControls having been
			// called first.
			gr = (DataEditorOptionGroup)ServiceManager.Options.StartEditGroup("DataEditor");
			chkAutoSearchMode.Checked = gr.AutoSearchMode;
			chkUsePaginalMode.Checked = gr.PaginalMode;
			edPageSize.Text = gr.PageLength.ToString();
			chkBestFitColumns.Checked = gr.BestFitColumns;
			chkShowNumbersInIndicator.Checked = gr.ShowNumbersInIndicator;
			// The editing-mode radios are hidden when the feature is unavailable; the stored mode
			// is then left untouched.
			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
			{
				// Any mode other than Ask or ReadOnly, such as EditAll, selects rbEditable.
				if (gr.InitialEditorMode == DataEditorInitialMode.Ask)
				{
					rbAsk.Checked = true;
				}
				else if (gr.InitialEditorMode == DataEditorInitialMode.ReadOnly)
				{
					rbReadOnly.Checked = true;
				}
				else
				{
					rbEditable.Checked = true;
				}
			}
		}

		public override void ApplyChanges()
		{
			gr.AutoSearchMode = chkAutoSearchMode.Checked;
			gr.PaginalMode = chkUsePaginalMode.Checked;
			gr.PageLength = Convert.ToInt32(edPageSize.Text);
			gr.BestFitColumns = chkBestFitColumns.Checked;
			gr.ShowNumbersInIndicator = chkShowNumbersInIndicator.Checked;
			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
			{
				// The three check edits share RadioGroupIndex 0, so one is checked at a time; when
				// neither Ask nor Editable is checked, ReadOnly is stored.
				if (rbAsk.Checked)
					gr.InitialEditorMode = DataEditorInitialMode.Ask;
				else if (rbEditable.Checked)
					gr.InitialEditorMode = DataEditorInitialMode.EditAll;
				else
					gr.InitialEditorMode = DataEditorInitialMode.ReadOnly;
			}

			ServiceManager.Options.FinishEditGroup("DataEditor", true);
		}

		public override void DiscardChanges()
		{
			// Both this method and ApplyChanges end the session opened in LoadToControls,
			// differing only in the flag passed to FinishEditGroup.
			base.DiscardChanges();			
			ServiceManager.Options.FinishEditGroup("DataEditor", false);
		}

		public override bool ValidateControls()
		{
			try
			{
				// "25" passes; "0" or "-5" throw here, "abc" or "" give FormatException, and too
				// many digits give OverflowException. The catch turns each of these into the
				// invalid page size message. ApplyChanges parses the text with no check of its
				// own.
				if (Convert.ToInt32(edPageSize.Text) <= 0)
				{
					throw new ArgumentOutOfRangeException();
				}
			}
			catch
			{
				throw new MessageException(DataEditorSR.InvalidPageSize);
			}

			return base.ValidateControls();
		}

		#endregion

		#region Designer

		/// <summary>
		/// Controls sit in rows 0 to 9 of one column. rbAsk starts checked through EditValue until
		/// LoadToControls selects the stored mode.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettings = new LabelControl();
			this.chkBestFitColumns = new CheckEdit();
			this.chkAutoSearchMode = new CheckEdit();
			this.chkShowNumbersInIndicator = new CheckEdit();
			this.chkUsePaginalMode = new CheckEdit();
			this.edPageSize = new TextEdit();
			this.lbPageSize = new LabelControl();
			this.tlpPageSize = new TableLayoutPanel();
			this.tableLayoutPanel = new TableLayoutPanel();
			this.lbAllowDataEditing = new LabelControl();
			this.rbEditable = new CheckEdit();
			this.rbReadOnly = new CheckEdit();
			this.rbAsk = new CheckEdit();
			((ISupportInitialize)(this.chkBestFitColumns)).BeginInit();
			((ISupportInitialize)(this.chkBestFitColumns.Properties)).BeginInit();
			((ISupportInitialize)(this.chkAutoSearchMode)).BeginInit();
			((ISupportInitialize)(this.chkAutoSearchMode.Properties)).BeginInit();
			((ISupportInitialize)(this.chkShowNumbersInIndicator)).BeginInit();
			((ISupportInitialize)(this.chkShowNumbersInIndicator.Properties)).BeginInit();
			((ISupportInitialize)(this.chkUsePaginalMode)).BeginInit();
			((ISupportInitialize)(this.chkUsePaginalMode.Properties)).BeginInit();
			((ISupportInitialize)(this.edPageSize)).BeginInit();
			((ISupportInitialize)(this.edPageSize.Properties)).BeginInit();
			this.tlpPageSize.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)(this.rbEditable)).BeginInit();
			((ISupportInitialize)(this.rbEditable.Properties)).BeginInit();
			((ISupportInitialize)(this.rbReadOnly)).BeginInit();
			((ISupportInitialize)(this.rbReadOnly.Properties)).BeginInit();
			((ISupportInitialize)(this.rbAsk)).BeginInit();
			((ISupportInitialize)(this.rbAsk.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lbSettings.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			this.lbSettings.Appearance.Options.UseFont = true;
			this.lbSettings.AutoSizeMode = LabelAutoSizeMode.Vertical;
			this.lbSettings.LineLocation = LineLocation.Bottom;
			this.lbSettings.LineVisible = true;
			this.lbSettings.Location = new Point(0, 0);
			this.lbSettings.Margin = new Padding(0, 0, 0, 8);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new Size(605, 13);
			this.lbSettings.TabIndex = 2;
			this.lbSettings.Text = "Settings";
			// 
			// chkBestFitColumns
			// 
			this.chkBestFitColumns.Location = new Point(8, 21);
			this.chkBestFitColumns.Margin = new Padding(8, 0, 8, 4);
			this.chkBestFitColumns.Name = "chkBestFitColumns";
			this.chkBestFitColumns.Properties.AutoWidth = true;
			this.chkBestFitColumns.Properties.Caption = "Aut&omatically adjust column width";
			this.chkBestFitColumns.Size = new Size(184, 19);
			this.chkBestFitColumns.TabIndex = 7;
			// 
			// chkAutoSearchMode
			// 
			this.chkAutoSearchMode.Location = new Point(8, 91);
			this.chkAutoSearchMode.Margin = new Padding(8, 0, 8, 4);
			this.chkAutoSearchMode.Name = "chkAutoSearchMode";
			this.chkAutoSearchMode.Properties.AutoWidth = true;
			this.chkAutoSearchMode.Properties.Caption = "&Use auto-search mode by default";
			this.chkAutoSearchMode.Size = new Size(182, 19);
			this.chkAutoSearchMode.TabIndex = 13;
			// 
			// chkShowNumbersInIndicator
			// 
			this.chkShowNumbersInIndicator.Location = new Point(8, 114);
			this.chkShowNumbersInIndicator.Margin = new Padding(8, 0, 8, 0);
			this.chkShowNumbersInIndicator.Name = "chkShowNumbersInIndicator";
			this.chkShowNumbersInIndicator.Properties.AutoWidth = true;
			this.chkShowNumbersInIndicator.Properties.Caption = "Show row &numbers";
			this.chkShowNumbersInIndicator.Size = new Size(113, 19);
			this.chkShowNumbersInIndicator.TabIndex = 15;
			// 
			// chkUsePaginalMode
			// 
			this.chkUsePaginalMode.Location = new Point(8, 44);
			this.chkUsePaginalMode.Margin = new Padding(8, 0, 8, 4);
			this.chkUsePaginalMode.Name = "chkUsePaginalMode";
			this.chkUsePaginalMode.Properties.AutoWidth = true;
			this.chkUsePaginalMode.Properties.Caption = "Use &paginal mode by default";
			this.chkUsePaginalMode.Size = new Size(158, 19);
			this.chkUsePaginalMode.TabIndex = 10;
			// 
			// edPageSize
			// 
			this.edPageSize.Location = new Point(86, 0);
			this.edPageSize.Margin = new Padding(4, 0, 4, 0);
			this.edPageSize.Name = "edPageSize";
			this.edPageSize.Size = new Size(60, 20);
			this.edPageSize.TabIndex = 12;
			// 
			// lbPageSize
			// 
			this.lbPageSize.Anchor = AnchorStyles.Left;
			this.lbPageSize.AutoSizeMode = LabelAutoSizeMode.Horizontal;
			this.lbPageSize.Location = new Point(0, 3);
			this.lbPageSize.Margin = new Padding(0, 0, 4, 0);
			this.lbPageSize.Name = "lbPageSize";
			this.lbPageSize.Size = new Size(78, 13);
			this.lbPageSize.TabIndex = 11;
			this.lbPageSize.Text = "&Initial page size:";
			// 
			// tlpPageSize
			// 
			this.tlpPageSize.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tlpPageSize.AutoSize = true;
			this.tlpPageSize.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tlpPageSize.ColumnCount = 2;
			this.tlpPageSize.ColumnStyles.Add(new ColumnStyle());
			this.tlpPageSize.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tlpPageSize.Controls.Add(this.lbPageSize, 0, 0);
			this.tlpPageSize.Controls.Add(this.edPageSize, 1, 0);
			this.tlpPageSize.Location = new Point(24, 67);
			this.tlpPageSize.Margin = new Padding(24, 0, 0, 4);
			this.tlpPageSize.Name = "tlpPageSize";
			this.tlpPageSize.RowCount = 1;
			this.tlpPageSize.RowStyles.Add(new RowStyle());
			this.tlpPageSize.Size = new Size(581, 20);
			this.tlpPageSize.TabIndex = 11;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.lbSettings, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.chkBestFitColumns, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.chkUsePaginalMode, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.tlpPageSize, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.chkAutoSearchMode, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.chkShowNumbersInIndicator, 0, 5);
			this.tableLayoutPanel.Controls.Add(this.lbAllowDataEditing, 0, 6);
			this.tableLayoutPanel.Controls.Add(this.rbEditable, 0, 7);
			this.tableLayoutPanel.Controls.Add(this.rbReadOnly, 0, 8);
			this.tableLayoutPanel.Controls.Add(this.rbAsk, 0, 9);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new Point(0, 0);
			this.tableLayoutPanel.Margin = new Padding(0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 10;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.Size = new Size(605, 329);
			this.tableLayoutPanel.TabIndex = 4;
			// 
			// lbAllowDataEditing
			// 
			this.lbAllowDataEditing.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lbAllowDataEditing.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			this.lbAllowDataEditing.Appearance.Options.UseFont = true;
			this.lbAllowDataEditing.AutoSizeMode = LabelAutoSizeMode.Vertical;
			this.lbAllowDataEditing.LineLocation = LineLocation.Bottom;
			this.lbAllowDataEditing.LineVisible = true;
			this.lbAllowDataEditing.Location = new Point(0, 149);
			this.lbAllowDataEditing.Margin = new Padding(0, 16, 0, 8);
			this.lbAllowDataEditing.Name = "lbAllowDataEditing";
			this.lbAllowDataEditing.Size = new Size(605, 13);
			this.lbAllowDataEditing.TabIndex = 16;
			this.lbAllowDataEditing.Text = "Data Editing";
			// 
			// rbEditable
			// 
			this.rbEditable.Location = new Point(8, 170);
			this.rbEditable.Margin = new Padding(8, 0, 8, 4);
			this.rbEditable.Name = "rbEditable";
			this.rbEditable.Properties.AutoWidth = true;
			this.rbEditable.Properties.Caption = "Open Data Editor in the &editing mode";
			this.rbEditable.Properties.CheckStyle = CheckStyles.Radio;
			this.rbEditable.Properties.RadioGroupIndex = 0;
			this.rbEditable.Size = new Size(199, 19);
			this.rbEditable.TabIndex = 17;
			this.rbEditable.TabStop = false;
			// 
			// rbReadOnly
			// 
			this.rbReadOnly.Location = new Point(8, 193);
			this.rbReadOnly.Margin = new Padding(8, 0, 8, 4);
			this.rbReadOnly.Name = "rbReadOnly";
			this.rbReadOnly.Properties.AutoWidth = true;
			this.rbReadOnly.Properties.Caption = "Open Data Editor in the &read-only mode";
			this.rbReadOnly.Properties.CheckStyle = CheckStyles.Radio;
			this.rbReadOnly.Properties.RadioGroupIndex = 0;
			this.rbReadOnly.Size = new Size(213, 19);
			this.rbReadOnly.TabIndex = 18;
			this.rbReadOnly.TabStop = false;
			// 
			// rbAsk
			// 
			this.rbAsk.EditValue = true;
			this.rbAsk.Location = new Point(8, 216);
			this.rbAsk.Margin = new Padding(8, 0, 8, 4);
			this.rbAsk.Name = "rbAsk";
			this.rbAsk.Properties.AutoWidth = true;
			this.rbAsk.Properties.Caption = "&Show a dialog window to choose a mode";
			this.rbAsk.Properties.CheckStyle = CheckStyles.Radio;
			this.rbAsk.Properties.RadioGroupIndex = 0;
			this.rbAsk.Size = new Size(215, 19);
			this.rbAsk.TabIndex = 19;
			// 
			// DataEditorGeneralOptions
			// 
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "DataEditorGeneralOptions";
			this.Size = new Size(605, 329);
			((ISupportInitialize)(this.chkBestFitColumns.Properties)).EndInit();
			((ISupportInitialize)(this.chkBestFitColumns)).EndInit();
			((ISupportInitialize)(this.chkAutoSearchMode.Properties)).EndInit();
			((ISupportInitialize)(this.chkAutoSearchMode)).EndInit();
			((ISupportInitialize)(this.chkShowNumbersInIndicator.Properties)).EndInit();
			((ISupportInitialize)(this.chkShowNumbersInIndicator)).EndInit();
			((ISupportInitialize)(this.chkUsePaginalMode.Properties)).EndInit();
			((ISupportInitialize)(this.chkUsePaginalMode)).EndInit();
			((ISupportInitialize)(this.edPageSize.Properties)).EndInit();
			((ISupportInitialize)(this.edPageSize)).EndInit();
			this.tlpPageSize.ResumeLayout(false);
			this.tlpPageSize.PerformLayout();
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			((ISupportInitialize)(this.rbEditable.Properties)).EndInit();
			((ISupportInitialize)(this.rbEditable)).EndInit();
			((ISupportInitialize)(this.rbReadOnly.Properties)).EndInit();
			((ISupportInitialize)(this.rbReadOnly)).EndInit();
			((ISupportInitialize)(this.rbAsk.Properties)).EndInit();
			((ISupportInitialize)(this.rbAsk)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs after InitializeComponent, so these resource strings replace the literal captions
		/// set there.
		/// </summary>
		private void LocalizeComponent()
		{
			lbSettings.Text = DataEditorRes.DataEditorGeneralOptions_lbSettings_Text;
			lbPageSize.Text = DataEditorRes.DataEditorGeneralOptions_lbPageSize_Text;
			lbAllowDataEditing.Text = DataEditorRes.DataEditorGeneralOptions_lbAllowDataEditing_Text;
			chkBestFitColumns.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_chkBestFitColumns_Properties_Caption;
			chkAutoSearchMode.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_chkAutoSearchMode_Properties_Caption;
			chkShowNumbersInIndicator.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_chkShowNumbersInIndicator_Properties_Caption;
			chkUsePaginalMode.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_chkUsePaginalMode_Properties_Caption;
			rbEditable.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_rbEditable_Properties_Caption;
			rbReadOnly.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_rbReadOnly_Properties_Caption;
			rbAsk.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_rbAsk_Properties_Caption;
		}

		#endregion

		#region Private variables

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel;
		private LabelControl lbSettings;
		private CheckEdit chkUsePaginalMode;
		private CheckEdit chkAutoSearchMode;
		private CheckEdit chkShowNumbersInIndicator;
		private TextEdit edPageSize;
		private LabelControl lbPageSize;
		private CheckEdit chkBestFitColumns;
		private TableLayoutPanel tlpPageSize;
		private LabelControl lbAllowDataEditing;
		private CheckEdit rbEditable;
		private CheckEdit rbReadOnly;
		private CheckEdit rbAsk;

		DataEditorOptionGroup gr;
		#endregion
	}
}
