/*
 * Registers script-execution and database-copy commands for one provider and runs their handlers.
 * It also holds shared helpers that configure export and import wizards and generate scripts for
 * selected objects. InitializeCommands adds the commands and RegisterCommandHandlers attaches
 * their handlers; both check the same feature flags, so a command and its handler are present
 * together. The provider's container is looked up once through ProviderId and then reused.
 * GenerateScriptAs fills an export template from an option group, groups the objects by type, and
 * runs the export behind a cancellable wait form. It then sends the trimmed text to a new SQL
 * document, a file or the clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;

using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.UI;
using Devart.Shell.Wizards;

using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.UI.Controls;

using Devart.SytaTor.SchemaTools;

namespace Devart.SytaTor.SchemaTools
{
  public abstract partial class SchemaToolsModule : CommandTargetHelper, IModule
  {
    /// <summary>
    /// Holds the provider container; it stays null until Container is first read.
    /// </summary>
    private IIocContainer container;
    protected IIocContainer Container
    {
      get
      {
        // The lookup happens on first use rather than in the constructor, because ProviderId is
        // supplied by the derived class.
        if (null == container)
        {
          container = ServiceManager.GetContainer(this.ProviderId);
        }
        return container;
      }
    }

    /// <summary>
    /// Selects the provider container, the wizard's provider and the default connection used by
    /// ExecuteScript.
    /// </summary>
    protected abstract Guid ProviderId { get; }

    /// <summary>The option group that Generate Script As copies for each run (the provider's module names it).</summary>
    protected virtual string GenerateScriptAsOptionsName => null;

    public string ShortcutContext
    {
      get { return string.Empty; }
    }

    public virtual void Attach()
    {
      // Only handlers are registered here; the commands themselves are added by
      // InitializeCommands.
      this.RegisterCommandHandlers();
    }

    public void Detach()
    {
    }

    public virtual void Setup()
    {
    }

    protected SchemaToolsModule()
    {
    }

    public virtual void InitializeCommands()
    {
      ICommandService service = ServiceManager.Commands;
      // The group is keyed by the GUID of the runtime type, so each derived module gets its own
      // group.
      service.RegisterCommandGroup("ScriptExecution", this.GetType().GUID);
      service.AddCommand("ExecuteScript", "ScriptExecution", "File",
        SR.ExecuteScriptMenuText, SR.FileExecuteScriptCmdTooltip, 810, CommandBehaviour.Default);

      if (ServiceManager.Features.IsAvailable("RunScriptOnMultipleTargets"))
        service.AddCommand("RunScriptOnMultipleTargets", "ScriptExecution", "Sql",
          SR.ExecuteScriptOnMultipleTargetsMenuText, string.Empty, 810, CommandBehaviour.Default);

      if (ServiceManager.Features.IsAvailable("CopyDatabase"))
      {
        service.AddCommand("CopyDatabase", "SchemaExport", "Database",
          SchemaToolsSR.CopyDatabasesCmdText, SchemaToolsSR.CopyDatabasesCmdToolTip, 4200, CommandBehaviour.Default);

        // Shares its text and tooltip with CopyDatabase, but its handler only brings the tool
        // window forward without filling any connections.
        service.AddCommand("CopyDatabaseShowWindow", "SchemaExport", "Database",
                  SchemaToolsSR.CopyDatabasesCmdText, SchemaToolsSR.CopyDatabasesCmdToolTip, 4200, CommandBehaviour.Default);
      }
    }

    protected virtual void RegisterCommandHandlers()
    {
      // The update handler is null, so this registration does not set the command's enabled state.
      this.RegisterCommandHandlers("ExecuteScript", "ScriptExecution", new CommandHandler(ExecuteScript_Invoke), null);

      if (ServiceManager.Features.IsAvailable("RunScriptOnMultipleTargets"))
        this.RegisterCommandHandlers("RunScriptOnMultipleTargets", "ScriptExecution",
          new CommandHandler(RunScriptOnMultipleTargets_Invoke), new CommandHandler(RunScriptOnMultipleTargets_Update));

      if (ServiceManager.Features.IsAvailable("CopyDatabase"))
      {
        this.RegisterCommandHandlers("CopyDatabase", "SchemaExport", new CommandHandler(CopyDatabase_Invoke), null);
        this.RegisterCommandHandlers("CopyDatabaseShowWindow", "SchemaExport", new CommandHandler(CopyDatabaseShowWindow_Invoke), null);
      }
    }

    /// <summary>
    /// If no connection is passed, the object's own connection is used. An initial object takes
    /// priority, and the database name is set only when there is no object.
    /// </summary>
    protected static void ExportSchema(IWizard wizard, IDbObject dbObject, IDataConnectionSupport dataConnectionSupport)
    {
      if (dataConnectionSupport == null && dbObject != null)
        dataConnectionSupport = dbObject.ConnectionSupport;

      if (dataConnectionSupport != null) wizard.SetProperty("ConnectionSupport", dataConnectionSupport);
      if (dbObject != null) wizard.SetProperty("InitialObject", dbObject);
      else if (dataConnectionSupport != null && !string.IsNullOrEmpty(dataConnectionSupport.Database))
        wizard.SetProperty("WizardPropertyDatabase", dataConnectionSupport.Database);

      wizard.Execute();
    }

    protected void GenerateScriptAs(GeneateScriptType action, object instance, OutputType outputType)
    {
      // Guard rejects a null or empty list, so First below always has an element.
      List<IDbObject> dbObjects = PopupProviderUtils.GetDbObjects(instance);
      Guard.ArgumentNotNullOrEmpty(dbObjects, "dbObjects");
      IDbObject dbObject = dbObjects.First();
      var exporter = Container.Resolve<SchemaExport>();
      exporter.ConnectionSupport = dbObject.ConnectionSupport;
      exporter.SchemaExportTemplate = new SchemaExportTemplate();
      // PrepareGenerateScriptAsOptions edits the result of Clone, not the group returned by
      // GetOptionGroup.
      exporter.SchemaExportTemplate.Options = (IOptionGroup)ServiceManager.Options.GetOptionGroup(this.GenerateScriptAsOptionsName).Clone();
      exporter.SchemaExportTemplate.Mode = SchemaExportMode.Metadata;
      // Uses the owner of the object's OwnerObject when one exists, otherwise the object's own
      // Owner.
      exporter.SchemaExportTemplate.Database = dbObject.OwnerObject?.Owner ?? dbObject.Owner;
      this.PrepareGenerateScriptAsOptions(exporter.SchemaExportTemplate.Options, action, dbObjects);
      this.GenerateScriptAs(exporter, dbObjects, outputType, action);
    }

    /// <summary>
    /// Sets only the options the group supports: the script header is turned off and the script
    /// type is set to the requested action. Derived modules can override this to add more.
    /// </summary>
    protected virtual void PrepareGenerateScriptAsOptions(IOptionGroup options, GeneateScriptType action, IEnumerable<IDbObject> objects)
    {
      if (options.IsOptionSupported("GenerateScriptHeader"))
        options.SetValue("GenerateScriptHeader", false);
      if (options.IsOptionSupported("GeneateScriptType"))
        options.SetValue("GeneateScriptType", action);
    }

    #region SchemaExport executing

    /// <summary>
    /// Because this method is async void, the caller returns at the first await, and the result is
    /// handled once the export ends.
    /// </summary>
    private async void GenerateScriptAs(SchemaExport schemaExport, ICollection<IDbObject> dbObjects, OutputType outputType, GeneateScriptType action)
    {
      Dictionary<string, IList<String>> dic = new Dictionary<string, IList<String>>();
      ISchemaObjectNameConverter con = null;
      // For example, two objects of one ObjectType with schema s become one key whose list holds
      // both ids, each written as the validated schema, a dot and the validated name. Objects
      // without a schema keep their plain Name.
      foreach (DbObject dbo in dbObjects.Cast<DbObject>())
      {
        // The converter is resolved once, from the first object's provider, and reused for every
        // object.
        if (null == con)
          con = ServiceManager.GetContainer(dbo.ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();
        string id = (string.IsNullOrEmpty(dbo.SchemaName)) ? dbo.Name : con.Validate(dbo.SchemaName, ValidateOptions.Quoted) + '.' + con.Validate(dbo.Name, ValidateOptions.Quoted);
        if (dic.ContainsKey(dbo.ObjectType))
          dic[dbo.ObjectType].Add(id);
        else
          dic.Add(dbo.ObjectType, new List<string>() { id });
      }

      schemaExport.SchemaExportTemplate.DatabaseObjects = dic;

      StringWriter textWriter = new StringWriter();
      schemaExport.CustomTextWriter = textWriter;

      // Each error is reported and the export is told to continue, so one failing object does not
      // stop the rest.
      schemaExport.Error += (s, e) => { e.DialogResult = ErrorAction.Continue; ServiceManager.HandleExceptionThreadSafe(s, e.Exception); };

      var cancellationTokenSource = new CancellationTokenSource();
      var waitFormInfo = new WaitFormInfo()
      {
        Caption = SR.GeneratingScript,
        Description = SchemaToolsSR.PleaseWaitForOperation,
        Buttons = new[] { GlossaryRes.CancelButton },
        ItemClick = (s) =>
        {
          // Cancelling the token and hiding the form here means the finally block may hide it a
          // second time.
          cancellationTokenSource.Cancel();
          ServiceManager.Wait.HideWaitForm();
        }
      };


      // The export starts before the wait form is shown.
      var exportTask = schemaExport.ExecuteAsync(cancellationTokenSource.Token);
      ServiceManager.Wait.ShowWaitForm(waitFormInfo);
      try
      {
        await exportTask;
      }
      finally
      {
        ServiceManager.Wait.HideWaitForm();
      }
      // A faulted or cancelled task throws at the await, so this point is reached only after a
      // normal finish. Even then, a run during which Cancel was pressed is discarded.
      if (!cancellationTokenSource.IsCancellationRequested && exportTask.Status == TaskStatus.RanToCompletion)
      {
        StringBuilder sb = textWriter.GetStringBuilder();
        string script = sb.ToString().Trim();
        this.ProcessGenerateScriptAsResult(script, outputType, schemaExport.ConnectionSupport);
      }
    }

    private void ProcessGenerateScriptAsResult(string script, OutputType outputType, IDataConnectionSupport connectionSupport)
    {
      if (outputType == OutputType.Query)
      {
        // A Query output opens the script in a new SQL document tied to the export's connection.
        DocumentUtils.OpenNewSqlDocument(script, connectionSupport);
      }
      else if (outputType == OutputType.File)
      {
        SytaTorUtils.SaveToFile(script, FileFormats.Sql);
      }
      else
      {
        // Any other output type goes to the clipboard; the data stays after exit, with 3 retries
        // 500 ms apart.
        Clipboard.SetDataObject(script, true, 3, 500);
      }
    }

    #endregion

    /// <summary>
    /// The instance may be a connection, a database object, or neither; only the properties
    /// matching its type are set before running the wizard.
    /// </summary>
    protected static void ImportSchema(IWizard wizard, object instance)
    {
      IDataConnectionSupport connectionSupport = instance as IDataConnectionSupport;

      if (connectionSupport != null) wizard.SetProperty("ConnectionSupport", connectionSupport);

      IDbObject obj = instance as IDbObject;
      if (obj != null) wizard.SetProperty("InitialObject", obj);
      wizard.Execute();
    }

    #region Command Invoke methods
    private void ExecuteScript_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      var wizard = Container.Resolve<ExecuteScriptWizard>();
      wizard.SetProvider(ProviderId);
      // The provider's default connection is preselected when one exists. A string instance
      // becomes the file name; any other instance leaves the file name null.
      IDataConnection defaultConnection = ServiceManager.GetService<IDataConnectionService>().GetDefaultConnection(this.ProviderId);
      if (defaultConnection != null)
        wizard.ConnectionName = defaultConnection.Name;
      wizard.FileName = instance as string;
      wizard.Execute();
    }

    private void RunScriptOnMultipleTargets_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      // The view, presenter and view model are linked in this order, and the presenter is given a
      // reference back to the view.
      var view = Container.Resolve<IRunScriptView>();
      view.Presenter = Container.Resolve<IRunScriptViewPresenter>();
      view.Presenter.ViewModel = Container.Resolve<IRunScriptViewModel>();
      view.Presenter.View = view;

      var dialog = new RunScriptOnMultipleTargetsForm();
      dialog.InitWindow((Control)view);

      // The script runs only if the dialog closes with OK.
      if (dialog.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
        view.Presenter.OnExecute();
    }

    private void RunScriptOnMultipleTargets_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // The command is enabled only while a document is active.
      command.Enabled = ServiceManager.Documents.ActiveDocument != null;
    }

    private void CopyDatabaseShowWindow_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      var window = ServiceManager.Windows.FindToolWindow(CopyDatabaseToolWindow.Id);
      // Does nothing if the tool window is not registered.
      if (window != null)
        window.Activate();
    }

    private void CopyDatabase_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      IToolWindow window = ServiceManager.Windows.FindToolWindow(CopyDatabaseToolWindow.Id);
      // Each missing piece (window, hosted form, selected nodes) ends the command silently.
      if(window == null)
        return;
      window.Activate();
      CopyDatabaseUIForm form = (CopyDatabaseUIForm)window.HostedControl;
      if (form == null)
        return;
      var nodes = PopupProviderUtils.GetCopyDatabaseObjects(instance);
      if(nodes.IsNullOrEmpty())
        return;
      var connections = PopupProviderUtils.GetConnections(nodes);
      IDataConnectionSupport sourceConnection = null;
      IEnumerable<string> dbs = new string[0];
      var databases = nodes.OfType<IDatabase>();
      // With no database nodes, the first connection becomes the source and the database list
      // stays empty. Otherwise the first database's connection is the source, and every database
      // node's name is passed on.
      if (databases.IsNullOrEmpty())
      {
        sourceConnection = connections.First();
      }
      else
      {
        sourceConnection = databases.First().ConnectionSupport;
        dbs = databases.Select(db => db.Name);
      }
      form.SetSourceConnection(sourceConnection.DataConnection, dbs);
      // A target is set only when exactly one connection differs from the source; the check
      // leaves it unset when there are two or more.
      var otherConnections = connections.Where(c => c != sourceConnection).Take(2).ToList();
      // Interface != compares references. For example, connections [A, B] with source A give
      // target B, while [A, B, C] give no target.
      var targetConnection = otherConnections.Count == 1 ? otherConnections[0] : null;
      if(targetConnection != null)
        form.SetTargetConnection(targetConnection.DataConnection);
    }
    #endregion
  }
}
