/*
 * Maps a CLR type to the DbfFieldType that describes how its values are written to a DBF column: a
 * type name, a DBF type code and a default field length. The static constructor fills one shared
 * Hashtable once, and GetDescriptor reads it by exact Type, so callers need no setup before using
 * it.
 */
using System.Collections;
using Devart.SytaTor;
using System;
using Devart.Shell.Common.Utils;

namespace DataImportWizards
{
	internal class ColumnTypeMap
    {
        #region Static members

        static Hashtable typeDescriptors;

        static ColumnTypeMap()
        {
            // The capacity is only an initial size; the table grows past it as entries are added.
            typeDescriptors = new Hashtable(12);
            FillTypeMetadata();
        }

        static void FillTypeMetadata()
        {
            // Hashtable.Add throws on a duplicate key, so clearing first lets the table be
            // refilled without failing.
            if (typeDescriptors.Count > 0)
                typeDescriptors.Clear();

            typeDescriptors.Add(typeof(char), new DbfFieldType("Char", DbfConstants.CharacterTypeCode, 1));
            typeDescriptors.Add(typeof(byte), new DbfFieldType("Byte", DbfConstants.NumericTypeCode, (byte)byte.MaxValue.ToString().Length)); // 3
            typeDescriptors.Add(typeof(ushort), new DbfFieldType("UNumeric16", DbfConstants.NumericTypeCode, 6));
            typeDescriptors.Add(typeof(short), new DbfFieldType("Numeric16", DbfConstants.NumericTypeCode, 6));
            typeDescriptors.Add(typeof(int), new DbfFieldType("Numeric32", DbfConstants.NumericTypeCode, 12));
            typeDescriptors.Add(typeof(uint), new DbfFieldType("UNumeric32", DbfConstants.NumericTypeCode, 12));
            typeDescriptors.Add(typeof(long), new DbfFieldType("Numeric64", DbfConstants.NumericTypeCode, 20));
            typeDescriptors.Add(typeof(ulong), new DbfFieldType("Numeric64", DbfConstants.NumericTypeCode, 20));
            typeDescriptors.Add(typeof(float), new DbfFieldType("Float", DbfConstants.FloatTypeCode, 20));
            typeDescriptors.Add(typeof(double), new DbfFieldType("Double", DbfConstants.FloatTypeCode, 20));
            typeDescriptors.Add(typeof(decimal), new DbfFieldType("Decimal", DbfConstants.FloatTypeCode, 20));            
            typeDescriptors.Add(typeof(bool), new DbfFieldType("Logical", DbfConstants.LogicalTypeCode, 1));
            typeDescriptors.Add(typeof(DateTime), new DbfFieldType("Date", DbfConstants.DateTypeCode, 8));
            // The DateTimeOffset type comes from the helper and is added only when it is
            // available, sharing the eight-character Date layout of DateTime.
            if (DateTimeUtils.IsDateTimeOffsetSupported)
                typeDescriptors.Add(DateTimeUtils.GetDateTimeOffsetType(), new DbfFieldType("Date", DbfConstants.DateTypeCode, 8));
            typeDescriptors.Add(typeof(TimeSpan), new DbfFieldType("Time", DbfConstants.CharacterTypeCode, 30));
            typeDescriptors.Add(typeof(byte[]), new DbfFieldType("Binary", DbfConstants.BinaryTypeCode, 10));
            typeDescriptors.Add(typeof(string), new DbfFieldType("Memo", DbfConstants.MemoTypeCode, 10));            
            // A Guid is stored as a 36-character field, the length of its text.
            typeDescriptors.Add(typeof(Guid), new DbfFieldType("Char", DbfConstants.CharacterTypeCode, (byte)Guid.Empty.ToString().Length));
        }
          
        public static DbfFieldType GetDescriptor(Type type)
        {
            // Keys match by exact Type, so a derived type or a nullable type such as int? finds no
            // entry and raises ArgumentException rather than returning null.
            if (!typeDescriptors.ContainsKey(type))
                throw new ArgumentException(DataExportImportSR.UnknownDataType);
            return (DbfFieldType)typeDescriptors[type];
        }

        #endregion Static members
    }
}
