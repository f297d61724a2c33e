/*
 * Maps .NET types to DBF column descriptions, each with a name, a DbfConfigRes type code and a
 * width. The static constructor fills one shared Hashtable through Init, and GetDbType only reads
 * from it. DateTimeOffset is added only when DateTimeUtils reports support.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataExport.Dbf
{
	internal class DbfTypeMapper
	{
		/// <summary>
		/// Keys are Type objects and values are DbfDataType entries.
		/// </summary>
		private static Hashtable _typesCache;

		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		private static void Init()
		{
			// Hashtable.Add throws on duplicate keys, so clearing first lets Init refill the
			// table.
			if (_typesCache.Count > 0)
			{
				_typesCache.Clear();
			}
			_typesCache.Add(typeof(char), new DbfDataType("Char", DbfConfigRes.Char, 1));
			var obj = _typesCache;
			var type = typeof(byte);
			var name = "Byte";
			var configRes = DbfConfigRes.Numeric;
			// The width is the digit count of byte.MaxValue, so "255" gives 3.
			byte b = byte.MaxValue;
			obj.Add(type, new DbfDataType(name, configRes, (byte)b.ToString().Length));
			_typesCache.Add(typeof(ushort), new DbfDataType("UNumeric16", DbfConfigRes.Numeric, 6));
			_typesCache.Add(typeof(short), new DbfDataType("Numeric16", DbfConfigRes.Numeric, 6));
			_typesCache.Add(typeof(int), new DbfDataType("Numeric32", DbfConfigRes.Numeric, 12));
			_typesCache.Add(typeof(uint), new DbfDataType("UNumeric32", DbfConfigRes.Numeric, 12));
			_typesCache.Add(typeof(long), new DbfDataType("Numeric64", DbfConfigRes.Numeric, 20));
			// ulong reuses the "Numeric64" name and width 20 of long.
			_typesCache.Add(typeof(ulong), new DbfDataType("Numeric64", DbfConfigRes.Numeric, 20));
			_typesCache.Add(typeof(float), new DbfDataType("Float", DbfConfigRes.Float, 20));
			_typesCache.Add(typeof(double), new DbfDataType("Double", DbfConfigRes.Float, 20));
			_typesCache.Add(typeof(decimal), new DbfDataType("Decimal", DbfConfigRes.Float, 20));
			_typesCache.Add(typeof(bool), new DbfDataType("Logical", DbfConfigRes.Logical, 1));
			_typesCache.Add(typeof(DateTime), new DbfDataType("Date", DbfConfigRes.Date, 8));
			if (DateTimeUtils.IsDateTimeOffsetSupported)
			{
				_typesCache.Add(DateTimeUtils.GetDateTimeOffsetType(), new DbfDataType("Date", DbfConfigRes.Date, 8));
			}
			// TimeSpan is written as a 30-wide character field.
			_typesCache.Add(typeof(TimeSpan), new DbfDataType("Time", DbfConfigRes.Char, 30));
			_typesCache.Add(typeof(byte[]), new DbfDataType("Binary", DbfConfigRes.Binary, 10));
			_typesCache.Add(typeof(string), new DbfDataType("Memo", DbfConfigRes.Memo, 10));
			// Guid.Empty.ToString() uses the 36-character hyphenated format, so the width is 36.
			_typesCache.Add(typeof(Guid), new DbfDataType("Char", DbfConfigRes.Char, (byte)Guid.Empty.ToString().Length));
		}

		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public static DbfDataType GetDbType(Type type)
		{
			// Types not in the table throw here, and Nullable<T> types count as unmapped because
			// they are separate keys. A null type makes Hashtable.ContainsKey throw
			// ArgumentNullException.
			if (!_typesCache.ContainsKey(type))
			{
				throw new ArgumentException(DataExportImportSR.UnknownDataType);
			}
			return (DbfDataType)_typesCache[type];
		}

		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		static DbfTypeMapper()
		{
			// The initial capacity of 12 is below the number of entries Init adds, so the
			// Hashtable grows while it is filled.
			_typesCache = new Hashtable(12);
			Init();
		}
	}
}
