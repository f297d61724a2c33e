/*
 * Provides an abstract wizard that runs a script to import a schema through the current
 * connection, building on ExecuteScriptWizard. It supplies the captions, the icon and the success,
 * failure and abort texts, and before running it pings an open connection or opens a closed one.
 * At the start of execution it writes an extra database line to the "General" output pane; that
 * line is built in InitProgressMessage. SaveAsCommandLine copies the wizard's connection,
 * database, input file and encoding into command line parameters and shows an editor dialog built
 * from them.
 */
using System;
using System.Drawing;
using System.IO.Compression;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.Resources;
using Devart.Shell;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.SchemaTools;

namespace Devart.SytaTor.SchemaTools
{
  public abstract class SchemaImportWizard : ExecuteScriptWizard
  {		
    /// <summary>
    /// Database line written at the start of execution; it is assigned only in InitProgressMessage.
    /// </summary>
    protected string restoreBeginDatabase;

    protected SchemaImportWizard()
    {
      HeaderImageId = 1305;

      base.Name = "SchemaImportWizard";
      base.Caption = SR.SchemaImportWizardCaption;
      actionText = SR.RestoreWizard_StartText;

      // With allowRetry false, AskQuestion in SchemaWizard offers only Yes, No and Ignore All.
      allowRetry = false;

      // The culture check ignores case, so a Russian UI widens the minimum size by 100 pixels
      // horizontally.
      if (string.Compare(ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru",
        StringComparison.InvariantCultureIgnoreCase) == 0)
        MinimalSizeCorrection = new Point(100, 0);
    }

    protected override string ExecutionSucceededText
    {
      get { return SR.RestoreFinishPage_RestoreSuccessMsg; }
    }

    protected override string ExecutionFailedText
    {
      get { return SR.RestoreFinishPage_RestoreFailMsg; }
    }
    #region Progress
    protected override string ExecutionAbortPartText
    {
      get { return ProviderSR.SchemaImportAbortPart; }
    }

    private Icon _icon = null;
    /// <summary>
    /// The icon is loaded on first access and cached in _icon after that.
    /// </summary>
    protected override Icon Icon
    {
      get
      {
        if (_icon == null)
          _icon = Resources.Resources.RestoreDataIcon;

        return _icon;
      }
    }

    protected override UISequenceSteps GetUISequenceStep(string pageId)
    {
      // Only the connection page is forced to be the last UI step; other pages use the base rule.
      if (pageId == "PageSchemaConnection")
        return UISequenceSteps.Last;

      return base.GetUISequenceStep(pageId);
    }

    protected override bool IsWizardValid()
    {
      if (!base.IsWizardValid())
        return false;

      // Unlike CheckConnection, this has no catch, so any exception from Ping or Open leaves the
      // method.
      if (ConnectionSupport.IsOpen)
      {
        ConnectionSupport.Ping();
      }
      else
      {
        ConnectionSupport.Open();
      }

      return true;
    }

    protected override string OutputDoneMessage
    {
      get { return ProviderSR.ExecutionFinished; }
    }

    /// <summary>
    /// Inits the progress message.
    /// </summary>
    protected override void InitProgressMessage()
    {
      base.InitProgressMessage();
      restoreBeginHeader = string.Format(SR.SchemaImportOutput, ConnectionSupport.DataConnection.Name);
      restoreBeginDatabase = string.Format(SR.SchemaImportBegin, DatabaseName);
      // Passing "{0}" as an argument leaves a literal {0} in the result, so progressMessage is
      // itself a format string with one open slot after the database name is filled in.
      progressMessage = string.Format(SR.SchemaImportProgressMessage, DatabaseName, "{0}");
    }

    /// <summary>
    /// Outputs messages at the beginning and end of the script execution.
    /// </summary>
    /// <param name="start">if set to <c>true</c> message is output at the beginning, else at the end.</param>
    protected override void OutputMessage(bool start)
    {
      base.OutputMessage(start);
      // The database line is added only at the start, after the base output.
      if (start)
        ServiceManager.Output.OutputString("General", restoreBeginDatabase, false);
    }

    #endregion

    public override void SaveAsCommandLine()
    {
      // The current page's state is saved before the wizard properties are read below.
      CurrentPage.SaveState();

      CmdSettingsEditorForm form = GetCmdSettingsEditorForm();
      // If DatabaseName equals ProviderSR.AsInScript, an empty database name is passed.
      ExecuteCommandLineParameters parameters = new ExecuteCommandLineParameters
      {
        Connection = ConnectionSupport,
        DatabaseName = (DatabaseName != ProviderSR.AsInScript ? DatabaseName : string.Empty),
        InputFile = FileName,
        Encoding = FileEncoding
      };
      // The builder is resolved from the container with Container and the parameters as arguments.
      SchemaImportCmdEditorBuilder builder = Container.Resolve<SchemaImportCmdEditorBuilder>(Container, parameters);
      form.Initialize(builder);

      form.ShowDialog();
    }

    public virtual CmdSettingsEditorForm GetCmdSettingsEditorForm()
    {
      // Uses the same header image id, 1305, as the wizard.
      return new CmdSettingsEditorForm(Container, 1305, SR.SchemaImportCaption);
    }
  }
}
