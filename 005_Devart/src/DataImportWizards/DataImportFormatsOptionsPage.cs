/*
 * Wizard page where the user sets how imported text is read: a common null string, number
 * separators, boolean text and date-time format, plus a per-column null string, quotes and
 * date-time format. LoadStateInternal fills the controls from the import options and puts a clone
 * of each target column into the column list, and edits on the column tab change only those
 * clones. Changes to the common null string, date-time format or autodetect box are pushed into
 * the clones that still match the previous common value, so columns set by hand keep their own
 * values. SaveState writes the common values back to the options and copies the clones onto the
 * real target columns by position. It reloads the wizard's mapping only when some value differed.
 */
namespace DataImportWizards {

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows.Forms;
	using Devart.SytaTor;
	using Devart.SytaTor.DataImport;
	using Devart.Shell;
	using Devart.Shell.Wizards;

	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Controls;
	using DevExpress.XtraTab;

	internal class DataImportFormatsOptionsPage: WizardPage {

		private IContainer components = null;

		private Devart.Shell.Controls.TabControl tabControl;

		private XtraTabPage tabCommon;

		private CheckEdit cbDateTimeAutodetect;

		private LabelControl lbDateTime;

		private ComboBoxEdit cbDateTime;

		private LabelControl lbBoolean;

		private TextEdit tbBoolean;

		private LabelControl lbNullString;

		private LabelControl lbThousandSeparator;

		private LabelControl lbDecimalSeparator;

		private TextEdit tbThousandSeparator;

		private TextEdit tbDecimalSeparator;

		private TextEdit tbNullString;

		private XtraTabPage tabColumns;

		private Devart.Shell.Controls.ImageListBox lbxColumns;

		private LabelControl lbNullStringColumn;

		private TextEdit tbNullStringColumn;

		private LabelControl lbLeftQuote;

		private TextEdit tbLeftQuote;

		private LabelControl lbRightQuote;

		private TextEdit tbRightQuote;

		private LabelControl lbDateTimeColumn;

		private ComboBoxEdit cbDateTimeColumn;

		private LabelControl lbNote;

		/// <summary>
		/// Set while UpdateColumnFormatsControls fills the column editors, so
		/// ColumnControls_TextChanged does not write those values back into the selected clone.
		/// </summary>
		private bool m_Updating = false;

		/// <summary>
		/// Cached options of the wizard's import, filled lazily by Options and cleared on each
		/// first load.
		/// </summary>
		private DataImportOptions options = null;

		private int fieldImageIndex;

		private DataImportWizard2 importWizard;

		private TableLayoutPanel tableLayoutPanel2;

		private TableLayoutPanel tableLayoutPanel1;

		/// <summary>
		/// Maps a date-time pattern of the current culture to its display description, and is drawn
		/// as "description (pattern)" in both date-time combos.
		/// </summary>
		private Dictionary<string, string> formats = new Dictionary<string, string>();

		private List<Control> columnFormatsControls = new List<Control>();

		/// <summary>
		/// Casts the import's options to DataImportOptions on first use and keeps the result until
		/// LoadStateInternal resets the cache.
		/// </summary>
		private DataImportOptions Options {
			get {
				if (options == null)
					options = (DataImportOptions)importWizard.DataImport.Options;
				return options;
			}
		}

		private Import DataImport {
			get {return importWizard.DataImport;}
		}

		private bool DetectDataTimeFormat {
			get {return cbDateTimeAutodetect.Checked;}
		}

		private static string GetShortDateTimeFormat() {
			return DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.LongTimePattern;
		}

