/*
 * Options page for execution history. The constructor fills the static parts: layout, resource
 * texts, the day range and the four start-interval choices. BindOptions then wraps the given
 * options in a settings view model and two-way binds each editor's value and enabled state, plus
 * the folder error text, to it. BindOptions must run before GetOptions, ValidateFolder, the browse
 * button or the clear button, because until then the view model field is null. Edits flow into the
 * view model as soon as a control's property changes, and GetOptions hands back the view model's
 * options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Common;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;
using DevExpress.XtraEditors.Repository;

namespace ExecutionHistory
{
    internal class ExecutionHistoryOptionView : ViewBase
    {
        private ExecutionHistorySettingsViewModel vm;
        private IContainer components;
        private TableLayoutPanel lcMain;
        private CheckEdit chkEnableHistory;
        private LabelControl lbKb;
        private LabelControl lbDays;
        private LabelControl lbShowFrom;
        private LabelControl lbScriptSize;
        private LabelControl lbStoreWithin;
        private ButtonEdit edFolder;
        private ImageComboBoxEdit cbShowFrom;
        private SimpleButton btClearHistory;
        private SpinEdit udDays;
        private SpinEdit udMaxScriptSize;
        private LabelControl lbFolder;

        public ExecutionHistoryOptionView()
        {
            InitializeComponent();
            // This runs after InitializeComponent so the resource strings replace the literal
            // texts the designer assigned.
            SetResource();
            edFolder.Properties.Buttons[0].ToolTip = CommonServicesSR.BrowseForCacheToolTip;
            // The retention period is limited to 1 through 365 days.
            udDays.Properties.MinValue = Decimal.One;
            udDays.Properties.MaxValue = new Decimal(365);
            // Each item's value is a HistoryTimeInterval, which UintToEnumFormat relies on when it
            // casts item values to find the selected entry.
            cbShowFrom.Properties.Items.Add(new ImageComboBoxItem(ExecutionHistorySR.DayIntervalOptionText, HistoryTimeInterval.Day));
            cbShowFrom.Properties.Items.Add(new ImageComboBoxItem(ExecutionHistorySR.WeekIntervalOptionText, HistoryTimeInterval.Week));
            cbShowFrom.Properties.Items.Add(new ImageComboBoxItem(ExecutionHistorySR.MonthIntervalOptionText, HistoryTimeInterval.Month));
            cbShowFrom.Properties.Items.Add(new ImageComboBoxItem(ExecutionHistorySR.QuarterIntervalOptionText, HistoryTimeInterval.Quarter));
        }

        public IExecutionHistoryOptions GetOptions()
        {
            return this.vm.Options;
        }

        /// <summary>
        /// Raises a MessageException carrying the view model's folder error text whenever that text
        /// is non-empty. It returns silently otherwise.
        /// </summary>
        public void ValidateFolder()
        {
            if (string.IsNullOrEmpty(this.vm.FolderToStoreErrorText) == false)
            {
                throw new Devart.Shell.MessageException(this.vm.FolderToStoreErrorText);
            }
        }

        public void BindOptions(IExecutionHistoryOptions evm)
        {
            // Each call creates a fresh view model. The existing bindings are cleared first,
            // because WinForms refuses a second binding to the same control property, so calling
            // this again without clearing would throw.
            this.vm = new ExecutionHistorySettingsViewModel(evm);

            this.chkEnableHistory.DataBindings.Clear();
            this.udDays.DataBindings.Clear();
            this.udMaxScriptSize.DataBindings.Clear();
            this.cbShowFrom.DataBindings.Clear();
            this.edFolder.DataBindings.Clear();

            this.chkEnableHistory.DataBindings.Add("Checked", this.vm, "StoreExecutedQueries", false, DataSourceUpdateMode.OnPropertyChanged);
            this.udDays.DataBindings.Add("Value", this.vm, "StoreExecutedQueriesWithin", false, DataSourceUpdateMode.OnPropertyChanged);
            this.udDays.DataBindings.Add("Enabled", this.vm, "StoreExecutedQueriesWithinEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            this.udMaxScriptSize.DataBindings.Add("Value", this.vm, "MaxScriptSizeToStore", false, DataSourceUpdateMode.OnPropertyChanged);
            this.udMaxScriptSize.DataBindings.Add("Enabled", this.vm, "MaxScriptSizeToStoreEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            // Formatting is enabled on this binding so that its Format event fires and
            // UintToEnumFormat can convert the bound interval.
            var cbBinding = new Binding(
                    "EditValue", this.vm, "InitialTimeInterval", true,
                    DataSourceUpdateMode.OnPropertyChanged);
            cbBinding.Format += this.UintToEnumFormat;
            this.cbShowFrom.DataBindings.Add(cbBinding);
            this.cbShowFrom.DataBindings.Add("Enabled", this.vm, "InitialTimeIntervalEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            this.edFolder.DataBindings.Add("Text", this.vm, "FolderToStore", false, DataSourceUpdateMode.OnPropertyChanged);
            this.edFolder.DataBindings.Add("Enabled", this.vm, "FolderToStoreEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            this.edFolder.DataBindings.Add("ErrorText", this.vm, "FolderToStoreErrorText", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// When the combo's EditValue asks for an object, the interval value is swapped for the
        /// matching combo item. For example, Week selects the item added with
        /// HistoryTimeInterval.Week. Single throws if no item matches or if more than one does.
        /// </summary>
        private void UintToEnumFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(object))
            {
                e.Value = cbShowFrom.Properties.Items.Cast<ImageComboBoxItem>().Single((item) => (HistoryTimeInterval)item.Value == (HistoryTimeInterval)e.Value);
            }
        }

        private void btnBrowseFolderToStore_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            try
            {
                FolderBrowserDialogExtended dialog = new FolderBrowserDialogExtended();
                // An existing folder is resolved to its full physical path so the dialog opens
                // there.
                if (string.IsNullOrEmpty(this.vm.FolderToStore) == false)
                {
                    dialog.DirectoryPath = FileUtils.GetFullPhysicalPath(this.vm.FolderToStore);
                }
                // Only an OK result writes the chosen path back to the view model. The binding
                // then refreshes the text box and the error text.
                if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    this.vm.FolderToStore = dialog.DirectoryPath;
                }
            }
            catch (Exception ex)
            {
                throw new Devart.Shell.MessageException(ex.Message, ex);
            }
        }

        private void btnClearHistory_Click(object sender, EventArgs e)
        {
            // Clearing is delegated entirely to the view model.
            this.vm.ClearHistory();
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on explicit disposal and only when one was
            // created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lcMain = new TableLayoutPanel();
            this.chkEnableHistory = new CheckEdit();
            this.lbStoreWithin = new LabelControl();
            this.udDays = new SpinEdit();
            this.lbDays = new LabelControl();
            this.lbScriptSize = new LabelControl();
            this.udMaxScriptSize = new SpinEdit();
            this.lbKb = new LabelControl();
            this.lbShowFrom = new LabelControl();
            this.cbShowFrom = new ImageComboBoxEdit();
            this.lbFolder = new LabelControl();
            this.edFolder = new ButtonEdit();
            this.btClearHistory = new SimpleButton();
            this.lcMain.SuspendLayout();
            ((ISupportInitialize)this.chkEnableHistory).BeginInit();
            ((ISupportInitialize)this.chkEnableHistory.Properties).BeginInit();
            ((ISupportInitialize)this.udDays).BeginInit();
            ((ISupportInitialize)this.udDays.Properties).BeginInit();
            ((ISupportInitialize)this.udMaxScriptSize).BeginInit();
            ((ISupportInitialize)this.udMaxScriptSize.Properties).BeginInit();
            ((ISupportInitialize)this.cbShowFrom).BeginInit();
            ((ISupportInitialize)this.cbShowFrom.Properties).BeginInit();
            ((ISupportInitialize)this.edFolder).BeginInit();
            ((ISupportInitialize)this.edFolder.Properties).BeginInit();
            this.SuspendLayout();
            this.lcMain.ColumnCount = 3;
            this.lcMain.ColumnStyles.Add(new ColumnStyle());
            this.lcMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            this.lcMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.lcMain.Controls.Add(this.chkEnableHistory, 0, 0);
            this.lcMain.Controls.Add(this.lbStoreWithin, 0, 1);
            this.lcMain.Controls.Add(this.udDays, 1, 1);
            this.lcMain.Controls.Add(this.lbDays, 2, 1);
            this.lcMain.Controls.Add(this.lbScriptSize, 0, 2);
            this.lcMain.Controls.Add(this.udMaxScriptSize, 1, 2);
            this.lcMain.Controls.Add(this.lbKb, 2, 2);
            this.lcMain.Controls.Add(this.lbShowFrom, 0, 3);
            this.lcMain.Controls.Add(this.cbShowFrom, 1, 3);
            this.lcMain.Controls.Add(this.lbFolder, 0, 4);
            this.lcMain.Controls.Add(this.edFolder, 0, 5);
            this.lcMain.Controls.Add(this.btClearHistory, 0, 7);
            this.lcMain.Dock = DockStyle.Fill;
            this.lcMain.Location = new System.Drawing.Point(0, 0);
            this.lcMain.Margin = new Padding(0);
            this.lcMain.Name = "lcMain";
            this.lcMain.RowStyles.Add(new RowStyle());
            this.lcMain.RowStyles.Add(new RowStyle());
            this.lcMain.RowStyles.Add(new RowStyle());
            this.lcMain.RowStyles.Add(new RowStyle());
            this.lcMain.RowStyles.Add(new RowStyle());
            this.lcMain.RowStyles.Add(new RowStyle());
            this.lcMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.lcMain.RowStyles.Add(new RowStyle());
            this.lcMain.Size = new System.Drawing.Size(509, 405);
            this.lcMain.TabIndex = 0;
            this.lcMain.SetColumnSpan(this.chkEnableHistory, 3);
            this.chkEnableHistory.Location = new System.Drawing.Point(0, 4);
            this.chkEnableHistory.Margin = new Padding(0, 4, 0, 4);
            this.chkEnableHistory.Name = "chkEnableHistory";
            this.chkEnableHistory.Properties.Caption = "&Enable history";
            this.chkEnableHistory.Size = new System.Drawing.Size(94, 19);
            this.chkEnableHistory.TabIndex = 0;
            this.lbStoreWithin.Dock = DockStyle.Bottom;
            this.lbStoreWithin.Location = new System.Drawing.Point(12, 38);
            this.lbStoreWithin.Margin = new Padding(12, 0, 4, 4);
            this.lbStoreWithin.Name = "lbStoreWithin";
            this.lbStoreWithin.Size = new System.Drawing.Size(143, 13);
            this.lbStoreWithin.TabIndex = 1;
            this.lbStoreWithin.Text = "&Store executed queries within";
            this.udDays.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.udDays.EditValue = new Decimal(new Int32[] {
                        1,
                        0,
                        0,
                        0});
            this.udDays.Location = new System.Drawing.Point(159, 35);
            this.udDays.Margin = new Padding(0, 8, 0, 0);
            this.udDays.MinimumSize = new System.Drawing.Size(125, 0);
            this.udDays.Name = "udDays";
            this.udDays.Properties.Buttons.AddRange(new EditorButton[] {
                        new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udDays.Properties.IsFloatValue = false;
            this.udDays.Properties.Mask.EditMask = "\\d{1,3}";
            this.udDays.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.udDays.Size = new System.Drawing.Size(210, 20);
            this.udDays.TabIndex = 2;
            this.lbDays.Dock = DockStyle.Bottom;
            this.lbDays.Location = new System.Drawing.Point(490, 38);
            this.lbDays.Margin = new Padding(4, 0, 0, 4);
            this.lbDays.Name = "lbDays";
            this.lbDays.Size = new System.Drawing.Size(23, 13);
            this.lbDays.TabIndex = 3;
            this.lbDays.Text = "days";
            this.lbScriptSize.Dock = DockStyle.Bottom;
            this.lbScriptSize.Location = new System.Drawing.Point(12, 66);
            this.lbScriptSize.Margin = new Padding(12, 0, 4, 4);
            this.lbScriptSize.Name = "lbScriptSize";
            this.lbScriptSize.Size = new System.Drawing.Size(115, 13);
            this.lbScriptSize.TabIndex = 4;
            this.lbScriptSize.Text = "&Max script size to store:";
            this.udMaxScriptSize.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.udMaxScriptSize.EditValue = new Decimal(new Int32[] {
                        1,
                        0,
                        0,
                        0});
            this.udMaxScriptSize.Location = new System.Drawing.Point(159, 63);
            this.udMaxScriptSize.Margin = new Padding(0, 8, 0, 0);
            this.udMaxScriptSize.MinimumSize = new System.Drawing.Size(125, 0);
            this.udMaxScriptSize.Name = "udMaxScriptSize";
            this.udMaxScriptSize.Properties.Buttons.AddRange(new EditorButton[] {
                        new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udMaxScriptSize.Properties.IsFloatValue = false;
            this.udMaxScriptSize.Properties.Mask.EditMask = "\\d{1,5}";
            this.udMaxScriptSize.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.udMaxScriptSize.Properties.MaxValue = new Decimal(new Int32[] {
                        20480,
                        0,
                        0,
                        0});
            this.udMaxScriptSize.Properties.MinValue = new Decimal(new Int32[] {
                        1,
                        0,
                        0,
                        0});
            this.udMaxScriptSize.Size = new System.Drawing.Size(210, 20);
            this.udMaxScriptSize.TabIndex = 5;
            this.lbKb.Dock = DockStyle.Bottom;
            this.lbKb.Location = new System.Drawing.Point(490, 66);
            this.lbKb.Margin = new Padding(4, 0, 0, 4);
            this.lbKb.Name = "lbKb";
            this.lbKb.Size = new System.Drawing.Size(12, 13);
            this.lbKb.TabIndex = 6;
            this.lbKb.Text = "KB";
            this.lbShowFrom.Dock = DockStyle.Bottom;
            this.lbShowFrom.Location = new System.Drawing.Point(12, 94);
            this.lbShowFrom.Margin = new Padding(12, 0, 4, 4);
            this.lbShowFrom.Name = "lbShowFrom";
            this.lbShowFrom.Size = new System.Drawing.Size(142, 13);
            this.lbShowFrom.TabIndex = 7;
            this.lbShowFrom.Text = "Show &history at startup from:";
            this.cbShowFrom.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cbShowFrom.EditValue = "Show &history at startup from:";
            this.cbShowFrom.Location = new System.Drawing.Point(159, 91);
            this.cbShowFrom.Margin = new Padding(0, 8, 0, 0);
            this.cbShowFrom.MinimumSize = new System.Drawing.Size(80, 0);
            this.cbShowFrom.Name = "cbShowFrom";
            this.cbShowFrom.Properties.Buttons.AddRange(new EditorButton[] {
                        new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbShowFrom.Size = new System.Drawing.Size(210, 20);
            this.cbShowFrom.TabIndex = 8;
            this.lbFolder.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lbFolder.Location = new System.Drawing.Point(12, 127);
            this.lbFolder.Margin = new Padding(12, 16, 0, 0);
            this.lbFolder.Name = "lbFolder";
            this.lbFolder.Size = new System.Drawing.Size(75, 13);
            this.lbFolder.TabIndex = 9;
            this.lbFolder.Text = "&Folder to store:";
            this.edFolder.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.edFolder.CausesValidation = false;
            this.lcMain.SetColumnSpan(this.edFolder, 3);
            this.edFolder.Location = new System.Drawing.Point(12, 148);
            this.edFolder.Margin = new Padding(12, 8, 0, 0);
            this.edFolder.Name = "edFolder";
            this.edFolder.Properties.Buttons.AddRange(new EditorButton[] {
                        new EditorButton()});
            this.edFolder.Size = new System.Drawing.Size(497, 20);
            this.edFolder.TabIndex = 10;
            this.edFolder.ButtonClick += new ButtonPressedEventHandler(this.btnBrowseFolderToStore_ButtonClick);
            this.btClearHistory.Anchor = AnchorStyles.Left;
            this.btClearHistory.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            this.btClearHistory.Appearance.Options.UseFont = true;
            this.lcMain.SetColumnSpan(this.btClearHistory, 3);
            this.btClearHistory.Location = new System.Drawing.Point(0, 551);
            this.btClearHistory.Margin = new Padding(0, 8, 0, 0);
            this.btClearHistory.Name = "btClearHistory";
            this.btClearHistory.Size = new System.Drawing.Size(145, 23);
            this.btClearHistory.TabIndex = 11;
            this.btClearHistory.Text = "&Clear Execution History";
            this.btClearHistory.Click += new EventHandler(this.btnClearHistory_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lcMain);
            this.Margin = new Padding(0, 8, 0, 0);
            this.Name = "ExecutionHistoryOptionView";
            this.Size = new System.Drawing.Size(509, 405);
            this.lcMain.ResumeLayout(false);
            this.lcMain.PerformLayout();
            ((ISupportInitialize)this.chkEnableHistory.Properties).EndInit();
            ((ISupportInitialize)this.chkEnableHistory).EndInit();
            ((ISupportInitialize)this.udDays.Properties).EndInit();
            ((ISupportInitialize)this.udDays).EndInit();
            ((ISupportInitialize)this.udMaxScriptSize.Properties).EndInit();
            ((ISupportInitialize)this.udMaxScriptSize).EndInit();
            ((ISupportInitialize)this.cbShowFrom.Properties).EndInit();
            ((ISupportInitialize)this.cbShowFrom).EndInit();
            ((ISupportInitialize)this.edFolder.Properties).EndInit();
            ((ISupportInitialize)this.edFolder).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sets properties from the resource.
        /// </summary>
        private void SetResource()
        {
            // Each label, button and check box text is loaded from the execution history
            // resources.
            this.lbKb.Text = Devart.SytaTor.ExecutionHistoryRes.ExecutionHistoryOptionView_lbKb_Text;
            this.btClearHistory.Text = Devart.SytaTor.ExecutionHistoryRes.ExecutionHistoryOptionView_btClearHistory_Text;
            this.lbDays.Text = Devart.SytaTor.ExecutionHistoryRes.ExecutionHistoryOptionView_lbDays_Text;
            this.lbShowFrom.Text = Devart.SytaTor.ExecutionHistoryRes.ExecutionHistoryOptionView_lbShowFrom_Text;
            this.lbScriptSize.Text = Devart.SytaTor.ExecutionHistoryRes.ExecutionHistoryOptionView_lbScriptSize_Text;
            this.lbStoreWithin.Text = Devart.SytaTor.ExecutionHistoryRes.ExecutionHistoryOptionView_lbStoreWithin_Text;
            this.lbFolder.Text = Devart.SytaTor.ExecutionHistoryRes.ExecutionHistoryOptionView_lbFolder_Text;
            this.chkEnableHistory.Properties.Caption = Devart.SytaTor.ExecutionHistoryRes.ExecutionHistoryOptionView_chkEnableHistory_Properties_Caption;
        }
        #endregion
    }
}
