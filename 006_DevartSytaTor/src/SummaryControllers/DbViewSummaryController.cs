/*
 * Shows a view or table's summary: properties as a grid of columns, data from a SELECT over the
 * object, and errors from that query written to the output window. Properties for anything
 * implementing IDbTable reuse the column controller's schema and rows. Data runs an asynchronous
 * SQL operation from the object's provider and blocks on an event until results or completion
 * arrive. Trigger groups are cancelled while describing, so these summaries skip trigger metadata.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

using Devart;
using Devart.SytaTor;
using Devart.SytaTor.Compare;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.AsyncOperation;

namespace Devart.SytaTor.SummaryControllers
{
  public abstract class DbViewSummaryController : DbObjectSummaryController, IErrorProvider
  {
    public DbViewSummaryController()
      : base()
    {
    }

    /// <summary>
    /// Static so other controllers can call it with their own describe step; cancellation is
    /// checked before and after describing, and OperationCanceledException reaches the caller.
    /// </summary>
    public static ISummaryProperties GetTableColumns(DbObjectSummaryController summaryController, IDbTable dbTable, bool forceRefresh,
      IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
    {
      if ((asyncOperation != null) && (asyncOperation.CancelRequested))
        throw new OperationCanceledException();

      summaryController.DescribeDbObject(dbTable, forceRefresh, asyncOperation, onStartInternalOperationHandler);

      if ((asyncOperation != null) && (asyncOperation.CancelRequested))
        throw new OperationCanceledException();

      var result = new SummaryProperties();
      // With no columns the result has neither columns nor rows; otherwise the controller
      // registered for the first column's type supplies the schema once and a row for every
      // column.
      if (dbTable.Columns.Count != 0)
      {
        var factory = ServiceManager.Container.Resolve<ISummaryWindowService>();
        var controller = (SummaryController)factory.GetController(dbTable.Columns[0].GetType());

        foreach (var column in controller.GetPropertySchema(null))
          result.Columns.Add(column);

        foreach (DbColumn column in dbTable.Columns)
          result.Values.Add(controller.GetDataRow(column));
      }

      return result;
    }

    /// <summary>
    /// A FullName of a.b gives "SELECT * FROM a.b"; subclasses change the name in
    /// GetTableNameForSelect or the whole query here.
    /// </summary>
    protected virtual string GetQuery(IDbObject table)
    {
      return string.Format(CultureInfo.InvariantCulture,
        "SELECT * FROM {0}", GetTableNameForSelect(table));
    }

    protected override global::System.Data.DataTable GetData(ISummaryObject summaryObject,
      IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
    {
      var dbObject = (IDbObject)summaryObject;

      if ((asyncOperation != null) && (asyncOperation.CancelRequested))
        throw new OperationCanceledException();

      IList<System.Data.DataTable> tables = null;

      var summaryWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.Summary);
      // The executor is resolved from the object's own provider container and cast; the handler
      // receives it before setup.
      var sqlOperation = (IAsyncSqlOperation)ServiceManager.GetContainer(dbObject.ConnectionSupport.Provider).Resolve<ISqlExecutor>();
      if (onStartInternalOperationHandler != null)
        onStartInternalOperationHandler.Invoke(sqlOperation);
      sqlOperation.Sql = GetQuery(dbObject);
      // Labels the output with the summary window's caption, or a fixed name when that window is
      // absent.
      sqlOperation.Moniker = summaryWindow != null ? summaryWindow.Caption : "SummaryWindow";  // NON-NLS
      // Execution errors come back through AddError below, and only failures are output.
      sqlOperation.ErrorProvider = this;
      sqlOperation.SetProperty("OutputLevel", OutputLevel.OutputFail);
      sqlOperation.ConnectionSupport = dbObject.ConnectionSupport;
      sqlOperation.Database = dbObject.Owner;
      // Paging applies only when the ObjectViewer PaginalMode option is on; both option values are
      // unboxed directly.
      if ((bool)ServiceManager.Options.GetValue("ObjectViewer", "PaginalMode"))
        sqlOperation.PageLength = (int)ServiceManager.Options.GetValue("ObjectViewer", "PageLength");

      // ShowData, which captures the result tables, or Done releases the wait; when only Done
      // fires, tables stays null.
      var doneEvent = new AutoResetEvent(false);
      sqlOperation.ShowData +=
        delegate(object sender, ShowDataEventArgs e)
        {
          tables = e.Tables;
          doneEvent.Set();
        };
      sqlOperation.Done +=
        delegate(object sender, AsyncOperationEventArgs e)
        {
          doneEvent.Set();
        };

      // Any exception from Start is swallowed, so a failed start shows up as a null result.
      try
      {
        ((AsyncOperation)sqlOperation).Start(true);
      }
      catch
      {
      }

      // Waits only when no cancellation was requested; the wait has no timeout and relies on
      // ShowData or Done being raised.
      if (!sqlOperation.CancelRequested)
        doneEvent.WaitOne();

      // Only the first table is returned, tagged with the InitialEditorMode option; no tables
      // gives null.
      if ((tables != null) && (tables.Count > 0))
      {
        tables[0].ExtendedProperties["InitialEditorMode"] = ServiceManager.Options.GetValue("ObjectViewer", "InitialEditorMode");
        return tables[0];
      }

      return null;
    }

    protected virtual string GetTableNameForSelect(IDbObject dbObject)
    {
      return dbObject.FullName;
    }

    /// <summary>
    /// Objects that are not tables fall to the base, which builds the single-row property grid.
    /// </summary>
    protected override ISummaryProperties GetProperties(ISummaryObject summaryObject,
      bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
    {
      var dbTable = summaryObject as IDbTable;
      if (dbTable == null)
        return base.GetProperties(summaryObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);

      return GetTableColumns(this, dbTable, forceRefresh, asyncOperation, onStartInternalOperationHandler);
    }

    /// <summary>
    /// Cancels every trigger-related group so trigger metadata is not loaded for these summaries.
    /// </summary>
    protected override void OnGroupDescribing(object sender, GroupDescribingEventArgs e)
    {
      base.OnGroupDescribing(sender, e);

      switch (e.GroupName)
      {
        case "Trigger":
        case "ExtendedTriggerProperty":
        case "TriggerSource":
        case "TriggerOrder":
        case "TriggerSignature":
          e.Cancel = true;
          break;
      }
    }

    #region IErrorProvider Members

    /// <summary>
    /// value must be a TextSpan or the cast throws; each error is written to the General output as
    /// "moniker: description".
    /// </summary>
    public IError AddError(ErrorCategory category, string description, string moniker, object value)
    {
      var result = new Error(this, category,
        description, moniker, (TextSpan)value);
      ServiceManager.Output.OutputErrorString("General",
        string.Format("{0}: {1}", moniker, description), result);

      return result;
    }

    /// <summary>
    /// Summary query errors cannot be navigated to, so NavigateToError and OnRemoveError do
    /// nothing.
    /// </summary>
    public bool CanNavigate(IError error)
    {
      return false;
    }

    public void NavigateToError(IError error)
    {
    }

    public void OnRemoveError(IError error)
    {
    }

    #endregion
  }
}
