/*
 * Maps image columns to byte arrays and SqlBinary by wrapping the column data, with an optional
 * page cache, in a BinaryValue and unwrapping its Value as a byte array. The cacheless overloads
 * pass a null cache into the same reader, so every path builds the value the same way.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using PageCaching2;
using Partitions;
using BinaryValues;
using ValueConverters;

namespace Converters.Binary
{
	internal class BinaryConverter: ValueConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BinaryConverter()
			: base()
		{
		}

		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Image;
			}
		}

		public override Type ClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(byte[]);
			}
		}

		public override Type SqlClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(SqlBinary);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ConvertToSql(PartitionData data, ColumnInfo column)
		{
			// Missing data means a NULL column, returned as SqlBinary.Null rather than
			// DBNull.Value.
			if (data == null)
			{
				return SqlBinary.Null;
			}
			
			return new SqlBinary((Byte[])((BinaryValue)ReadValue(data, column)).Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ConvertToSql(PartitionData data, ColumnInfo column, PageCache cache)
		{
			return new SqlBinary((Byte[])((BinaryValue)ReadValue(data, column, cache)).Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ReadValue(PartitionData data, ColumnInfo column)
		{
			// Delegates with a null cache, which BinaryValue then receives as its cache.
			return ReadValue(data, column, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ReadValue(PartitionData data, ColumnInfo column, PageCache cache)
		{
			return new BinaryValue(cache, data);
		}
	}
}
