/*
 * Reads sql_variant columns by parsing a header that names the base type and its details, building
 * a ColumnInfo for that type, and letting the matching converter read the remaining bytes.
 * ReadValue returns a VariantValue holding both the plain and SQL forms, while ConvertToSql
 * returns only the SQL form. The page-cache overloads first fetch the raw bytes through the
 * converter registered under 34.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using PageCaching2;
using Partitions;
using BinaryValues;
using ValueConverters;

namespace Converters.Variant
{
	internal class VariantConverter: ValueConverter
	{
		/// <summary>
		/// Supplies converters by type code, both for a variant's base type and for fetching raw
		/// bytes.
		/// </summary>
		private readonly ConverterRegistry.ConverterRegistry2 registry;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VariantConverter(ConverterRegistry.ConverterRegistry2 converters)
			: base()
		{
			registry = converters;
		}

		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Sql_variant;
			}
		}

		public override Type ClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(Object);
			}
		}

		public override Type SqlClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(Object);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ReadValue(PartitionData data, ColumnInfo column)
		{
			PartitionData valueData;
			ColumnInfo valueColumn;
			VariantValue variant;

			ParseVariant(data, column, out valueData, out valueColumn, out variant);
			// Null or empty data leaves the variant null, so the result is null rather than
			// DBNull.Value.
			if (variant == null)
				return null;

			ValueConverter converter = valueColumn.GetTypeInfo();
			variant.Value = converter.ReadNullable(valueData, valueColumn);
			variant.SpecificValue = converter.ConvertNullable(valueData, valueColumn);

			return variant;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ReadValue(PartitionData data, ColumnInfo column, PageCache cache)
		{
			ByteData bytes = ReadBytes(data, column, cache);
			return ReadValue(bytes == null ? null : new PartitionData(bytes, 0, bytes.Size, 0), column);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ConvertToSql(PartitionData data, ColumnInfo column)
		{
			PartitionData valueData;
			ColumnInfo valueColumn;
			VariantValue variant;

			ParseVariant(data, column, out valueData, out valueColumn, out variant);
			if (variant == null)
				return null;
			
			ValueConverter converter = valueColumn.GetTypeInfo();
			return converter.ConvertNullable(valueData, valueColumn);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ConvertToSql(PartitionData data, ColumnInfo column, PageCache cache)
		{
			ByteData bytes = ReadBytes(data, column, cache);
			return ConvertToSql(bytes == null ? null : new PartitionData(bytes, 0, bytes.Size, 0), column);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ByteData ReadBytes(PartitionData data, ColumnInfo column, PageCache cache)
		{
			// A null Value yields no bytes, which the callers pass on as null data.
			Object value = ((BinaryValue)registry.GetConverter(34).ReadWithOptions(data, column, cache)).Value;
			if (value == null)
				return null;

			return new ByteData((Byte[])value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ParseVariant(PartitionData data, ColumnInfo column, out PartitionData valueData, out ColumnInfo valueColumn, out VariantValue variant)
		{
			if (data == null || data.Size == 0)
			{
				valueData = null;
				valueColumn = null;
				variant = null;

				return;
			}

			// Byte 0 holds the base type code. The payload starts after a two-byte header plus any
			// type details read below.
			SqlType valueType = (SqlType)data[0];

			variant = VariantValue.CloneTemplate(valueType);
			int offset = 2;

			switch (valueType)
			{
				case SqlType.Decimal:
				case SqlType.Numeric:
					variant.SetPrecisionScale(data[2], data[3]);
					offset += 2;
					break;
				case SqlType.Binary:
				case SqlType.Varbinary:
					variant.SetLengthCollation(data.ReadInt16(2), null);
					offset += 2;
					break;
				case SqlType.Nvarchar:
				case SqlType.Nchar:
				case SqlType.Varchar:
				case SqlType.Char:
					// Character types carry a 2-byte length at offset 2 and a 4-byte collation at
					// offset 4, so the payload starts at 8. For example, a variant of size 20
					// leaves 12 bytes of value data.
					variant.SetLengthCollation(data.ReadInt16(2), data.ReadInt32(4));
					offset += 6;
					break;
				case SqlType.Datetime2:
				case SqlType.Datetimeoffset:
				case SqlType.Time:
					// Only the scale is stored for these types; the precision stays as the type's
					// template holds it.
					variant.SetPrecisionScale(variant.Precision, data[2]);
					offset += 1;
					break;
			}

			ValueConverter converter = registry.GetConverter((Int32)valueType);
			SqlType columnType = valueType;
			Int32 maxLength = variant.MaxLength;
			// The value column takes the variant column's status with 2 OR-ed in, has no name and
			// ordinal -1, and uses collation 0 when the type has none.
			Int32 status = (Int32)column.GetStatus() | 2;
			Int32 ordinal = -1;
			Int32 precision = variant.Precision;
			Int32 scale = variant.Scale;
			Int32 collationId = (variant.CollationId ?? 0);

			valueColumn = new ColumnInfo(null, (Int32)columnType, maxLength, (ColumnStatus)status, ordinal, precision, scale, collationId, converter);
			valueData = new PartitionData(data, offset, data.Size - offset, 0);
		}
	}
}