		protected override void LoadStateInternal(bool firstLoad) {
			base.LoadStateInternal(firstLoad);
			if (firstLoad) {
				// Drops the cached options so they are read again from the wizard's current
				// import, not kept from an earlier load.
				options = null;
				lbxColumns.BeginUpdate();
				lbxColumns.Items.Clear();
				tbBoolean.Text = Options.Boolean;
				// The boolean text row is hidden when the server does not report support for
				// boolean types, but its value is still saved.
				if (!importWizard.ConnectionSupport.ServerInformation.IsPropertySupported("SupportsBooleanTypes")) {
					lbBoolean.Visible = tbBoolean.Visible = false;
				}
				// An empty stored format means autodetect. The combo is then disabled and shows
				// the local short date plus long time pattern as a suggestion.
				bool changeDateTime = String.IsNullOrEmpty(Options.DateTimeFormat);
				cbDateTime.Enabled = !changeDateTime;
				cbDateTime.Text = changeDateTime ? GetShortDateTimeFormat() : Options.DateTimeFormat;
				cbDateTimeAutodetect.Checked = changeDateTime;
				tbDecimalSeparator.Text = Options.DecimalSeparator;
				tbNullString.Text = Options.NullValue;
				tbThousandSeparator.Text = Options.ThousandSeparator;
				foreach (SourceColumnInfo columnInfo in DataImport.GetTargetColumns()) {
					// Each item holds a clone, so edits on the column tab leave the real target
					// columns untouched until SaveState compares and copies them.
					lbxColumns.Items.Add(new Devart.Shell.Controls.ImageListBoxItem(columnInfo.Name, fieldImageIndex, columnInfo.Clone()));
				}
				lbxColumns.EndUpdate();
				lbxColumns.SelectedIndex = 0;
				cbDateTime.SelectionLength = 0;
			}
			// Forward is enabled only when at least one column mapping exists and the target table
			// has columns.
			tabColumns.PageEnabled = lbxColumns.Items.Count > 0;
			Wizard.SetButtonsState(WizardButtons.Forward, DataImport.GetColumnMappings().Count > 0 && DataImport.TargetTable.Columns.Count > 0);
		}

		public override void SaveState() {
			bool wasChanged = false;

			if (!Options.Boolean.Equals(tbBoolean.Text)) {
				Options.Boolean = tbBoolean.Text;
				wasChanged = true;
			}

			// With autodetect on, the stored format is made empty, whatever the combo shows.
			if (DetectDataTimeFormat) {
				if (!String.IsNullOrEmpty(Options.DateTimeFormat)) {
					Options.DateTimeFormat = String.Empty;
					wasChanged = true;
				}
			} else {
				if (!Options.DateTimeFormat.Equals(cbDateTime.Text)) {
					Options.DateTimeFormat = cbDateTime.Text;
					wasChanged = true;
				}
			}

			if (!Options.DecimalSeparator.Equals(tbDecimalSeparator.Text)) {
				Options.DecimalSeparator = tbDecimalSeparator.Text;
				wasChanged = true;
			}

			if (!Options.NullValue.Equals(tbNullString.Text)) {
				Options.NullValue = tbNullString.Text;
				wasChanged = true;
			}

			if (!Options.ThousandSeparator.Equals(tbThousandSeparator.Text)) {
				Options.ThousandSeparator = tbThousandSeparator.Text;
				wasChanged = true;
			}

			// The column pass can set wasChanged even when no common option changed.
			UpdateColumnFormatsFromColumnSettings(ref wasChanged);

			// Reloading is skipped when nothing differs, so unchanged mappings are not rebuilt.
			if (wasChanged)
				importWizard.ReloadMapping();
		}

		private void UpdateColumnFormatsFromColumnSettings(ref bool wasChanged) {
			// An empty list means there are no clones to copy back.
			if (lbxColumns.ItemCount == 0)
				return;

			int index = 0;
			// Clones are matched to target columns by position. This relies on GetTargetColumns
			// returning the same columns in the same order as when the list was filled.
			foreach (SourceColumnInfo columnInfo in importWizard.DataImport.GetTargetColumns()) {
				SourceColumnInfo columnSettings = (SourceColumnInfo)lbxColumns.Items[index].Value;
				// Once one difference is found, the remaining columns are still updated but no
				// longer compared.
				if (!wasChanged) {
					wasChanged =
						!string.Equals(columnSettings.NullValue, columnInfo.NullValue, StringComparison.Ordinal) ||
						!string.Equals(columnSettings.LeftQuoteString, columnInfo.LeftQuoteString, StringComparison.Ordinal) ||
						!string.Equals(columnSettings.RightQuoteString, columnInfo.RightQuoteString, StringComparison.Ordinal) ||
						!string.Equals(columnSettings.DateTimeFormat, columnInfo.DateTimeFormat, StringComparison.Ordinal);
				}

				// Separators have no per-column setting. Every column takes the common values, and
				// a change to them was already detected in SaveState.
				columnInfo.DecimalSeparator = Options.DecimalSeparator;
				columnInfo.ThousandSeparator = Options.ThousandSeparator;
				columnInfo.NullValue = columnSettings.NullValue;
				columnInfo.LeftQuoteString = columnSettings.LeftQuoteString;
				columnInfo.RightQuoteString = columnSettings.RightQuoteString;
				columnInfo.DateTimeFormat = columnSettings.DateTimeFormat;

				index++;
			}
		}

