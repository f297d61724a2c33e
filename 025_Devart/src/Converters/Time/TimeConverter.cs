/*
 * Converts a time column into a TimeSpan, reading all of the column data as one count of units set
 * by the column's scale.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace Converters.Time
{
	internal class TimeConverter: ValueConverter
	{
		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Time;
			}
		}

		public override Type ClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(TimeSpan);
			}
		}

		public override Type SqlClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(TimeSpan);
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
			// Gives the ticks per stored unit: scale 0 gives 10,000,000, so a stored 3 becomes
			// 30,000,000 ticks, or 3 seconds. Scale 7 gives 1.
			Double precisionMultiplier = 10000000 / Math.Pow(10, column.GetScale());
			Byte[] bytes = data.ReadBinary(0, data.Size);
			// Zero padding to 8 bytes lets BitConverter read the shorter stored value as an Int64.
			Array.Resize<Byte>(ref bytes, 8);
			return new TimeSpan((Int64)(BitConverter.ToInt64(bytes, 0) * precisionMultiplier));
		}
	}
}
