/*
 * Provides the XML import options panel: file encoding, the tag that marks a table row, and
 * whether tag attributes become fields, all kept in `XmlImportOptions`. LoadState and SaveState
 * copy these between the controls and the options, delegating encoding to `encodingControl`.
 * Previewing runs in two steps: BeginLoadPreview clears the preview and disables the tag combo,
 * then LoadPreview takes an `object[]` of preview text, found tags and a suggested tag, refills
 * the combo and re-enables it. When the encoding changes, `encodingReloaded` is set and
 * ReloadPreview is raised, so the next LoadPreview puts focus back on the encoding control.
 */
using DevExpress.XtraEditors;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.DataExportImport.DataImport.Interfaces;
using Devart.Shell;
using System.Windows.Forms;
using Devart.Shell.Common;
using Devart.Shell.Controls;
using Devart.Shell.Wizards;
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace Devart.SytaTor.Wizards
{
	internal class XmlOptionsControl : ScalableControl, IOptionsView
	{

		public event EventHandler ReloadPreview;
		public event EventHandler<InfoMessageEventArgs> ShowInfo;

		public XmlOptionsControl(IDataImport dataImport)
		{
			DataImport = dataImport;
			InitializeComponent();
			LocalizeDisplayText();
			encodingControl.DataImport = dataImport;
			InplacedTextEditor();
		}

		public bool Modified
		{
			get
			{
				XmlImportOptions options = (XmlImportOptions)DataImport.Options;
				// Reports unsaved edits when the encoding control is modified or either the combo
				// text or the checkbox differs from the stored options.
				return encodingControl.Modified
					|| options.TableRowTagName != this.cbTags.Text
					|| options.ReadAttributes != this.chkReadAttributes.Checked;
			}
		}

		public string HelpKeyword
		{
			get { return DbHelpKeywords.DataImportXMLOptions; }
		}

		private IDataImport DataImport { get; set; }

		public Control PreviewControl { get; set; }

		public void LoadState(bool reload, IOptionGroup options)
		{
			this.encodingControl.LoadState(reload, options);
			XmlImportOptions xml = (XmlImportOptions)options;
			this.chkReadAttributes.Checked = xml.ReadAttributes;
			int index = this.cbTags.Properties.Items.IndexOf(xml.TableRowTagName);
			// A stored tag missing from the current list falls back to the first item.
			this.cbTags.SelectedIndex = index == -1 ? 0 : index;
		}

		public void SaveState(IOptionGroup options)
		{
			this.encodingControl.SaveState(options);
			XmlImportOptions xml = (XmlImportOptions)options;
			xml.TableRowTagName = this.cbTags.Text;
			xml.ReadAttributes = this.chkReadAttributes.Checked;
		}

		public PreviewLoader CreatePreviewLoader()
		{
			return new XmlPreviewLoader(DataImport.Options);
		}

		public void EndWait()
		{
		}

		public void BeginWait()
		{
		}

		public void BeginLoadPreview()
		{
			if (PreviewControl != null)
				((ITextEditor)PreviewControl).Text = string.Empty;
			this.cbTags.Enabled = false;
		}

		public void LoadPreview(object data)
		{
			object[] xmlData = data as object[];
			// Anything other than an array leaves the combo disabled as BeginLoadPreview left it.
			if (xmlData == null)
				return;

			this.cbTags.Enabled = true;
			if (PreviewControl != null)
				((ITextEditor)PreviewControl).Text = (string)xmlData[0];
			// A null tag list keeps the existing combo items unchanged.
			if (xmlData[1] == null)
				return;

			this.cbTags.Properties.Items.Clear();
			string[] tags = (string[])xmlData[1];
			// An empty tag list leaves the combo cleared with nothing selected.
			if (tags.Length == 0)
				return;

			this.cbTags.Properties.Items.AddRange(tags);

			string tagName = ((XmlImportOptions)DataImport.Options).TableRowTagName;
			// A tag already saved in the options wins; only when it is empty is the preview's
			// suggestion in slot 2 used.
			if (string.IsNullOrEmpty(tagName))
				tagName = (string)xmlData[2];

			// Example: with tags {"root","row"}, an empty stored tag and a suggestion of "row`
			// gives index 1; a stored "item" is not found (-1) and selects index 0.
			int index = string.IsNullOrEmpty(tagName) ? 0 : this.cbTags.Properties.Items.IndexOf(tagName);
			this.cbTags.SelectedIndex = index == -1 ? 0 : index;

            // Returns focus to the encoding control after a reload that an encoding change
            // started.
            if (encodingReloaded)
            {
                encodingControl.Focus();
                encodingReloaded = false;
            }
        }


		public void OnPreviewLoaderError(ErrorEventArgs e)
		{
			RaiseShowInfo(true, e.GetException().Message, false);
		}

		private void RaiseShowInfo(bool success, string message, bool showError)
		{
			if (ShowInfo != null)
				ShowInfo(this, new InfoMessageEventArgs(success, message, showError));
		}

		private void OnReloadPreview()
		{
			if (ReloadPreview != null)
				ReloadPreview(this, EventArgs.Empty);
		}

		private TableLayoutPanel tlpOptions;
		private LabelControl lbTags;
		private ComboBoxEdit cbTags;
		private CheckEdit chkReadAttributes;
		private EncodingControl encodingControl;

		private void InplacedTextEditor()
		{
			// With no text editor service, `PreviewControl` stays null, and the preview methods
			// check for that.
			if (ServiceManager.TextEditors == null)
				return;

			ITextEditor editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.ScriptEditor);
			// Optional editor properties are set only when the editor reports support for them.
			if (editor.IsPropertySupported("Inplaced"))
				editor.SetProperty("Inplaced", true);
			if (editor.IsPropertySupported("GutterVisible"))
				editor.SetProperty("GutterVisible", false);
			if (editor.IsPropertySupported("BorderVisible"))
				editor.SetProperty("BorderVisible", false);
			if (editor.IsPropertySupported("DrawLineModifiers"))
				editor.SetProperty("DrawLineModifiers", false);

			editor.ReadOnly = true;
			editor.SetProperty("BorderVisible", true);
			editor.SetProperty("AllowSplit", false);

			PreviewControl = (Control)editor;
		}

		private void InitializeComponent()
        {
			this.tlpOptions = new System.Windows.Forms.TableLayoutPanel();
			this.lbTags = new DevExpress.XtraEditors.LabelControl();
			this.cbTags = new DevExpress.XtraEditors.ComboBoxEdit();
			this.chkReadAttributes = new DevExpress.XtraEditors.CheckEdit();
			this.encodingControl = new Devart.SytaTor.Wizards.EncodingControl();
			this.tlpOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbTags)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbTags.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkReadAttributes)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkReadAttributes.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// tlpOptions
			// 
			this.tlpOptions.AutoSize = true;
			this.tlpOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpOptions.ColumnCount = 1;
			this.tlpOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpOptions.Controls.Add(this.encodingControl, 0, 0);
			this.tlpOptions.Controls.Add(this.lbTags, 0, 1);
			this.tlpOptions.Controls.Add(this.cbTags, 0, 2);
			this.tlpOptions.Controls.Add(this.chkReadAttributes, 0, 3);
			this.tlpOptions.Location = new System.Drawing.Point(0, 0);
			this.tlpOptions.Name = "tlpOptions";
			this.tlpOptions.RowCount = 4;
			this.tlpOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpOptions.Size = new System.Drawing.Size(374, 117);
			this.tlpOptions.TabIndex = 0;
			// 
			// lbTags
			// 
			this.lbTags.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbTags.Location = new System.Drawing.Point(0, 53);
			this.lbTags.Margin = new System.Windows.Forms.Padding(0, 8, 0, 4);
			this.lbTags.Name = "lbTags";
			this.lbTags.Size = new System.Drawing.Size(148, 13);
			this.lbTags.TabIndex = 3;
			this.lbTags.Text = "&Tag that identifies a table row:";
			// 
			// cbTags
			// 
			this.cbTags.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbTags.Location = new System.Drawing.Point(0, 70);
			this.cbTags.Margin = new System.Windows.Forms.Padding(0);
			this.cbTags.Name = "cbTags";
			this.cbTags.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbTags.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbTags.Size = new System.Drawing.Size(374, 20);
			this.cbTags.TabIndex = 4;
			this.cbTags.SelectedValueChanged += new System.EventHandler(this.cbTags_SelectedValueChanged);
			// 
			// chkReadAttributes
			// 
			this.chkReadAttributes.Location = new System.Drawing.Point(0, 98);
			this.chkReadAttributes.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.chkReadAttributes.Name = "chkReadAttributes";
			this.chkReadAttributes.Properties.AutoWidth = true;
			this.chkReadAttributes.Properties.Caption = "Consider tag &attributes as table fields";
			this.chkReadAttributes.Size = new System.Drawing.Size(202, 19);
			this.chkReadAttributes.TabIndex = 5;
			// 
			// encodingControl
			// 
			this.encodingControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.encodingControl.AutoSize = true;
			this.encodingControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.encodingControl.DataImport = null;
			this.encodingControl.Location = new System.Drawing.Point(0, 0);
			this.encodingControl.Margin = new System.Windows.Forms.Padding(0);
			this.encodingControl.Name = "encodingControl";
			this.encodingControl.ScaleControls = true;
			this.encodingControl.Size = new System.Drawing.Size(374, 37);
			this.encodingControl.TabIndex = 6;
			this.encodingControl.UseCustomActiveControlTracking = false;
			this.encodingControl.EncodingChanged += new System.EventHandler(this.EncodingChanged);
			// 
			// XmlOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tlpOptions);
			this.Name = "XmlOptionsControl";
			this.Size = new System.Drawing.Size(377, 120);
			this.tlpOptions.ResumeLayout(false);
			this.tlpOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbTags.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbTags)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkReadAttributes.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkReadAttributes)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        private void LocalizeDisplayText()
        {
			this.lbTags.Text = DataExportImportRes.XmlOptionsControl_lbTags_Text;
			this.chkReadAttributes.Properties.Caption = DataExportImportRes.XmlOptionsControl_chkReadAttributes_Properties_Caption;
		}

        private void cbTags_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Set by EncodingChanged and cleared by LoadPreview once focus has been restored.
        /// </summary>
        private bool encodingReloaded;

        /// <summary>
        /// Every encoding change asks the host to reload the preview so it is read again with the
        /// new encoding.
        /// </summary>
        private void EncodingChanged(object sender, EventArgs e)
        {
            encodingReloaded = true;
            OnReloadPreview();
        }
    }
}
