/*
 * Infers an OLE DB column type for each column of an Excel-backed data reader by scanning all of
 * its rows. Per-column cell formats come from the reader's schema table. Each cell is classified
 * from its runtime value type and its format, which is either a CellFormats value looked up in a
 * static map or a format string tested with regexes. Each row's results are reconciled with the
 * previous row's through TypeDetector. After the scan, undetected columns become 255-character
 * strings, string lengths are padded and rounded, and Double columns get a fixed precision and
 * scale.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Excel;

using Devart.Shell;

namespace Devart.SytaTor
{
    internal static class ExcelTypeDetector
    {
        /// <summary>
        /// Maps predefined cell formats to OLE DB types; a format missing here gives no starting
        /// type, so the cell value alone decides.
        /// </summary>
        private static Dictionary<CellFormats, OleDbType> CellFMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ExcelTypeDetector()
        {
            CellFMap = new Dictionary<CellFormats, OleDbType>();

            // Dictionary.Add throws on a duplicate key, so each CellFormats member can be
            // registered only once.
            CellFMap.Add(CellFormats.Text, OleDbType.VarChar);

            CellFMap.Add(CellFormats.Int, OleDbType.Integer);
            CellFMap.Add(CellFormats.PercentInt, OleDbType.Integer);
            CellFMap.Add(CellFormats.Decimal1, OleDbType.Double);
            CellFMap.Add(CellFormats.Decimal2, OleDbType.Double);
            CellFMap.Add(CellFormats.Decimal3, OleDbType.Double);
            CellFMap.Add(CellFormats.PercentDecimal, OleDbType.Double);

            CellFMap.Add(CellFormats.Currency1, OleDbType.Currency);
            CellFMap.Add(CellFormats.Currency2, OleDbType.Currency);
            CellFMap.Add(CellFormats.Currency3, OleDbType.Currency);
            CellFMap.Add(CellFormats.Currency4, OleDbType.Currency);
            CellFMap.Add(CellFormats.Currency5, OleDbType.Currency);
            CellFMap.Add(CellFormats.Currency6, OleDbType.Currency);
            CellFMap.Add(CellFormats.Currency7, OleDbType.Currency);
            CellFMap.Add(CellFormats.Currency8, OleDbType.Currency);

            CellFMap.Add(CellFormats.Account1, OleDbType.Double);
            CellFMap.Add(CellFormats.Account2, OleDbType.Double);
            CellFMap.Add(CellFormats.Account3, OleDbType.Double);
            CellFMap.Add(CellFormats.Account4, OleDbType.Double);

            CellFMap.Add(CellFormats.Scentific1, OleDbType.Double);
            CellFMap.Add(CellFormats.Scentific2, OleDbType.Double);

            CellFMap.Add(CellFormats.Fraction1, OleDbType.Double);
            CellFMap.Add(CellFormats.Fraction2, OleDbType.Double);

            CellFMap.Add(CellFormats.Time1, OleDbType.DBTime);
            CellFMap.Add(CellFormats.Time2, OleDbType.DBTime);
            CellFMap.Add(CellFormats.Time3, OleDbType.DBTime);
            CellFMap.Add(CellFormats.Time4, OleDbType.DBTime);
            CellFMap.Add(CellFormats.Time5, OleDbType.DBTime);
            CellFMap.Add(CellFormats.Time6, OleDbType.DBTime);
            CellFMap.Add(CellFormats.Time7, OleDbType.DBTime);

            // A format carrying a time maps to Date and a date-only format to DBDate, matching how
            // DetectType splits DateTime values.
            CellFMap.Add(CellFormats.DateTime, OleDbType.Date);
            CellFMap.Add(CellFormats.Date1, OleDbType.DBDate);
            CellFMap.Add(CellFormats.Date2, OleDbType.DBDate);
            CellFMap.Add(CellFormats.Date3, OleDbType.DBDate);
            CellFMap.Add(CellFormats.Date4, OleDbType.DBDate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<DetectedTypeInfo> Detect(IDataReader reader, List<SourceColumnInfo> columnInfo, Encoding encoding)
        {
            // Only these four encodings turn string columns into wide VarWChar; any other encoding
            // keeps VarChar.
            bool isUnicode = encoding == Encoding.BigEndianUnicode || encoding == Encoding.Unicode || encoding == Encoding.UTF32 || encoding == Encoding.UTF8;

            List<DetectedTypeInfo> result = null;
            
            // The schema decides the column count, which must equal the count in columnInfo or
            // automatic mapping is refused.
            object[] formats = GetCellFormats(reader);
            object[] values = new object[formats.Length];

            if (values.Length != columnInfo.Count)
                throw new MessageException(DataExportImportSR.ErrorCannotAutoMapColumns);
            
            while (reader.Read())
            {
                reader.GetValues(values);

                // The previous row's list is passed in as the type already found per column, so
                // each cell is judged against what earlier rows established.
                List<DetectedTypeInfo> detectedOnCurrentIteration = DetectTypesOfRecord(formats, values, result, columnInfo);

                // On the first row there is nothing to reconcile; after that, TypeDetector merges
                // the previous list with this row's, and the current list becomes the baseline for
                // the next row.
                if (result != null)
                    TypeDetector.CorrectDetectedTypes(ref result, detectedOnCurrentIteration);

                result = detectedOnCurrentIteration;
            }

            // may be no rows in the file
            if (result != null)
            {
                // detect undetected
                for (int i = 0; i < result.Count; i++)
                {
                    // A null entry means the last row's value could not settle the column's type;
                    // it falls back to a 255-character string.
                    DetectedTypeInfo info = result[i];

                    if (info == null)
                    {
                        result[i] = new DetectedTypeInfo()
                        {
                            DetectedType = isUnicode ? OleDbType.VarWChar : OleDbType.VarChar,
                            Length = 255
                        };

						continue;
                    }

                    // correct varchar length
                    if (info.DetectedType == OleDbType.VarChar)
                    {
                        if (isUnicode)
                            info.DetectedType = OleDbType.VarWChar;

                        // increase length a bit and raise it to the next multiple of 50
                        info.Length += 10;
                        // Example: length 37 becomes 47, then 47 + 3 = 50; length 40 becomes 50,
                        // then 50 + 50 = 100, because an exact multiple is still raised a full
                        // step.
                        info.Length = info.Length + (50 - info.Length % 50);
                    }
                    else if (info.DetectedType == OleDbType.VarBinary)
					    info.Length = 0;

                    // Double columns get precision 10 and scale 3 whatever values were seen.
                    if (info.DetectedType == OleDbType.Double)
                    {
                        // reset precision and scale info, it is not reliable
                        info.Precision = 10;
                        info.Scale = 3;
                    }                    
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Object[] GetCellFormats(IDataReader reader)
        {
            DataTable schema = reader.GetSchemaTable();
            // The result has one slot per schema row, that is, per column; each slot holds either
            // a CellFormats value or a format string, and DetectType handles both.
            object[] result = new object[schema.Rows.Count];
            for (int i = 0; i < schema.Rows.Count; i++)
                result[i] = schema.Rows[i][ExcelFileReader.ExcelCellFormat];

            return result;
        }
            
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static OleDbType ResolveSystemNumericTypeExcel(string format, SourceColumnInfo column)
        {
            // Matches the hex locale code in a bracketed currency tag such as "[$X-409]"; any
            // format with such a tag is Currency and is checked first.
            Regex culturedRegex = new Regex(@"(?<=\[\$[^\]]+-)[A-F0-9]+(?=\])", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            if (culturedRegex.Match(format).Success)
                return OleDbType.Currency;
            
            // With "," as the thousand separator and "." as the decimal separator, "#,##0.00"
            // matches, because at least one zero must follow the decimal separator.
            Regex doubleTypeRegex = new Regex(string.Format("^([#{0}]+)?(0+)?{1}0+", Regex.Escape(column.ThousandSeparator), Regex.Escape(column.DecimalSeparator)),
                RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            if (doubleTypeRegex.Match(format).Success)
                return OleDbType.Double;

            // "#,##0" matches here; the Double test must run first because "#,##0.00" also begins
            // with this integer pattern.
            Regex intTypeRegex = new Regex(string.Format("^([#{0}]+)?0+", Regex.Escape(column.ThousandSeparator)), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            if (intTypeRegex.Match(format).Success)
                return OleDbType.Integer;

            // Formats that start with neither pattern are treated as Double.
            return OleDbType.Double;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static OleDbType? ResolveExcelNumertiTypeExcel(CellFormats format)
        {
            // Unmapped formats give null, leaving DetectType without a starting type.
            if (CellFMap.ContainsKey(format))
                return CellFMap[format];

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<DetectedTypeInfo> DetectTypesOfRecord(object[] formatRecord, object[] valueRecord, IList<DetectedTypeInfo> alreadyDetected, 
            List<SourceColumnInfo> columnInfo)
        {
            // Holds one entry per column, null where no type was found.
            List<DetectedTypeInfo> result = new List<DetectedTypeInfo>(valueRecord.Length);

            for (int i = 0; i < valueRecord.Length; i++)
            {
                // This is the type found for column i so far; it is null on the first row or when
                // the previous row left the column undetected.
                OleDbType? alreadyDetectedType = alreadyDetected != null && alreadyDetected[i] != null ? alreadyDetected[i].DetectedType : (OleDbType?)null;

                OleDbType? detectedType = DetectType(alreadyDetectedType, valueRecord[i], formatRecord[i], columnInfo[i]);
                // If this cell's type cannot be reconciled with the earlier one, the column drops
                // to VarChar. Length is the value's text length, or 0 for a null value.
                if (detectedType != null)
                    result.Add(new DetectedTypeInfo() { DetectedType = TypeDetector.CanBe(detectedType.Value, alreadyDetectedType) ? detectedType.Value : OleDbType.VarChar,
                        Length = valueRecord[i] == null ? 0 : valueRecord[i].ToString().Length });
                else
                    result.Add(null);                
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static OleDbType? DetectType(OleDbType? alreadyDetectedType, object val, object format, SourceColumnInfo column)
        {
            string formatS = string.Empty;
            // An enum format only supplies a starting type when no earlier row gave one; formatS
            // stays empty, so the value is then judged as if the format were General.
            if (format is CellFormats)
            {
                if (alreadyDetectedType == null)
                    alreadyDetectedType = ResolveExcelNumertiTypeExcel((CellFormats)format);
            }
            else if (format is string)
                formatS = (string)format;

            OleDbType? result = null;
            if (val is string)                
            {
                // A text cell with no format or General format is parsed by TypeDetector and may
                // stay null; any explicit format forces VarChar.
                if (string.IsNullOrEmpty(formatS) || formatS.Equals("GENERAL", StringComparison.InvariantCultureIgnoreCase))
                {
                    DetectedTypeInfo detectedType = TypeDetector.DetectType((string)val, alreadyDetectedType, column);
                    if (detectedType != null)
                        result = detectedType.DetectedType;
                }
                else
                    result = OleDbType.VarChar;
            }
            else if (val is double)                
            {
                // A number with General format goes to TypeDetector and defaults to Double;
                // otherwise its format string decides through the regexes.
                if (string.IsNullOrEmpty(formatS) || formatS.Equals("GENERAL", StringComparison.InvariantCultureIgnoreCase))
                {
                    DetectedTypeInfo detectedType = TypeDetector.DetectType((double)val, alreadyDetectedType, column);
                    if (detectedType == null)
                        result = OleDbType.Double;
                    else
                        result = detectedType.DetectedType;
                }
                else
                    result = ResolveSystemNumericTypeExcel(formatS, column);
            }
            else if (val is TimeSpan)
                result = OleDbType.DBTime;
            else if (val is DateTime)
            {
                DateTime valDt = (DateTime)val;
                
                // A value becomes Date when there is no format string, when its time of day is
                // nonzero, or when the format contains the culture's time separator. Example: a
                // midnight value formatted "dd.mm.yyyy" under a ":" separator becomes DBDate.
                if (string.IsNullOrEmpty(formatS) || valDt.TimeOfDay.Ticks > 0 || 
                    formatS.Contains(column.CultureInfo.DateTimeFormat.TimeSeparator))
                    result = OleDbType.Date;
                else
                    result = OleDbType.DBDate;                
            }
            else if (val is int)
                result = OleDbType.Integer;
            else if (val is bool)
                result = OleDbType.Boolean;
            else if (val is char)
                result = OleDbType.Char;
            else if (val is decimal)
                result = OleDbType.Double;
            else if (val is float)
                result = OleDbType.Single;
            else if (val is byte[])
                result = OleDbType.Binary;
            else if (val is Guid)
                result = OleDbType.Guid;
            else
                result = OleDbType.VarChar;

            // When an earlier type exists, TypeDetector reconciles it with this cell's type, so
            // the return value reflects both.
            if (alreadyDetectedType != null && result != null)
                return TypeDetector.CorrectDetectedTypes(alreadyDetectedType.Value, result.Value);

            return result;
        }
    }
}
