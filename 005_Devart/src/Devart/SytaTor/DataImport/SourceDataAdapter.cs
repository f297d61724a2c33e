/*
 * Wraps a format-specific IImportDataAdapter that the static Create factory picks from
 * FileFormats, and forwards most calls to it. The inner adapter does not exist until Recreate
 * runs; Clear and Dispose drop it again. AuthRequired events from an OleDb inner adapter are
 * re-raised with this wrapper as sender. Format-specific members throw InvalidOperationException
 * when the inner adapter is not of the matching kind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Devart.SytaTor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	internal class SourceDataAdapter : IImportDataAdapter
	{
		private IImportDataAdapter dataAdapter;

		private readonly ImportOptions options;

		/// <summary>
		/// Options are cast to the type the chosen adapter expects, so a mismatched option group
		/// fails the cast. Text and Csv share one adapter, as do Excel and Excel2007, and Access
		/// goes through OleDb. Any other format throws NotSupportedException.
		/// </summary>
		public static IImportDataAdapter Create(FileFormats format, IOptionGroup options)
		{
			switch (format)
			{
				case FileFormats.Text:
				case FileFormats.Csv:
					return new TextImportDataAdapter((TextImportOptions)options);

				case FileFormats.Excel:
				case FileFormats.Excel2007:
					return new ExcelImportDataAdapter((ExcelImportOptions)options);

				case FileFormats.GoogleSheets:
					return new GoogleSheetsDataAdapter((GoogleSheetsImportOptions)options);
					
				case FileFormats.Odbc:
					return new OdbcImportDataAdapter((DbImportOptions)options);
					
				case FileFormats.Xml:
					return new XmlImportDataAdapter((XmlImportOptions)options);
					
				case FileFormats.Json:
					return new JsonImportDataAdapter((JsonImportOptions)options);
					
				case FileFormats.Dbf:
					return new DbfImportDataAdapter((DbfImportOptions)options);
					
				case FileFormats.Access:
					return new OleDbImportDataAdapter((DbImportOptions)options);
			}

			throw new NotSupportedException();
		}

		public event System.EventHandler<AuthEventArgs> AuthRequired;

		public SourceDataAdapter(ImportOptions options)
		{
			this.options = options;
		}

		// IImportDataAdapter

		public bool HasRealColumnNames
		{
			// Reports false instead of failing when no inner adapter exists yet.
			get { return this.dataAdapter != null && this.dataAdapter.HasRealColumnNames; }
		}

		public int MaxAllowedReadsCount
		{
			// Needs an inner adapter, so Recreate must have run first; GetReader has the same
			// requirement.
			get { return this.dataAdapter.MaxAllowedReadsCount; }
			set { this.dataAdapter.MaxAllowedReadsCount = value; }
		}

		public IDataReader GetReader()
		{
			return this.dataAdapter.GetReader();
		}

		/// <summary>
		/// File formats get a fresh reader built from the given options. Google Sheets passes those
		/// options to the inner adapter, which must then be a GoogleSheetsDataAdapter. Access and
		/// Odbc ignore the options and reuse the inner adapter's reader, and every other format
		/// returns null.
		/// </summary>
		public IDataReader GetPreviewReader(FileFormats importFormat, IOptionGroup options)
		{
			switch (importFormat)
			{
				case FileFormats.Excel:
				case FileFormats.Excel2007:
					return new ExcelFileReader((ExcelImportOptions)options);

				case FileFormats.GoogleSheets:
					return ((GoogleSheetsDataAdapter)this.dataAdapter).GetReader((GoogleSheetsImportOptions)options);

				case FileFormats.Text:
				case FileFormats.Csv:
					return new TextFileReader((TextImportOptions)options);

				case FileFormats.Dbf:
					return new DbfFileReader((DbfImportOptions)options);
					
				case FileFormats.Access:
				case FileFormats.Odbc:
					return this.GetReader();

				default:
					return null;
			}
		}

		public void Reset()
		{
			if (this.dataAdapter != null)
			{
				this.dataAdapter.Reset();
			}
		}

		public void Clear()
		{
			// Unsubscribes before dropping the adapter so that it no longer calls back into this
			// wrapper.
			if (this.dataAdapter is OleDbImportDataAdapter)
				((OleDbImportDataAdapter)this.dataAdapter).AuthRequired -= this.OleDbImportDataAdapter_AuthRequired;

			this.dataAdapter = null;
		}

		public void Recreate()
		{
			this.Clear();

			this.Create();
		}

		private void Create()
		{
			this.dataAdapter = Create(this.options.Format, this.options.GetOptionGroup());

			// When the "DataImportLimitedRows" feature is available, every format except Csv is
			// capped at 50 reads; plain Text is capped as well.
			if (this.options.Format != FileFormats.Csv && ServiceManager.Features.IsAvailable("DataImportLimitedRows"))
				this.dataAdapter.MaxAllowedReadsCount = 50;

			if (this.dataAdapter is OleDbImportDataAdapter)
				((OleDbImportDataAdapter)this.dataAdapter).AuthRequired += this.OleDbImportDataAdapter_AuthRequired;
		}

		public void Dispose()
		{
			this.Clear();
		}


		// ExcelImportDataAdapter methods

		public void SetCache(DataTable cache)
		{
			// Valid only while the inner adapter is an Excel adapter.
			ExcelImportDataAdapter dataAdapter = this.dataAdapter as ExcelImportDataAdapter;
			
			if (dataAdapter == null)
			{
				throw new System.InvalidOperationException();
			}

			dataAdapter.SetCache(cache);
		}


		// DataImport.DbImportDataAdapter methods
		#region DbImportDataAdapter methods

		public void Connect()
		{
			// Valid only while the inner adapter is a DbImportDataAdapter; GetTables and GetViews
			// share this rule.
			DbImportDataAdapter dataAdapter = this.dataAdapter as DbImportDataAdapter;
			
			if (dataAdapter == null)
			{
				throw new System.InvalidOperationException();
			}

			dataAdapter.Connect();
		}

		public IDictionary<string, string> GetTables()
		{
			DbImportDataAdapter dataAdapter = this.dataAdapter as DbImportDataAdapter;
			
			if (dataAdapter == null)
			{
				throw new System.InvalidOperationException();
			}

			return dataAdapter.Tables;
		}

		public IDictionary<string, string> GetViews()
		{
			DbImportDataAdapter dataAdapter = this.dataAdapter as DbImportDataAdapter;
			
			if (dataAdapter == null)
			{
				throw new System.InvalidOperationException();
			}

			return dataAdapter.Views;
		}
		#endregion

		private void OleDbImportDataAdapter_AuthRequired(object sender, AuthEventArgs e)
		{
			// Passes the same event arguments on, and does nothing when there are no subscribers.
			this.AuthRequired?.Invoke(this, e);
		}
	}
}
