using System;
using System.Data;
using Devart.Data.SqlServer;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using ErrorAction = Devart.SytaTor.ErrorAction;
using SqlConnection = Devart.Data.SqlServer.SqlConnection;

namespace Devart.SytaTor.DataImport.Strategies
{
	/// <summary>
	/// Represents a data import strategy for MSSQL and Azure databases.
	/// </summary>
	public class SqlServerDataImportDirectStrategy : DataImportDirectStrategy 
	{
		private SqlConnection _connection;
		private bool _useBulkInsert;
		private bool _inTransaction;
		private IAsyncOperation _asyncOperation;
        private IIocContainer _iocContainer;
		private Exception _bulkError;

		/// <summary>
		/// Initializes a new instance of the <see cref="SqlServerDataImportDirectStrategy" /> class.
		/// </summary>
        /// <param name="container">Container.</param>
		public SqlServerDataImportDirectStrategy(IIocContainer container) : base(container)
		{
            _iocContainer = container;
			_useBulkInsert = false;
			_inTransaction = false;
			_bulkError = null;
		}

		/// <summary>
		/// Initializes data import strategy.
		/// </summary>
		/// <param name="dataImportOptions">Data import options.</param>
		/// <param name="dataImportHelper">Data import helper.</param>
		/// <param name="connection">Connection with the database.</param>
		/// <param name="useUnicode">Specify whether to use Unicode encoding.</param>
		public override void Initialize(IOptionGroup dataImportOptions, IDataImportHelper dataImportHelper, IDbConnection connection, bool useUnicode)
		{
			_connection = (SqlConnection) connection;
			base.Initialize(dataImportOptions, dataImportHelper, connection, useUnicode);

			// Both flags are read once per Initialize and hold for every table imported
			// afterwards.
			_useBulkInsert = dataImportOptions.GetValue<bool>("BulkInsert");
			_inTransaction = dataImportOptions.GetValue<bool>("ExecuteAsSingleTransaction");
		}
		
		/// <summary>
		/// Begins data manipulation for object using the options supplied.
		/// </summary>
		/// <param name="dmlType">Type of data manipulation (INSERT, UPDATE, DELETE or MERGE).</param>
		/// <param name="dmlParams">Data manipulation options.</param>
		/// <param name="dmlColumns">Data manipulation columns.</param>
		public override void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, System.Collections.Generic.IList<DmlColumnInfo> dmlColumns)
		{			
			base.BeginDmlForObject(dmlType, dmlParams, dmlColumns);
			_bulkError = null;
			
			// In bulk mode the DML statement is processed up front, because rows are written by
			// SqlBulkCopy rather than per-row statements.
			if (_useBulkInsert)
				Builder.ProcessDmlStatement();
		}

		/// <summary>
		/// Ends data manipulation for object.
		/// </summary>
		public override void EndDmlForObject()
		{
			base.EndDmlForObject();
			
			// A bulk copy failure is held back until here and reported once per object through the
			// helper, with Throw as the default action.
			if (_bulkError != null)
			{
				ErrorAction action = ErrorAction.Throw;
				DataImportHelper.ProcessError(this._bulkError, ref action, false, string.Empty, -1);
			}
		}

		/// <summary>
		/// Handles data import from given <see cref="IDataReader"/>.
		/// </summary>
		/// <param name="reader">Data reader to import data from.</param>
		/// <param name="asyncOperation">Async operation.</param>
		/// <returns>True if the reader was processed with bulk insert, false otherwise.</returns>
		public override bool ProcessWholeReader(IDataReader reader, IAsyncOperation asyncOperation)
		{
			// Returning false tells the caller to fall back to row-by-row processing of the
			// reader.
			if (!this._useBulkInsert)
				return false;
				
			BulkInsert(reader, asyncOperation);
			return true;
		}

	    private bool BulkInsert(IDataReader reader, IAsyncOperation async, SqlTransaction transaction)
		{
			this._asyncOperation = async; 
			string objectName = TargetTable.FullName;
			bool success = true;
		    // KeepIdentity writes source identity values, KeepNulls keeps nulls instead of column
		    // defaults, and TableLock locks the whole table for the copy.
		    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(this._connection, 
			    SqlBulkCopyOptions.KeepIdentity | SqlBulkCopyOptions.TableLock | SqlBulkCopyOptions.KeepNulls, transaction))
		    {
		        foreach (ColumnMappingInfo cmi in DataImportHelper.Mapping)
		        {
		            bulkCopy.ColumnMappings.Add(cmi.SourceColumnIndex, cmi.TargetColumnIndex);
		        }

		        // Zero means no timeout, so a large import is never cut off by time.
		        bulkCopy.BulkCopyTimeout = 0;
		        bulkCopy.DestinationTableName = objectName;

		        int batchSize = 4096;
		        bulkCopy.BatchSize = batchSize;
		        // The event fires after every row so progress stays current and a cancel request
		        // is seen within one row.
		        bulkCopy.NotifyAfter = 1;

		        bulkCopy.SqlRowsCopied += this.BulkCopy_SqlRowsCopied;

		        try
		        {
		            bulkCopy.WriteToServer(reader);
		        }
		        catch (System.Data.OperationAbortedException)
		        {
		            // Import was cancelled.
		            success = false;
		        }
		        catch (Exception e)
		        {
		            // Failed while using bulk import
		            success = false;

		            // Stored, not rethrown, so EndDmlForObject can report it after the base
		            // cleanup has run.
		            _bulkError = e;
		        }
		        finally
		        {
		            // Detaching the handler keeps a disposed copy from raising progress into this
		            // strategy.
		            bulkCopy.SqlRowsCopied -= this.BulkCopy_SqlRowsCopied;
		        }
		    }

		    return success;
		}

		private void BulkInsert(IDataReader reader, IAsyncOperation async)
		{
			// Wraps the source so each value is converted to its target column type before
			// SqlBulkCopy reads it.
			IDataReader targetReader = new SqlServerDataReader(reader, DataImportHelper, _iocContainer);
			if (!this._inTransaction)
			{
				this.BulkInsert(targetReader, async, null);
			}
			else
			{
				// With a single transaction, a cancel or error rolls back every row copied for
				// this table; without it, finished batches of 4096 stay.
				using (SqlTransaction tran = _connection.BeginTransaction(IsolationLevel.ReadCommitted))
				{
					if (this.BulkInsert(targetReader, async, tran))
						tran.Commit();
					else
						tran.Rollback();
				}
			}
		}

        /// <summary>
        /// Handles SqlRowsCopied event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Additional event data.</param>
		private void BulkCopy_SqlRowsCopied(object sender, SqlRowsCopiedEventArgs e)
		{
			// RowsCopied is the running total for this copy, so the count is replaced, not added
			// to.
			base.ImportedRecordsCount = e.RowsCopied;
			
			if (this._asyncOperation.CancelRequested)
			{
				// Setting Abort makes WriteToServer throw OperationAbortedException, which
				// BulkInsert treats as a cancel.
				e.Abort = true;
				return;
			}
			
			OnRecordsProcessed(sender, new EventArgs<long>(ImportedRecordsCount));
		}
	}
}
