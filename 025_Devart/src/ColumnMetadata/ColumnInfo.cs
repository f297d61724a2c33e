/*
 * Holds immutable metadata for one table column: its name, id, ordinal, status, length, precision,
 * scale and collation, plus a ValueConverter. The constructor fixes every value and the getters
 * expose them. The CLR and SQL types are taken from the converter rather than stored separately.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ValueConverters;

namespace ColumnMetadata
{
	internal class ColumnInfo
		{
			#region Constructors

			/// <summary>
			/// Copies each argument into a readonly field without validation, so ranges and
			/// consistency are whatever the caller passes.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)] 
			internal ColumnInfo(string name, int columnId, int ordinal,
					ColumnStatus columnStatus, int maxLength, int precision, int scale, int collationId,
					ValueConverter converter)
			{
				this.columnName = name;
				this.columnId = columnId;
				this.ordinal = ordinal;
				this.columnStatus = columnStatus;
				this.maxLength = maxLength;
				this.precision = precision;
				this.scale = scale;
				this.collationId = collationId;
				this.converter = converter;
			}

			#endregion

			#region Private fields
			private readonly string columnName;
			private readonly int maxLength;
			private readonly int columnId;
			private readonly int ordinal;
			private readonly ColumnStatus columnStatus;
			private readonly int precision;
			private readonly int scale;
			private readonly int collationId;

			/// <summary>
			/// Supplies the type information; GetClrType and GetSqlType dereference it without a
			/// check, so a null converter makes them throw NullReferenceException.
			/// </summary>
			private readonly ValueConverter converter;
			#endregion


			[MethodImpl(MethodImplOptions.NoInlining)] 
			public string GetColumnName()
			{
				return columnName;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public int GetColumnId()
			{
				return this.columnId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public int GetOrdinal()
			{
				return this.ordinal;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public ColumnStatus GetStatus()
			{
				return this.columnStatus;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public int GetMaxLength()
			{
				return this.maxLength;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public int GetPrecision()
			{
				return this.precision;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public int GetScale()
			{
				return this.scale;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public int GetCollationId()
			{
				return this.collationId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public Type GetClrType()
			{
				return this.converter.ClrType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			public Type GetSqlType()
			{
				return this.converter.SqlClrType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			internal ValueConverter GetTypeInfo()
			{
				// Returns the converter itself, so callers work with the same instance this column
				// holds.
				return this.converter;
			}

		}
}
