/*
 * Turns a date column's stored bytes into a DateTime that counts days from 1 January of year 1.
 * NULL data becomes DBNull.Value.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace Converters.Date
{
	internal class DateConverter: ValueConverter
	{
		private static readonly DateTime MinDate = new DateTime(1, 1, 1);

		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Date;
			}
		}

		public override Type ClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(DateTime);
			}
		}

		public override Type SqlClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(DateTime);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ConvertToSql(PartitionData data, ColumnInfo column)
		{
			if (data == null)
				return DBNull.Value;

			return ReadValue(data, column);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ReadValue(PartitionData data, ColumnInfo column)
		{
			// Byte 2 is the high part of a 24-bit day count and the word at offset 0 supplies the
			// low 16 bits. For example, byte 2 = 1 with word 10 gives 65546 days.
			Int32 days = data[2] * 65536 + data.ReadWord(0);
			return MinDate.AddDays(days);
		}
	}
}
