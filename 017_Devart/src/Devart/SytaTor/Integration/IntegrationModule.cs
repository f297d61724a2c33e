using System;
using System.Data.Common;
using App.Products;
using Devart.Shell;
using Devart.Shell.DocumentHistory;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Trial;
using EnvDTE;
using EnvDTE80;

namespace Devart.SytaTor.Integration
{
  public static class IntegrationModuleLoader
  {
    /// <summary>
    /// Starts the add-in's shell for the host whose DTE is given; where no host runs, with the services that
    /// registerHost registers in its place.
    /// </summary>
    public static IIntegrationModule Load(Log log, DTE2 dte = null, Action registerHost = null)
    {
      log.TraceInformation("Starting the integration module");
      return new IntegrationModule(new AddInInitParameters(new SqlCompleteProductInfo(), dte, registerHost));
    }
  }

  /// <summary>
  /// The add-in in the host: its shell, started when the package loads; the host's services (PackageIntegration),
  /// the product's trial commands, the document history and the query editor's execution events, joined once the
  /// host's shell is initialized; the host's commands handed to the shell's command service.
  /// </summary>
  internal sealed class IntegrationModule : IIntegrationModule
  {
    /// <summary>The host's Execute command of a query document, as the shell's command service knows it.</summary>
    internal const string ExecuteCommand = "Execute", QueryGroup = "Query";

    private readonly AddInShell shell;
    private readonly DTE2 dte;

    public IntegrationModule(AddInInitParameters parameters)
    {
      dte = parameters.DTE;
      shell = new AddInShell(parameters);
      shell.Start();
    }

    public void FinishStartup()
    {
      TrialUI.SetupUI();
      TrialUI.RegisterCommandHandlers(ServiceManager.Commands);
      // The services are made here if nothing has asked for them yet (null where the edition registers none). The
      // sessions kept at the last close come back before the history collects this run's documents.
      IDocumentHistoryService history = ServiceManager.GetService<IDocumentHistoryService>();
      history?.Restore();
      history?.StartCollectHistory();
      ServiceManager.GetService<IObjectExplorerMenuHandler>()?.Start();
      if (ServiceManager.Commands.FindCommand(ExecuteCommand, QueryGroup) == null)
        ServiceManager.Commands.AddCommand(ExecuteCommand, QueryGroup, QueryGroup, ExecuteCommand, ExecuteCommand, -1, CommandBehaviour.None);
      ServiceManager.Commands.RegisterCommandHandlers(ExecuteCommand, QueryGroup, Execute, null);
    }

    /// <summary>
    /// Runs the active query document's script between the execution events: warnings may cancel it before, the
    /// history records it after, with the document's text and connection. A document with no connection is the host's:
    /// it asks for one itself.
    /// </summary>
    private void Execute(ICommand command, ref CommandStatus status, object instance)
    {
      // The host gives the query window whose Execute ran; else it is the active one.
      ISqlDocument document = (instance ?? ServiceManager.Documents.ActiveDocument) as ISqlDocument;
      IDataConnectionSupport connection = (document as IConnectable)?.ConnectionSupport ?? document?.AsyncSqlOperation?.ConnectionSupport;
      if (connection == null)
      {
        status = CommandStatus.Unhandled;
        return;
      }
      string server = Server(connection);
      string database = connection.Database;
      BeforeScriptExecuteEventArgs before = new BeforeScriptExecuteEventArgs
      {
        Text = document.Sql, ProviderId = connection.Provider, Server = server, Database = database
      };
      ServiceManager.Events.GetEvent<BeforeScriptExecuteEvent>().Publish(document, before);
      status = CommandStatus.Handled;
      if (before.CancelExecution)
        return;

      QueryExecutedEventArgs executed = new QueryExecutedEventArgs
      {
        QueryText = document.Sql, Moniker = document.Moniker, ConnectionSupport = connection, Server = server,
        Database = database, ExecutedOn = DateTime.Now, Status = ExecutionStatus.Failed
      };
      try
      {
        (document as IQueryExecutableDocument)?.StartExecution();
        executed.Status = ExecutionStatus.Succeeded;
      }
      finally
      {
        executed.Duration = DateTime.Now - executed.ExecutedOn;
        ServiceManager.Events.GetEvent<QueryExecutedEvent>().Publish(document, executed);
      }
    }

    private static string Server(IDataConnectionSupport connection)
    {
      DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connection?.ConnectionString ?? string.Empty };
      return builder.TryGetValue("Data Source", out object server) ? server as string : null;
    }

    private ICommand FindCommand(IVsCommand command) => VsCommandService.FindCommand(dte, command.Group, command.Id);

    public bool IsSupportedCommand(IVsCommand command) => FindCommand(command) != null;

    public void InvokeCommand(IVsCommand command) => ServiceManager.Commands.InvokeCommand(FindCommand(command), null, null);

    public void UpdateCommand(IVsCommand command, ref IntegrationCommandStatus status, ref string commandText)
    {
      ICommand found = FindCommand(command);
      if (ServiceManager.Commands.UpdateCommand(found, null, null) == CommandStatus.UnknownGroup)
        return;
      status = found.Visible ? IntegrationCommandStatus.Visible : IntegrationCommandStatus.Invisible;
      if (found.Enabled)
        status |= IntegrationCommandStatus.Enabled;
      if (found.Checked)
        status |= IntegrationCommandStatus.Checked;
      commandText = found.Text;
    }

    /// <summary>The shell's Closing handlers (documents with changes, running operations) may keep the host open.</summary>
    public void QueryClose(out bool canClose)
    {
      canClose = shell.QueryClose();
    }

    public void BeginClose()
    {
      ServiceManager.TryGetService<IDocumentHistoryService>()?.StopCollectHistory();
    }

    public void Close() => shell.Dispose();
  }
}