		/// <summary>
		/// Ignores a pattern that is already present. If two culture patterns are the same string,
		/// the first description is kept and the combos list it once.
		/// </summary>
		private void AddFormat(string format, string translation) {
			if (formats.ContainsKey(format))
				return;
			formats.Add(format, translation);
		}

		private void UpdateColumnFormatsControls() {
			// With no selection there is no clone to show, and the editors keep their old text.
			if (lbxColumns.SelectedIndex < 0) {
				return;
			}
			try {
				m_Updating = true;
				// The try/finally ensures m_Updating is cleared even if reading the clone throws,
				// so later user edits are not silently ignored.
				SourceColumnInfo columnInfo = (SourceColumnInfo)lbxColumns.Items[lbxColumns.SelectedIndex].Value;
				tbNullStringColumn.Text = columnInfo.NullValue;
				tbLeftQuote.Text = columnInfo.LeftQuoteString;
				tbRightQuote.Text = columnInfo.RightQuoteString;
				cbDateTimeColumn.Text = columnInfo.DateTimeFormat;
				if (DetectDataTimeFormat) {
					lbNote.Text = DataExportImportSR.NoteFormatAutodetect;
				} else {
					// The tab caption's "&" mnemonic marker is removed so the note names the tab
					// as it appears. For example, "&Common Formats" becomes "Common Formats".
					lbNote.Text = string.Format(DataExportImportSR.NoteFormatManual, tabCommon.Text.Replace("&", string.Empty));
				}
			} finally {
				m_Updating = false;
			}
		}

		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// InitializeComponent must run before InitializeStrings and before the combos are filled,
		/// because both use the controls it creates.
		/// </summary>
		public DataImportFormatsOptionsPage(IWizard wizard): base(wizard) {
			InitializeComponent();
			InitializeStrings();
			importWizard = (DataImportWizard2)Wizard;
			AddFormat(GetShortDateTimeFormat(), DataExportImportSR.DateFormatShortDateLongTime);
			AddFormat(DateTimeFormatInfo.CurrentInfo.FullDateTimePattern, DataExportImportSR.DateFormatFullDateTime);
			AddFormat(DateTimeFormatInfo.CurrentInfo.RFC1123Pattern, DataExportImportSR.RFC1123);
			AddFormat(DateTimeFormatInfo.CurrentInfo.SortableDateTimePattern, DataExportImportSR.DateFormatSortableDateTime);
			AddFormat(DateTimeFormatInfo.CurrentInfo.UniversalSortableDateTimePattern, DataExportImportSR.DateFormatUniversalSortableDateTime);

			// Both combos get the same pattern list in the order the patterns were added.
			foreach (string format in formats.Keys) {
				cbDateTime.Properties.Items.Add(format);
				cbDateTimeColumn.Properties.Items.Add(format);
			}
			Enter += new EventHandler(DataImportFormatsOptionsPage_Enter);
			lbNote.Appearance.ImageList = ServiceManager.Images.ImageList;
			lbNote.Appearance.ImageIndex = ServiceManager.Images.GetImageIndex(22);
			lbxColumns.ImageList = ServiceManager.Images.ImageList;
			fieldImageIndex = ServiceManager.Images.GetImageIndex(1042);
		}

