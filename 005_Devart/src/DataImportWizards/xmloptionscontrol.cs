/*
 * Options panel for XML import: it edits the encoding, the row tag name and the read-attributes
 * flag of XmlImportOptions, and it hosts a read-only text preview. LoadState and SaveState copy
 * values between the controls and an options object, and Modified compares the controls with
 * DataImport.Options. BeginLoadPreview clears the preview and disables the tag combo; LoadPreview
 * re-enables it when it gets a result array and refills the tag list. An encoding change raises
 * ReloadPreview and marks focus to return to the encoding selector once tags are loaded.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Controls;

namespace DataImportWizards
{
    internal partial class XmlOptionsControl : ScalableControl, IPreviewHost
    {
        /// <summary>
        /// Set by an encoding change and cleared by LoadPreview, but only when that load reaches
        /// the end with a non-empty tag list.
        /// </summary>
        private bool focusOnLoad;
        private EventHandler reloadPreview;
        private EventHandler<StatusEventArgs> showInfo;

        #region ReloadPreview event

        /// <summary>
        /// Occurs when data preview must to be reloaded.
        /// </summary>
        public event EventHandler ReloadPreview
        {
            // Subscribers are combined into the backing field, which is null when there are none;
            // OnReloadPreview checks for that.
            add => reloadPreview = (EventHandler)Delegate.Combine(reloadPreview, value);
            remove => reloadPreview = (EventHandler)Delegate.Remove(reloadPreview, value);
        }
        #endregion

        #region ShowInfo event

        /// <summary>
        /// Occurs when loader needs to notify user about some events like error.
        /// </summary>
        public event EventHandler<StatusEventArgs> ShowInfo
        {
            add => showInfo = (EventHandler<StatusEventArgs>)Delegate.Combine(showInfo, value);
            remove => showInfo = (EventHandler<StatusEventArgs>)Delegate.Remove(showInfo, value);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlOptionsControl"/> class.
        /// </summary>
        public XmlOptionsControl(IDataImport import)
        {
            this.DataImport = import;

            this.InitializeComponent();
            this.InitializeResources();

            // Assigned after InitializeComponent because the designer code sets the selector's
            // DataImport to null.
            this.encodingControl.DataImport = import;

            // PreviewControl stays null when no text editor service exists, and every later use
            // checks for that.
            this.CreatePreviewControl();
        }
        #endregion

        #region Properties

        public bool Modified
        {
            get
            {
                XmlImportOptions options = (XmlImportOptions)DataImport.Options;

                // True if any one of the encoding, the shown tag text or the checkbox state
                // differs from the current options.
                return this.encodingControl.IsEncodingModified() ||
                    options.TableRowTagName != cbTags.Text ||
                    !options.ReadAttributes.Equals(chkReadAttributes.Checked);
            }
        }

        public string HelpKeyword => Devart.SytaTor.DbHelpKeywords.DataImportXMLOptions;

        private IDataImport DataImport { get; set; }

        public Control PreviewControl { get; set; }

        #endregion

        public void LoadState(bool loadDefault, IOptionGroup state)
        {
            encodingControl.LoadFromOptions(loadDefault, state);

            XmlImportOptions options = (XmlImportOptions)state;
            this.chkReadAttributes.Checked = options.ReadAttributes;

            int idx = cbTags.Properties.Items.IndexOf(options.TableRowTagName);
            // A tag name missing from the combo items falls back to the first item.
            cbTags.SelectedIndex = (idx != -1) ? idx : 0;
        }

        public void SaveState(IOptionGroup state)
        {
            encodingControl.SaveToOptions(state);

            XmlImportOptions options = (XmlImportOptions)state;
            // Takes the displayed text, so it is empty when no tag has been selected.
            options.TableRowTagName = cbTags.Text;
            options.ReadAttributes = chkReadAttributes.Checked;
        }

        public BackgroundTask CreatePreviewLoader()
        {
            // The loader reads the options object, so edits still in the controls reach it only
            // after SaveState.
            return new XmlPreviewLoader(this.DataImport.Options);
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
            cbTags.Enabled = false;
        }

        public void LoadPreview(object state)
        {
            // Expected layout: [0] preview text, [1] string array of tag names or null, [2]
            // default tag name. Any other state returns early and leaves the combo disabled.
            object[] info = state as object[];
            if (info == null)
                return;

            cbTags.Enabled = true;

            if (PreviewControl != null)
                ((ITextEditor)PreviewControl).Text = (string)info[0];
            // A null tag list keeps the current items and selection; an empty array clears the
            // items and returns with nothing selected.
            if (info[1] == null)
                return;

            cbTags.Properties.Items.Clear();
            string[] tags = (string[])info[1];
            if (tags.Length == 0)
                return;

            cbTags.Properties.Items.AddRange(tags);

            string tagName = ((XmlImportOptions)DataImport.Options).TableRowTagName;
            if (string.IsNullOrEmpty(tagName))
                tagName = (string)info[2];

            // Example: with an empty option tag, info[2] "row" and items {"root","row"}, index 1
            // is selected; a name not in the list gives -1 and falls back to 0.
            int tagIndex = string.IsNullOrEmpty(tagName) ? 0 : cbTags.Properties.Items.IndexOf(tagName);
            cbTags.SelectedIndex = tagIndex != -1 ? tagIndex : 0;

            if (focusOnLoad)
            {
                encodingControl.Focus();
                focusOnLoad = false;
            }
        }

        public void OnPreviewLoaderError(System.IO.ErrorEventArgs e)
        {
            // Loader failures are reported through ShowInfo as a non-critical error.
            OnShowInfo(true, e.GetException().Message, false);
        }

        private void OnShowInfo(bool isError, string text, bool critical)
        {
            if (showInfo == null)
                return;

            showInfo(this, new StatusEventArgs(isError, text, critical));
        }

        private void OnReloadPreview()
        {
            if (reloadPreview == null)
                return;

            reloadPreview(this, EventArgs.Empty);
        }

        private void CreatePreviewControl()
        {
            if (ServiceManager.TextEditors == null)
                return;

            ITextEditor txtEdit = (ITextEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.Sql);
            // Optional editor properties are set only where supported; the two calls below are
            // unconditional, and BorderVisible ends as true, overriding the false set here.
            if (txtEdit.IsPropertySupported("Inplaced"))
                txtEdit.SetProperty("Inplaced", true);
            if (txtEdit.IsPropertySupported("GutterVisible"))
                txtEdit.SetProperty("GutterVisible", false);
            if (txtEdit.IsPropertySupported("BorderVisible"))
                txtEdit.SetProperty("BorderVisible", false);
            if (txtEdit.IsPropertySupported("DrawLineModifiers"))
                txtEdit.SetProperty("DrawLineModifiers", false);

            txtEdit.ReadOnly = true;
            txtEdit.SetProperty("BorderVisible", true);
            txtEdit.SetProperty("AllowSplit", false);

            PreviewControl = (Control)txtEdit;
        }

        private void cbTags_SelectedValueChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Wired in the designer through AddEncodingChanged.
        /// </summary>
        private void encodingControl_EncodingChanged(object sender, EventArgs e)
        {
            focusOnLoad = true;
            OnReloadPreview();
        }
    }
}
