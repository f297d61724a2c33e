/*
 * Hosts the execution-warnings options page: a spin editor for the largest script size to analyze,
 * a grid of per-rule warning settings, and a note on tags that exclude code. The constructor
 * builds the controls and their texts. LoadOptions must then be called to wrap the options in a
 * view model, fill the grid from its Items, label the columns from the provider's rule definitions
 * and bind the size editor. The category column stays read-only through both its column option and
 * the ShowingEditor handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Controls;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	internal class ExecutionWarningsOptionView : ViewBase
	{
		/// <summary>
		/// Set by LoadOptions and used as the binding source for the size editor; null until then.
		/// </summary>
		private ExecutionWarningsOptionViewModel _viewModel;
		private RepositoryItemCategory _repositoryItemCategory = new RepositoryItemCategory();

		public ExecutionWarningsOptionView()
		{
			InitializeComponent();

			ApplyResources();

			// Overwrites the text set by ApplyResources, filling the resource format with the two
			// tag names.
			lbIgnoreCodeFragments.Text = string.Format(ExecutionWarningsSR.IgnoreCodeFragmentsDescription, @"nowarn", @"endnowarn");
			// Sets both the start value and the upper limit to 10240, which with the KB label is
			// 10 MB; the designer mask also allows at most five digits.
			udMaxScriptSize.EditValue = udMaxScriptSize.Properties.MaxValue = 10 * 1024;
			// Pins the editor to its preferred width so the table layout cannot stretch or shrink
			// it.
			udMaxScriptSize.MinimumSize = udMaxScriptSize.MaximumSize = new Size(udMaxScriptSize.PreferredSize.Width, udMaxScriptSize.Height);
			_repositoryItemCategory.Buttons.Clear();
		}

		public string CategoryColumnCaption { get; set; } = ExecutionWarningsSR.CategoryColumnDisplayName;

		public string CategoryColumnDescription { get; set; } =
			string.Format(CultureInfo.CurrentCulture, ExecutionWarningsSR.CategoryColumnDescription, ShellSR.OptionsForm_ProviderCategories);

		public void LoadOptions(IExecutionWarningsOptions options, Guid providerId)
		{
			_viewModel = new ExecutionWarningsOptionViewModel(options, providerId);

			if (!_viewModel.IgnoreFragmentsAvailable)
			{
				lciIgnoreFragments.HideToCustomization();
			}

			// Dropping the old binding first lets LoadOptions run again without adding a second
			// binding to EditValue.
			udMaxScriptSize.DataBindings.Clear();
			gcWarnings.DataSource = _viewModel.Items;
			gvWarnings.PopulateColumns();
			_repositoryItemCategory.Fill(ExecutionWarningsOptionGroup.GetAvailableCategories(providerId));
			var ruleDefinitions = _viewModel.Options.GetAvailableDefinitions(providerId);

			foreach (GridColumn column in gvWarnings.Columns)
			{
				if (column.FieldName == "CategoryName")
				{
					column.OptionsColumn.ReadOnly = true;
					column.Caption = CategoryColumnCaption;
					column.ColumnEdit = _repositoryItemCategory;
					column.ToolTip = CategoryColumnDescription;
				}
				else
				{
					var definition = ruleDefinitions.FirstOrDefault(p => p.Name == column.FieldName);

					if (definition != null)
					{
						column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
						column.Caption = definition.DisplayName;
						column.ToolTip = definition.Description;
					}
				}
			}

			// Gives every rule column the widest best width, so best widths of 60, 85 and 72 all
			// become 85; MaxWidth keeps users from widening them further. Max needs at least one
			// rule column.
			var columns = gvWarnings.Columns.Where(column => column.FieldName != "CategoryName");
			var maxWidth = columns.Max(column => column.GetBestWidth());

			foreach (var column in columns)
			{
				column.Width = column.MaxWidth = maxWidth;
			}

			// Bound last, after the grid is set up; OnPropertyChanged pushes each edit into the
			// view model at once.
			udMaxScriptSize.DataBindings.Add("EditValue", _viewModel, "MaxScriptSize", false, DataSourceUpdateMode.OnPropertyChanged);
		}

		private void gvWarnings_ShowingEditor(object sender, CancelEventArgs e)
		{
			// The |= keeps a cancel set by an earlier handler.
			e.Cancel |= gvWarnings.FocusedColumn.FieldName == "CategoryName";
		}

		#region Layout

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraGrid.GridControl gcWarnings;
		private DevExpress.XtraGrid.Views.Grid.GridView gvWarnings;
		private DevExpress.XtraLayout.LayoutControlItem lciIgnoreFragments;
		private TableLayoutPanel tlMain;
		private LabelControl lbMaxScriptSize;
		private SpinEdit udMaxScriptSize;
		private LabelControl lbSizeUnit;
		private LabelControl lbIgnoreCodeFragments;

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
			this.gcWarnings = new DevExpress.XtraGrid.GridControl();
			this.gvWarnings = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.lciIgnoreFragments = new DevExpress.XtraLayout.LayoutControlItem();
			this.tlMain = new TableLayoutPanel();
			this.lbMaxScriptSize = new LabelControl();
			this.udMaxScriptSize = new SpinEdit();
			this.lbSizeUnit = new LabelControl();
			this.lbIgnoreCodeFragments = new LabelControl();

			((System.ComponentModel.ISupportInitialize)this.gcWarnings).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.gvWarnings).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.lciIgnoreFragments).BeginInit();
			this.tlMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.udMaxScriptSize).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.udMaxScriptSize.Properties).BeginInit();
			this.SuspendLayout();
			//
			//gcWarnings
			//
			this.tlMain.SetColumnSpan(this.gcWarnings, 3);
			this.gcWarnings.Dock = DockStyle.Fill;
			this.gcWarnings.Location = new System.Drawing.Point(0, 28);
			this.gcWarnings.MainView = this.gvWarnings;
			this.gcWarnings.Margin = new Padding(0, 8, 0, 8);
			this.gcWarnings.Name = "gcWarnings";
			this.gcWarnings.Size = new System.Drawing.Size(466, 255);
			this.gcWarnings.TabIndex = 3;
			this.gcWarnings.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
						this.gvWarnings});
			//
			//gvWarnings
			//
			this.gvWarnings.GridControl = this.gcWarnings;
			this.gvWarnings.Name = "gvWarnings";
			this.gvWarnings.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
			this.gvWarnings.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
			this.gvWarnings.OptionsCustomization.AllowColumnMoving = false;
			this.gvWarnings.OptionsCustomization.AllowFilter = false;
			this.gvWarnings.OptionsCustomization.AllowQuickHideColumns = false;
			this.gvWarnings.OptionsCustomization.AllowSort = false;
			this.gvWarnings.OptionsMenu.EnableColumnMenu = false;
			this.gvWarnings.OptionsMenu.EnableFooterMenu = false;
			this.gvWarnings.OptionsMenu.EnableGroupPanelMenu = false;
			this.gvWarnings.OptionsMenu.ShowAutoFilterRowItem = false;
			this.gvWarnings.OptionsNavigation.UseTabKey = false;
			this.gvWarnings.OptionsView.ShowGroupPanel = false;
			this.gvWarnings.OptionsView.ShowIndicator = false;
			this.gvWarnings.ShowingEditor += this.gvWarnings_ShowingEditor;
			//
			//lciIgnoreFragments
			//
			this.lciIgnoreFragments.Location = new System.Drawing.Point(0, 0);
			this.lciIgnoreFragments.Name = "lciIgnoreFragments";
			this.lciIgnoreFragments.OptionsTableLayoutItem.ColumnSpan = 3;
			this.lciIgnoreFragments.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.lciIgnoreFragments.Size = new System.Drawing.Size(466, 317);
			this.lciIgnoreFragments.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 8, 0);
			this.lciIgnoreFragments.TextSize = new System.Drawing.Size(0, 0);
			this.lciIgnoreFragments.TextVisible = false;
			//
			//tlMain
			//
			this.tlMain.ColumnCount = 3;
			this.tlMain.ColumnStyles.Add(new ColumnStyle());
			this.tlMain.ColumnStyles.Add(new ColumnStyle());
			this.tlMain.ColumnStyles.Add(new ColumnStyle());
			this.tlMain.Controls.Add(this.lbMaxScriptSize, 0, 0);
			this.tlMain.Controls.Add(this.udMaxScriptSize, 1, 0);
			this.tlMain.Controls.Add(this.lbSizeUnit, 2, 0);
			this.tlMain.Controls.Add(this.gcWarnings, 0, 1);
			this.tlMain.Controls.Add(this.lbIgnoreCodeFragments, 0, 2);
			this.tlMain.Dock = DockStyle.Fill;
			this.tlMain.Location = new System.Drawing.Point(0, 0);
			this.tlMain.Name = "tlMain";
			this.tlMain.RowCount = 3;
			this.tlMain.RowStyles.Add(new RowStyle());
			this.tlMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tlMain.RowStyles.Add(new RowStyle());
			this.tlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tlMain.Size = new System.Drawing.Size(430, 343);
			this.tlMain.TabIndex = 0;
			//
			//lbMaxScriptSize
			//
			this.lbMaxScriptSize.Anchor = AnchorStyles.Left;
			this.lbMaxScriptSize.Location = new System.Drawing.Point(0, 3);
			this.lbMaxScriptSize.Margin = new Padding(0, 0, 4, 0);
			this.lbMaxScriptSize.Name = "lbMaxScriptSize";
			this.lbMaxScriptSize.Size = new System.Drawing.Size(127, 13);
			this.lbMaxScriptSize.TabIndex = 0;
			this.lbMaxScriptSize.Text = @"&Max script size to analyze:";
			//
			//udMaxScriptSize
			//
			this.udMaxScriptSize.EditValue = new decimal(new int[] {
						0,
						0,
						0,
						0});
			this.udMaxScriptSize.Location = new System.Drawing.Point(131, 0);
			this.udMaxScriptSize.Margin = new Padding(0);
			this.udMaxScriptSize.Name = "udMaxScriptSize";
			this.udMaxScriptSize.Properties.Mask.EditMask = "\\d{1,5}";
			this.udMaxScriptSize.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.udMaxScriptSize.Size = new System.Drawing.Size(66, 20);
			this.udMaxScriptSize.TabIndex = 1;
			//
			//lbSizeUnit
			//
			this.lbSizeUnit.Anchor = AnchorStyles.Left;
			this.lbSizeUnit.Location = new System.Drawing.Point(201, 3);
			this.lbSizeUnit.Margin = new Padding(4, 0, 0, 0);
			this.lbSizeUnit.Name = "lbSizeUnit";
			this.lbSizeUnit.Size = new System.Drawing.Size(12, 13);
			this.lbSizeUnit.TabIndex = 2;
			this.lbSizeUnit.Text = @"KB";
			//
			//lbIgnoreCodeFragments
			//
			this.lbIgnoreCodeFragments.AllowHtmlString = true;
			this.lbIgnoreCodeFragments.Appearance.Options.UseTextOptions = true;
			this.lbIgnoreCodeFragments.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
			this.tlMain.SetColumnSpan(this.lbIgnoreCodeFragments, 3);
			this.lbIgnoreCodeFragments.Dock = DockStyle.Bottom;
			this.lbIgnoreCodeFragments.Location = new System.Drawing.Point(0, 291);
			this.lbIgnoreCodeFragments.Margin = new Padding(0);
			this.lbIgnoreCodeFragments.Name = "lbIgnoreCodeFragments";
			this.lbIgnoreCodeFragments.Size = new System.Drawing.Size(437, 52);
			this.lbIgnoreCodeFragments.TabIndex = 4;
			this.lbIgnoreCodeFragments.Text = "Note: To disable Execution Warnings for a specific part of the code, use the following tags:\r\n<b>-- nowarn</b>\r\n...\r\n<b>-- endnowarn</b>";
			//
			//View
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tlMain);
			this.Name = "ExecutionWarningsOptionView";
			this.Size = new Size(430, 343);
			((System.ComponentModel.ISupportInitialize)this.gcWarnings).EndInit();
			((System.ComponentModel.ISupportInitialize)this.gvWarnings).EndInit();
			((System.ComponentModel.ISupportInitialize)this.lciIgnoreFragments).EndInit();
			this.tlMain.ResumeLayout(false);
			this.tlMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.udMaxScriptSize.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)this.udMaxScriptSize).EndInit();
			this.ResumeLayout(false);
		}

		private void ApplyResources()
		{
			this.lbMaxScriptSize.Text = ExecutionWarningsRes.ExecutionWarningsOptionView_lbMaxScriptSize_Text;
			this.lbSizeUnit.Text = ExecutionWarningsRes.ExecutionWarningsOptionView_lbSizeUnit_Text;
			this.lbIgnoreCodeFragments.Text = ExecutionWarningsRes.ExecutionWarningsOptionView_lbIgnoreCodeFragments_Text;
		}

		#endregion
	}
}
