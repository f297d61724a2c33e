/*
 * Supplies readers over Google Sheets data, and all readers from one adapter share a single value
 * cache. The parameterless GetReader builds one reader and returns it again on later calls, while
 * the overload that takes options makes a new reader each time. Reset and Dispose release the kept
 * reader.
 */
using System;
using System.Data;

namespace Devart.SytaTor.DataImport
{
	internal class GoogleSheetsDataAdapter : IImportDataAdapter, IDisposable
	{
		private GoogleSheetsImportOptions options;
		private GoogleSheetsReader reader;
		private GoogleSheetsCache cachedValues;

		#region IImportDataAdapter Members

		public GoogleSheetsDataAdapter(GoogleSheetsImportOptions options)
		{
			this.options = options;
			cachedValues = new GoogleSheetsCache();
			MaxAllowedReadsCount = -1;
		}

		public IDataReader GetReader(GoogleSheetsImportOptions options)
		{
			options.CheckOptionsValidity();
			return new GoogleSheetsReader(options, this.cachedValues) {
				MaxAllowedReadsCount = this.MaxAllowedReadsCount
			};
		}

		public bool HasRealColumnNames
		{
			get { return (options.HeaderLocation != HeaderLocation.NoHeader); }
		}

		public int MaxAllowedReadsCount { get; set; }

		#endregion
		
		public IDataReader GetReader()
		{
			options.CheckOptionsValidity();
			if (this.reader == null)
			{
				this.reader = new GoogleSheetsReader(this.options, cachedValues);
			}
			// The cap is set on every call so that the reused reader follows the current cap
			// rather than the one it was created with.
			this.reader.MaxAllowedReadsCount = MaxAllowedReadsCount;
			return this.reader;
		}

		/// <summary>
		/// Drops cached sheet values and the row cap. The reader already built is released so the next one uses the new cache.
		/// </summary>
		public void Reset()
		{
			cachedValues = new GoogleSheetsCache();
			MaxAllowedReadsCount = -1;
			if (reader != null)
			{
				reader.Dispose();
				reader = null;
			}
		}

		#region IDisposable Support
		private bool disposedValue = false; // To detect redundant calls

		/// <summary>
		/// Only the first call does any work, and the kept reader is disposed only when disposing
		/// is true.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					if (reader != null)
					{
						reader.Dispose();
						reader = null;
					}
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
