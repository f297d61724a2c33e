/*
 * Produces text column values by choosing a character encoding from the column's collation id and
 * handing it, with the data and an optional page cache, to an EncodedStringReader. The SQL
 * conversions treat that reader as an IBuffer and wrap its Value as a SqlString. Cacheless calls
 * pass a null cache into the same path.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Text;
using App.CodePages;
using Buffers;
using Devart.SqlBackupReader;
using ColumnMetadata;
using lR4GEl4o1hX3BKKtp4M;
using PageCaching2;
using Partitions;
using ValueConverters;

namespace Converters.Text
{
	internal class TextConverter: ValueConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextConverter()
			: base()
		{
		}

		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Text;
			}
		}

		public override Type ClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(String);
			}
		}

		public override Type SqlClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(SqlString);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ConvertToSql(PartitionData data, ColumnInfo column)
		{
			// NULL data gives SqlString.Null.
			if (data == null)
				return SqlString.Null;

			return new SqlString((String)((IBuffer)ReadValue(data, column)).Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ConvertToSql(PartitionData data, ColumnInfo column, PageCache cache)
		{
			return new SqlString((String)((IBuffer)ReadValue(data, column, cache)).Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ReadValue(PartitionData data, ColumnInfo column)
		{
			return ReadValue(data, column, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ReadValue(PartitionData data, ColumnInfo column, PageCache cache)
		{
			// The encoding comes from the column metadata, not from the bytes, so decoding depends
			// on the column carrying its collation id.
			Encoding encoding = CodePageTable.GetEncoding(column.GetCollationId());
			return new EncodedStringReader(cache, data, encoding);
		}
	}
}
