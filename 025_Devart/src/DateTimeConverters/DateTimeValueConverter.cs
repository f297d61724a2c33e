/*
 * Decodes an eight-byte datetime made of a time count at offset 0 and a day count at offset 4. It
 * returns either a SqlDateTime built from the raw counts or a DateTime measured from the origin
 * field. Null data is handled only in ConvertToSql.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace DateTimeConverters
{
	internal class DateTimeValueConverter : ValueConverter
	{
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Datetime;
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
                return typeof(SqlDateTime);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo record)
        {
            if (data == null)
            {
                return SqlDateTime.Null;
            }
            else
            {
                int time = data.ReadInt32(0); //1/300 of second
                int days = data.ReadInt32(4);
                // SqlDateTime takes the day count first and the time count second, which is the
                // reverse of their byte order in the data.
                return new SqlDateTime(days, time);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
            double msecs = data.ReadInt32(0);
            double daysOffset = data.ReadInt32(4);
            // The time count is in 1/300-second units, so multiplying by 10/3 gives milliseconds:
            // 300 units become 1000 ms. The days are added to origin before the milliseconds.
            return origin.AddDays(daysOffset).AddMilliseconds(msecs * 10.0 / 3.0);
        }

        /// <summary>
        /// Day zero for ReadValue; the decoded days and time are added to this value.
        /// </summary>
        private static DateTime origin = new DateTime(1900, 1, 1);
    }
}
