/*
 * A WinForms control with a label and a DevExpress combo box that lists system encodings and edits
 * the "Encoding" value of an option group. LoadFromOptions with init true builds the list and
 * selects the stored encoding, and SaveToOptions writes the selection into a given group. Each
 * selection change made while the handler is attached writes straight into DataImport.Options,
 * sets a modified flag and raises the handlers registered through AddEncodingChanged. So
 * DataImport must be set before the user can change the selection. The read-only flag only decides
 * whether Unicode-family encodings are filtered from the list.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;


namespace DataImportWizards
{
    internal class EncodingSelector : ScalableControl
    {
        #region Private fields

        protected ComboBoxEdit encodingComboBox;
        protected LabelControl encodingLabel;

        /// <summary>
        /// Built by InitEncodingList, in the same order as the combo items, so a combo index is
        /// also an index into this list.
        /// </summary>
        private List<EncodingInfo> _encodings;
        /// <summary>
        /// Set by every handled selection change and reset by LoadFromOptions; IsEncodingModified
        /// reports true while it is set.
        /// </summary>
        private bool _internalChanged = false;        
        private TableLayoutPanel tlpOptions;

        /// <summary>
        /// Multicast delegate that the Add and Remove methods combine into, invoked from
        /// EncodingSelectionChanged.
        /// </summary>
        private EventHandler _changed = null;
        private bool _readOnly;
        private IDataImport _dataImport;
        #endregion

        #region Constructors

        /// <summary>
        /// Starts read-only, so InitEncodingList keeps the full list unless SetReadOnly(false) is
        /// called before LoadFromOptions.
        /// </summary>
        public EncodingSelector() : base()
        {
            InitializeComponent();
            FixLocalization();

            SetReadOnly(true);
        }
        #endregion

        #region Public Members

        public void AddEncodingChanged(EventHandler handler)
        {
            _changed += handler;
        }

        public void RemoveEncodingChanged(EventHandler handler)
        {
            _changed -= handler;
        }
        #endregion

        #region Public Methods

        public Encoding SelectedEncoding()
        {
            // The list must already be built and an item selected, because an index of -1 or a
            // null list makes this indexer throw.
            return _encodings[encodingComboBox.SelectedIndex].GetEncoding();
        }
                
        public bool IsEncodingModified()
        {
            // True after any handled selection change, or when the selection differs from the
            // encoding currently stored in DataImport.Options.
            return _internalChanged || 
                SelectedEncoding() != GetCodepage(DataImport.Options);
        }

        public bool IsReadOnly()
        {
            return _readOnly;
        }

        public void SetReadOnly(bool value)
        {
            _readOnly = value;
        }

        #endregion
        #region Properties
        public IDataImport DataImport
        {
            get { return _dataImport; }
            set { _dataImport = value; }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// The flag is reset even when init is false, and in that case the list and the selection
        /// are left alone.
        /// </summary>
        public void LoadFromOptions(bool init, IOptionGroup options)
        {
            _internalChanged = false;
            if (!init)
                return;

            InitEncodingList(encodingComboBox);
            
            // If the stored code page is not in the list, the selection stays at the default index
            // chosen by InitEncodingList.
            Encoding encoding = GetCodepage(options);

            for (int i = 0; i < _encodings.Count; i++)
            {
                if (_encodings[i].CodePage == encoding.CodePage)
                {
                    // The handler is attached again by now, so changing the index here also runs
                    // EncodingSelectionChanged.
                    encodingComboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        public void SaveToOptions(IOptionGroup options)
        {
            options.SetValue("Encoding", _encodings[encodingComboBox.SelectedIndex].GetEncoding());
        }

        private static Encoding GetCodepage(IOptionGroup options)
        {
            // Returns null when the stored value is missing or is not an Encoding.
            return options.GetValue("Encoding") as Encoding;
        }

        private static void SetCodepage(IOptionGroup options, Encoding codepage)
        {
            options.SetValue("Encoding", codepage);
        }

        private void InitEncodingList(ComboBoxEdit cb)
        {
            // The list is rebuilt from scratch each time, which discards any earlier filtering.
            _encodings = FileUtils.GetSystemEncodings(true);

            // Only an editable selector drops UTF-16, UTF-32, UTF-7, UTF-8 and big-endian UTF-16
            // entries. After each removal the scan index is reset.
            if (!IsReadOnly())
            {
                int unicode = System.Text.Encoding.Unicode.CodePage;
                int utf32 = System.Text.Encoding.UTF32.CodePage;
                int utf7 = System.Text.Encoding.UTF7.CodePage;
                int utf8 = System.Text.Encoding.UTF8.CodePage;
                int bigUnicode = System.Text.Encoding.BigEndianUnicode.CodePage;

                for (int i = 0; i < _encodings.Count; i++)
                {
                    if (_encodings[i].CodePage == unicode || _encodings[i].CodePage == utf32 ||
                        _encodings[i].CodePage == utf7 || _encodings[i].CodePage == utf8 ||
                        _encodings[i].CodePage == bigUnicode)
                    {
                        _encodings.RemoveAt(i);
                        i = 0;
                    }
                }
            }

            // Falls back to the first item when the system default code page is absent.
            int defIndex = 0;

            cb.BeginInit();
            // Detached so that clearing the items and setting SelectedIndex below do not write to
            // the options or raise _changed.
            cb.SelectedIndexChanged -= EncodingSelectionChanged;
            cb.Properties.Items.Clear();

            for (int i = 0; i < _encodings.Count; i++)
            {
                EncodingInfo ei = _encodings[i];

                if (ei.CodePage == Encoding.Default.CodePage)
                    defIndex = i;

                // Items are cleared first, so the combo indexes match _encodings.
                cb.Properties.Items.Add(ei.DisplayName + " - Codepage " + ei.CodePage.ToString(CultureInfo.CurrentCulture));
            }

            cb.SelectedIndex = defIndex;
            cb.SelectedIndexChanged += EncodingSelectionChanged;
            cb.EndInit();
        }

        private void InitializeComponent()
        {
            this.encodingComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.encodingLabel = new DevExpress.XtraEditors.LabelControl();
            this.tlpOptions = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.encodingComboBox.Properties)).BeginInit();
            this.tlpOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.encodingComboBox)).BeginInit();
            this.SuspendLayout();
            // 
            // encodingComboBox
            // 
            this.encodingComboBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.encodingComboBox.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.encodingComboBox.Name = "cbEncoding";
            this.encodingComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.encodingComboBox.Properties.AutoHeight = true;
            this.encodingComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.encodingComboBox.Size = new System.Drawing.Size(260, 20);
            this.encodingComboBox.TabIndex = 2;
            this.encodingComboBox.SelectedIndexChanged += new System.EventHandler(this.EncodingSelectionChanged);
            // 
            // encodingLabel
            // 
            this.encodingLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.encodingLabel.Location = new System.Drawing.Point(0, 0);
            this.encodingLabel.Margin = new System.Windows.Forms.Padding(0);
            this.encodingLabel.Name = "lbEncoding";
            this.encodingLabel.Size = new System.Drawing.Size(47, 13);
            this.encodingLabel.TabIndex = 1;
            this.encodingLabel.Text = "&Encoding:";
            // 
            // tlpOptions
            // 
            this.tlpOptions.AutoSize = true;
            this.tlpOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpOptions.ColumnCount = 1;
            this.tlpOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpOptions.Controls.Add(this.encodingLabel, 0, 0);
            this.tlpOptions.Controls.Add(this.encodingComboBox, 0, 1);
            this.tlpOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpOptions.Location = new System.Drawing.Point(0, 0);
            this.tlpOptions.Name = "tlpOptions";
            this.tlpOptions.RowCount = 2;
            this.tlpOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tlpOptions.Size = new System.Drawing.Size(260, 37);
            this.tlpOptions.TabIndex = 0;
            // 
            // EncodingSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tlpOptions);
            this.Name = "EncodingControl";
            this.Size = new System.Drawing.Size(260, 37);
            ((System.ComponentModel.ISupportInitialize)(this.encodingComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.encodingComboBox)).EndInit();
            this.tlpOptions.ResumeLayout(false);
            this.tlpOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private void encodingComboBox_Popup(object sender, EventArgs e)
        {
            // Ensure, popup is wide enough
            Control popup = ((DevExpress.Utils.Win.IPopupControl)encodingComboBox).PopupWindow;
            if (popup != null)
                popup.Width = encodingComboBox.Width;
        }

        private void FixLocalization()
        {
            // Runs after InitializeComponent and replaces the designer's label text with the
            // resource string.
            encodingLabel.Text = DataExportImportRes.EncodingControl_lbEncoding_Text;
        }

        private void EncodingSelectionChanged(object sender, EventArgs e) 
        {
            // Writes to the import options as soon as the selection changes, not only on
            // SaveToOptions.
            DataImport.Options.SetValue("Encoding", SelectedEncoding());
            _internalChanged = true;
            
            if (_changed != null)
                _changed(this, EventArgs.Empty);
        }
        #endregion
    }
}
