/*
 * Runs the configured query against a database and returns its rows through a DbDataReader that
 * carries the row cap. The subclass builds the provider adapter once, on first use, and later
 * calls reuse it. GetReader calls Connect itself, so callers need no separate connect step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Devart.SytaTor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	internal abstract class DbImportDataAdapter : IImportDataAdapter
	{
		private readonly DbImportOptions options;
		private IDbProviderAdapter providerAdapter;

		public DbImportDataAdapter(DbImportOptions options)
		{
			this.options = options;
			MaxAllowedReadsCount = -1;
		}

		public IDictionary<string, string> Tables
		{
			get { return ProviderAdapter.Tables; }
		}

		public IDictionary<string, string> Views
		{
			get { return ProviderAdapter.Views; }
		}

		protected IDbProviderAdapter ProviderAdapter
		{
			get
			{
				if (providerAdapter == null)
				{
					providerAdapter = CreateProviderAdapter();
				}
				return providerAdapter;
			}
		}

		protected DbImportOptions Options
		{
			get { return options; }
		}

		protected abstract IDbProviderAdapter CreateProviderAdapter();

		public virtual void Connect()
		{
			options.CheckOptionsValidity();
			ProviderAdapter.ConnectionString = options.ConnectionString;
			// The field is already set by the ProviderAdapter access on the line above, so it
			// refers to the same instance.
			providerAdapter.Connect();
			options.ConnectionString = providerAdapter.ConnectionString;
		}

		public void Reset()
		{
			ProviderAdapter.Reset();
		}

		public IDataReader GetReader()
		{
			Connect();

			DbCommand command = ProviderAdapter.CreateSpecificCommand();
			command.CommandText = options.Query;

			try
			{
				// CloseConnection makes closing the returned reader also close the connection. The
				// default cap of -1 leaves the reader unlimited, because DbDataReader applies the
				// cap only when it is zero or more.
				return new DbDataReader(command.ExecuteReader(CommandBehavior.CloseConnection))
				{
					MaxAllowedReadsCount = this.MaxAllowedReadsCount
				};
			}
			catch (InvalidOperationException ex)
			{
				// Only provider errors are rewrapped as MessageException. Any other
				// InvalidOperationException is rethrown with its stack intact.
				if (ex.InnerException is DbException)
					throw new MessageException(ex.Message, ex.InnerException);
				throw;
			}
		}

		#region IImportDataAdapter Members

		public bool HasRealColumnNames
		{
			get { return true; }
		}

		public int MaxAllowedReadsCount { get; set; }

		#endregion
	}
}
