/*
 * Describes one exported column: its name, sizes and the .NET type its values are written as. The
 * constructor picks that type from the source type, the schema type and the fetch mode, in this
 * order: a forced bytes or string mode, a directly supported type, a Stream read as text or blob,
 * then a TypeConverter declared on the source type. Anything left over becomes string. The factory
 * methods add names and sizes, and TryGetFrameworkValue later applies the chosen converter to each
 * raw value.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;


using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataExport
{
	using Devart.SytaTor.Data;

	/// <summary>
	/// DataType, Supported, TypeConverter and ColumnInfoType have only getters, so they stay as the
	/// constructor left them.
	/// </summary>
	[DebuggerDisplay("Column = {ColumnName} Type = {DataType} Supported = {supported}")]
	public class ColumnInfo
	{
		private string baseName;
		private string columnname;
		private int columnsize;
		private int numericprecision;
		private int numericscale;
		private Type datatype;
		/// <summary>
		/// Target type for the converter in TryGetFrameworkValue; assigned only when a converter is
		/// kept.
		/// </summary>
		private Type convertToType;
		private bool supported;
		private TypeConverter typeconverter;
		private ColumnInfoType columnInfoType;
		private ReaderReturnType fetchType;

		private string columnTypeName;

		public ColumnInfo(Type baseType, Type schemaType)
			: this(baseType, schemaType, ReaderReturnType.Default)
		{
		}

		/// <summary>
		/// realType is what values come back as and schemaType what the schema reports; with a
		/// schema type and a Default fetch, the schema type wins, so an Int32 column whose schema
		/// says Int64 is described as Int64.
		/// </summary>
		public ColumnInfo(Type realType, Type schemaType, ReaderReturnType fetchType)
		{
			this.fetchType = fetchType;
			if (schemaType != null)
			{
				if (realType == null || fetchType == ReaderReturnType.Default)
					realType = schemaType;
			}

			// Bytes and String fetch modes override every type check, and object columns are
			// treated as string as well.
			if (fetchType == ReaderReturnType.Bytes)
			{
				datatype = typeof(byte[]);
				supported = true;
				return;
			}
			else if (fetchType == ReaderReturnType.String || realType == typeof(object))
			{
				datatype = typeof(string);
				supported = true;
				return;
			}

			supported = isSupported(realType);
			if (supported)
			{
				datatype = realType;
				return;
			}

			// stream types
			if (realType.IsSubclassOf(typeof(Stream)))
			{
				if (schemaType != null && schemaType == typeof(string))
				{
					datatype = typeof(string);
					columnInfoType = ColumnInfoType.TextStream;
				}
				else
				{
					datatype = typeof(byte[]);
					columnInfoType = ColumnInfoType.BlobStream;
				}
				supported = true;
			}

			bool isSchemaTypeSupported = isSupported(schemaType);
			// Keeps the first declared converter, including inherited ones, that can produce a
			// listed type: the schema type first when it is itself supported, then byte[],
			// integers, bool, char, floating types, DateTime, TimeSpan and string.
			object[] attributes = realType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
			if (attributes != null)
			{
				foreach (object attr in attributes)
				{
					TypeConverter converter = SytaTorUtils.CreateTypeConverter((TypeConverterAttribute)attr);
					if (converter != null)
					{
						if (isSchemaTypeSupported && converter.CanConvertTo(schemaType))
							convertToType = schemaType;
						else if (converter.CanConvertTo(typeof(byte[])))
							convertToType = typeof(byte[]);
						else if (converter.CanConvertTo(typeof(byte)))
							convertToType = typeof(byte);
						else if (converter.CanConvertTo(typeof(short)))
							convertToType = typeof(short);
						else if (converter.CanConvertTo(typeof(int)))
							convertToType = typeof(int);
						else if (converter.CanConvertTo(typeof(long)))
							convertToType = typeof(long);
						else if (converter.CanConvertTo(typeof(bool)))
							convertToType = typeof(bool);
						else if (converter.CanConvertTo(typeof(char)))
							convertToType = typeof(char);
						else if (converter.CanConvertTo(typeof(float)))
							convertToType = typeof(float);
						else if (converter.CanConvertTo(typeof(double)))
							convertToType = typeof(double);
						else if (converter.CanConvertTo(typeof(decimal)))
							convertToType = typeof(decimal);
						else if (converter.CanConvertTo(typeof(DateTime)))
							convertToType = typeof(DateTime);
						else if (converter.CanConvertTo(typeof(TimeSpan)))
							convertToType = typeof(TimeSpan);
						else if (converter.CanConvertTo(typeof(string)))
							convertToType = typeof(string);
						else
							converter = null;
						if (converter != null)
						{
							typeconverter = converter;
							columnInfoType = ColumnInfoType.TypeConvertertable;
							// DataType is the schema type, not convertToType; with a null
							// schemaType it is null here and becomes string just below.
							datatype = schemaType;
							supported = true;
							break;
						}
					}
				}
			}
			// Catches every path that set nothing, so DataType is never null once construction
			// completes.
			if (datatype == null)
				datatype = typeof(string);
		}

		public ReaderReturnType FetchType
		{
			get { return fetchType; }
		}

		public string ColumnTypeName
		{
			get { return columnTypeName; }
			set { columnTypeName = value; }
		}

		/// <summary>
		/// Values that MiscUtils.IsNull reports as null become DBNull.Value. Without force,
		/// IFormattable values pass through and others get the converter output, or ToString() on a
		/// conversion error or with no converter. With force, conversion errors are rethrown, and
		/// without a converter IFormattable values are formatted with culture while other values
		/// raise ArgumentException.
		/// </summary>
		public object TryGetFrameworkValue(object realValue, bool force, CultureInfo culture)
		{
			if (Devart.Shell.Common.Utils.MiscUtils.IsNull(realValue))
				return DBNull.Value;

			IFormattable formattable = realValue as IFormattable;

			if ((formattable != null) && !force)
				return realValue;


			object value = null;

			if (this.typeconverter != null)
			{
				try
				{
					value = this.typeconverter.ConvertTo(null, culture, realValue, convertToType);
				}
				catch
				{
					if (force == true)
						throw;
					value = realValue.ToString();
				}
			}
			else
			{
				if (force == true)
				{
					if (formattable != null)
						return formattable.ToString(null, culture);
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Cannot convert: {0} to {1}", realValue.GetType(), convertToType));
				}
				return realValue.ToString();
			}
			return value;
		}

		public static ColumnInfo FromDataColumn(DataColumn column, Type schemaType, ReaderReturnType fetchType)
		{
			ColumnInfo columnInfo = new ColumnInfo(column.DataType, schemaType, fetchType);
			// Only ColumnName changes later, when ColumnInfoCollection makes names unique.
			columnInfo.baseName = columnInfo.columnname = column.ColumnName;
			columnInfo.ColumnSize = column.MaxLength;
			return columnInfo;
		}

		public static ColumnInfo FromProperty(PropertyDescriptor prop)
		{
			ColumnInfo columnInfo = new ColumnInfo(prop.PropertyType, null);
			columnInfo.baseName = columnInfo.columnname = prop.Name;
			return columnInfo;
		}

		public static ColumnInfo FromObject(object obj)
		{
			ColumnInfo columnInfo = new ColumnInfo(obj.GetType(), null);
			columnInfo.baseName = columnInfo.columnname = "Data";
			return columnInfo;
		}

		/// <summary>
		/// A null type is not supported; DateTimeOffset counts only when DateTimeUtils reports it
		/// available.
		/// </summary>
		private static bool isSupported(Type type)
		{
			return
				type == typeof(byte) ||
				type == typeof(short) ||
				type == typeof(int) ||
				type == typeof(long) ||
				type == typeof(bool) ||
				type == typeof(char) ||
				type == typeof(float) ||
				type == typeof(double) ||
				type == typeof(decimal) ||
				type == typeof(string) ||
				type == typeof(DateTime) ||
				type == typeof(TimeSpan) ||
				type == typeof(byte[]) ||
				type == typeof(Guid) ||
				type == typeof(object) ||
				(DateTimeUtils.IsDateTimeOffsetSupported && type == DateTimeUtils.GetDateTimeOffsetType());
		}

		public string ColumnName
		{
			get { return columnname; }
			set { columnname = value; }
		}

		public int ColumnSize
		{
			get
			{
				// A Guid is written as its 36-character text (32 hex digits and 4 hyphens),
				// whatever size was stored.
				if (datatype == typeof(Guid))
					return 36;
				return columnsize;
			}
			set { columnsize = value; }
		}

		public int NumericPrecision
		{
			get { return numericprecision; }
			set { numericprecision = value; }
		}

		public int NumericScale
		{
			get { return numericscale; }
			set { numericscale = value; }
		}

		public Type DataType
		{
			get { return datatype; }
		}

		public bool Supported
		{
			get { return supported; }
		}

		public TypeConverter TypeConverter
		{
			get { return typeconverter; }
		}

		public ColumnInfoType ColumnInfoType
		{
			get { return columnInfoType; }
		}

		public override string ToString()
		{
			return String.Format("Name: {0}\r\nSize: {1}\r\nType: {2}\r\nNumericPrecision: {3}\r\nsupported: {4}",
				ColumnName,
				ColumnSize,
				DataType,
				NumericPrecision,
				supported);
		}
	}
}
