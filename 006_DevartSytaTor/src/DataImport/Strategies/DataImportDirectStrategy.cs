using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Devart.SytaTor.DbObjectControllers;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.AsyncOperation;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.DataImport.Strategies
{
    /// <summary>
    /// Imports data by executing the generated statements directly against the database.
    /// </summary>
    public class DataImportDirectStrategy : IDataImportSynchronizationStrategy, IErrorProvider
    {
        /// <summary>
        /// Once set, this flag is never cleared here, so every later EndScript on this instance is
        /// skipped.
        /// </summary>
        private bool rollbackOccurred;

        private IAsyncSqlOperation operation;
        /// <summary>
        /// When the executor can report affected rows, that count is used; otherwise the rows
        /// passed in since the last statement are counted.
        /// </summary>
        private bool isTrackAffectedRecordsSupported;

        private IOptionGroup dataImportOptions;
        private IDbConnection connection;
        private int currentRowsAffected;
        private int errors;
        /// <summary>
        /// Shared between the statement loop and AddError: Repeat runs the same statement again,
        /// and Stop turns database errors into exceptions.
        /// </summary>
        private ErrorAction errorAction;
        private string currentStatementText;

        public DataImportDirectStrategy(IIocContainer container)
        {
            this.Builder = container.Resolve<IScriptBuilder>("ScriptBuilder", null);
            // Statements are executed as soon as the builder emits them, so each row batch hits
            // the database during building.
            this.Builder.StatementReady += new EventHandler<StatementReadyEventArgs>(this.OnStatementReady);
        }

        /// <summary>
        /// Gets a boolean value that indicates whether the database session was changed irreversibly before clearing.
        /// </summary>
        public bool SessionChangedIrreversibly
        {
            get { return this.Builder.SessionChangedIrreversibly; }
        }

        /// <summary>
        /// Gets or sets the data import helper that helps import by registering warnings and error
        /// during execution.
        /// </summary>
        /// <value>The data import helper.</value>
        protected IDataImportHelper DataImportHelper { get; private set; }

        protected IDbTable TargetTable { get; set; }
        protected IScriptBuilder Builder { get; set; }
        public long ImportedRecordsCount { get; protected set; }

        public virtual bool ProcessWholeReader(IDataReader reader, IAsyncOperation operation)
        {
            return false;
        }

        /// <summary>
        /// Resets both counters so a reused strategy starts counting from zero.
        /// </summary>
        public virtual void Initialize(IOptionGroup dataImportOptions, IDataImportHelper dataImportHelper, IDbConnection connection, bool useUnicode)
        {
            this.DataImportHelper = dataImportHelper;
            this.Builder.Options = dataImportOptions;
            this.dataImportOptions = dataImportOptions;
            this.connection = connection;
            this.ImportedRecordsCount = this.currentRowsAffected = 0;
        }

        public void BeginScript(IDbTable table)
        {
            this.TargetTable = table;
            // The executor is created only on the first call, so later tables reuse the executor
            // set up for the first table.
            this.CreateExecutor();
            this.Builder.BeginScript(ScriptType.Insert, table.ConnectionSupport.ServerInformation, true);
            this.Builder.BuildNewLine();
        }

        public virtual void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> dmlColumns)
        {
            this.Builder.BeginDmlForObject(dmlType, dmlParams, dmlColumns, this.TargetTable);
        }

        public virtual void ProcessDmlValues(IList<object> values)
        {
            // Counts rows sent since the last executed statement; OnStatementReady adds this to
            // the total and resets it.
            this.currentRowsAffected++;
            this.Builder.ProcessDmlValues(values);
        }

        public virtual void EndDmlForObject()
        {
            this.Builder.EndDmlForObject();
        }

        public void Rollback()
        {
            this.Builder.Rollback();
            this.rollbackOccurred = true;
            // Both counters are cleared because the rolled-back rows are no longer imported.
            this.ImportedRecordsCount = this.currentRowsAffected = 0;
        }

        public void EndScript()
        {
            if (this.rollbackOccurred)
                return;

            this.Builder.EndScript();
        }

        public void Commit()
        {
            this.Builder.Commit();
        }

        protected void OnRecordsProcessed(object sender, EventArgs<long> e)
        {
	        var handler = this.RecordsProcessed;
	        if (handler != null)
				handler(sender, e);
        }

        /// <summary>
        /// Creates the executor.
        /// </summary>
        private void CreateExecutor()
        {
            if (this.operation != null)
                return;

            var container = ServiceManager.GetContainer(this.TargetTable.ServerInformation.Provider);
            this.operation = container.Resolve<ISqlExecutor>();

            // The property interface is reached by a cast, so an executor that lacks it throws
            // here.
            this.isTrackAffectedRecordsSupported = ((IPropertyProvider)this.operation).IsPropertySupported("TrackAffectedRecords");
            if (this.isTrackAffectedRecordsSupported)
                ((IPropertyProvider)this.operation).SetProperty("TrackAffectedRecords", true);
            ((IPropertyProvider)this.operation).SetProperty("OutputLevel", OutputLevel.Disabled);
            ((IPropertyProvider)this.operation).SetProperty("ShowErrorMessages", false);
            
            this.operation.Moniker = this.TargetTable.FullName;
            this.operation.NavigateToError = false;
            this.operation.ConnectionSupport = this.TargetTable.ConnectionSupport;
            ((IPropertyProvider)this.operation).SetProperty("ExternalConnection", this.connection);
            // Routes execution errors to AddError below, which decides whether to repeat, continue
            // or stop.
            this.operation.ErrorProvider = this;

			// Stop-on-error is set only when the option exists and asks to raise errors; otherwise
			// execution continues past failures.
			if (this.dataImportOptions.IsOptionSupported("ErrorHandlingMode") && this.dataImportOptions.GetValue<ErrorHandlingMode>("ErrorHandlingMode") == ErrorHandlingMode.RaiseError)
            {
                ((IPropertyProvider)this.operation).SetProperty("PropertyStopOnError", true);
            }
        }

	    /// <summary>
	    /// Executes one emitted statement and retries it while the error handler asks for Repeat.
	    /// </summary>
	    private void OnStatementReady(object sender, StatementReadyEventArgs e)
        {
	        var initialAction = this.errorAction;
	        try
	        {
		        do
		        {
			        this.errorAction = initialAction;
			        try
			        {
				        this.currentStatementText = e.StatementText;
				        this.operation.Sql = e.StatementText;
				        ((AsyncOperation)this.operation).Start(true);

				        // A negative affected count is treated as zero. Example: with tracking, a
				        // result of -1 adds 0; without tracking, 50 rows given since the last
				        // statement add 50.
				        this.ImportedRecordsCount += this.isTrackAffectedRecordsSupported ? Math.Max(Convert.ToInt32(((IPropertyProvider)this.operation).GetProperty("RecordsAffected")), 0) : this.currentRowsAffected;
			        }
			        catch (DbException)
			        {
				        // Database errors are swallowed unless a previous decision was Stop, in
				        // which case the import is aborted.
				        if (this.errorAction == ErrorAction.Stop)
					        throw;
			        }
			        catch (Exception ex)
			        {
				        // Any other failure stops the loop and is reported once, without a retry
				        // option.
				        this.errorAction = ErrorAction.Stop;
				        this.DataImportHelper.OnError(ex, false, string.Empty, -1, null);
			        }
			        finally
			        {
				        // Cleared so AddError calls outside a statement run do not report a stale
				        // statement.
				        this.currentStatementText = null;
			        }
		        } while (this.errorAction == ErrorAction.Repeat);
	        }
	        finally
	        {
		        // Reset even when an exception leaves the method, so the next statement does not
		        // count these rows again.
		        this.currentRowsAffected = 0;
	        }
	        // Reached only when no exception escaped, so listeners get the running total after
	        // each successful pass.
	        this.OnRecordsProcessed(this, new EventArgs<long>(this.ImportedRecordsCount));
        }

	    /// <summary>
	    /// Occurs when the number of records processed by the strategy became known.
	    /// </summary>
	    public event EventHandler<EventArgs<long>> RecordsProcessed;

	    #region IErrorProvider members

	    /// <summary>
        /// Adds an error to the current collection and returns a new error object.
        /// </summary>
        /// <param name="category">The error category, which defines error icon.</param>
        /// <param name="description">The error description.</param>
        /// <param name="moniker">The error moniker, which defines a place where error occurs.</param>
        /// <param name="value">The error value, which represents error position within the moniker.</param>
        /// <returns>An <see cref="IError"/> interface that represents a new added error.</returns>
        public IError AddError(ErrorCategory category, string description, string moniker, object value)
        {
	        // After Stop, further errors are neither recorded nor reported, and null is returned.
	        if (this.errorAction == ErrorAction.Stop)
		        return null;

	        var extraInfo = value as TextSpan;
	        var error = new Error(this, category, description, string.Empty,
		        extraInfo ?? new TextSpan());

	        // A closed or broken connection stops the import right away, without asking the
	        // helper.
	        if (this.connection != null && this.connection.State != ConnectionState.Open)
	        {
		        this.errors++;
		        this.errorAction = ErrorAction.Stop;
	        }
	        else if (category != ErrorCategory.Messages)
	        {
		        ServiceManager.Output.OutputErrorString("General",
			        string.Format("{0}: {1}", moniker, description), error);

		        // The helper's answer (for example Repeat or Stop) decides how the statement loop
		        // goes on; the column and row come from the text span, or empty and -1 when there
		        // is none.
		        this.errorAction = this.DataImportHelper.OnError(new MessageException(description), errorAction != ErrorAction.Stop, 
					extraInfo != null ? extraInfo.Left.ToString() : "", extraInfo != null ? extraInfo.Top : -1, currentStatementText);
            }

            return error;
        }

	    /// <summary>
        /// Checks whether the error can be navigated.
        /// </summary>
        /// <param name="error">The instance of <see cref="IError"/> interface, which represents the error.</param>
        /// <returns>True if the operation succeeded; otherwise, false.</returns>
        public bool CanNavigate(IError error)
        {
            return false;
        }

        /// <summary>
        /// Navigates to error.
        /// </summary>
        /// <param name="error">The instance of <see cref="IError"/> interface, which represents the error.</param>
        public void NavigateToError(IError error)
        {
        }

        /// <summary>
        /// Occurs when an error is about to delete.
        /// </summary>
        /// <param name="error">The instance of <see cref="IError"/> interface.</param>
        public void OnRemoveError(IError error)
        {
            // Errors from this provider can not be removed one by one.
            throw new NotSupportedException();
        }
        #endregion
    }
}
