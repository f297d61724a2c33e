/*
 * Infers a target OleDb type and size for each column of a text source by reading rows and testing
 * each value against a fixed order of candidate types. Each row is classified with the previous
 * row's types as hints, so a column's type can only stay the same or widen along the rules set up
 * in the static constructor. CorrectDetectedTypes then merges lengths, precision and scale into
 * the newer row's result. Reading stops once about one million characters have been sampled. After
 * that, string lengths are padded and columns that had no values get a default string type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Wintellect.PowerCollections;

namespace Devart.SytaTor
{
	internal static class TypeDetector
	{
		/// <summary>
		/// Maps a type already seen in a column to the types it may widen to. VarChar has no entry
		/// of its own, so a column that has become VarChar stays VarChar.
		/// </summary>
		private static MultiDictionary<OleDbType, OleDbType> typeCompatibilityRules;

		/// <summary>
		/// The sampling limit, counted in characters summed over all values read.
		/// </summary>
		private static int maximalAmountOfMappingData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static TypeDetector()
		{
			TypeDetector.maximalAmountOfMappingData = 1048576;
			// The false argument means the same pair is not stored twice.
			TypeDetector.typeCompatibilityRules = new MultiDictionary<OleDbType, OleDbType>(false);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.Integer, OleDbType.VarChar);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.Double, OleDbType.VarChar);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.Currency, OleDbType.VarChar);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.Boolean, OleDbType.VarChar);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.VarBinary, OleDbType.VarChar);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.Date, OleDbType.VarChar);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.DBTime, OleDbType.VarChar);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.DBDate, OleDbType.VarChar);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.Integer, OleDbType.Double);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.Integer, OleDbType.Currency);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.Integer, OleDbType.DBTime);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.Double, OleDbType.Currency);
			TypeDetector.typeCompatibilityRules.Add(OleDbType.DBDate, OleDbType.Date);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static List<DetectedTypeInfo> DetectDataTypes(IDataReader reader, List<SourceColumnInfo> columnInfo, Encoding encoding)
		{
			List<DetectedTypeInfo> detectedTypeInfos;
			long num = 0L;
			// If the source uses one of these Unicode encodings, string columns become VarWChar
			// instead of VarChar.
			bool flag = (encoding == Encoding.BigEndianUnicode || encoding == Encoding.Unicode || encoding == Encoding.UTF32 || encoding == Encoding.UTF8);
			object[] objArray = new object[reader.GetSchemaTable().Rows.Count];
			// Values and column settings are matched by index, so the schema must report exactly
			// one column per columnInfo entry.
			if ((int)objArray.Length != columnInfo.Count)
			{
				throw new MessageException(DataExportImportSR.ErrorCannotAutoMapColumns);
			}
			List<DetectedTypeInfo> detectedTypes = null;
			while (reader.Read())
			{
				reader.GetValues(objArray);
				for (int i = 0; i < (int)objArray.Length; i++)
				{
					// Each value is cast to string, so the reader must return strings or nulls.
					string str = (string)objArray[i];
					if (!string.IsNullOrEmpty(str))
					{
						num += (long)str.Length;
					}
				}
				// Detection takes the last row's types as hints. The merge then folds the old
				// lengths and precision into the new row's list, which becomes the running result.
				List<DetectedTypeInfo> rowTypes = TypeDetector.DetectTypes(objArray, detectedTypes, columnInfo);
				if (detectedTypes != null)
				{
					TypeDetector.CorrectDetectedTypes(ref detectedTypes, rowTypes);
				}
				detectedTypes = rowTypes;
				// The limit is checked after the row is processed, so the row that crosses it
				// still counts.
				if (num >= TypeDetector.maximalAmountOfMappingData)
				{
					break;
				}
			}
			if (detectedTypes != null)
			{
				for (int j = 0; j < detectedTypes.Count; j++)
				{
					DetectedTypeInfo item = detectedTypes[j];
					if (item == null)
					{
						// A column that never had a usable value (every value empty or equal to
						// NullValue) gets a 255-character string type.
						detectedTypes[j] = new DetectedTypeInfo()
						{
							DetectedType = (flag ? OleDbType.VarWChar : OleDbType.VarChar),
							Length = 255
						};
					}
					else if (item.DetectedType != OleDbType.VarChar)
					{
						if (item.DetectedType == OleDbType.VarBinary)
						{
							item.Length = 0;
						}
					}
					else
					{
						if (flag)
						{
							item.DetectedType = OleDbType.VarWChar;
						}
						// Adds 10 and then rounds up to the next multiple of 50, always adding at
						// least one step: 37 becomes 47 and then 50, while 40 becomes 50 and then
						// 100.
						item.Length += 10;
						item.Length = item.Length + (50 - item.Length % 50);
					}
				}
				detectedTypeInfos = detectedTypes;
			}
			else
			{
				// No rows were read.
				detectedTypeInfos = null;
			}
			return detectedTypeInfos;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static OleDbType CorrectDetectedTypes(OleDbType oldType, OleDbType newType)
		{
			OleDbType oleDbType;
			if (oldType != newType && !TypeDetector.typeCompatibilityRules[oldType].Contains(newType))
			{
				oleDbType = OleDbType.VarChar;
			}
			else
			{
				oleDbType = newType;
			}
			return oleDbType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CorrectDetectedTypes(ref List<DetectedTypeInfo> oldDetectedTypes, List<DetectedTypeInfo> newDetectedTypes)
		{
			int num = 0;
			while (num < newDetectedTypes.Count)
			{
				DetectedTypeInfo item = oldDetectedTypes[num];
				DetectedTypeInfo detectedTypeInfo = newDetectedTypes[num];
				if (detectedTypeInfo == null)
				{
					newDetectedTypes[num] = detectedTypeInfo = item;
				}
				else if (item == null)
				{
					item = detectedTypeInfo;
				}
				if ((object)item != (object)detectedTypeInfo)
				{
					if (item.DetectedType != detectedTypeInfo.DetectedType)
					{
						// A change that is not a listed widening, such as Double followed by
						// Integer, makes the column VarChar.
						if (!TypeDetector.typeCompatibilityRules[item.DetectedType].Contains(detectedTypeInfo.DetectedType))
						{
							detectedTypeInfo.DetectedType = OleDbType.VarChar;
						}
						// Boolean cannot reach this switch: no rule widens any type to Boolean, so
						// a Boolean that differs from the old type has already become VarChar
						// above.
						switch (detectedTypeInfo.DetectedType)
						{
							case OleDbType.Integer:
							case OleDbType.Double:
							case OleDbType.Currency:
							{
								detectedTypeInfo.Precision = Math.Max(item.Precision, detectedTypeInfo.Precision);
								detectedTypeInfo.Scale = Math.Max(item.Scale, detectedTypeInfo.Scale);
								detectedTypeInfo.Length = Math.Max(item.Length, detectedTypeInfo.Length);
								break;
							}
							case OleDbType.Date:
							case OleDbType.DBDate:
							case OleDbType.DBTime:
							case OleDbType.VarChar:
							case OleDbType.VarBinary:
							{
								// Non-numeric results drop precision and scale and keep the longer
								// length.
								detectedTypeInfo.Precision = 0;
								detectedTypeInfo.Scale = 0;
								detectedTypeInfo.Length = Math.Max(item.Length, detectedTypeInfo.Length);
								break;
							}
							default:
							{
								throw new NotImplementedException(detectedTypeInfo.DetectedType.ToString());
							}
						}
					}
					else
					{
						// When the type is unchanged, numeric columns keep the largest precision
						// and scale but do not merge length, while other columns keep the longer
						// length.
						switch (detectedTypeInfo.DetectedType)
						{
							case OleDbType.Integer:
							case OleDbType.Double:
							case OleDbType.Currency:
							{
								detectedTypeInfo.Precision = Math.Max(item.Precision, detectedTypeInfo.Precision);
								detectedTypeInfo.Scale = Math.Max(item.Scale, detectedTypeInfo.Scale);
								break;
							}
							case OleDbType.Date:
							case OleDbType.Boolean:
							case OleDbType.DBDate:
							case OleDbType.DBTime:
							case OleDbType.VarChar:
							case OleDbType.VarBinary:
							{
								detectedTypeInfo.Length = Math.Max(item.Length, detectedTypeInfo.Length);
								break;
							}
							default:
							{
								throw new NotImplementedException(detectedTypeInfo.DetectedType.ToString());
							}
						}
					}
				}
				num++;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DetectedTypeInfo DetectType(double value, OleDbType? detectedType, SourceColumnInfo columnInfo)
		{
			DetectedTypeInfo detectedTypeInfo;
			if (TypeDetector.CanBe(OleDbType.Integer, detectedType) && value % 1 == 0)
			{
				string str = value.ToString();
				int num = 0;
				if (int.TryParse(str, NumberStyles.Integer | NumberStyles.AllowThousands, columnInfo.CultureInfo, out num))
				{
					detectedTypeInfo = new DetectedTypeInfo()
					{
						DetectedType = OleDbType.Integer,
						Length = str.Length
					};
					return detectedTypeInfo;
				}
			}
			if (!TypeDetector.CanBe(OleDbType.Double, detectedType))
			{
				detectedTypeInfo = null;
			}
			else
			{
				detectedTypeInfo = new DetectedTypeInfo()
				{
					DetectedType = OleDbType.Double,
					Length = value.ToString().Length
				};
			}
			return detectedTypeInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool CanBe(OleDbType probableType, OleDbType? detectedType)
		{
			if (!detectedType.HasValue)
			{
				return true;
			}
			if (probableType == detectedType.Value)
			{
				return true;
			}
			return TypeDetector.typeCompatibilityRules[detectedType.Value].Contains(probableType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DetectedTypeInfo DetectType(string value, OleDbType? detectedType, SourceColumnInfo columnInfo)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}
			// Text made only of whitespace counts as a string of its own length.
			if (string.IsNullOrWhiteSpace(value))
			{
				return new DetectedTypeInfo()
				{
					DetectedType = OleDbType.VarChar,
					Length = value.Length
				};
			}
			if (TypeDetector.UseQuotes(value, columnInfo))
			{
				value = TypeDetector.UnquoteValue(value, columnInfo);
			}
			// A value equal to the configured null marker, ignoring case, is treated like an empty
			// cell.
			if (string.Compare(value, columnInfo.NullValue, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return null;
			}
			if (TypeDetector.CanBe(OleDbType.Integer, detectedType) && TypeDetector.CanBeInteger(value, columnInfo))
			{
				return new DetectedTypeInfo()
				{
					DetectedType = OleDbType.Integer,
					Length = value.Length
				};
			}
			if (TypeDetector.CanBe(OleDbType.Double, detectedType) && TypeDetector.CanBeDouble(value, columnInfo))
			{
				return new DetectedTypeInfo()
				{
					DetectedType = OleDbType.Double,
					Length = value.Length
				};
			}
			// Time checks also run when the hint is a date type, but then a time value yields
			// VarChar, because a date column cannot widen to a time.
			if (TypeDetector.CanBe(OleDbType.DBTime, detectedType) || TypeDetector.IsOneOf(OleDbType.Date, OleDbType.DBDate, detectedType))
			{
				if (TypeDetector.CanBeTime(value, columnInfo))
				{
					return (TypeDetector.IsOneOf(OleDbType.Date, OleDbType.DBDate, detectedType) ? new DetectedTypeInfo()
					{
						DetectedType = OleDbType.VarChar,
						Length = value.Length
					} : new DetectedTypeInfo()
					{
						DetectedType = OleDbType.DBTime,
						Length = value.Length
					});
				}
			}
			DateTime dateTime;
			if (TypeDetector.CanBe(OleDbType.DBDate, detectedType) && TypeDetector.CanBeDateTime(value, columnInfo, out dateTime))
			{
				// Gives DBDate only when the parsed time of day is zero and the text contains no
				// time separator; any other parsed value gives Date.
				return (dateTime.TimeOfDay.Ticks == 0L && !value.Contains(columnInfo.CultureInfo.DateTimeFormat.TimeSeparator) ? new DetectedTypeInfo()
				{
					DetectedType = OleDbType.DBDate,
					Length = value.Length
				} : new DetectedTypeInfo()
				{
					DetectedType = OleDbType.Date,
					Length = value.Length
				});
			}
			// This is reached when the hint is Date, since CanBe does not allow Date to become
			// DBDate.
			if (TypeDetector.CanBe(OleDbType.Date, detectedType) && TypeDetector.CanBeDateTime(value, columnInfo))
			{
				return new DetectedTypeInfo()
				{
					DetectedType = OleDbType.Date,
					Length = value.Length
				};
			}
			// Without a Currency hint, a value qualifies only if it contains the culture's
			// currency symbol.
			if (TypeDetector.CanBe(OleDbType.Currency, detectedType) && TypeDetector.CanBeCurrency(value, columnInfo, detectedType))
			{
				return new DetectedTypeInfo()
				{
					DetectedType = OleDbType.Currency,
					Length = value.Length
				};
			}
			if (TypeDetector.CanBe(OleDbType.Boolean, detectedType) && TypeDetector.CanBeBoolean(value, columnInfo))
			{
				return new DetectedTypeInfo()
				{
					DetectedType = OleDbType.Boolean,
					Length = value.Length
				};
			}
			// Length is a byte count that skips the first two characters and takes two characters
			// per byte, so a six-character value gives 2.
			if (TypeDetector.CanBe(OleDbType.VarBinary, detectedType) && MiscUtils.IsHex(value))
			{
				return new DetectedTypeInfo()
				{
					DetectedType = OleDbType.VarBinary,
					Length = (value.Length - 2) / 2
				};
			}
			return new DetectedTypeInfo()
			{
				DetectedType = OleDbType.VarChar,
				Length = value.Length
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static List<DetectedTypeInfo> DetectTypes(object[] values, IList<DetectedTypeInfo> oldDetectedTypes, List<SourceColumnInfo> columnInfo)
		{
			List<DetectedTypeInfo> detectedTypeInfos = new List<DetectedTypeInfo>(values.Length);
			if (oldDetectedTypes != null)
			{
				for (int i = 0; i < (int)values.Length; i++)
				{
					DetectedTypeInfo item = oldDetectedTypes[i];
					detectedTypeInfos.Add(TypeDetector.DetectType((string)values[i], (item != null ? new OleDbType?(item.DetectedType) : null), columnInfo[i]));
				}
			}
			else
			{
				OleDbType? nullable = null;
				for (int j = 0; j < (int)values.Length; j++)
				{
					detectedTypeInfos.Add(TypeDetector.DetectType((string)values[j], nullable, columnInfo[j]));
				}
			}
			return detectedTypeInfos;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string UnquoteValue(string value, SourceColumnInfo columnInfo)
		{
			// Math.Max keeps the length from going negative when the quotes overlap: a value that
			// is a single quote character, with both quote strings equal to it, becomes empty.
			return value.Substring(columnInfo.LeftQuoteString.Length, Math.Max(value.Length - columnInfo.LeftQuoteString.Length - columnInfo.RightQuoteString.Length, 0));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool UseQuotes(string value, SourceColumnInfo columnInfo)
		{
			// Quotes are stripped only when both quote strings are set and the value starts with
			// the left one and ends with the right one.
			return (string.IsNullOrEmpty(columnInfo.LeftQuoteString) || string.IsNullOrEmpty(columnInfo.RightQuoteString) || !value.StartsWith(columnInfo.LeftQuoteString) ? false : value.EndsWith(columnInfo.RightQuoteString));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CanBeBoolean(string value, SourceColumnInfo columnInfo)
		{
			bool flag;
			// Compares against the configured true and false texts using the current culture and
			// ignoring case.
			flag = (string.Compare(value, columnInfo.BooleanTrue, StringComparison.CurrentCultureIgnoreCase) == 0 ? true : string.Compare(value, columnInfo.BooleanFalse, StringComparison.CurrentCultureIgnoreCase) == 0);
			return flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CanBeCurrency(string value, SourceColumnInfo columnInfo, OleDbType? detectedType)
		{
			if ((detectedType.GetValueOrDefault() != OleDbType.Currency ? false : detectedType.HasValue) || value.Contains(columnInfo.CultureInfo.NumberFormat.CurrencySymbol))
			{
				return double.TryParse(value, NumberStyles.Currency, columnInfo.CultureInfo, out double num);
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CanBeInteger(string value, SourceColumnInfo columnInfo)
		{
			string str = "^[+-]?[0-9]+$";
			// Example: with "," as the separator, "1,234,567" and "1234567" match and "12,34" does
			// not. Int32.TryParse then rejects values outside the Int32 range.
			if (!string.IsNullOrEmpty(columnInfo.CultureInfo.NumberFormat.NumberGroupSeparator))
			{
				// The group separator may appear only between groups of three digits.
				str = string.Concat("^[+-]?([0-9]+|[0-9]{1,3}(", Regex.Escape(columnInfo.CultureInfo.NumberFormat.NumberGroupSeparator), "[0-9]{3})+)$");
			}
			if (!Regex.IsMatch(value, str))
			{
				return false;
			}
			return int.TryParse(value, NumberStyles.Integer | NumberStyles.AllowThousands, columnInfo.CultureInfo, out int num);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CanBeDouble(string value, SourceColumnInfo columnInfo)
		{
			// The pattern is not anchored, so any value containing a digit passes it; the decision
			// rests on double.TryParse with the column culture.
			if (!Regex.IsMatch(value, string.Concat("[-+]?[0-9]*\\", columnInfo.CultureInfo.NumberFormat.NumberDecimalSeparator, "?[0-9]+([eE][-+]?[0-9]+)?")))
			{
				return false;
			}
			return double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, columnInfo.CultureInfo, out double num);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CanBeDateTime(string value, SourceColumnInfo columnInfo)
		{
			DateTime dateTime;
			return TypeDetector.CanBeDateTime(value, columnInfo, out dateTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CanBeDateTime(string value, SourceColumnInfo columnInfo, out DateTime result)
		{
			// Tries the configured format in the column culture and then in the invariant culture
			// (only when DateTimeFormat is set), then a free parse in the column culture, and
			// finally a free parse in the invariant culture.
			if (!string.IsNullOrEmpty(columnInfo.DateTimeFormat) && (DateTime.TryParseExact(value, columnInfo.DateTimeFormatValidated, columnInfo.CultureInfo, DateTimeStyles.None, out result) || DateTime.TryParseExact(value, columnInfo.DateTimeFormatValidated, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)) || DateTime.TryParse(value, columnInfo.CultureInfo, DateTimeStyles.None, out result))
			{
				return true;
			}
			return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CanBeTime(string value, SourceColumnInfo columnInfo)
		{
			TimeSpan tick;
			// Uses the same order as CanBeDateTime, but parses with TimeSpan.
			if (!string.IsNullOrEmpty(columnInfo.DateTimeFormat) && (TimeSpan.TryParseExact(value, columnInfo.DateTimeFormatValidated, columnInfo.CultureInfo, TimeSpanStyles.None, out tick) || TimeSpan.TryParseExact(value, columnInfo.DateTimeFormatValidated, CultureInfo.InvariantCulture, TimeSpanStyles.None, out tick)) || TimeSpan.TryParse(value, columnInfo.CultureInfo, out tick))
			{
				return true;
			}
			return TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out tick);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsOneOf(OleDbType oleDbType1, OleDbType oleDbType2, OleDbType? oleDbType)
		{
			if (!oleDbType.HasValue)
			{
				return false;
			}
			if (oleDbType1 == oleDbType.Value)
			{
				return true;
			}
			return oleDbType2 == oleDbType.Value;
		}
	}
}
