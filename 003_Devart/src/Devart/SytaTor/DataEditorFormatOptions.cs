/*
 * Lets the user choose, for each data type, the edit format the data editor uses, picking from
 * predefined formats or typing a custom one and watching a test input. LoadToControls opens the
 * "DataEditor" option group for editing, builds the built-in entries, sorts them together with any
 * extra entries and fills the data-type combo. Choosing a type refills the predefined list, and
 * the format box and the list keep each other in step through ApplyPredefinedFormat, which also
 * updates the test input mask. ApplyChanges writes every entry back and commits the group,
 * DiscardChanges closes it without saving, and both need LoadToControls to have run first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.SytaTor.Utils;
using Devart.Shell.UI.Controls;

namespace Devart.SytaTor
{
    [OptionPage(Id = "DataEditorFormatting", Order = 40, Category = "DataEditor", Name = "OptionsForm_Formatting", Resource = typeof(DataEditorSR), Feature = "DataGrid")]
    [DataEditorOptionPageCategory]
    partial class DataEditorFormatOptions : BaseOptionsControl
    {
        public DataEditorFormatOptions(IIocContainer container)
        {
            InitializeComponent();
            Localization();
            formatInfo = new List<DataTypeFormatInfo>();

            // Extra entries go in here, before LoadToControls adds the built-in ones, so the later
            // sort orders them all together.
            if (container.IsRegistered<IAdditionalDataFormats>())
                FormatInfo.AddRange(container.Resolve<IAdditionalDataFormats>().GetAdditionalDataFormats());
        }

        public override string HelpKeyword
        {
            get { return DbHelpKeywords.OptionsDataEditorFormat; }
        }

        private List<DataTypeFormatInfo> formatInfo;

        public List<DataTypeFormatInfo> FormatInfo
        {
            get { return formatInfo; }
        }

        /// <summary>
        /// Quote and escape characters that CleanFormatString removes when they are left unpaired.
        /// </summary>
        private static List<char> invalidInputChars = new List<char>(new char[] { '\'', '"', '\\' });

        /// <summary>
        /// Trims the text, then drops each quote or backslash that has no later match of the same
        /// character. A second equal character cancels the pending first one, so matched pairs
        /// stay. For example "'abc" loses position 0 and becomes "abc", while "'a'b" stays
        /// unchanged. The second trim handles spaces that a removal exposes: "' d" becomes " d" and
        /// then "d".
        /// </summary>
        private static string CleanFormatString(string text)
        {
            string result = text.Trim();

            int len = result.Length;
            IList<char> litCharList = new List<char>(len);
            IList<int> charPositions = new List<int>(len);
            for (int i = 0; i < len; i++)
            {
                char c = result[i];
                if (invalidInputChars.Contains(c))
                {
                    int index = litCharList.IndexOf(c);
                    if (index > -1)
                    {
                        litCharList.RemoveAt(index);
                        charPositions.RemoveAt(index);
                    }
                    else
                    {
                        litCharList.Add(c);
                        charPositions.Add(i);
                    }
                }
            }

            StringBuilder sb = new StringBuilder(result);
            // Removes from the highest position down, so the positions still waiting for removal
            // stay valid.
            for (int i = charPositions.Count - 1; i >= 0; i--)
            {
                sb.Remove(charPositions[i], 1);
            }

            return sb.ToString().Trim();
        }

        public override void LoadToControls()
        {
            base.LoadToControls();

            // The group is kept in a field because ApplyChanges and DiscardChanges must finish
            // this same edit session.
            group = (DataEditorOptionGroup)ServiceManager.Options.StartEditGroup("DataEditor");

            DataTypeFormatInfo dtformat = new DataTypeFormatInfo(GlossaryRes.DateTime, "DateTimeEditFormat");
            dtformat.AvailableFormats.AddRange(new FormatInfo[] {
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

            // SelectedFormat starts from the stored option, and DefaultFormat is what
            // ApplyPredefinedFormat highlights when the format box is empty.
            dtformat.SelectedFormat = group.DateTimeEditFormat;
            dtformat.DefaultFormat = (string)group.GetDefaultValue("DateTimeEditFormat");
            FormatInfo.Add(dtformat);

            DataTypeFormatInfo dformat = new DataTypeFormatInfo(GlossaryRes.Date, "DateEditFormat");
            dformat.AvailableFormats.AddRange(new FormatInfo[] {
				new FormatInfo("d", DataEditorSR.ShortDate),
				new FormatInfo("D", DataEditorSR.LongDate),
				new FormatInfo("m", DataEditorSR.MounthDay),
				new FormatInfo("y", DataEditorSR.YearMounth)
			});

            dformat.SelectedFormat = group.DateEditFormat;
            dformat.DefaultFormat = (string)group.GetDefaultValue("DateEditFormat");
            // The date entry is added only when the "HideDateTimeFormattingOptions" feature is not
            // available.
            if (!ServiceManager.Features.IsAvailable("HideDateTimeFormattingOptions"))
                FormatInfo.Add(dformat);

            DataTypeFormatInfo ftformat = new DataTypeFormatInfo(DataEditorSR.FloatFormat, "FloatFormat");
            ftformat.AvailableFormats.AddRange(new FormatInfo[] {
				new FormatInfo("G", DataEditorSR.FloatFormatGeneral),
				new FormatInfo("R", DataEditorSR.FloatFormatMaximal)
			});
            ftformat.SelectedFormat = group.FloatFormat;
            ftformat.DefaultFormat = (string)group.GetDefaultValue("FloatFormat");
            FormatInfo.Add(ftformat);

            FormatInfo.Sort(DataTypeFormatInfo.Comparer);
            for (int i = 0; i < FormatInfo.Count; i++)
            {
                cbDataType.Properties.Items.Add(FormatInfo[i]);
            }

            // Selecting index 0 raises cbDataType_SelectedIndexChanged, which fills the list and
            // the format box. The validity check it passes through returns true because no entry
            // is selected yet.
            cbDataType.SelectedIndex = 0;
        }

        public override void ApplyChanges()
        {
            base.ApplyChanges();

            for (int i = 0; i < cbDataType.Properties.Items.Count; i++)
            {
                DataTypeFormatInfo info = (DataTypeFormatInfo)cbDataType.Properties.Items[i];
                // An entry whose format was cleared goes back to the group's default value instead
                // of being stored as an empty string.
                if (string.IsNullOrEmpty(info.SelectedFormat))
                    group.SetValue(info.OptionName, (string)group.GetDefaultValue(info.OptionName));
                else
                    group.SetValue(info.OptionName, info.SelectedFormat);
            }

            // Passing true commits the values set above.
            ServiceManager.Options.FinishEditGroup("DataEditor", true);
        }

        public override void DiscardChanges()
        {
            base.DiscardChanges();
            ServiceManager.Options.FinishEditGroup("DataEditor", false);
        }

        /// <summary>
        /// Tests whether the current format text can format a sample value. TimeSpan formats are
        /// expanded first, and the text is then cleaned the same way as the stored value. DateTime
        /// formats are tried on the current time and TimeSpan formats on zero, and any exception
        /// gives false. Every other type, and a missing selection, counts as valid.
        /// </summary>
        private bool ExpandedCorrectly
        {
            get
            {
                if (_selectedFormatInfo != null && edEditFormat != null)
                {
                    string format = _selectedFormatInfo.FormattingDataType == typeof(TimeSpan) ?
                        DateTimeUtils.ExpandTimeFormat(edEditFormat.Text, true) :
                        edEditFormat.Text;
                    format = CleanFormatString(format);

                    if (_selectedFormatInfo != null && _selectedFormatInfo.FormattingDataType == typeof(DateTime))
                    {
                        try
                        {
                            DateTime.Now.ToString(format);
                        }
                        catch
                        {
                            return false;
                        }
                    }
                    else if (_selectedFormatInfo != null && _selectedFormatInfo.FormattingDataType == typeof(TimeSpan))
                    {
                        try
                        {
                            // TimeSpan custom formats need "." and ":" escaped as literals,
                            // otherwise ToString throws even for valid patterns.
                            format = format.Replace(".", "\\.").Replace(":", "\\:");
                            TimeSpan ts = TimeSpan.Zero;
                            ts.ToString(format);
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// The message reuses the label text without its mnemonic ampersand.
        /// </summary>
        public override bool ValidateControls()
        {
            if (!ExpandedCorrectly)
                throw new MessageException(lbEditFormat.Text.Replace("&", "") + " " + ErrorsRes.InvalidValue);

            return base.ValidateControls();
        }

        #region Event Handlers
        private void Localization()
        {
            lbEditFormat.Text = DataEditorRes.DataEditorFormatOptions_lbEditFormat_Text;
            lbPredefinedFormats.Text = DataEditorRes.DataEditorFormatOptions_lbPredefinedFormats_Text;
            lbTestInput.Text = DataEditorRes.DataEditorFormatOptions_lbTestInput_Text;
            lbDataType.Text = DataEditorRes.DataEditorFormatOptions_lbDataType_Text;
            lbWarning.Text = DataEditorRes.DataEditorFormatOptions_lbWarning_Text;

        }
        private void cbDataType_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // Blocks switching types while the current format is invalid, so the user has to fix
            // it first.
            e.Cancel = !ExpandedCorrectly;
        }

        private void cbDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedFormatInfo = (DataTypeFormatInfo)cbDataType.SelectedItem;
            lbxPredefinedFormats.BeginUpdate();
            // Unhooking the handler stops the assignment below from running ApplyPredefinedFormat
            // a second time and rewriting SelectedFormat. The finally block always hooks it back.
            edEditFormat.TextChanged -= edEditFormat_TextChanged;
            try
            {
                lbxPredefinedFormats.Items.Clear();
                foreach (FormatInfo format in _selectedFormatInfo.AvailableFormats)
                {
                    lbxPredefinedFormats.Items.Add(format);
                }

                // For floats only a list choice can change the format, because the format box and
                // the test input are disabled.
                lbTestInput.Enabled = edTestInput.Enabled =
                        edEditFormat.Enabled = (_selectedFormatInfo.OptionName != "FloatFormat");

                edEditFormat.Text = _selectedFormatInfo.SelectedFormat;

                ApplyPredefinedFormat();
            }
            finally
            {
                edEditFormat.TextChanged += edEditFormat_TextChanged;
                lbxPredefinedFormats.EndUpdate();
            }
        }

        /// <summary>
        /// Makes the list selection match the format box, then shows the format on the test input.
        /// An empty box selects the entry equal to DefaultFormat, or nothing if none is equal.
        /// Otherwise only an exact match with the cleaned text is selected. The flag stops these
        /// selection changes from writing back into the format box.
        /// </summary>
        private void ApplyPredefinedFormat()
        {
            string format = CleanFormatString(edEditFormat.Text);

            PredefFormatstabPage_selectedIndexChangedDisabled = true;

            try
            {
                if (format == string.Empty)
                {
                    lbxPredefinedFormats.SelectedIndex =
                        _selectedFormatInfo.AvailableFormats.FindIndex(delegate (FormatInfo item)
                        {
                            return item.Format.Equals(_selectedFormatInfo.DefaultFormat, StringComparison.Ordinal);
                        });
                }
                else
                {
                    // Clears the selection first, so text with no matching entry leaves nothing
                    // selected.
                    lbxPredefinedFormats.SelectedIndex = -1;
                    for (int i = 0; i < _selectedFormatInfo.AvailableFormats.Count; i++)
                    {
                        if (_selectedFormatInfo.AvailableFormats[i].Format == format)
                        {
                            lbxPredefinedFormats.SelectedIndex = i;
                            break;
                        }
                    }
                }

                // Floats get no preview, so the test input is emptied and its mask is left as it
                // is.
                if (_selectedFormatInfo.OptionName == "FloatFormat")
                {
                    edTestInput.Text = string.Empty;
                    return;
                }

                format = CleanFormatString(_selectedFormatInfo.FormattingDataType == typeof(TimeSpan) ?
                                           DateTimeUtils.ExpandTimeFormat(edEditFormat.Text, true) :
                                           edEditFormat.Text);
                // Puts the current time in an empty test input, so the new mask has a value to
                // display.
                if (string.IsNullOrEmpty(edTestInput.Text))
                    edTestInput.EditValue = DateTime.Now;

                // Applies the mask only when the format is valid. An invalid format leaves the
                // previous mask in place and shows an error on the format box.
                if (ExpandedCorrectly)
                {
                    edTestInput.Properties.Mask.EditMask = format;
                    edEditFormat.ErrorText = null;
                }
                else
                    edEditFormat.ErrorText = ErrorsRes.InvalidValue;
            }
            finally
            {
                PredefFormatstabPage_selectedIndexChangedDisabled = false;
            }
        }

        /// <summary>
        /// A user's pick copies its format string into the box. The box's TextChanged handler then
        /// runs the sync and stores the value, while selections made by the code itself are ignored
        /// through the flag.
        /// </summary>
        private void lbxPredefFormats_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbxPredefinedFormats.SelectedIndex >= 0 && !PredefFormatstabPage_selectedIndexChangedDisabled)
                edEditFormat.Text = ((FormatInfo)lbxPredefinedFormats.SelectedItem).Format;
        }

        private void edEditFormat_TextChanged(object sender, EventArgs e)
        {
            ApplyPredefinedFormat();
            // The cleaned text is what ApplyChanges later saves, so unpaired quotes and
            // surrounding spaces never reach the option.
            _selectedFormatInfo.SelectedFormat = CleanFormatString(edEditFormat.Text);
        }
        #endregion
    }
}
