/*
 * An options page that lets the user pick a format string for each data type shown in the data
 * editor. LoadToControls opens the "DataEditor" option group for editing, builds one
 * DataTypeFormatInfo per type, sorts them and fills the data-type combo. Picking a type fills the
 * predefined-format list and the edit box, and changes to either one update the other. The edit
 * format is checked and, when valid, becomes the test input's mask. ValidateControls throws on an
 * invalid DateTime or TimeSpan format, ApplyChanges writes every selected format back and commits
 * the group, and DiscardChanges closes the group without saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.Shell.Common.Utils;
using Devart.Shell;
using Devart.Shell.Controls;

#pragma warning disable

namespace Devart.SytaTor.Formatting
{
    /// <summary>
    /// Registers the control as the formatting page of the DataEditor option category, shown for
    /// the DataGrid feature.
    /// </summary>
    [DataEditorOptionPageCategory]
	[OptionPage(Name = "OptionsForm_Formatting", Id = "DataEditorFormatting", Feature = "DataGrid", Order = 40, Category = "DataEditor", Resource = typeof(DataEditorSR))]

    internal class DataEditorFormatOptions : BaseOptionsControl
    {
		private IContainer components;
        private LabelControl lbDataType;
        private ComboBoxEdit cbDataType;
        private TextEdit edEditFormat;
        private ListBoxControl lbxPredefinedFormats;
        private LabelControl lbEditFormat;
        private LabelControl lbPredefinedFormats;
        private LabelControl lbTestInput;
        private TextEdit edTestInput;
		private TableLayoutPanel tableLayoutPanel;

        #region Private fields

        /// <summary>
        /// Set by LoadToControls from the edit group it opens, so ApplyChanges needs LoadToControls
        /// to have run first.
        /// </summary>
        private DataEditorOptionGroup optionGroup;

        /// <summary>
        /// True while lbxPredefinedFormats_Update sets the list selection from code, so
        /// lbxPredefinedFormats_SelectedIndexChanged does not copy that selection back into the
        /// edit box and start a loop.
        /// </summary>
        private bool updatingList = false;
        /// <summary>
        /// The entry selected in the data-type combo, or null before the first selection;
        /// validateMask counts null as valid.
        /// </summary>
        private DataTypeFormatInfo currentFormat;

        #endregion Private fields
        private LabelControl lbWarning;

        /// <summary>
        /// Filled by the constructor with any additional formats from the container, then by
        /// LoadToControls with the built-in ones.
        /// </summary>
        private List<DataTypeFormatInfo> dataFormatList;

        #region Public properties
        
        #region Help

        public override string HelpKeyword
        {
            get
            {
                return DbHelpKeywords.OptionsDataEditorFormat;
            }
        }

        #endregion Help

        public List<DataTypeFormatInfo> DataFormatList
        {
            get
            {
                return this.dataFormatList;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Pushes each quote, double quote or backslash onto an open list, and a second copy of the
        /// same char closes the earliest open one. Chars still open at the end are removed. For
        /// example, "'a'b\"" closes the first quote with the second, leaves the double quote open
        /// and returns "'a'b". A lone backslash is also removed, but a pair of backslashes is kept.
        /// </summary>
        private static string RemoveUnpairedLiterals(string value)
        {
            value = value.Trim();

            int length = value.Length;
            IList<char> list = new List<char>(length);
            IList<int> indexs = new List<int>(length);

            for (int i = 0; i < length; i++)
            {
                char c = value[i];
                if (Literals.Contains(c))
                {
                    int index = list.IndexOf(c);
                    if (index > -1)
                    {
                        list.RemoveAt(index);
                        indexs.RemoveAt(index);
                    }
                    else
                    {
                        list.Add(c);
                        indexs.Add(i);
                    }
                }
            }

            // Removes from the highest index down, so each removal leaves the earlier stored
            // indices valid.
            StringBuilder sb = new StringBuilder(value);
            for (int i = indexs.Count - 1; i >= 0; i--)
            {
                sb.Remove(indexs[i], 1);
            }

            return sb.ToString().Trim();
        }

        /// <summary>
        /// Validation method
        /// </summary>
        /// <returns></returns>
        bool validateMask()
        {
            // With no current format or edit box there is nothing to check, so the result is true.
            // TimeSpan formats are first expanded by DateTimeUtils.ExpandTimeFormat. The format is
            // valid if formatting a sample value with it throws no exception. Types other than
            // DateTime and TimeSpan, such as the float entry, are accepted without any test.
            if (this.currentFormat != null && this.edEditFormat != null)
            {
                string value = RemoveUnpairedLiterals(currentFormat.FormattingDataType == typeof(TimeSpan)
                    ? DateTimeUtils.ExpandTimeFormat(edEditFormat.Text, true)
                    : edEditFormat.Text);

                if (currentFormat != null && currentFormat.FormattingDataType == typeof(DateTime))
                {
                    try
                    {
                        DateTime.Now.ToString(value);
                    }
                    catch
                    {
                        return false;
                    }
                }
                else if (currentFormat != null && currentFormat.FormattingDataType == typeof(TimeSpan))
                {
                    try
                    {
                        // In TimeSpan custom format strings, '.' and ':' must be escaped as
                        // literals or formatting throws, so they are escaped here before the test.
                        value = value.Replace(".", @"\.").Replace(":", @"\:");

                        TimeSpan ts = TimeSpan.Zero;
                        ts.ToString(value);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Class constructor. Initializes all underlying components and controls
        /// </summary>
        public DataEditorFormatOptions(IIocContainer container)
        {
            // Creates the labels first, because UpdateResources then overwrites their designer
            // text with localized strings.
            InitializeComponent();
            UpdateResources();
            dataFormatList = new List<DataTypeFormatInfo>();


            // Adds the additional formats only when that service is registered, so the list can be
            // empty before LoadToControls.
            if (((IIocContainerBuilder) container).IsRegistered<IAdditionalDataFormats>())
            {
                this.DataFormatList.AddRange(Devart.Shell.IocContainerExtentions.Resolve<IAdditionalDataFormats>(container).GetAdditionalDataFormats());
            }
        }


        /// <summary>
        /// Releases the unmanaged resources used and optionally releases the managed resources
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Events

        #region LoadToControls / ApplyChanges

        /// <summary>
        /// Loads settings values to underlying controls
        /// </summary>
        public override void LoadToControls()
        {
            base.LoadToControls();
            // Begins an edit session that stays open until ApplyChanges or DiscardChanges calls
            // FinishEditGroup.
            optionGroup = ServiceManager.Options.StartEditGroup("DataEditor") as DataEditorOptionGroup;

            DataTypeFormatInfo dateTimeInfo = new DataTypeFormatInfo(GlossaryRes.DateTime, "DateTimeEditFormat");
            dateTimeInfo.AvailableFormats.AddRange(new FormatInfo[]
            {
                new FormatInfo("d", DataEditorSR.ShortDate),
                new FormatInfo("D", DataEditorSR.LongDate),
                new FormatInfo("t", DataEditorSR.ShortTime),
                new FormatInfo("T", DataEditorSR.LongTime),
                new FormatInfo("f", DataEditorSR.FullDatetimeShortTime),
                new FormatInfo("F", DataEditorSR.FullDateTimeLongTime),
                new FormatInfo("g", DataEditorSR.GeneralDateTimeShortTime),
                new FormatInfo("G", DataEditorSR.GeneralDateTimeLongTime),
                new FormatInfo("m", DataEditorSR.MounthDay),
                new FormatInfo("r", DataExportImportSR.RFC1123),
                new FormatInfo("s", DataEditorSR.SortableDateTime),
                new FormatInfo("u", DataEditorSR.UniversalSortableDateTime),
                new FormatInfo("y", DataEditorSR.YearMounth)
            });
            // SelectedFormat starts from the saved option, and DefaultFormat lets the list
            // preselect the default entry when the edit box is empty.
            dateTimeInfo.SelectedFormat = optionGroup.DateTimeEditFormat;
            dateTimeInfo.DefaultFormat = (string)optionGroup.GetDefaultValue("DateTimeEditFormat");
            dataFormatList.Add(dateTimeInfo);

            DataTypeFormatInfo dateInfo = new DataTypeFormatInfo(GlossaryRes.Date, "DateEditFormat");
            dateInfo.AvailableFormats.AddRange(new FormatInfo[]
            {
                new FormatInfo("d", DataEditorSR.ShortDate),
                new FormatInfo("D", DataEditorSR.LongDate),
                new FormatInfo("m", DataEditorSR.MounthDay),
                new FormatInfo("y", DataEditorSR.YearMounth)
            });
            dateInfo.SelectedFormat = optionGroup.DateEditFormat;
            dateInfo.DefaultFormat = (string)optionGroup.GetDefaultValue("DateEditFormat");
            // The date entry gets its values loaded, but it is listed only when this feature is
            // off.
            if (!ServiceManager.Features.IsAvailable("HideDateTimeFormattingOptions"))
            {
                dataFormatList.Add(dateInfo);
            }
            DataTypeFormatInfo floatInfo = new DataTypeFormatInfo(DataEditorSR.FloatFormat, "FloatFormat");
            floatInfo.AvailableFormats.AddRange(new FormatInfo[]
                                                { 
                                                    new FormatInfo("G", DataEditorSR.FloatFormatGeneral), 
                                                    new FormatInfo("R", DataEditorSR.FloatFormatMaximal) 
                                                });
            floatInfo.SelectedFormat = optionGroup.FloatFormat;
            floatInfo.DefaultFormat = (string)optionGroup.GetDefaultValue("FloatFormat");
            dataFormatList.Add(floatInfo);

            // The combo follows the sorted order. Setting SelectedIndex to 0 raises
            // SelectedIndexChanged, which sets currentFormat and fills the list.
            dataFormatList.Sort(DataTypeFormatInfo.Comparer);
            for (int i = 0; i < dataFormatList.Count; i++)
            {
                cbDataType.Properties.Items.Add(dataFormatList[i]);
            }
            cbDataType.SelectedIndex = 0;
        }

        /// <summary>
        /// Saves changes from the current control. Called only if ValidateControls() is true
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            // The combo items are the same objects as dataFormatList, so every entry's
            // SelectedFormat is saved, not only the one on screen.
            for (int i = 0; i < cbDataType.Properties.Items.Count; i++)
            {
                DataTypeFormatInfo item = (DataTypeFormatInfo)cbDataType.Properties.Items[i];
                // An empty format is stored as the option's default value rather than as an empty
                // string.
                if (string.IsNullOrEmpty(item.SelectedFormat))
                {
                    optionGroup.SetValue(item.OptionName, (string)optionGroup.GetDefaultValue(item.OptionName));
                }
                else
                {
                    optionGroup.SetValue(item.OptionName, item.SelectedFormat);
                }
            }

            // Commits the edit session opened in LoadToControls.
            ServiceManager.Options.FinishEditGroup("DataEditor", true);
        }

        /// <summary>
        /// Discards changes of the current control
        /// </summary>
        public override void DiscardChanges()
        {
            base.DiscardChanges();

            ServiceManager.Options.FinishEditGroup("DataEditor", false);
        }
        #endregion LoadToControls / ApplyChanges

        #region ValidateControls
        /// <summary>
        /// Validates a controls on a form
        /// </summary>
        /// <returns>true if the form validation is successful</returns>
        public override bool ValidateControls()
        {
            // The label's '&' mnemonic marker is removed for the message, so "&Edit format:" is
            // shown as "Edit format:" followed by the error text.
            if (!validateMask())
                throw new MessageException(lbEditFormat.Text.Replace("&", "") + " " + ErrorsRes.InvalidValue);
            return base.ValidateControls();
        }

        #endregion ValidateControls
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lbDataType = new DevExpress.XtraEditors.LabelControl();
            this.cbDataType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lbEditFormat = new DevExpress.XtraEditors.LabelControl();
            this.edEditFormat = new DevExpress.XtraEditors.TextEdit();
            this.lbPredefinedFormats = new DevExpress.XtraEditors.LabelControl();
            this.lbxPredefinedFormats = new DevExpress.XtraEditors.ListBoxControl();
            this.lbTestInput = new DevExpress.XtraEditors.LabelControl();
            this.edTestInput = new DevExpress.XtraEditors.TextEdit();
            this.lbWarning = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDataType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDataType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edEditFormat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edEditFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbxPredefinedFormats)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTestInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.lbDataType, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.cbDataType, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.lbEditFormat, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.edEditFormat, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.lbPredefinedFormats, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lbxPredefinedFormats, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.lbTestInput, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.edTestInput, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.lbWarning, 0, 7);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 8;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(490, 292);
            this.tableLayoutPanel.TabIndex = 4;
            // 
            // lbDataType
            // 
            this.lbDataType.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbDataType.Location = new System.Drawing.Point(0, 0);
            this.lbDataType.Margin = new System.Windows.Forms.Padding(0, 0, 8, 4);
            this.lbDataType.Name = "lbDataType";
            this.lbDataType.Size = new System.Drawing.Size(52, 13);
            this.lbDataType.TabIndex = 2;
            this.lbDataType.Text = "&Data type:";
            // 
            // cbDataType
            // 
            this.cbDataType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDataType.Location = new System.Drawing.Point(0, 17);
            this.cbDataType.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
            this.cbDataType.Name = "cbDataType";
            this.cbDataType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbDataType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbDataType.Size = new System.Drawing.Size(241, 20);
            this.cbDataType.TabIndex = 3;
            this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.cbDataType_SelectedIndexChanged);
            this.cbDataType.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.cbDataType_EditValueChanging);
            // 
            // lbEditFormat
            // 
            this.lbEditFormat.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbEditFormat.Location = new System.Drawing.Point(249, 0);
            this.lbEditFormat.Margin = new System.Windows.Forms.Padding(4, 0, 8, 4);
            this.lbEditFormat.Name = "lbEditFormat";
            this.lbEditFormat.Size = new System.Drawing.Size(57, 13);
            this.lbEditFormat.TabIndex = 4;
            this.lbEditFormat.Text = "&Edit format:";
            // 
            // edEditFormat
            // 
            this.edEditFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.edEditFormat.EditValue = "";
            this.edEditFormat.Location = new System.Drawing.Point(249, 17);
            this.edEditFormat.Margin = new System.Windows.Forms.Padding(4, 0, 0, 8);
            this.edEditFormat.Name = "edEditFormat";
            this.edEditFormat.Size = new System.Drawing.Size(241, 20);
            this.edEditFormat.TabIndex = 5;
            this.edEditFormat.TextChanged += new System.EventHandler(this.edEditFormat_TextChanged);
            // 
            // lbPredefinedFormats
            // 
            this.lbPredefinedFormats.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbPredefinedFormats.Location = new System.Drawing.Point(0, 45);
            this.lbPredefinedFormats.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.lbPredefinedFormats.Name = "lbPredefinedFormats";
            this.lbPredefinedFormats.Size = new System.Drawing.Size(96, 13);
            this.lbPredefinedFormats.TabIndex = 6;
            this.lbPredefinedFormats.Text = "&Predefined formats:";
            // 
            // lbxPredefinedFormats
            // 
            this.lbxPredefinedFormats.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.SetColumnSpan(this.lbxPredefinedFormats, 2);
            this.lbxPredefinedFormats.Cursor = System.Windows.Forms.Cursors.Default;
            this.lbxPredefinedFormats.Location = new System.Drawing.Point(0, 62);
            this.lbxPredefinedFormats.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.lbxPredefinedFormats.Name = "lbxPredefinedFormats";
            this.lbxPredefinedFormats.Size = new System.Drawing.Size(490, 80);
            this.lbxPredefinedFormats.TabIndex = 7;
            this.lbxPredefinedFormats.SelectedIndexChanged += new System.EventHandler(this.lbxPredefinedFormats_SelectedIndexChanged);
            // 
            // lbTestInput
            // 
            this.lbTestInput.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbTestInput.Location = new System.Drawing.Point(0, 150);
            this.lbTestInput.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.lbTestInput.Name = "lbTestInput";
            this.lbTestInput.Size = new System.Drawing.Size(54, 13);
            this.lbTestInput.TabIndex = 8;
            this.lbTestInput.Text = "&Test Input:";
            // 
            // edTestInput
            // 
            this.edTestInput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.edTestInput.EditValue = new System.DateTime(2016, 12, 22, 12, 20, 59, 369);
            this.edTestInput.Location = new System.Drawing.Point(0, 167);
            this.edTestInput.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.edTestInput.Name = "edTestInput";
            this.edTestInput.Properties.Mask.BeepOnError = true;
            this.edTestInput.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
            this.edTestInput.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.edTestInput.Size = new System.Drawing.Size(241, 20);
            this.edTestInput.TabIndex = 9;
            // 
            // lbWarning
            // 
            this.lbWarning.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbWarning.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.lbWarning.Location = new System.Drawing.Point(0, 279);
            this.lbWarning.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.lbWarning.Name = "lbWarning";
            this.lbWarning.Size = new System.Drawing.Size(177, 13);
            this.lbWarning.TabIndex = 10;
            this.lbWarning.Text = "Note: Selected options will be applied after refreshing Data Editor.";
            // 
            // DataEditorFormatOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "DataEditorFormatOptions";
            this.Size = new System.Drawing.Size(490, 292);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDataType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDataType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edEditFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edEditFormat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbxPredefinedFormats)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTestInput)).EndInit();
            this.ResumeLayout(false);

        }

        private void UpdateResources()
        {
            this.lbEditFormat.Text = DataEditorRes.DataEditorFormatOptions_lbEditFormat_Text;
            this.lbPredefinedFormats.Text = DataEditorRes.DataEditorFormatOptions_lbPredefinedFormats_Text;
            this.lbTestInput.Text = DataEditorRes.DataEditorFormatOptions_lbTestInput_Text;
            this.lbDataType.Text = DataEditorRes.DataEditorFormatOptions_lbDataType_Text;
            this.lbWarning.Text = DataEditorRes.DataEditorFormatOptions_lbWarning_Text;
        }

        /// <summary>
        /// Blocks switching the data type while the current edit format is invalid, so the user
        /// stays on the entry that has the error.
        /// </summary>
        private void cbDataType_EditValueChanging(object sender, ChangingEventArgs e)
        {
            e.Cancel = !validateMask();
        }

        /// <summary>
        /// The quote chars that RemoveUnpairedLiterals pairs up.
        /// </summary>
        private readonly static List<char> Literals = new List<char>(new char[] { '\'', '"', '\\' });

        /// <summary>
        /// Detaches TextChanged while loading the edit box, so edEditFormat_TextChanged does not
        /// run during the load. lbxPredefinedFormats_Update is then called directly, and the
        /// finally block reattaches the handler even if loading fails.
        /// </summary>
        private void cbDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            currentFormat = (DataTypeFormatInfo)cbDataType.SelectedItem;

            lbxPredefinedFormats.BeginUpdate();
            edEditFormat.TextChanged -= new EventHandler(edEditFormat_TextChanged);
            try
            {
                lbxPredefinedFormats.Items.Clear();
                foreach (FormatInfo item in currentFormat.AvailableFormats)
                {
                    lbxPredefinedFormats.Items.Add(item);
                }

                // Float entries turn off the edit box and test input, so the format can only be
                // picked from the list.
                lbTestInput.Enabled = edTestInput.Enabled = edEditFormat.Enabled = currentFormat.OptionName != "FloatFormat";

                edEditFormat.Text = currentFormat.SelectedFormat;
                lbxPredefinedFormats_Update();
            }
            finally
            {
                edEditFormat.TextChanged += new EventHandler(edEditFormat_TextChanged);
                lbxPredefinedFormats.EndUpdate();
            }
        }

        /// <summary>
        /// Predicate for FindIndex; it compares ordinally, so "d" and "D" count as different
        /// formats.
        /// </summary>
        bool isFormatInfoDefault(FormatInfo a)
        {
            return a.Format.Equals(currentFormat.DefaultFormat, StringComparison.Ordinal);
        }

        /// <summary>
        /// Selects the list entry matching the edit text, then sets up the test input. Empty text
        /// selects the default entry. Otherwise an exact match on the text with unpaired literals
        /// removed is selected, so "D" selects the long-date entry, while custom text such as
        /// "dd.MM" leaves the selection at -1.
        /// </summary>
        private void lbxPredefinedFormats_Update()
        {
            string format = RemoveUnpairedLiterals(edEditFormat.Text);
            updatingList = true;
            try
            {
                if (format == string.Empty)
                {
                    // FindIndex returns -1 when no entry equals the default, which clears the
                    // selection.
                    lbxPredefinedFormats.SelectedIndex = currentFormat.AvailableFormats.FindIndex(isFormatInfoDefault);
                }
                else
                {
                    lbxPredefinedFormats.SelectedIndex = -1;
                    for (int i = 0; i < currentFormat.AvailableFormats.Count; i++)
                    {
                        if (currentFormat.AvailableFormats[i].Format == format)
                        {
                            lbxPredefinedFormats.SelectedIndex = i;
                            break;
                        }
                    }
                }

                // Float formats get no mask, so the test input is cleared and setup stops here.
                if (currentFormat.OptionName == "FloatFormat")
                {
                    edTestInput.Text = string.Empty;
                    return;
                }

                // Recomputed because TimeSpan formats must be expanded before being used as a
                // mask.
                format = RemoveUnpairedLiterals(currentFormat.FormattingDataType == typeof(TimeSpan) ? DateTimeUtils.ExpandTimeFormat(edEditFormat.Text, true) : edEditFormat.Text);

                // Gives the test input a value, so the mask has something to display.
                if (string.IsNullOrEmpty(edTestInput.Text))
                {
                    edTestInput.EditValue = DateTime.Now;
                }

                // An invalid format keeps the previous mask and shows an error on the edit box.
                if (validateMask())
                {
                    edTestInput.Properties.Mask.EditMask = format;
                    edEditFormat.ErrorText = null;
                }
                else
                {
                    edEditFormat.ErrorText = ErrorsRes.InvalidValue;
                }
            }
            finally
            {
                updatingList = false;
            }
        }

        private void lbxPredefinedFormats_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only a selection made by the user copies its format into the edit box. That copy
            // raises TextChanged, which calls lbxPredefinedFormats_Update again under the
            // updatingList guard.
            if (lbxPredefinedFormats.SelectedIndex >= 0 && !updatingList)
            {
                edEditFormat.Text = ((FormatInfo)lbxPredefinedFormats.SelectedItem).Format;
            }
        }

        private void edEditFormat_TextChanged(object sender, EventArgs e)
        {
            // The list and mask are updated first, then the text with unpaired literals removed is
            // stored as the entry's selected format.
            lbxPredefinedFormats_Update();
            currentFormat.SelectedFormat = RemoveUnpairedLiterals(edEditFormat.Text);
        }
        #endregion
    }
}
