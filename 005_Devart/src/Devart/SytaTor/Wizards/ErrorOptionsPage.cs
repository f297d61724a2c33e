/*
 * A wizard page where the user picks how errors are handled (prompt, ignore or abort) and whether
 * a report is written to a log file, and where. The settings live in the option group that the
 * wizard exposes as "OptionGroup". LoadStateInternal pulls them into the controls through
 * LoadOptions, and SaveState writes them back through SaveOptions. The constructor builds the
 * controls, applies localized captions, seeds the log path and syncs which controls are enabled.
 * The browse button opens a save dialog and remembers the chosen folder in logFileDir.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Wizards;

namespace Devart.SytaTor.Wizards
{
	public class ErrorOptionsPage : WizardPage
	{
		#region Components
		private TableLayoutPanel tlpLayout;
		private CheckEdit rbErrorPromt;
		private CheckEdit rbErrorIgnore;
		private CheckEdit rbErrorAbort;
		private CheckEdit chkWriteLog;
		private LabelControl lbLogFile;
		private ButtonEdit edLogFile;
		private LabelControl lbErrorsHandling;
		private LabelControl lbLogSettings;
		#endregion

		/// <summary>
		/// Folder of the last file picked in the browse dialog; it is null until a pick succeeds
		/// and is used as the dialog's fallback starting folder.
		/// </summary>
		private string logFileDir;
		
		#region Constructors

		public ErrorOptionsPage(IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			InitConstants();

			// For a Russian UI culture, the editor's designer location is replaced with x=57.
			if (String.Compare(ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru",
				StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				edLogFile.Location = new System.Drawing.Point(57, 2);
			}

			// Runs only when the shell service is loaded and the wizard supports "OptionGroup".
			// The stored name is joined to the documents folder; a rooted name comes back
			// unchanged from Path.Combine.
			if (ServiceManager.IsServiceLoaded<IShell>() && Wizard.IsPropertySupported("OptionGroup"))
			{
				edLogFile.Text = Path.Combine(RegUtils.GetApplicationDocumentsDirectory(true),
					(string) ((IOptionGroup) Wizard.GetProperty("OptionGroup")).GetValue("LogFileName"));
			}
			
			// Called by hand because building the controls raises no CheckedChanged, so the
			// enabled state must be synced once.
			chkWriteLog_CheckedChanged(chkWriteLog, EventArgs.Empty);
		}
		#endregion

		#region Protected Properties

		/// <summary>
		/// Any state with neither Prompt nor Ignore checked reads as Abort. The setter likewise
		/// maps every other value to Abort.
		/// </summary>
		protected ErrorHandlingMode ErrorHandling
		{
			get
			{
				if (rbErrorPromt.Checked)
					return ErrorHandlingMode.Prompt;
				else if (rbErrorIgnore.Checked)
					return ErrorHandlingMode.Ignore;
				else
					return ErrorHandlingMode.Abort;
			}
			set
			{
				if (value == ErrorHandlingMode.Prompt)
					rbErrorPromt.Checked = true;
				else if (value == ErrorHandlingMode.Ignore)
					rbErrorIgnore.Checked = true;
				else
					rbErrorAbort.Checked = true;
			}
		}

		protected bool IsWriteLogToFile
		{
			get { return chkWriteLog.Checked; }
			set { chkWriteLog.Checked = value; }
		}

		protected string LogFilePath
		{
			get { return edLogFile.Text; }
			set { edLogFile.Text = value; }
		}

		#endregion

		#region Public Methods

		public override void SaveState()
		{
			base.SaveState();
			SaveOptions();
		}

		#endregion

		#region Overriden Methods

		/// <summary>
		/// Options are read back into the controls only when reload is true.
		/// </summary>
		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			if(reload)
				LoadOptions();
		}
		
		#endregion

		#region Protected Methods

		/// <summary>
		/// Writes under the same three keys that LoadOptions reads back.
		/// </summary>
		protected virtual void SaveOptions()
		{
			IOptionGroup optionGroup = (IOptionGroup) Wizard.GetProperty("OptionGroup");
			optionGroup.SetValue("WriteLog", chkWriteLog.Checked);
			optionGroup.SetValue("ErrorHandlingMode", ErrorHandling);
			optionGroup.SetValue("LogFileName", edLogFile.Text);
		}

		protected virtual void LoadOptions()
		{
			IOptionGroup optionGroup = (IOptionGroup) Wizard.GetProperty("OptionGroup");
			chkWriteLog.Checked = (bool) optionGroup.GetValue("WriteLog");
			string logFileName = (string) optionGroup.GetValue("LogFileName");
			string logFileDir = String.Empty;

			try
			{
				// GetDirectoryName can throw on a malformed path. It is logged and the folder
				// stays empty, so the default-directory fallback below applies.
				logFileDir = Path.GetDirectoryName(logFileName);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}

			// A bare name such as "errors.log" has no folder, so it is joined to the wizard's
			// DefaultDirectory when that property exists.
			if (String.IsNullOrEmpty(logFileDir) && Wizard.IsPropertySupported("DefaultDirectory"))
			{
				logFileDir = (string) Wizard.GetProperty("DefaultDirectory");
				try
				{
					logFileName = Path.Combine(logFileDir, logFileName);
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
			}

			// An empty name leaves the editor's current text. A relative name is resolved against
			// the documents folder.
			if (!String.IsNullOrEmpty(logFileName))
			{
				if (Path.IsPathRooted(logFileName))
				{
					edLogFile.Text = logFileName;
				}
				else
				{
					edLogFile.Text = Path.Combine(RegUtils.GetApplicationDocumentsDirectory(true), logFileName);
				}
			}

			ErrorHandling = (ErrorHandlingMode)optionGroup.GetValue("ErrorHandlingMode");

		}

		#endregion

		#region Private Methods
		private void InitializeComponent()
		{
			tlpLayout = new TableLayoutPanel();
			lbErrorsHandling = new LabelControl();
			rbErrorPromt = new CheckEdit();
			rbErrorIgnore = new CheckEdit();
			rbErrorAbort = new CheckEdit();
			lbLogSettings = new LabelControl();
			chkWriteLog = new CheckEdit();
			lbLogFile = new LabelControl();
			edLogFile = new ButtonEdit();
			tlpLayout.SuspendLayout();
			((ISupportInitialize)(rbErrorPromt)).BeginInit();
			((ISupportInitialize)(rbErrorPromt.Properties)).BeginInit();
			((ISupportInitialize)(rbErrorIgnore)).BeginInit();
			((ISupportInitialize)(rbErrorIgnore.Properties)).BeginInit();
			((ISupportInitialize)(rbErrorAbort)).BeginInit();
			((ISupportInitialize)(rbErrorAbort.Properties)).BeginInit();
			((ISupportInitialize)(chkWriteLog)).BeginInit();
			((ISupportInitialize)(chkWriteLog.Properties)).BeginInit();
			((ISupportInitialize)(edLogFile)).BeginInit();
			((ISupportInitialize)(edLogFile.Properties)).BeginInit();
			SuspendLayout();
			// 
			// tlpLayout
			// 
			tlpLayout.ColumnCount = 2;
			tlpLayout.ColumnStyles.Add(new ColumnStyle());
			tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tlpLayout.Controls.Add(lbErrorsHandling, 0, 0);
			tlpLayout.Controls.Add(rbErrorPromt, 0, 1);
			tlpLayout.Controls.Add(rbErrorIgnore, 0, 2);
			tlpLayout.Controls.Add(rbErrorAbort, 0, 3);
			tlpLayout.Controls.Add(lbLogSettings, 0, 4);
			tlpLayout.Controls.Add(chkWriteLog, 0, 5);
			tlpLayout.Controls.Add(lbLogFile, 0, 6);
			tlpLayout.Controls.Add(edLogFile, 1, 6);
			tlpLayout.Dock = DockStyle.Fill;
			tlpLayout.Location = new System.Drawing.Point(0, 0);
			tlpLayout.Name = "tlpLayout";
			tlpLayout.Padding = new Padding(8);
			tlpLayout.RowCount = 8;
			tlpLayout.RowStyles.Add(new RowStyle());
			tlpLayout.RowStyles.Add(new RowStyle());
			tlpLayout.RowStyles.Add(new RowStyle());
			tlpLayout.RowStyles.Add(new RowStyle());
			tlpLayout.RowStyles.Add(new RowStyle());
			tlpLayout.RowStyles.Add(new RowStyle());
			tlpLayout.RowStyles.Add(new RowStyle());
			tlpLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tlpLayout.Size = new System.Drawing.Size(488, 270);
			tlpLayout.TabIndex = 0;
			// 
			// lbErrorsHandling
			// 
			lbErrorsHandling.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			lbErrorsHandling.AutoSizeMode = LabelAutoSizeMode.Vertical;
			tlpLayout.SetColumnSpan(lbErrorsHandling, 2);
			lbErrorsHandling.LineVisible = true;
			lbErrorsHandling.Location = new System.Drawing.Point(8, 8);
			lbErrorsHandling.Margin = new Padding(0, 0, 0, 8);
			lbErrorsHandling.Name = "lbErrorsHandling";
			lbErrorsHandling.Size = new System.Drawing.Size(472, 14);
			lbErrorsHandling.TabIndex = 8;
			lbErrorsHandling.Text = "Errors handling";
			// 
			// rbErrorPromt
			// 
			tlpLayout.SetColumnSpan(rbErrorPromt, 2);
			rbErrorPromt.Location = new System.Drawing.Point(24, 30);
			rbErrorPromt.Margin = new Padding(16, 0, 0, 8);
			rbErrorPromt.Name = "rbErrorPromt";
			rbErrorPromt.Properties.AutoWidth = true;
			rbErrorPromt.Properties.Caption = "&Prompt a user for an action";
			rbErrorPromt.Properties.CheckStyle = CheckStyles.Radio;
			rbErrorPromt.Properties.RadioGroupIndex = 0;
			rbErrorPromt.Size = new System.Drawing.Size(153, 19);
			rbErrorPromt.TabIndex = 0;
			rbErrorPromt.TabStop = false;
			// 
			// rbErrorIgnore
			// 
			tlpLayout.SetColumnSpan(rbErrorIgnore, 2);
			rbErrorIgnore.Location = new System.Drawing.Point(24, 57);
			rbErrorIgnore.Margin = new Padding(16, 0, 0, 8);
			rbErrorIgnore.Name = "rbErrorIgnore";
			rbErrorIgnore.Properties.AutoWidth = true;
			rbErrorIgnore.Properties.Caption = "&Ignore all errors";
			rbErrorIgnore.Properties.CheckStyle = CheckStyles.Radio;
			rbErrorIgnore.Properties.RadioGroupIndex = 0;
			rbErrorIgnore.Size = new System.Drawing.Size(99, 19);
			rbErrorIgnore.TabIndex = 1;
			rbErrorIgnore.TabStop = false;
			// 
			// rbErrorAbort
			// 
			tlpLayout.SetColumnSpan(rbErrorAbort, 2);
			rbErrorAbort.Location = new System.Drawing.Point(24, 84);
			rbErrorAbort.Margin = new Padding(16, 0, 0, 8);
			rbErrorAbort.Name = "rbErrorAbort";
			rbErrorAbort.Properties.AutoWidth = true;
			rbErrorAbort.Properties.Caption = "&Abort at the first error";
			rbErrorAbort.Properties.CheckStyle = CheckStyles.Radio;
			rbErrorAbort.Properties.RadioGroupIndex = 0;
			rbErrorAbort.Size = new System.Drawing.Size(130, 19);
			rbErrorAbort.TabIndex = 2;
			rbErrorAbort.TabStop = false;
			// 
			// lbLogSettings
			// 
			lbLogSettings.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			lbLogSettings.AutoSizeMode = LabelAutoSizeMode.Vertical;
			tlpLayout.SetColumnSpan(lbLogSettings, 2);
			lbLogSettings.LineVisible = true;
			lbLogSettings.Location = new System.Drawing.Point(8, 111);
			lbLogSettings.Margin = new Padding(0, 0, 0, 8);
			lbLogSettings.Name = "lbLogSettings";
			lbLogSettings.Size = new System.Drawing.Size(472, 14);
			lbLogSettings.TabIndex = 10;
			lbLogSettings.Text = "Log settings";
			// 
			// chkWriteLog
			// 
			tlpLayout.SetColumnSpan(chkWriteLog, 2);
			chkWriteLog.Location = new System.Drawing.Point(24, 133);
			chkWriteLog.Margin = new Padding(16, 0, 0, 8);
			chkWriteLog.Name = "chkWriteLog";
			chkWriteLog.Properties.AutoWidth = true;
			chkWriteLog.Properties.Caption = "&Write a report to a log file";
			chkWriteLog.Size = new System.Drawing.Size(146, 19);
			chkWriteLog.TabIndex = 3;
			chkWriteLog.CheckedChanged += chkWriteLog_CheckedChanged;
			// 
			// lbLogFile
			// 
			lbLogFile.Anchor = AnchorStyles.Left;
			lbLogFile.AutoSizeMode = LabelAutoSizeMode.None;
			lbLogFile.Location = new System.Drawing.Point(40, 163);
			lbLogFile.Margin = new Padding(32, 0, 4, 8);
			lbLogFile.Name = "lbLogFile";
			lbLogFile.Size = new System.Drawing.Size(38, 13);
			lbLogFile.TabIndex = 4;
			lbLogFile.Text = "&Log file:";
			// 
			// edLogFile
			// 
			edLogFile.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			edLogFile.Location = new System.Drawing.Point(82, 160);
			edLogFile.Margin = new Padding(0, 0, 0, 8);
			edLogFile.Name = "edLogFile";
			edLogFile.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
			edLogFile.ButtonClick += edLogFile_ButtonClick;
			edLogFile.Size = new System.Drawing.Size(398, 20);
			edLogFile.TabIndex = 5;
			// 
			// ErrorOptionsPage
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tlpLayout);
			Location = new System.Drawing.Point(0, 0);
			Name = "ErrorOptionsPage";
			tlpLayout.ResumeLayout(false);
			tlpLayout.PerformLayout();
			((ISupportInitialize)(rbErrorPromt.Properties)).EndInit();
			((ISupportInitialize)(rbErrorPromt)).EndInit();
			((ISupportInitialize)(rbErrorIgnore.Properties)).EndInit();
			((ISupportInitialize)(rbErrorIgnore)).EndInit();
			((ISupportInitialize)(rbErrorAbort.Properties)).EndInit();
			((ISupportInitialize)(rbErrorAbort)).EndInit();
			((ISupportInitialize)(chkWriteLog.Properties)).EndInit();
			((ISupportInitialize)(chkWriteLog)).EndInit();
			((ISupportInitialize)(edLogFile.Properties)).EndInit();
			((ISupportInitialize)(edLogFile)).EndInit();
			ResumeLayout(false);

		}

		private void InitConstants()
		{
			lbLogFile.Text = SchemaToolsRes.ErrorOptionsPage_lbLogFile_Text;
			lbErrorsHandling.Text = SchemaToolsRes.ErrorOptionsPage_lbErrorsHandling_Text;
			lbLogSettings.Text = SchemaToolsRes.ErrorOptionsPage_lbLogSettings_Text;
			rbErrorPromt.Properties.Caption = SchemaToolsRes.ErrorOptionsPage_rbErrorPromt_Properties_Caption;
			rbErrorIgnore.Properties.Caption = SchemaToolsRes.ErrorOptionsPage_rbErrorIgnore_Properties_Caption;
			rbErrorAbort.Properties.Caption = SchemaToolsRes.ErrorOptionsPage_rbErrorAbort_Properties_Caption;
			chkWriteLog.Properties.Caption = SchemaToolsRes.ErrorOptionsPage_chkWriteLog_Properties_Caption;
		}

		#endregion

		#region Event Handlers

		private void chkWriteLog_CheckedChanged(Object sender, EventArgs e)
		{
			// The log file label and editor are usable only while the checkbox is checked.
			lbLogFile.Enabled = edLogFile.Enabled = chkWriteLog.Checked;
		}

		private void edLogFile_ButtonClick(Object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			string dir, fileName;
			FileUtils.DecomposePath(edLogFile.Text, out dir, out fileName);
		
			// Starts in the typed path's folder when it exists; otherwise it falls back to the
			// remembered logFileDir.
			if (logFileDir != dir && Directory.Exists(dir))
			{
				dlg.InitialDirectory = dir;
			}
			else
			{
				dlg.InitialDirectory = logFileDir;
			}

			dlg.FileName = fileName;
			dlg.Filter = GlossaryRes.LogFileFilter;
			dlg.FilterIndex = 0;
			// Choosing an existing file does not ask about overwriting.
			dlg.OverwritePrompt = false;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				edLogFile.Text = dlg.FileName;
				logFileDir = Path.GetDirectoryName(dlg.FileName);
			}
		}

		#endregion
	}
}