		private void InitializeStrings() {
			tabCommon.Text = DataExportImportRes.DataImportFormatsOptionsPage_tabCommon_Text;
			tabColumns.Text = DataExportImportRes.DataImportFormatsOptionsPage_tabColumns_Text;
			lbDateTime.Text = DataExportImportRes.DataImportFormatsOptionsPage_lbDateTime_Text;
			lbBoolean.Text = DataExportImportRes.DataImportFormatsOptionsPage_lbBoolean_Text;
			lbNullString.Text = DataExportImportRes.DataImportFormatsOptionsPage_lbNullString_Text;
			lbThousandSeparator.Text = DataExportImportRes.DataImportFormatsOptionsPage_lbThousandSeparator_Text;
			lbDecimalSeparator.Text = DataExportImportRes.DataImportFormatsOptionsPage_lbDecimalSeparator_Text;
			lbNullStringColumn.Text = DataExportImportRes.DataImportFormatsOptionsPage_lbNullStringColumn_Text;
			lbLeftQuote.Text = DataExportImportRes.DataImportFormatsOptionsPage_lbLeftQuote_Text;
			lbRightQuote.Text = DataExportImportRes.DataImportFormatsOptionsPage_lbRightQuote_Text;
			lbDateTimeColumn.Text = DataExportImportRes.DataImportFormatsOptionsPage_lbDateTimeColumn_Text;
			cbDateTimeAutodetect.Properties.Caption = DataExportImportRes.DataImportFormatsOptionsPage_cbDateTimeAutodetect_Properties_Caption;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()	{
			this.tabControl = new Devart.Shell.Controls.TabControl();
			this.tabCommon = new DevExpress.XtraTab.XtraTabPage();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.lbNullString= new DevExpress.XtraEditors.LabelControl();
			this.cbDateTimeAutodetect = new DevExpress.XtraEditors.CheckEdit();
			this.tbNullString= new DevExpress.XtraEditors.TextEdit();
			this.cbDateTime= new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbDateTime= new DevExpress.XtraEditors.LabelControl();
			this.lbThousandSeparator= new DevExpress.XtraEditors.LabelControl();
			this.tbThousandSeparator= new DevExpress.XtraEditors.TextEdit();
			this.tbBoolean= new DevExpress.XtraEditors.TextEdit();
			this.lbBoolean= new DevExpress.XtraEditors.LabelControl();
			this.lbDecimalSeparator= new DevExpress.XtraEditors.LabelControl();
			this.tbDecimalSeparator= new DevExpress.XtraEditors.TextEdit();
			this.tabColumns = new DevExpress.XtraTab.XtraTabPage();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lbxColumns = new Devart.Shell.Controls.ImageListBox();
			this.lbNullStringColumn= new DevExpress.XtraEditors.LabelControl();
			this.cbDateTimeColumn= new DevExpress.XtraEditors.ComboBoxEdit();
			this.tbRightQuote= new DevExpress.XtraEditors.TextEdit();
			this.lbDateTimeColumn= new DevExpress.XtraEditors.LabelControl();
			this.lbRightQuote= new DevExpress.XtraEditors.LabelControl();
			this.tbNullStringColumn= new DevExpress.XtraEditors.TextEdit();
			this.tbLeftQuote= new DevExpress.XtraEditors.TextEdit();
			this.lbLeftQuote= new DevExpress.XtraEditors.LabelControl();
			this.lbNote= new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
			this.tabControl.SuspendLayout();
			this.tabCommon.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTimeAutodetect)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTimeAutodetect.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbNullString)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbNullString.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTime.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbThousandSeparator)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbThousandSeparator.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbBoolean)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbBoolean.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbDecimalSeparator)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbDecimalSeparator.Properties)).BeginInit();
			this.tabColumns.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTimeColumn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTimeColumn.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbxColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbRightQuote)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbRightQuote.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbNullStringColumn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbNullStringColumn.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbLeftQuote)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbLeftQuote.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Margin = new System.Windows.Forms.Padding(4);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedTabPage = this.tabCommon;
			this.tabControl.Size = new System.Drawing.Size(644, 463);
			this.tabControl.TabIndex = 0;
			this.tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
														this.tabCommon,
														this.tabColumns});
			// 
			// tabCommon
			// 
			this.tabCommon.Controls.Add(this.tableLayoutPanel2);
			this.tabCommon.Margin = new System.Windows.Forms.Padding(4);
			this.tabCommon.Name = "tabCommon";
			this.tabCommon.Padding = new System.Windows.Forms.Padding(8);
			this.tabCommon.Size = new System.Drawing.Size(638, 432);
			this.tabCommon.Text = "&Common Formats";
			// 
			// tlpCommonFormats
			// 
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tableLayoutPanel2.Controls.Add(this.lbNullString, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.tbNullString, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this.lbThousandSeparator, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.tbThousandSeparator, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.lbDecimalSeparator, 0, 2);
			this.tableLayoutPanel2.Controls.Add(this.tbDecimalSeparator, 1, 2);
			this.tableLayoutPanel2.Controls.Add(this.lbBoolean, 0, 3);
			this.tableLayoutPanel2.Controls.Add(this.tbBoolean, 1, 3);
			this.tableLayoutPanel2.Controls.Add(this.lbDateTime, 0, 4);
			this.tableLayoutPanel2.Controls.Add(this.cbDateTime, 1, 4);
			this.tableLayoutPanel2.Controls.Add(this.cbDateTimeAutodetect, 1, 5);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(21, 21);
			this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(4);
			this.tableLayoutPanel2.Name = "tlpCommonFormats";
			this.tableLayoutPanel2.RowCount = 6;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.Size = new System.Drawing.Size(596, 390);
			this.tableLayoutPanel2.TabIndex = 11;
			// 
			// lbNullString// 
			this.lbNullString.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbNullString.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbNullString.Location = new System.Drawing.Point(0, 3);
			this.lbNullString.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lbNullString.Name = "lbNullString";
			this.lbNullString.Size = new System.Drawing.Size(64, 16);
			this.lbNullString.TabIndex = 0;
			this.lbNullString.Text = "N&ull String:";
			// 
			// cbDateTimeAutodetect
			// 
			this.cbDateTimeAutodetect.Location = new System.Drawing.Point(125, 150);
			this.cbDateTimeAutodetect.Margin = new System.Windows.Forms.Padding(0);
			this.cbDateTimeAutodetect.Name = "cbDateTimeAutodetect";
			this.cbDateTimeAutodetect.Properties.AutoWidth = true;
			this.cbDateTimeAutodetect.Properties.Caption = "&Autodetect Date and Time format";
			this.cbDateTimeAutodetect.Size = new System.Drawing.Size(213, 20);
			this.cbDateTimeAutodetect.TabIndex = 10;
			this.cbDateTimeAutodetect.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.Control_EditValueChanging);
			// 
			// tbNullString// 
			this.tbNullString.Location = new System.Drawing.Point(125, 0);
			this.tbNullString.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.tbNullString.MaximumSize = new System.Drawing.Size(600, 0);
			this.tbNullString.Name = "tbNullString";
			this.tbNullString.Size = new System.Drawing.Size(385, 22);
			this.tbNullString.TabIndex = 1;
			this.tbNullString.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.Control_EditValueChanging);
			// 
			// cbDateTime// 
			this.cbDateTime.Location = new System.Drawing.Point(125, 120);
			this.cbDateTime.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.cbDateTime.MaximumSize = new System.Drawing.Size(600, 0);
			this.cbDateTime.Name = "cbDateTime";
			this.cbDateTime.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																									new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbDateTime.Size = new System.Drawing.Size(385, 22);
			this.cbDateTime.TabIndex = 9;
			this.cbDateTime.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this.cbDateTime_DrawItem);
			this.cbDateTime.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.Control_EditValueChanging);
			// 
			// lbDateTime// 
			this.lbDateTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbDateTime.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbDateTime.Location = new System.Drawing.Point(0, 123);
			this.lbDateTime.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lbDateTime.Name = "lbDateTime";
			this.lbDateTime.Size = new System.Drawing.Size(89, 16);
			this.lbDateTime.TabIndex = 8;
			this.lbDateTime.Text = "Date and Ti&me:";
			// 
			// lbThousandSeparator// 
			this.lbThousandSeparator.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbThousandSeparator.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbThousandSeparator.Location = new System.Drawing.Point(0, 33);
			this.lbThousandSeparator.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lbThousandSeparator.Name = "lbThousandSeparator";
			this.lbThousandSeparator.Size = new System.Drawing.Size(120, 16);
			this.lbThousandSeparator.TabIndex = 2;
			this.lbThousandSeparator.Text = "&Thousand separator:";
			// 
			// tbThousandSeparator// 
			this.tbThousandSeparator.Location = new System.Drawing.Point(125, 30);
			this.tbThousandSeparator.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.tbThousandSeparator.MaximumSize = new System.Drawing.Size(600, 0);
			this.tbThousandSeparator.Name = "tbThousandSeparator";
			this.tbThousandSeparator.Properties.MaxLength = 1;
			this.tbThousandSeparator.Size = new System.Drawing.Size(385, 22);
			this.tbThousandSeparator.TabIndex = 3;
			// 
			// tbBoolean// 
			this.tbBoolean.Location = new System.Drawing.Point(125, 90);
			this.tbBoolean.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.tbBoolean.MaximumSize = new System.Drawing.Size(600, 0);
			this.tbBoolean.Name = "tbBoolean";
			this.tbBoolean.Size = new System.Drawing.Size(385, 22);
			this.tbBoolean.TabIndex = 7;
			// 
			// lbBoolean// 
			this.lbBoolean.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbBoolean.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbBoolean.Location = new System.Drawing.Point(0, 93);
			this.lbBoolean.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lbBoolean.Name = "lbBoolean";
			this.lbBoolean.Size = new System.Drawing.Size(50, 16);
			this.lbBoolean.TabIndex = 6;
			this.lbBoolean.Text = "Boo&lean:";
			// 
			// lbDecimalSeparator// 
			this.lbDecimalSeparator.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbDecimalSeparator.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbDecimalSeparator.Location = new System.Drawing.Point(0, 63);
			this.lbDecimalSeparator.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lbDecimalSeparator.Name = "lbDecimalSeparator";
			this.lbDecimalSeparator.Size = new System.Drawing.Size(109, 16);
			this.lbDecimalSeparator.TabIndex = 4;
			this.lbDecimalSeparator.Text = "&Decimal separator:";
			// 
			// tbDecimalSeparator// 
			this.tbDecimalSeparator.Location = new System.Drawing.Point(125, 60);
			this.tbDecimalSeparator.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.tbDecimalSeparator.MaximumSize = new System.Drawing.Size(600, 0);
			this.tbDecimalSeparator.Name = "tbDecimalSeparator";
			this.tbDecimalSeparator.Properties.MaxLength = 1;
			this.tbDecimalSeparator.Size = new System.Drawing.Size(385, 22);
			this.tbDecimalSeparator.TabIndex = 5;
			// 
			// tabColumns
			// 
			this.tabColumns.Controls.Add(this.tableLayoutPanel1);
			this.tabColumns.Margin = new System.Windows.Forms.Padding(0);
			this.tabColumns.Name = "tabColumns";
			this.tabColumns.Padding = new System.Windows.Forms.Padding(8);
			this.tabColumns.Size = new System.Drawing.Size(654, 448);
			this.tabColumns.Text = "Column &Settings";
			// 
			// tlpColumnSettings
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tableLayoutPanel1.Controls.Add(this.lbxColumns, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.lbNullStringColumn, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.tbNullStringColumn, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.lbLeftQuote, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.lbRightQuote, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.lbDateTimeColumn, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.tbLeftQuote, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.tbRightQuote, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.cbDateTimeColumn, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.lbNote, 1, 4);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(21, 21);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
			this.tableLayoutPanel1.Name = "tlpColumnSettings";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(612, 406);
			this.tableLayoutPanel1.TabIndex = 12;
			// 
			// lbxColumns// 
			this.lbxColumns.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.lbxColumns.FilterMode = Devart.Shell.Controls.FilterModes.StartWith;
			this.lbxColumns.ForceSelectionOnFocus = false;
			this.lbxColumns.HorizontalScrollbar = true;
			this.lbxColumns.Margin = new System.Windows.Forms.Padding(0, 0, 21, 0);
			this.lbxColumns.Name = "lbxColumns";
			this.tableLayoutPanel1.SetRowSpan(this.lbxColumns, 5);
			this.lbxColumns.Size = new System.Drawing.Size(151, 406);
			this.lbxColumns.TabIndex = 0;
			this.lbxColumns.SelectedIndexChanged += new System.EventHandler(this.lbxColumns_SelectedIndexChanged);
			// 
			// lbNullStringColumn
			// 
			this.lbNullStringColumn.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbNullStringColumn.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbNullStringColumn.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lbNullStringColumn.Name = "lbNullStringColumn";
			this.lbNullStringColumn.Size = new System.Drawing.Size(64, 16);
			this.lbNullStringColumn.TabIndex = 1;
			this.lbNullStringColumn.Text = "N&ull String:";
			// 
			// cbDateTimeColumn
			// 
			this.cbDateTimeColumn.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.cbDateTimeColumn.Name = "cbDateTimeColumn";
			this.cbDateTimeColumn.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											 new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbDateTimeColumn.Size = new System.Drawing.Size(295, 22);
			this.cbDateTimeColumn.TabIndex = 10;
			this.cbDateTimeColumn.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this.cbDateTime_DrawItem);
			this.cbDateTimeColumn.EditValueChanged += new System.EventHandler(this.ColumnControls_TextChanged);
			// 
			// tbRightQuote
			// 
			this.tbRightQuote.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.tbRightQuote.Name = "tbRightQuote";
			this.tbRightQuote.Properties.MaxLength = 1;
			this.tbRightQuote.Size = new System.Drawing.Size(295, 22);
			this.tbRightQuote.TabIndex = 8;
			this.tbRightQuote.EditValueChanged += new System.EventHandler(this.ColumnControls_TextChanged);
			// 
			// lbDateTimeColumn
			// 
			this.lbDateTimeColumn.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbDateTimeColumn.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbDateTimeColumn.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lbDateTimeColumn.Name = "lbDateTimeColumn";
			this.lbDateTimeColumn.Size = new System.Drawing.Size(89, 16);
			this.lbDateTimeColumn.TabIndex = 9;
			this.lbDateTimeColumn.Text = "Date and &Time:";
			// 
			// lbRightQuote// 
			this.lbRightQuote.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbRightQuote.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbRightQuote.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lbRightQuote.Name = "lbRightQuote";
			this.lbRightQuote.Size = new System.Drawing.Size(72, 16);
			this.lbRightQuote.TabIndex = 7;
			this.lbRightQuote.Text = "&Right Quote:";
			// 
			// tbNullStringColumn			// 
			this.tbNullStringColumn.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.tbNullStringColumn.Name = "tbNullStringColumn";
			this.tbNullStringColumn.Size = new System.Drawing.Size(295, 22);
			this.tbNullStringColumn.TabIndex = 2;
			this.tbNullStringColumn.EditValueChanged += new System.EventHandler(this.ColumnControls_TextChanged);
			// 
			// tbLeftQuote			// 
			this.tbLeftQuote.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.tbLeftQuote.Name = "tbLeftQuote";
			this.tbLeftQuote.Properties.MaxLength = 1;
			this.tbLeftQuote.Size = new System.Drawing.Size(295, 22);
			this.tbLeftQuote.TabIndex = 6;
			this.tbLeftQuote.EditValueChanged += new System.EventHandler(this.ColumnControls_TextChanged);
			// 
			// lbLeftQuote// 
			this.lbLeftQuote.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbLeftQuote.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbLeftQuote.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lbLeftQuote.Name = "lbLeftQuote";
			this.lbLeftQuote.Size = new System.Drawing.Size(64, 16);
			this.lbLeftQuote.TabIndex = 5;
			this.lbLeftQuote.Text = "&Left Quote:";
			// 
			// lbNote
			// 
			this.lbNote.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lbNote.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.lbNote.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.lbNote.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			tableLayoutPanel1.SetColumnSpan(this.lbNote, 2);
			this.lbNote.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
			this.lbNote.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.lbNote.Name = "lbNote";
			this.lbNote.Size = new System.Drawing.Size(440, 16);
			this.lbNote.TabIndex = 11;
			//
			// DataImportFormatsOptionsPage
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tabControl);
			this.Location = new System.Drawing.Point(0, 0);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "DataImportFormatsOptionsPage";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(660, 479);
			((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.tabCommon.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTimeAutodetect.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTimeAutodetect)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbNullString.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbNullString)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTime.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbThousandSeparator.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbThousandSeparator)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbBoolean.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbBoolean)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbDecimalSeparator.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbDecimalSeparator)).EndInit();
			this.tabColumns.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTimeColumn.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDateTimeColumn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbxColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbRightQuote.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbRightQuote)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbNullStringColumn.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbNullStringColumn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbLeftQuote.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbLeftQuote)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Index -1 is the edit box itself, which is left to default drawing. Only dropdown items
		/// are drawn as description followed by the pattern in brackets.
		/// </summary>
		private void cbDateTime_DrawItem(object sender, ListBoxDrawItemEventArgs e) {
			if (e.Index == -1)
				return;
			e.Appearance.DrawBackground(e.Cache, e.Bounds);
			string key = e.Item.ToString();
			string fullText = string.Format("{0} ({1})", formats[key], key);
			e.Cache.DrawString(fullText, e.Appearance.Font, e.Appearance.GetForeBrush(e.Cache), e.Bounds, e.Appearance.GetStringFormat());
			e.Handled = true;
		}

		private void lbxColumns_SelectedIndexChanged(object sender, EventArgs e) {
			UpdateColumnFormatsControls();
		}

		private void DataImportFormatsOptionsPage_Enter(object sender, EventArgs e) {
			// A disabled combo may still show selected text on entry, so the selection is cleared.
			if (!cbDateTime.Enabled)
				cbDateTime.SelectionLength = 0;
		}

		private void ColumnControls_TextChanged(object sender, EventArgs e) {
			// Ignores changes made while the base page loads or while UpdateColumnFormatsControls
			// fills the editors.
			if (IsLoading || m_Updating)
				return;
			// The change goes into the selected clone, and reaches the target column only in
			// SaveState.
			var columnInfo = (SourceColumnInfo)((Devart.Shell.Controls.ImageListBoxItem)lbxColumns.SelectedItem).Value;
			if (sender == tbNullStringColumn)
				columnInfo.NullValue = tbNullStringColumn.Text;
			else if (sender == tbLeftQuote)
				columnInfo.LeftQuoteString = tbLeftQuote.Text;
			else if (sender == tbRightQuote)
				columnInfo.RightQuoteString = tbRightQuote.Text;
			else if (sender == cbDateTimeColumn)
				columnInfo.DateTimeFormat = cbDateTimeColumn.Text;
		}

		private void Control_EditValueChanging(object sender, ChangingEventArgs e) {
			// A null old value is the first assignment of the control, so there is nothing to
			// propagate yet.
			if (e.OldValue == null || IsLoading)
				return;

			if (sender == cbDateTimeAutodetect) {
				bool value = (bool)e.NewValue;
				cbDateTime.Enabled = !value;
				foreach (ImageListBoxItem item in lbxColumns.Items) {
					SourceColumnInfo columnInfo = (SourceColumnInfo)item.Value;
					// Turning autodetect off gives columns with no format the common format.
					// Turning it on clears the columns whose format equals the common one, leaving
					// other formats as they are.
					if (!value && string.IsNullOrEmpty(columnInfo.DateTimeFormat)) {
						columnInfo.DateTimeFormat = cbDateTime.Text;
					} else if (value && String.CompareOrdinal(cbDateTime.Text, columnInfo.DateTimeFormat) == 0) {
						columnInfo.DateTimeFormat = String.Empty;
					}
				}
			} else if (sender == tbNullString) {
				foreach (ImageListBoxItem item in lbxColumns.Items) {
					SourceColumnInfo columnInfo = (SourceColumnInfo)item.Value;
					// Only columns still using the old common text follow the change. For example,
					// if the common value changes from "NULL" to "none", a column set to "NULL"
					// becomes "none", while a column set to "-" stays "-".
					if (String.CompareOrdinal(e.OldValue.ToString(), columnInfo.NullValue) == 0)
						columnInfo.NullValue = e.NewValue.ToString();
				}
			} else if (sender == cbDateTime) {
				// Under autodetect, columns that followed the common format get an empty format
				// instead of the new pattern.
				string newValue = cbDateTimeAutodetect.Checked ? string.Empty : e.NewValue.ToString();
				foreach (ImageListBoxItem item in lbxColumns.Items) {
					SourceColumnInfo columnInfo = (SourceColumnInfo)item.Value;
					if (String.CompareOrdinal(e.OldValue.ToString(), columnInfo.DateTimeFormat) == 0)
						columnInfo.DateTimeFormat = newValue;
				}
			}
			// Refreshes the editors for the selected column, whose clone may have just been
			// changed.
			UpdateColumnFormatsControls();
		}
		#endregion
	}
}
