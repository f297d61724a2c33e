using System;
using System.Globalization;
using System.IO;
using System.Text;
using DataImportWizards;
using Devart.SytaTor.DataExport.Common;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Csv
{

	/// <summary>
	/// Exports data in the CSV / TXT text delimited format.
	/// </summary>
	public sealed class CsvExport : ExportBase<CsvOptions>
	{

		#region Fields

		TextWriter _writer;

		string _quoteInside;

		#endregion Fields

		#region Protected properties

		/// <summary>
		/// Indicates whether export class needs data to be converted to string. This property value is always true for text-based export.
		/// </summary>
		protected override bool NeedsTextRepresentation => true;

		#endregion Protected properties

		#region Public methods

		/// <summary>
		/// Performs data export in the CSV / TXT format into a stream. Before calling this method, you need to set export options via <see cref="ExportBase{T}.Options" /> property, otherwise default options will be used.
		/// </summary>
		/// <param name="stream">A <see cref="System.IO.Stream" /> object that represents an output stream.</param>
		public void Export(Stream stream)
		{
			ExportHelpers.ValidateNotNull(stream, nameof(stream));
			// A null encoding falls back to the system default code page.
			Export(new StreamWriter(stream, Options.Encoding ?? Encoding.Default));
		}

		/// <summary>
		/// Returns a default options object for a given exporter.
		/// </summary>
		/// <returns>A default CSV options object.</returns>
		protected override CsvOptions CreateOptions()
		{
			// Clones the stored option group so edits made during one export do not change the
			// shared settings; new defaults are used when none is stored.
			return (CsvOptions)((ICloneable)ServiceManager.Options.GetOptionGroup("CsvExport"))?.Clone() ?? new CsvOptions();
		}

		#endregion Public methods

		#region Private methods

		protected override void BeginExport()
		{
			// A writer set through the stream overload is reused rather than replaced.
			if (_writer == null)
				_writer = DestinationType == ExportDestinationType.Stream ? (TextWriter)Destination : CreateOutputStreamWriter((string)Destination);

			// Quote doubling, so a quote inside a value is written as two quotes.
			if (!string.IsNullOrEmpty(Options.TextQuoteString))
				_quoteInside = Options.TextQuoteString + Options.TextQuoteString;

			try
			{
				if (Options.ExportDataIntoSingleFile)
				{
					// In a single-file export every table after the first is set apart by an empty
					// line.
					if ((DestinationSequence & DestinationSequence.First) == 0)
						_writer.Write(_writer.NewLine);

					// The table name heads each section only when more than one table shares the
					// file.
					if (DestinationSequence != (DestinationSequence.First | DestinationSequence.Last) && !string.IsNullOrEmpty(Options.TargetTableName))
						_writer.WriteLine($"{Options.TargetTableName}:"); //Ignore[SR]
				}
				if (Options.ShowTableHeader)
				{
					for (int i = 0; i < MetaData.Count; i++)
					{
						Print(MetaData[i].ColumnName);
						if (i < MetaData.Count - 1)
							_writer.Write(Options.ColumnSeparator);
					}
					_writer.WriteLine();
				}
			}
			catch
			{
				_writer.Close();
				throw;
			}
		}

		protected override void RowExport(object[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				var colMapping = MetaData[MetaData[i]];
				string res = ExportHelpers.Format(values[i], Columns.ResolveFormatString(colMapping), CultureInfo, Columns.Options.NullText, Columns.Options.GetTrueText(), Columns.Options.GetFalseText(), false, Options.Encoding);
				Print(res);
				if (i < values.Length - 1)
					_writer.Write(Options.ColumnSeparator);
			}

			_writer.WriteLine();
		}

		protected override void EndExport()
		{
			if (Options.ExportDataIntoSingleFile)
			{
				// In single-file mode the writer stays open across tables and closes only after
				// the last one.
				if (_writer != null && (DestinationSequence & DestinationSequence.Last) != 0)
				{
					_writer.Close();
					_writer = null;
				}
			}
			else if (_writer != null)
			{
				_writer.Close();
				_writer = null;
			}

			base.EndExport();
		}

		void Print(string s)
		{
			// A value is quoted when forced, or when it holds the quote, the separator or a line
			// break; an empty quote string disables quoting.
			bool doQuoting = (!string.IsNullOrEmpty(Options.TextQuoteString) 
				&& (Options.ForceTextQuoting || s.Contains(Options.TextQuoteString) || s.IndexOf(Options.ColumnSeparator) > -1 || s.Contains("\n")));

			// Inner quotes are doubled even when the value is not wrapped in quotes.
			if (!string.IsNullOrEmpty(Options.TextQuoteString))
				s = s.Replace(Options.TextQuoteString, _quoteInside);

			if (doQuoting)
				_writer.Write(Options.TextQuoteString);

			_writer.Write(s);

			if (doQuoting)
				_writer.Write(Options.TextQuoteString);
		}

		void Export(StreamWriter writer)
		{
			_writer = writer;
			ExportInternal();
		}

		StreamWriter CreateOutputStreamWriter(string fileName)
		{
			return Common.OutputStreamWriterHelper.CreateOutputStream(fileName, Options.Encoding ?? Encoding.Default, Options.UseCompression, Options.CompressionLevel, Options.ArchiveComment, false, Options.EncryptionAlgorithm, Options.Password);
		}

		#endregion Private methods

	}
}
