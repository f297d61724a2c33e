/*
 * Edits the error-handling and logging settings kept in the wizard's OptionGroup. The three radio
 * edits map to ErrorHandlingMode, the check box to WriteLog, and the button edit to LogFileName.
 * LoadStateInternal fills the controls from the group only on reload, and SaveState writes all
 * three values back. A relative log name is resolved against a default directory or the documents
 * directory. The browse button remembers the last folder chosen.
 */
using System;
using System.Windows.Forms;
using Devart.Shell.Wizards;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Common;

namespace Devart.SytaTor.Wizards
{
  public partial class ErrorOptionsPage : WizardPage
  {
    /// <summary>
    /// Folder of the last file picked in the browse dialog. It is null until one is picked and
    /// serves as the fallback initial directory.
    /// </summary>
    private string _logDirectory;

    public ErrorOptionsPage(IWizard wizard)
      : base(wizard)
    {
      InitializeComponent();

      InitializeResources();

      if (String.Compare(Devart.Shell.ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru", StringComparison.InvariantCultureIgnoreCase) == 0)
        edLogFile.Location = new System.Drawing.Point(57, 2);

      // The constructor prefills the edit with a path under the documents directory. This is
      // skipped when the shell service isn't loaded or the wizard lacks OptionGroup.
      if (Devart.Shell.ServiceManager.IsServiceLoaded<IShell>()
        && wizard.IsPropertySupported("OptionGroup"))
        edLogFile.Text = System.IO.Path.Combine(RegUtils.GetApplicationDocumentsDirectory(true),
          (string)((IOptionGroup)wizard.GetProperty("OptionGroup")).GetValue("LogFileName"));

      // The handler only runs on later changes, so this call syncs the enabled state of the
      // log-file label and edit with the check box at construction.
      chkWriteLog_CheckedChanged(null, EventArgs.Empty);
    }

    protected ErrorHandlingMode ErrorHandling
    {
      get
      {
        // When neither of the first two radios is checked, the getter falls through to AbortAll,
        // so an all-unchecked group reads as abort.
        if (rbErrorPromt.Checked)
          return ErrorHandlingMode.PromptUser;
        else if (rbErrorIgnore.Checked)
          return ErrorHandlingMode.IgnoreAll;
        else
          return ErrorHandlingMode.AbortAll;
      }
      set
      {
        // Any value other than PromptUser or IgnoreAll selects the abort radio.
        if (value == ErrorHandlingMode.PromptUser)
          rbErrorPromt.Checked = true;
        else if (value == ErrorHandlingMode.IgnoreAll)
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

    public override void SaveState()
    {
      base.SaveState();

      SaveOptions();
    }

    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);

      // The controls are refilled only on reload; otherwise they keep what the user entered.
      if (reload)
        LoadOptions();
    }

    /// <summary>
    /// Saves options.
    /// </summary> 
    protected virtual void SaveOptions()
    {
      IOptionGroup rootOptionGroup = (IOptionGroup)Wizard.GetProperty("OptionGroup");

      rootOptionGroup.SetValue("WriteLog", this.chkWriteLog.Checked);
      rootOptionGroup.SetValue("ErrorHandlingMode", this.ErrorHandling);
      rootOptionGroup.SetValue("LogFileName", this.edLogFile.Text);
    }

    /// <summary>
    /// Loads options into the controls.
    /// </summary>
    protected virtual void LoadOptions() 
    {
      IOptionGroup rootOptionGroup = (IOptionGroup)Wizard.GetProperty("OptionGroup");

      this.chkWriteLog.Checked = (bool)rootOptionGroup.GetValue("WriteLog");

      String logFileName = (string)rootOptionGroup.GetValue("LogFileName");

      // GetDirectoryName can throw on invalid path characters. The exception is traced and the
      // directory stays empty, which leads to the default-directory branch.
      String logDirectory = String.Empty;
      try
      {
        logDirectory = System.IO.Path.GetDirectoryName(logFileName);
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }

      // A bare name such as report.log has no directory part, so it is joined to DefaultDirectory
      // when the wizard supports that property.
      if (String.IsNullOrEmpty(logDirectory) && Wizard.IsPropertySupported("DefaultDirectory"))
      {
        logDirectory = (string)Wizard.GetProperty("DefaultDirectory");

        try
        {
          logFileName = System.IO.Path.Combine(logDirectory, logFileName);
        }
        catch (Exception ex)
        {
          Tracer.WriteException(ex);
        }
      }
      if (!String.IsNullOrEmpty(logFileName))
      {
        // A rooted name is shown as is, and a still-relative one goes under the application
        // documents directory. An empty name leaves the edit unchanged.
        if (System.IO.Path.IsPathRooted(logFileName))
          this.edLogFile.Text = logFileName;
        else
        {
          this.edLogFile.Text = System.IO.Path.Combine(RegUtils.GetApplicationDocumentsDirectory(true), logFileName);
        }
      }

      ErrorHandling = (ErrorHandlingMode)rootOptionGroup.GetValue("ErrorHandlingMode");
    }

    #region Resource Utils
    private void InitializeResources()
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

    #region Event handlers
    private void chkWriteLog_CheckedChanged(object sender, EventArgs e)
    {
      lbLogFile.Enabled = edLogFile.Enabled = chkWriteLog.Checked;
    }

    private void edLogFile_ButtonClick(object sender, EventArgs e)
    {
      String directoryPath, fileName;

      System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      FileUtils.DecomposePath(edLogFile.Text, out directoryPath, out fileName);

      // The dialog starts in the folder typed in the edit when that folder exists and differs from
      // the remembered one; otherwise it uses the remembered folder.
      if (_logDirectory != directoryPath && System.IO.Directory.Exists(directoryPath))
        saveFileDialog.InitialDirectory = directoryPath;
      else
        saveFileDialog.InitialDirectory = _logDirectory;

      saveFileDialog.FileName = fileName;
      saveFileDialog.Filter = GlossaryRes.LogFileFilter;
      saveFileDialog.FilterIndex = 0;
      // With overwrite prompting off, picking an existing log file asks for no confirmation.
      saveFileDialog.OverwritePrompt = false;
      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        this.edLogFile.Text = saveFileDialog.FileName;
        _logDirectory = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);
      }
    } 
    #endregion
  }
}
