/*
 * Infers an OLE DB type for each column of a spreadsheet-style reader by scanning all its rows.
 * ReadColumnTypes first reads one cell format per column from the schema table. For each row,
 * InferRowTypes asks InferValueType for a type per cell and seeds it with the type the column had
 * in the previous result. ColumnTypeInferrer then merges that row's result into the running list.
 * A cell format is either a CellFormatType, looked up in the static formatTypes table, or a format
 * string, parsed by GetTypeFromFormat. After the scan, untyped columns fall back to text, and the
 * size or precision of text, binary and double columns is adjusted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Text.RegularExpressions;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell;

namespace DataImportWizards
{
	internal static class OleDbTypeMapper
	{
		/// <summary>
		/// Fixed map from the enumerated cell formats to a column type. GetTypeForFormat returns
		/// null for any format not listed, which leaves the choice to the cell's value.
		/// </summary>
		static OleDbTypeMapper()
		{
			OleDbTypeMapper.formatTypes = new Dictionary<CellFormatType, OleDbType>
			{
				{
					CellFormatType.Text,
					OleDbType.VarChar
				},
				{
					CellFormatType.Integer,
					OleDbType.Integer
				},
				{
					CellFormatType.Percent,
					OleDbType.Integer
				},
				{
					CellFormatType.Number,
					OleDbType.Double
				},
				{
					CellFormatType.NumberThousands,
					OleDbType.Double
				},
				{
					CellFormatType.NumberThousandsDecimal,
					OleDbType.Double
				},
				{
					CellFormatType.PercentDecimal,
					OleDbType.Double
				},
				{
					CellFormatType.Currency,
					OleDbType.Currency
				},
				{
					CellFormatType.CurrencyRed,
					OleDbType.Currency
				},
				{
					CellFormatType.CurrencyDecimal,
					OleDbType.Currency
				},
				{
					CellFormatType.CurrencyDecimalRed,
					OleDbType.Currency
				},
				{
					CellFormatType.Accounting,
					OleDbType.Currency
				},
				{
					CellFormatType.AccountingCurrency,
					OleDbType.Currency
				},
				{
					CellFormatType.AccountingDecimal,
					OleDbType.Currency
				},
				{
					CellFormatType.AccountingCurrencyDecimal,
					OleDbType.Currency
				},
				{
					CellFormatType.AccountingNumber,
					OleDbType.Double
				},
				{
					CellFormatType.AccountingNumberRed,
					OleDbType.Double
				},
				{
					CellFormatType.AccountingNumberDecimal,
					OleDbType.Double
				},
				{
					CellFormatType.AccountingNumberDecimalRed,
					OleDbType.Double
				},
				{
					CellFormatType.Scientific,
					OleDbType.Double
				},
				{
					CellFormatType.ScientificEngineering,
					OleDbType.Double
				},
				{
					CellFormatType.Fraction,
					OleDbType.Double
				},
				{
					CellFormatType.FractionTwoDigits,
					OleDbType.Double
				},
				{
					CellFormatType.TimeAmPm,
					OleDbType.DBTime
				},
				{
					CellFormatType.TimeSecondsAmPm,
					OleDbType.DBTime
				},
				{
					CellFormatType.Time,
					OleDbType.DBTime
				},
				{
					CellFormatType.TimeSeconds,
					OleDbType.DBTime
				},
				{
					CellFormatType.MinutesSeconds,
					OleDbType.DBTime
				},
				{
					CellFormatType.ElapsedTime,
					OleDbType.DBTime
				},
				{
					CellFormatType.MinutesSecondsTenths,
					OleDbType.DBTime
				},
				{
					CellFormatType.DateTime,
					OleDbType.Date
				},
				{
					CellFormatType.ShortDate,
					OleDbType.DBDate
				},
				{
					CellFormatType.DayMonthYear,
					OleDbType.DBDate
				},
				{
					CellFormatType.DayMonth,
					OleDbType.DBDate
				},
				{
					CellFormatType.MonthYear,
					OleDbType.DBDate
				}
			};
		}

		/// <summary>
		/// Returns null when the reader yields no rows. The loop consumes the reader with Read, so
		/// it must still be before its first row when this is called.
		/// </summary>
		internal static List<ColumnTypeInfo> ReadColumnTypes(IDataReader reader, List<SourceColumnInfo> columns, Encoding encoding)
		{
			// Any of these four encodings makes text columns use the wide VarWChar type; every
			// other encoding keeps VarChar.
			bool isUnicode = encoding == Encoding.BigEndianUnicode || encoding == Encoding.Unicode || encoding == Encoding.UTF32 || encoding == Encoding.UTF8;
			List<ColumnTypeInfo> list = null;
			object[] formats = OleDbTypeMapper.GetCellFormats(reader);
			object[] values = new object[formats.Length];
			// The schema must have exactly one entry per source column, because columns[i] is
			// indexed in step with values[i].
			if (values.Length != columns.Count)
			{
				throw new MessageException(DataExportImportSR.ErrorCannotAutoMapColumns);
			}
			while (reader.Read())
			{
				reader.GetValues(values);
				// list is null before the first row. Each row is inferred against the previous
				// result, and the new row's list then becomes the running one.
				List<ColumnTypeInfo> rowTypes = OleDbTypeMapper.InferRowTypes(formats, values, list, columns);
				if (list != null)
				{
					ColumnTypeInferrer.MergeColumns(ref list, rowTypes);
				}
				list = rowTypes;
			}
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					ColumnTypeInfo columnType = list[i];
					// A null entry means no type was inferred for the column. It falls back to
					// text 255 characters wide, using the wide type when the encoding is Unicode.
					if (columnType == null)
					{
						ColumnTypeInfo defaultType = new ColumnTypeInfo();
						defaultType.SetDataType(isUnicode ? OleDbType.VarWChar : OleDbType.VarChar);
						defaultType.SetSize(255);
						list[i] = defaultType;
					}
					else if (columnType.GetDataType() == OleDbType.VarChar)
					{
						if (isUnicode)
						{
							columnType.SetDataType(OleDbType.VarWChar);
						}
						// Adds 10 characters of headroom, then rounds up to the next multiple of
						// 50. A longest value of 37 becomes 47 and then 50. A value of 40 becomes
						// 50 and then 100, because an exact multiple still gains a full 50.
						columnType.SetSize(columnType.GetSize() + 10);
						columnType.SetSize(columnType.GetSize() + (50 - columnType.GetSize() % 50));
					}
					else if (columnType.GetDataType() == OleDbType.VarBinary)
					{
						// Binary columns get size 0 instead of the text length of the last value
						// seen.
						columnType.SetSize(0);
					}
					else if (columnType.GetDataType() == OleDbType.Double)
					{
						// Every double column gets the same precision 10 and scale 3, whatever
						// data was seen.
						columnType.SetPrecision(10);
						columnType.SetScale(3);
					}
				}
			}
			return list;
		}

		private static object[] GetCellFormats(IDataReader reader)
		{
			// Takes the ExcelCellFormat column of each schema row, one row per result column. An
			// entry may be a CellFormatType or a format string, and InferValueType handles each
			// kind separately.
			DataTable schemaTable = reader.GetSchemaTable();
			object[] array = new object[schemaTable.Rows.Count];
			for (int i = 0; i < schemaTable.Rows.Count; i++)
			{
				array[i] = schemaTable.Rows[i][ExcelFileReader.ExcelCellFormat];
			}
			return array;
		}

		private static OleDbType GetTypeFromFormat(string format, SourceColumnInfo column)
		{
			// Matches hex digits that follow a dash inside a [$...] tag, as in [$€-407]#,##0. Such
			// a format is treated as currency.
			if (new Regex("(?<=\\[\\$[^\\]]+-)[A-F0-9]+(?=\\])", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase).Match(format).Success)
			{
				return OleDbType.Currency;
			}
			// Anchored at the start: an optional run of # and thousand separators, optional zeros,
			// the decimal separator, then at least one zero. With "," and "." as separators,
			// "#,##0.00" matches and gives Double.
			if (new Regex(string.Format("^([#{0}]+)?(0+)?{1}0+", Regex.Escape(column.ThousandSeparator), Regex.Escape(column.DecimalSeparator)), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase).Match(format).Success)
			{
				return OleDbType.Double;
			}
			// The same prefix without a decimal part, so "#,##0" or "0" gives Integer. A format
			// that matches none of the three patterns gives Double.
			if (new Regex(string.Format("^([#{0}]+)?0+", Regex.Escape(column.ThousandSeparator)), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase).Match(format).Success)
			{
				return OleDbType.Integer;
			}
			return OleDbType.Double;
		}

		/// <summary>
		/// Returns null for a format that is not in the table.
		/// </summary>
		private static OleDbType? GetTypeForFormat(CellFormatType format)
		{
			if (OleDbTypeMapper.formatTypes.ContainsKey(format))
			{
				return new OleDbType?(OleDbTypeMapper.formatTypes[format]);
			}
			return null;
		}

		/// <summary>
		/// Returns one entry per value, with null where no type was inferred. If CanBeType rejects
		/// a cell's type against the column's previous type, the cell is stored as VarChar. Size is
		/// the length of the value's string form, or 0 for null.
		/// </summary>
		private static List<ColumnTypeInfo> InferRowTypes(object[] formats, object[] values, IList<ColumnTypeInfo> previousTypes, List<SourceColumnInfo> columns)
		{
			List<ColumnTypeInfo> list = new List<ColumnTypeInfo>(values.Length);
			for (int i = 0; i < values.Length; i++)
			{
				OleDbType? previousType;
				if (previousTypes == null || previousTypes[i] == null)
				{
					previousType = null;
				}
				else
				{
					previousType = new OleDbType?(previousTypes[i].GetDataType());
				}
				OleDbType? valueType = OleDbTypeMapper.InferValueType(previousType, values[i], formats[i], columns[i]);
				if (valueType != null)
				{
					ColumnTypeInfo columnType = new ColumnTypeInfo();
					columnType.SetDataType(ColumnTypeInferrer.CanBeType(valueType.Value, previousType) ? valueType.Value : OleDbType.VarChar);
					columnType.SetSize((values[i] == null) ? 0 : values[i].ToString().Length);
					list.Add(columnType);
				}
				else
				{
					list.Add(null);
				}
			}
			return list;
		}

		/// <summary>
		/// Picks a type from the cell value's CLR type and consults the format only for strings,
		/// doubles and dates. The result is then widened against the previous type.
		/// </summary>
		private static OleDbType? InferValueType(OleDbType? previousType, object value, object format, SourceColumnInfo column)
		{
			string text = string.Empty;
			if (format is CellFormatType)
			{
				// An enumerated format seeds the previous type only while the column has none, and
				// that seed then takes part in the final widening.
				if (previousType == null)
				{
					previousType = OleDbTypeMapper.GetTypeForFormat((CellFormatType)format);
				}
			}
			else if (format is string)
			{
				text = (string)format;
			}
			OleDbType? result;
			if (value is string)
			{
				// Only unformatted or GENERAL cells have their text inferred. A string under any
				// other format is taken as VarChar.
				if (string.IsNullOrEmpty(text) || text.Equals("GENERAL", StringComparison.InvariantCultureIgnoreCase))
				{
					ColumnTypeInfo columnType = ColumnTypeInferrer.InferCellType((string)value, previousType, column);
					// A null result leaves the column untyped for this row.
					result = ((columnType != null) ? new OleDbType?(columnType.GetDataType()) : null);
				}
				else
				{
					result = new OleDbType?(OleDbType.VarChar);
				}
			}
			else if (value is double)
			{
				if (string.IsNullOrEmpty(text) || text.Equals("GENERAL", StringComparison.InvariantCultureIgnoreCase))
				{
					ColumnTypeInfo columnType = ColumnTypeInferrer.InferNumber((double)value, previousType, column);
					result = ((columnType == null) ? new OleDbType?(OleDbType.Double) : new OleDbType?(columnType.GetDataType()));
				}
				else
				{
					// For an explicitly formatted number, the type comes from the format string
					// rather than from the value.
					result = new OleDbType?(OleDbTypeMapper.GetTypeFromFormat(text, column));
				}
			}
			else if (value is TimeSpan)
			{
				result = new OleDbType?(OleDbType.DBTime);
			}
			else if (value is DateTime)
			{
				DateTime dateTime = (DateTime)value;
				// A value counts as a date only when it has an explicit format, no time part, and
				// the format lacks the culture's time separator. With ":" as the separator,
				// midnight under dd.MM.yyyy gives DBDate, while the same value under dd.MM.yyyy
				// HH:mm gives Date.
				if ((!string.IsNullOrEmpty(text) && dateTime.TimeOfDay.Ticks <= 0L) && !text.Contains(column.CultureInfo.DateTimeFormat.TimeSeparator))
				{
					result = new OleDbType?(OleDbType.DBDate);
				}
				else
				{
					result = new OleDbType?(OleDbType.Date);
				}
			}
			else if (value is int)
			{
				result = new OleDbType?(OleDbType.Integer);
			}
			else if (value is bool)
			{
				result = new OleDbType?(OleDbType.Boolean);
			}
			else if (value is char)
			{
				result = new OleDbType?(OleDbType.Char);
			}
			else if (value is decimal)
			{
				result = new OleDbType?(OleDbType.Double);
			}
			else if (value is float)
			{
				result = new OleDbType?(OleDbType.Single);
			}
			else if (value is byte[])
			{
				result = new OleDbType?(OleDbType.Binary);
			}
			else if (value is Guid)
			{
				result = new OleDbType?(OleDbType.Guid);
			}
			else
			{
				// Any other value, including null and DBNull, becomes VarChar.
				result = new OleDbType?(OleDbType.VarChar);
			}
			// Whenever the column has a type so far, that type and this cell's type are combined
			// through WidenType before returning.
			if (previousType != null && result != null)
			{
				result = new OleDbType?(ColumnTypeInferrer.WidenType(previousType.Value, result.Value));
			}
			return result;
		}

		private static Dictionary<CellFormatType, OleDbType> formatTypes;
	}
}
