/*
 * Maps CLR and provider data types to column-type objects, and to the names of value-formatting
 * routines, for a database provider. Derived classes supply the provider-specific conversions
 * through the abstract SetType, TypeToColumnType and GetTypeCodeCore members. This base class
 * caches column types per CLR type and hands out clones of them. The remaining virtual members are
 * defaults that accept every type or return null or Default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Globalization;

namespace Devart.SytaTor
{
	public abstract class ProviderTypesMap : IProviderTypesMap
	{
		/// <summary>
		/// Stays null when the parameterless constructor is used, so ServerInformation returns null
		/// for such instances.
		/// </summary>
		private IServerInformation serverInformation;

		private Dictionary<Type, IDbColumnType> types = new Dictionary<Type, IDbColumnType>();

		public abstract void SetType(IDbColumnType destination, OdbcType odbcType, int length, int precision, int scale);

		public abstract void SetType(IDbColumnType destination, Type type, int length, int precision, int scale);

		public abstract void SetType(IDbColumnType destination, OleDbType oleDbtype, int length, int precision, int scale);

		public abstract IDbColumnType TypeToColumnType(OleDbType type, int length, int precision, int scale);

		protected abstract IDbColumnType GetTypeCodeCore(Type type);

		[Obsolete]
		protected ProviderTypesMap()
		{
		}

		protected ProviderTypesMap(IServerInformation serverInformation)
		{
			this.serverInformation = serverInformation;
		}

		protected IServerInformation ServerInformation
		{
			get
			{
				return serverInformation;
			}
		}

		public virtual bool IsTypeSupported(IDbColumnType type)
		{
			return true;
		}

		public virtual IDbColumnType TypeToColumnType(DataRow row)
		{
			return null;
		}

		/// <summary>
		/// The first call for a type asks GetTypeCodeCore and caches the result, and every call
		/// returns a clone, so callers can change what they get without altering the cached entry.
		/// GetTypeCodeCore must return a non-null ICloneable, because the result is cached before
		/// it is cloned.
		/// </summary>
		public IDbColumnType TypeToColumnType(Type type)
		{
			if (types.TryGetValue(type, out var value))
			{
				return (IDbColumnType)((ICloneable)value).Clone();
			}
			value = GetTypeCodeCore(type);
			types.Add(type, value);
			return (IDbColumnType)((ICloneable)value).Clone();
		}

		public virtual object StringToSpecificType(IDbColumnType destinationType, string source, CultureInfo culture)
		{
			return null;
		}

		public virtual string GetColumnTypeName(DataRow schemaTableDescription, Type alternativeDataType = null)
		{
			Type type = null;
			// When a schema row is given, its DataType value is used and alternativeDataType is
			// ignored; the alternative type is used only when the row is null.
			type = ((schemaTableDescription != null) ? ((Type)schemaTableDescription[SchemaTableColumn.DataType]) : alternativeDataType);
			IDbColumnType obj = TypeToColumnType(type);
			return obj.Name;
		}

		public virtual string MapType(Type type, DataRow schemaTableDescription)
		{
			// Matches exact types only: typeof(int?) is not typeof(int), so a nullable int falls
			// through to FormatString, as do char and byte[].
			if (type == typeof(byte) || type == typeof(sbyte) || type == typeof(int) || type == typeof(uint) || type == typeof(short) || type == typeof(ushort) || type == typeof(long) || type == typeof(ulong))
			{
				return "FormatInt";
			}
			if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
			{
				return "FormatFloat";
			}
			if (type == typeof(bool))
			{
				return "FormatBool";
			}
			if (type == typeof(DateTime))
			{
				return "FormatDateTime";
			}
			if (type == typeof(TimeSpan))
			{
				return "FormatTime";
			}
			return "FormatString";
		}

		public virtual string MapType(IDbColumnType type)
		{
			// The flags are tested in this order, so a type marked both integer and binary gets
			// FormatInt.
			if (type.IsInteger)
			{
				return "FormatInt";
			}
			if (type.IsFloat)
			{
				return "FormatFloat";
			}
			if (type.IsDateTime)
			{
				return "FormatDateTime";
			}
			if (type.IsBinary)
			{
				return "FormatHexString";
			}
			return "FormatString";
		}

		public virtual ReaderReturnType GetFetchType(DataRow schemaTableDescription)
		{
			return ReaderReturnType.Default;
		}

		public virtual bool IsTypeUpdatable(Type type, DataRow schemaTableDescription)
		{
			return true;
		}

		public virtual bool IsTypeUpdatable(IDbColumnType type)
		{
			return true;
		}
	}
}
