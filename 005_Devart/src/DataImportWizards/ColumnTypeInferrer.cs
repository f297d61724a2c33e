/*
 * Infers an OLE DB column type for each source column by sampling text rows from a data reader.
 * InferCellType classifies each cell, and CanBeType uses the column's type so far to limit which
 * types are tried. MergeColumns then folds each row into the running result: it widens differing
 * types along the ConvertibleTypes table or falls back to VarChar, and keeps the larger size,
 * precision or scale. Sampling stops at the end of the reader or once the sampled characters reach
 * MaxSampleLength. Columns left untyped then get defaults, and text sizes are padded.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Common.Utils;

using Wintellect.PowerCollections;

#endregion Using Directives

namespace DataImportWizards
{
	internal static class ColumnTypeInferrer
	{
		/// <summary>
		/// Character budget for sampling, set to 1048576 (1024 × 1024); reading stops after the
		/// first row that brings the running total to this value or past it.
		/// </summary>
		private static int MaxSampleLength;

		static ColumnTypeInferrer()
		{
			ColumnTypeInferrer.MaxSampleLength = 1048576;
			ColumnTypeInferrer.ConvertibleTypes = new MultiDictionary<OleDbType, OleDbType>(false);
			// Every listed type may fall back to VarChar, and VarChar has no entries of its own.
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.Integer, OleDbType.VarChar);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.Double, OleDbType.VarChar);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.Currency, OleDbType.VarChar);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.Boolean, OleDbType.VarChar);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.VarBinary, OleDbType.VarChar);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.Date, OleDbType.VarChar);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.DBTime, OleDbType.VarChar);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.DBDate, OleDbType.VarChar);

			// These widenings run one way only: Integer may become Double, but Double never turns
			// back into Integer.
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.Integer, OleDbType.Double);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.Integer, OleDbType.Currency);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.Integer, OleDbType.DBTime);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.Double, OleDbType.Currency);
			ColumnTypeInferrer.ConvertibleTypes.Add(OleDbType.DBDate, OleDbType.Date);
		}

		/// <summary>
		/// Each value is cast to string, so the reader must return strings or nulls. The result is
		/// null when the reader has no rows.
		/// </summary>
		internal static List<ColumnTypeInfo> InferColumns(IDataReader reader, List<SourceColumnInfo> columns, Encoding encoding)
		{
			// Only these four encoding instances count as Unicode; the choice decides between
			// VarWChar and VarChar for text columns.
			bool isUnicode = encoding == Encoding.BigEndianUnicode || encoding == Encoding.Unicode || encoding == Encoding.UTF32 || encoding == Encoding.UTF8;
			// The schema table has one row per reader column. This count must match columns,
			// because InferRow reads values and columns by the same index.
			object[] values = new object[reader.GetSchemaTable().Rows.Count];
			if (values.Length != columns.Count)
			{
				throw new MessageException(DataExportImportSR.ErrorCannotAutoMapColumns);
			}
			int totalLength = 0;
			List<ColumnTypeInfo> result = null;
			while (reader.Read())
			{
				reader.GetValues(values);
				object[] array = values;
				for (int j = 0; j < array.Length; j++)
				{
					string value = (string)array[j];
					if (!string.IsNullOrEmpty(value))
					{
						totalLength += value.Length;
					}
				}
				// The previous result limits what each cell may become, so a column that has left
				// Integer is not classified as Integer again.
				List<ColumnTypeInfo> rowTypes = InferRow(values, result, columns);
				if (result != null)
				{
					// MergeColumns rewrites rowTypes in place, so assigning it to result carries
					// the merged types forward.
					ColumnTypeInferrer.MergeColumns(ref result, rowTypes);
				}
				result = rowTypes;
				if (totalLength >= MaxSampleLength)
				{
					break;
				}
			}
			if (result != null)
			{
				for (int index = 0; index < result.Count; index++)
				{
					ColumnTypeInfo columnType = result[index];
					// A column that was null or empty in every sampled row becomes 255-character
					// text.
					if (columnType == null)
					{
						ColumnTypeInfo defaultType = new ColumnTypeInfo();
						defaultType.SetDataType(isUnicode ? OleDbType.VarWChar : OleDbType.VarChar);
						defaultType.SetSize(255);
						result[index] = defaultType;
					}
					else if (columnType.GetDataType() == OleDbType.VarChar)
					{
						if (isUnicode)
						{
							columnType.SetDataType(OleDbType.VarWChar);
						}
						// Text size gets 10 characters of headroom and is rounded up to the next
						// multiple of 50: 37 becomes 47, then 50, while 40 becomes 50, then 100.
						columnType.SetSize(columnType.GetSize() + 10);
						columnType.SetSize(columnType.GetSize() + (50 - columnType.GetSize() % 50));
					}
					else if (columnType.GetDataType() == OleDbType.VarBinary)
					{
						columnType.SetSize(0);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns targetType when it equals sourceType or the table lists it for sourceType,
		/// otherwise VarChar: (Integer, Double) gives Double and (Double, Integer) gives VarChar.
		/// </summary>
		internal static OleDbType WidenType(OleDbType sourceType, OleDbType targetType)
		{
			if (sourceType != targetType && !ColumnTypeInferrer.ConvertibleTypes[sourceType].Contains(targetType))
			{
				return OleDbType.VarChar;
			}
			return targetType;
		}

		/// <summary>
		/// Merges into current index by index, and previous needs at least as many entries as
		/// current. A null in current takes the previous object, and a null in previous leaves the
		/// current object as it is.
		/// </summary>
		internal static void MergeColumns(ref List<ColumnTypeInfo> previous, List<ColumnTypeInfo> current)
		{
			for (int index = 0; index < current.Count; index++)
			{
				ColumnTypeInfo previousType = previous[index];
				ColumnTypeInfo currentType = current[index];
				if (currentType == null)
				{
					current[index] = currentType = previousType;
				}
				else if (previousType == null)
				{
					previousType = currentType;
				}
				// Reference comparison: an object reused from the previous row needs no merging.
				if (previousType != currentType)
				{
					if (previousType.GetDataType() != currentType.GetDataType())
					{
						// Only the forward direction is checked, so previous Double with current
						// Integer turns into VarChar. The switch below then takes the text branch.
						if (!ColumnTypeInferrer.ConvertibleTypes[previousType.GetDataType()].Contains(currentType.GetDataType()))
						{
							currentType.SetDataType(OleDbType.VarChar);
						}
						switch (currentType.GetDataType())
						{
							case OleDbType.Currency:
							case OleDbType.Integer:
							case OleDbType.Double:
								currentType.SetPrecision(Math.Max(previousType.GetPrecision(), currentType.GetPrecision()));
								currentType.SetScale(Math.Max(previousType.GetScale(), currentType.GetScale()));
								currentType.SetSize(Math.Max(previousType.GetSize(), currentType.GetSize()));
								break;
							case OleDbType.Date:
							case OleDbType.DBDate:
							case OleDbType.DBTime:
							case OleDbType.VarChar:
							case OleDbType.VarBinary:
								currentType.SetPrecision(0);
								currentType.SetScale(0);
								currentType.SetSize(Math.Max(previousType.GetSize(), currentType.GetSize()));
								break;
							default:
								throw new NotImplementedException(currentType.GetDataType().ToString());
						}
					}
					else
					{
						// For matching numeric types precision and scale take the larger value;
						// for the other listed types size does.
						switch (currentType.GetDataType())
						{
							case OleDbType.Currency:
							case OleDbType.Integer:
							case OleDbType.Double:
								currentType.SetPrecision(Math.Max(previousType.GetPrecision(), currentType.GetPrecision()));
								currentType.SetScale(Math.Max(previousType.GetScale(), currentType.GetScale()));
								break;
							case OleDbType.Boolean:
							case OleDbType.DBDate:
							case OleDbType.Date:
							case OleDbType.DBTime:
							case OleDbType.VarChar:
							case OleDbType.VarBinary:
								currentType.SetSize(Math.Max(previousType.GetSize(), currentType.GetSize()));
								break;
							default:
								throw new NotImplementedException(currentType.GetDataType().ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Classifies a value that is already numeric. A whole number that int.TryParse accepts in
		/// the column culture becomes Integer; otherwise it is Double if that is allowed, else
		/// null. 3e9 is whole but too large for int, so it becomes Double with size 10 from
		/// "3000000000".
		/// </summary>
		internal static ColumnTypeInfo InferNumber(double value, OleDbType? currentType, SourceColumnInfo column)
		{
			if (CanBeType(OleDbType.Integer, currentType) && value % 1 == 0)
			{
				string text = value.ToString();
				int parsed;
				if (int.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, column.CultureInfo, out parsed))
				{
					ColumnTypeInfo integerType = new ColumnTypeInfo();
					integerType.SetDataType(OleDbType.Integer);
					integerType.SetSize(text.Length);
					return integerType;
				}
			}
			if (CanBeType(OleDbType.Double, currentType))
			{
				ColumnTypeInfo doubleType = new ColumnTypeInfo();
				doubleType.SetDataType(OleDbType.Double);
				doubleType.SetSize(value.ToString().Length);
				return doubleType;
			}
			return null;
		}

		/// <summary>
		/// || stops at the first true operand, so the table lookup runs only when currentType has a
		/// value. CanBeType(Double, Integer) is true and CanBeType(Integer, Double) is false.
		/// </summary>
		internal static bool CanBeType(OleDbType type, OleDbType? currentType)
		{
			return currentType == null || type == currentType.GetValueOrDefault() & currentType != null || ColumnTypeInferrer.ConvertibleTypes[currentType.Value].Contains(type);
		}

		/// <summary>
		/// Tries types in a fixed order, and the first match wins; size is the length of the value
		/// in characters.
		/// </summary>
		internal static ColumnTypeInfo InferCellType(string value, OleDbType? oleDbType, SourceColumnInfo destinationTypeSourceColumnInfo)
		{
			// Null or empty means no evidence, so the merge keeps the column's earlier type.
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}
			if (string.IsNullOrWhiteSpace(value))
			{
				ColumnTypeInfo sqlType = new ColumnTypeInfo();
				sqlType.SetDataType(OleDbType.VarChar);
				sqlType.SetSize(value.Length);
				return sqlType;
			}
			// Quotes are removed before the null-marker test and all type tests, so sizes use the
			// unquoted length.
			if (IsQuoted(value, destinationTypeSourceColumnInfo))
			{
				value = Unquote(value, destinationTypeSourceColumnInfo);
			}
			if (string.Compare(value, destinationTypeSourceColumnInfo.NullValue, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return null;
			}
			// Integer is tested before Double, so "42" becomes Integer rather than Double.
			if (CanBeType(OleDbType.Integer, oleDbType) && IsInteger(value, destinationTypeSourceColumnInfo))
			{
				ColumnTypeInfo sqlType2 = new ColumnTypeInfo();
				sqlType2.SetDataType(OleDbType.Integer);
				sqlType2.SetSize(value.Length);
				return sqlType2;
			}
			if (CanBeType(OleDbType.Double, oleDbType) && IsDouble(value, destinationTypeSourceColumnInfo))
			{
				ColumnTypeInfo sqlType3 = new ColumnTypeInfo();
				sqlType3.SetDataType(OleDbType.Double);
				sqlType3.SetSize(value.Length);
				return sqlType3;
			}
			// Time tests also run when the column is already a date type, where CanBeType refuses
			// DBTime. A value that looks like a time there becomes text, so the merge turns the
			// column into VarChar.
			if (CanBeType(OleDbType.DBTime, oleDbType) || IsOneOf(OleDbType.Date, OleDbType.DBDate, oleDbType))
			{
				if (IsTime(value, destinationTypeSourceColumnInfo))
				{
					if (IsOneOf(OleDbType.Date, OleDbType.DBDate, oleDbType))
					{
						ColumnTypeInfo textType = new ColumnTypeInfo();
						textType.SetDataType(OleDbType.VarChar);
						textType.SetSize(value.Length);
						return textType;
					}
					ColumnTypeInfo sqlType4 = new ColumnTypeInfo();
					sqlType4.SetDataType(OleDbType.DBTime);
					sqlType4.SetSize(value.Length);
					return sqlType4;
				}
			}
			DateTime dateTime;
			if (CanBeType(OleDbType.DBDate, oleDbType) && TryParseDateTime(value, destinationTypeSourceColumnInfo, out dateTime))
			{
				// A date with zero time of day and no culture time separator in the text is
				// DBDate; anything else is Date.
				if (dateTime.TimeOfDay.Ticks == 0L && !value.Contains(destinationTypeSourceColumnInfo.CultureInfo.DateTimeFormat.TimeSeparator))
				{
					ColumnTypeInfo sqlType5 = new ColumnTypeInfo();
					sqlType5.SetDataType(OleDbType.DBDate);
					sqlType5.SetSize(value.Length);
					return sqlType5;
				}
				ColumnTypeInfo sqlType6 = new ColumnTypeInfo();
				sqlType6.SetDataType(OleDbType.Date);
				sqlType6.SetSize(value.Length);
				return sqlType6;
			}
			// Reached when DBDate is refused but Date is allowed, which means the column is
			// already Date.
			if (CanBeType(OleDbType.Date, oleDbType) && IsDateTime(value, destinationTypeSourceColumnInfo))
			{
				ColumnTypeInfo sqlType7 = new ColumnTypeInfo();
				sqlType7.SetDataType(OleDbType.Date);
				sqlType7.SetSize(value.Length);
				return sqlType7;
			}
			// Currency needs the culture's currency symbol in the text, unless the column is
			// already Currency.
			if (CanBeType(OleDbType.Currency, oleDbType) && IsCurrency(value, destinationTypeSourceColumnInfo, oleDbType))
			{
				ColumnTypeInfo sqlType8 = new ColumnTypeInfo();
				sqlType8.SetDataType(OleDbType.Currency);
				sqlType8.SetSize(value.Length);
				return sqlType8;
			}
			if (CanBeType(OleDbType.Boolean, oleDbType) && IsBoolean(value, destinationTypeSourceColumnInfo))
			{
				ColumnTypeInfo sqlType9 = new ColumnTypeInfo();
				sqlType9.SetDataType(OleDbType.Boolean);
				sqlType9.SetSize(value.Length);
				return sqlType9;
			}
			if (CanBeType(OleDbType.VarBinary, oleDbType) && MiscUtils.IsHex(value))
			{
				ColumnTypeInfo sqlType10 = new ColumnTypeInfo();
				sqlType10.SetDataType(OleDbType.VarBinary);
				// Size is two characters less, halved: a 10-character value gives 4.
				sqlType10.SetSize((value.Length - 2) / 2);
				return sqlType10;
			}
			ColumnTypeInfo sqlType11 = new ColumnTypeInfo();
			sqlType11.SetDataType(OleDbType.VarChar);
			sqlType11.SetSize(value.Length);
			return sqlType11;
		}

		/// <summary>
		/// Builds one ColumnTypeInfo, or null, per value. The previous row's merged types limit
		/// each cell, and values, previousTypes and columns share an index.
		/// </summary>
		private static List<ColumnTypeInfo> InferRow(object[] values, IList<ColumnTypeInfo> previousTypes, List<SourceColumnInfo> columns)
		{
			List<ColumnTypeInfo> list = new List<ColumnTypeInfo>(values.Length);
			if (previousTypes == null)
			{
				int i;
				for (i = 0; i < values.Length; i++)
				{
					list.Add(InferCellType((string)values[i], null, columns[i]));
				}
			}
			else
			{
				for (int i = 0; i < values.Length; i++)
				{
					ColumnTypeInfo previousType = previousTypes[i];
					list.Add(InferCellType((string)values[i], (previousType != null) ? new OleDbType?(previousType.GetDataType()) : null, columns[i]));
				}
			}
			return list;
		}

		private static string Unquote(string value, SourceColumnInfo column)
		{
			// Cuts off both quote strings by length. Math.Max keeps the count from going negative
			// when the quotes overlap, so a lone quote character gives "".
			return value.Substring(column.LeftQuoteString.Length, Math.Max(value.Length - column.LeftQuoteString.Length - column.RightQuoteString.Length, 0));
		}

		private static bool IsQuoted(string value, SourceColumnInfo column)
		{
			// Both quote strings must be non-empty.
			return !string.IsNullOrEmpty(column.LeftQuoteString) && !string.IsNullOrEmpty(column.RightQuoteString) && value.StartsWith(column.LeftQuoteString) && value.EndsWith(column.RightQuoteString);
		}

		private static bool IsBoolean(string value, SourceColumnInfo column)
		{
			// Compares ignoring case with the current culture, not the column culture.
			return string.Compare(value, column.BooleanTrue, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(value, column.BooleanFalse, StringComparison.CurrentCultureIgnoreCase) == 0;
		}

		private static bool IsCurrency(string value, SourceColumnInfo column, OleDbType? currentType)
		{
			double num;
			return ((currentType != null && currentType.GetValueOrDefault() == OleDbType.Currency) || value.Contains(column.CultureInfo.NumberFormat.CurrencySymbol)) && double.TryParse(value, NumberStyles.Currency, column.CultureInfo, out num);
		}

		private static bool IsInteger(string value, SourceColumnInfo column)
		{
			string pattern = "^[+-]?[0-9]+$";
			if (!string.IsNullOrEmpty(column.CultureInfo.NumberFormat.NumberGroupSeparator))
			{
				// The group separator may appear only between groups of three digits.
				pattern = "^[+-]?([0-9]+|[0-9]{1,3}(" + Regex.Escape(column.CultureInfo.NumberFormat.NumberGroupSeparator) + "[0-9]{3})+)$";
			}
			int num;
			// int.TryParse also rejects values beyond Int32, so "3000000000" passes the pattern
			// but is not an integer.
			return Regex.IsMatch(value, pattern) && int.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, column.CultureInfo, out num);
		}

		private static bool IsDouble(string value, SourceColumnInfo column)
		{
			double num;
			// The pattern is not anchored, so any text containing a digit passes it, and
			// double.TryParse in the column culture decides.
			return Regex.IsMatch(value, @"[-+]?[0-9]*\" + column.CultureInfo.NumberFormat.NumberDecimalSeparator + @"?[0-9]+([eE][-+]?[0-9]+)?") && double.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, column.CultureInfo, out num);
		}

		private static bool IsDateTime(string value, SourceColumnInfo column)
		{
			DateTime parsed;
			return ColumnTypeInferrer.TryParseDateTime(value, column, out parsed);
		}

		private static bool TryParseDateTime(string value, SourceColumnInfo column, out DateTime result)
		{
			// Tries the column's exact format in its culture, then the same format in the
			// invariant culture, then free parsing in both cultures. The exact attempts are
			// skipped when DateTimeFormat is empty.
			return (!string.IsNullOrEmpty(column.DateTimeFormat) && (DateTime.TryParseExact(value, column.GetValidatedDateTimeFormat(), column.CultureInfo, DateTimeStyles.None, out result) || DateTime.TryParseExact(value, column.GetValidatedDateTimeFormat(), CultureInfo.InvariantCulture, DateTimeStyles.None, out result))) || DateTime.TryParse(value, column.CultureInfo, DateTimeStyles.None, out result) || DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
		}

		private static bool IsTime(string value, SourceColumnInfo column)
		{
			TimeSpan timeSpan;
			// Follows the same order as TryParseDateTime, with TimeSpan parsing.
			return (!string.IsNullOrEmpty(column.DateTimeFormat) && (TimeSpan.TryParseExact(value, column.GetValidatedDateTimeFormat(), column.CultureInfo, TimeSpanStyles.None, out timeSpan) || TimeSpan.TryParseExact(value, column.GetValidatedDateTimeFormat(), CultureInfo.InvariantCulture, TimeSpanStyles.None, out timeSpan))) || TimeSpan.TryParse(value, column.CultureInfo, out timeSpan) || TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out timeSpan);
		}

		private static bool IsOneOf(OleDbType firstType, OleDbType secondType, OleDbType? currentType)
		{
			// True only when currentType has a value equal to either type.
			return currentType != null && (firstType == currentType.GetValueOrDefault() & currentType != null || secondType == currentType.GetValueOrDefault() & currentType != null);
		}

		/// <summary>
		/// Filled once in the static constructor; the methods here only read it.
		/// </summary>
		private static MultiDictionary<OleDbType, OleDbType> ConvertibleTypes;
	}
}
