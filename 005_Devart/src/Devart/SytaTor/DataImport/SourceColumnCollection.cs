/*
 * Keeps one SourceColumnInfo per column of an import source, built from the rows of a schema table
 * in which each row describes one column through its ColumnName field. Fill with a schema either
 * rebuilds the list or, when the import's column map is a template, updates existing entries in
 * place by position and appends any extra columns. Fill without arguments instead copies the
 * source columns out of the column map. Clone gives a copy bound to the same Import, with each
 * entry cloned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Devart.SytaTor.DataImport
{
	internal class SourceColumnCollection : IReadOnlyCollection<SourceColumnInfo>, ICloneable
	{
		private List<SourceColumnInfo> sourceColumns;
		private readonly Import import;

		internal SourceColumnCollection(Import import)
		{
			this.import = import;
			this.sourceColumns = new List<SourceColumnInfo>();
		}

		// IReadOnlyCollection<SourceColumnInfo>

		public int Count
		{
			get { return this.sourceColumns.Count; }
		}

		public SourceColumnInfo this[int index]
		{
			get { return this.sourceColumns[index]; }
		}

		#region Methods

		internal void Fill(SourceDataSchema sourceDataSchema, DataImportOptions dataImportOptions)
		{
			// Null when the options are not text-import options, which turns off the quote setup
			// in NewSourceColumn.
			TextImportOptions textImportOptions = dataImportOptions as TextImportOptions;

			// In template mode, entries keep their other settings; only caption, name and boolean
			// strings are refreshed. Entries past the schema's row count are left in place.
			if (this.import.ColumnMap.Template)
			{
				for (int i = 0; i < sourceDataSchema.Rows.Count; i++)
				{
					System.Data.DataRow sourceRow = sourceDataSchema.Rows[i];

					if (i < this.sourceColumns.Count)
					{
						SourceColumnInfo sourceColumn = this.sourceColumns[i];

						sourceColumn.Caption = sourceRow.Field<string>(System.Data.Common.SchemaTableColumn.ColumnName);
						sourceColumn.Name = sourceRow.Field<string>(System.Data.Common.SchemaTableColumn.ColumnName);

						// The Boolean option is split on ';', and only a result of exactly two
						// parts is used. For example, "Yes;No" gives "Yes" and "No", while "Y" or
						// "a;b;c" leaves both values unchanged.
						string[] ss = dataImportOptions.Boolean.Split(';');
						if (ss.Length == 2)
						{
							sourceColumn.BooleanTrue = ss[0];
							sourceColumn.BooleanFalse = ss[1];
						}

					}
					else
					{
						this.sourceColumns.Add(this.NewSourceColumn(dataImportOptions, textImportOptions, sourceRow));
					}
				}
			}
			else
			{
				// Outside template mode, everything is discarded and one new entry is built per
				// schema row, in row order.
				this.Clear();
				foreach (System.Data.DataRow sourceRow in sourceDataSchema.Rows)
				{
					this.sourceColumns.Add(this.NewSourceColumn(dataImportOptions, textImportOptions, sourceRow));
				}
			}
		}

		internal void Fill()
		{
			this.Clear();

			// Rebuilds the list from the mapping's own SourceColumn values, in mapping order.
			foreach (ColumnMapping columnMap in this.import.ColumnMap)
			{
				this.sourceColumns.Add(columnMap.SourceColumn);
			}
		}

		internal void Clear()
		{
			this.sourceColumns.Clear();
		}

		public object Clone()
		{
			SourceColumnCollection result = new SourceColumnCollection(this.import);

			for (int i = 0; i < this.sourceColumns.Count; i++)
				result.sourceColumns.Add((SourceColumnInfo)this.sourceColumns[i].Clone());

			return result;
		}


		// IEnumerable<SourceColumnInfo>

		public IEnumerator<SourceColumnInfo> GetEnumerator()
		{
			return this.sourceColumns.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.sourceColumns.GetEnumerator();
		}

		/// <summary>
		/// Caption and Name both start as the schema's ColumnName, and the null marker and
		/// separators come from the shared import options.
		/// </summary>
		private SourceColumnInfo NewSourceColumn(DataImportOptions dataImportOptions, TextImportOptions textImportOptions, System.Data.DataRow sourceRow)
		{
			SourceColumnInfo result = new SourceColumnInfo()
			{
				Caption = sourceRow.Field<string>(System.Data.Common.SchemaTableColumn.ColumnName),
				Name = sourceRow.Field<string>(System.Data.Common.SchemaTableColumn.ColumnName),
				NullValue = dataImportOptions.NullValue,
				DecimalSeparator = dataImportOptions.DecimalSeparator,
				ThousandSeparator = dataImportOptions.ThousandSeparator
			};

			string[] S = dataImportOptions.Boolean.Split(';');
			if (S.Length == 2)
			{
				result.BooleanTrue = S[0];
				result.BooleanFalse = S[1];
			}


			// Quotes are set only for text imports whose new column has no left quote yet. Both
			// sides get the same quote character, rendered with invariant culture.
			if ((object)textImportOptions != null && string.IsNullOrEmpty(result.LeftQuoteString))
			{
				System.ComponentModel.CharConverter converter = new System.ComponentModel.CharConverter();

				result.LeftQuoteString = result.RightQuoteString = converter.ConvertToInvariantString(textImportOptions.QuoteChar);
			}

			return result;
		}
		#endregion
	}
}
