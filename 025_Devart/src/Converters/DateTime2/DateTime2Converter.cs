/*
 * Decodes datetime2 storage as a variable-length time count followed by a three-byte day count.
 * The time is scaled by the column's scale into 100-nanosecond ticks and added to the date.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace Converters.DateTime2
{
	internal class DateTime2Converter: ValueConverter
	{
		private static readonly DateTime MinDate = new DateTime(1, 1, 1);

		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Datetime2;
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
			// Gives the ticks per stored unit: scale 7 gives 1 and scale 3 gives 10000. A stored
			// 1500 at scale 3 therefore becomes 15,000,000 ticks, or 1.5 seconds.
			Int64 precisionMultiplier = (Int64)(10000000 / Math.Pow(10, column.GetScale()));
			Byte[] timeBytes = data.ReadBinary(0, data.Size - 3);
			// Padding with zero bytes to 8 lets BitConverter read time parts shorter than an
			// Int64. The date part is padded to 4 bytes the same way.
			Array.Resize<Byte>(ref timeBytes, 8);
			Byte[] dateBytes = data.ReadBinary(data.Size - 3, 3);
			Array.Resize<Byte>(ref dateBytes, 4);
			Int32 days = BitConverter.ToInt32(dateBytes, 0);
			Int64 totalTicks = BitConverter.ToInt64(timeBytes, 0);
			return MinDate.AddDays(days).AddTicks(totalTicks * precisionMultiplier);
		}
	}
}
